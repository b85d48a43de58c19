/*
 * Switches facial expressions by moving the vertical texture offset of the eye and mouth
 * materials. The texture is taken to hold face_type_num expressions stacked vertically. Both
 * materials are found by name under this object and share the same offset step.
 */
using UnityEngine;

public class FaceController : MonoBehaviour
{
	private static readonly int _MainTex = Shader.PropertyToID("_MainTex");

	private Material mEyeMaterial = null;
	private Material mMouthMaterial = null;
	private float mFaceOffset;

	public void Initialize(string eye_mesh_name , string mouth_mesh_name, int face_type_num)
	{
		mEyeMaterial	= GetMaterial(eye_mesh_name);
		mMouthMaterial	= GetMaterial(mouth_mesh_name);
		// Example: 4 face types give a step of 0.25, so type 2 sets offset y to 0.5; zero or fewer
		// types leave every offset at 0.
		mFaceOffset		= face_type_num > 0 ? 1.0f / face_type_num : 0.0f;
	}

	public void ChangeFace(int type)
	{
		SetTextureOffset(mEyeMaterial	,type);
		SetTextureOffset(mMouthMaterial, type);
	}

	private Material GetMaterial(string mesh_name)
	{
		Transform[] transform = GetComponentsInChildren<Transform>();
		if (transform == null) {
			return null;
		}
		SkinnedMeshRenderer skinned_mesh_renderer;
		for (int i = 0; i < transform.Length; i++) {

			if (transform[i].name == mesh_name) {
				skinned_mesh_renderer = transform[i].GetComponent<SkinnedMeshRenderer>();
				if (skinned_mesh_renderer != null) {
					return skinned_mesh_renderer.materials[0];
				}
			}
		}

		return null;
	}

	private void SetTextureOffset(Material material,int type)
	{
		if(material == null) {
			return;
		}

		Vector2 offset	= Vector2.zero;
		// The horizontal offset is kept, so only the row changes.
		offset.x		= material.GetTextureOffset(_MainTex).x;
		offset.y		= mFaceOffset * type;
		material.SetTextureOffset(_MainTex, offset);
	}
}
