// Stand-in for the SpriteStudio player: Library_SpriteStudio, its callbacks and helpers.
using UnityEngine;

namespace Library_SpriteStudio
{
	/// <summary>
	/// Called when a root's animation has played to its end; see Script_SpriteStudio_Root.FunctionPlayEnd.
	/// </summary>
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root root, GameObject control_object);

	public static class Utility
	{
		public static class Parts
		{
			/// <summary>
			/// The root on the object itself, else the first found among its descendants (in child
			/// order, depth first); null if there is none.
			/// </summary>
			public static Script_SpriteStudio_Root RootGetChild(GameObject game_object)
			{
				if (game_object == null)
				{
					return null;
				}

				Script_SpriteStudio_Root root = game_object.GetComponent<Script_SpriteStudio_Root>();
				if (root != null)
				{
					return root;
				}

				Transform transform = game_object.transform;
				for (int i = 0; i < transform.childCount; i++)
				{
					root = RootGetChild(transform.GetChild(i).gameObject);
					if (root != null)
					{
						return root;
					}
				}
				return null;
			}
		}
	}
}

namespace Library_SpriteStudio.Miscellaneousness
{
	public static class Asset
	{
		/// <summary>
		/// Makes an instance of the prefab as a child of parent (keeping the prefab's local
		/// placement) and returns it. An old instance is kept and returned unless is_renew, in which
		/// case it is destroyed and a new one made. Null without a parent or a prefab.
		/// </summary>
		public static GameObject PrefabInstantiateChild(GameObject parent, GameObject prefab, GameObject old_instance, bool is_renew)
		{
			if (old_instance != null)
			{
				if (!is_renew)
				{
					return old_instance;
				}
				Object.Destroy(old_instance);
			}

			if (parent == null || prefab == null)
			{
				return null;
			}

			GameObject instance = Object.Instantiate(prefab, parent.transform, false);
			instance.name = prefab.name;
			return instance;
		}
	}
}
