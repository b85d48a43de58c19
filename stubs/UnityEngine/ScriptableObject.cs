// Stand-in for the Unity engine: ScriptableObject, a data asset class (loaded from .asset files, see AssetLoader.cs).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
