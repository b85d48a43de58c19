// Stand-in for the Unity engine: LayerMask and the project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the project's user layers from 8 on. Prefab data writes
		// GameObject layers with these numbers.
		static readonly string[] sLayerNames = new string[32]
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Ground", "Character", "Obstacle", "ObstacleShadow", null, null, null, null,
			null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null,
		};

		int mMask;

		public int value
		{
			get { return mMask; }
			set { mMask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.mMask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.mMask = intVal;
			return mask;
		}

		// -1 for a name that is not a layer of the project.
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(sLayerNames, layerName);
		}
	}
}
