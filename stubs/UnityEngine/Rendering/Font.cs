// Stand-in for the Unity engine: Font (a named font asset).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		internal Font()
		{
		}
	}
}
