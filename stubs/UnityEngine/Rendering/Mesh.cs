// Stand-in for the Unity engine: Mesh (its bounds only) and MeshFilter.
namespace UnityEngine
{
	/// Placeholder state (JSON of a mesh asset): mBounds (local bounds: m_Center, m_Extents).
	public sealed class Mesh : Object
	{
		[SerializeField] Bounds mBounds;

		public Mesh()
		{
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}
	}

	/// Serialized state (prefab fields): mMesh.
	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh mMesh;

		public Mesh sharedMesh
		{
			get { return mMesh; }
			set { mMesh = value; }
		}
	}
}
