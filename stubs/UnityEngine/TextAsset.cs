// Stand-in for the Unity engine: TextAsset, the raw bytes of a text or binary asset.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes = new byte[0];

		internal TextAsset(byte[] bytes)
		{
			mBytes = bytes ?? new byte[0];
		}

		public byte[] bytes
		{
			get { return (byte[])mBytes.Clone(); }
		}

		public string text
		{
			get
			{
				int start = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, start, mBytes.Length - start);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
