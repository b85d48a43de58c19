// Stand-in for the Unity engine: VertexHelper, the triangle stream of a UI mesh being built.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> mStream = new List<UIVertex>();

		public void Clear()
		{
			mStream.Clear();
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(mStream);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			mStream.AddRange(verts);
		}
	}
}
