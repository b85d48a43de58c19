// Stand-in for the Unity engine: Sprite (a named image; no pixels).
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal Sprite()
		{
		}

		internal static Sprite CreateNamed(string sprite_name)
		{
			Sprite sprite = new Sprite();
			sprite.name = sprite_name;
			return sprite;
		}
	}
}
