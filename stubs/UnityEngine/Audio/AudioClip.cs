// Stand-in for the Unity engine: AudioClip (a sound of a known length; no samples).
namespace UnityEngine
{
	/// Placeholder state (JSON of a .wav/.ogg/.mp3 asset): mLength (seconds, 0 when not given).
	public sealed class AudioClip : Object
	{
		[SerializeField] float mLength;

		internal AudioClip()
		{
		}

		public float length
		{
			get { return mLength; }
		}
	}
}
