// Stand-in for the Unity engine: BaseMeshEffect, Shadow and Outline (effects that add copies of a graphic's vertices).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	/// Serialized state (prefab fields): mEffectColor (0,0,0,0.5), mEffectDistance (1,-1),
	/// mUseGraphicAlpha (true).
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color mEffectColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
		[SerializeField] Vector2 mEffectDistance = new Vector2(1.0f, -1.0f);
		[SerializeField] bool mUseGraphicAlpha = true;

		public Color effectColor
		{
			get { return mEffectColor; }
			set { mEffectColor = value; }
		}

		public Vector2 effectDistance
		{
			get { return mEffectDistance; }
			set { mEffectDistance = value; }
		}

		// Appends a copy of verts[start..end) and turns the originals into the shadow: moved by
		// (x, y) and given the colour, so the copies draw over it.
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int needed = verts.Count + end - start;
			if (verts.Capacity < needed)
			{
				verts.Capacity = needed;
			}
			for (int i = start; i < end; i++)
			{
				UIVertex vertex = verts[i];
				verts.Add(vertex);
				vertex.position = new Vector3(vertex.position.x + x, vertex.position.y + y, vertex.position.z);
				Color32 shadow_color = color;
				if (mUseGraphicAlpha)
				{
					shadow_color.a = (byte)(shadow_color.a * verts[i].color.a / 255);
				}
				vertex.color = shadow_color;
				verts[i] = vertex;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

	public class Outline : Shadow
	{
		// Four shadows, one toward each corner.
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			float[] xs = { effectDistance.x, effectDistance.x, -effectDistance.x, -effectDistance.x };
			float[] ys = { effectDistance.y, -effectDistance.y, effectDistance.y, -effectDistance.y };
			int start = 0;
			int end = verts.Count;
			for (int i = 0; i < xs.Length; i++)
			{
				ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, xs[i], ys[i]);
				start = end;
				end = verts.Count;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
