/*
 * Draws an outline by stacking mCopyCount tinted copies of the graphic's mesh around it instead of
 * the base Outline's four offsets. ModifyMesh reads the vertex stream into a reused list, appends
 * one shifted copy per step around an ellipse, and writes the enlarged stream back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/OutlineCustomed")]
public class UICustomOutline : Outline
{
    public int mCopyCount = 16;

    List<UIVertex> mListVerts = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
			return;

		vh.GetUIVertexStream(mListVerts);

        int new_capacity = mListVerts.Count * mCopyCount;
        mListVerts.Capacity = Mathf.Max(mListVerts.Capacity, new_capacity);

        int start = 0;
		int end = mListVerts.Count;
        for (int i = 0; i < mCopyCount; i++)
        {
            // Copies are spread evenly around an ellipse with radii effectDistance: with 16 copies
            // the step is 22.5°, i 0 gives (0, effectDistance.y) and i 4 gives (effectDistance.x,
            // 0).
            float x = Mathf.Sin(i * Mathf.PI * 2 / mCopyCount) * effectDistance.x;
            float y = Mathf.Cos(i * Mathf.PI * 2 / mCopyCount) * effectDistance.y;
            ApplyShadowZeroAlloc(mListVerts, effectColor, start, mListVerts.Count, x, y);
            // start and end move to the block the call just appended, so the next pass works on
            // that block.
            start = end;
            end = mListVerts.Count;
        }
        vh.Clear();
        vh.AddUIVertexTriangleStream(mListVerts);
    }
}
