// Stand-in for the Unity engine: UnityEngine.AI.NavMeshModifierVolume (NavMesh components), a box of the navigation mesh baked as another area: the stand-in's mesh belongs to that area inside the live volumes, to Walkable elsewhere.
using System.Collections.Generic;

namespace UnityEngine.AI
{
	/// Serialized state (prefab fields): mSize (4,3,4), mCenter (0,1,0), mArea (0, Walkable).
	public sealed class NavMeshModifierVolume : Behaviour
	{
		static readonly List<NavMeshModifierVolume> sVolumes = new List<NavMeshModifierVolume>();

		[SerializeField] Vector3 mSize = new Vector3(4.0f, 3.0f, 4.0f);
		[SerializeField] Vector3 mCenter = new Vector3(0.0f, 1.0f, 0.0f);
		[SerializeField] int mArea;

		static NavMeshModifierVolume()
		{
			EngineLoop.EngineReset += () => sVolumes.Clear();
		}

		public NavMeshModifierVolume()
		{
			sVolumes.Add(this);
		}

		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public int area
		{
			get { return mArea; }
			set { mArea = value; }
		}

		// The area of the mesh at the point: the first live volume holding it, else Walkable.
		internal static int AreaAt(Vector3 point)
		{
			sVolumes.RemoveAll(volume => volume.mDestroyed);
			foreach (NavMeshModifierVolume volume in sVolumes)
			{
				if (!volume.isActiveAndEnabled)
				{
					continue;
				}
				Vector3 local = volume.transform.InverseTransformPointInternal(point) - volume.mCenter;
				if (Mathf.Abs(local.x) <= volume.mSize.x * 0.5f && Mathf.Abs(local.y) <= volume.mSize.y * 0.5f && Mathf.Abs(local.z) <= volume.mSize.z * 0.5f)
				{
					return volume.mArea;
				}
			}
			return 0;
		}
	}
}
