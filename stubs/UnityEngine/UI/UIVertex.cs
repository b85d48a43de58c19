// Stand-in for the Unity engine: UIVertex, a vertex of a UI mesh.
namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;

		public static UIVertex simpleVert
		{
			get
			{
				UIVertex vertex = new UIVertex();
				vertex.normal = Vector3.back;
				vertex.color = new Color32(255, 255, 255, 255);
				return vertex;
			}
		}
	}
}
