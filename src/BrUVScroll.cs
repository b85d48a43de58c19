/*
 * Scrolls the texture offsets of one material on a child renderer every frame. Start, or
 * SetMaterial at any time, picks the first material on the first child MeshRenderer (or, when
 * there is none, the first SkinnedMeshRenderer) whose name contains mTargetMaterialName, and
 * applies the stored offsets to it. Update then adds the per-axis speeds, scaled by
 * SystemUtility.GetUVScrollCorrectValue of the frame time, folds each offset back into the 0 to 1
 * range, and writes _MainTex and, when mShouldUseTexture2 is set, _Texture2.
 */
using UnityEngine;

public class BrUVScroll : MonoBehaviour
{
	public string mTargetMaterialName;
	/// <summary>
	/// Stays null until a matching material is found; Update does nothing while it is null.
	/// </summary>
	private Material mMaterial;

	public bool			mShouldUseTexture2;
	private string		mTexture1				= "_MainTex";
	private string		mTexture2				= "_Texture2";
	/// <summary>
	/// Starting offset, and after Start the running offset that Update advances by the Move fields
	/// each frame.
	/// </summary>
	public Vector2		mTexture1Offset			= new Vector2(0.8f, 0.8f);
	public float		mTexture1Move_x			= 0.001f;
	public float		mTexture1Move_y			= 0.001f;
	public Vector2		mTexture2Offset			= new Vector2(0.3f, 0.3f);
	public float		mTexture2Move_x			= -0.001f;
	public float		mTexture2Move_y			= -0.001f;

	void Start()
	{
		// An empty target name leaves mMaterial null, so the component stays idle unless
		// SetMaterial is called later.
		if(string.IsNullOrEmpty(mTargetMaterialName)){ return; }
		MeshRenderer mesh_renderer = GetComponentInChildren<MeshRenderer>();
		if(mesh_renderer == null){
			SkinnedMeshRenderer skin_mesh_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
			// Renderer.materials hands back per-renderer instances, so offsets set here change
			// only this object.
			foreach(Material currentMat in skin_mesh_renderer.materials)
			{
				// Contains rather than equality, since instanced material names carry an added
				// suffix such as " (Instance)"; the first match wins because of the break.
				if(currentMat.name.Contains(mTargetMaterialName))
				{
					mMaterial = currentMat;
					mMaterial.SetTextureOffset(mTexture1, mTexture1Offset);
					if(mShouldUseTexture2)
					{
						mMaterial.SetTextureOffset(mTexture2, mTexture2Offset);
					}
					break;
				}
			}
		}else{
			foreach(Material currentMat in mesh_renderer.materials)
			{
				if(currentMat.name.Contains(mTargetMaterialName))
				{
					mMaterial = currentMat;
					mMaterial.SetTextureOffset(mTexture1, mTexture1Offset);
					if(mShouldUseTexture2)
					{
						mMaterial.SetTextureOffset(mTexture2, mTexture2Offset);
					}
					break;
				}
			}
		}
	}

	void Update()
	{
		if(mMaterial == null){ return; }
		// Scales the per-frame moves by the frame time so the scroll speed does not follow the
		// frame rate.
		float correctValue = SystemUtility.GetUVScrollCorrectValue(Time.deltaTime);

		mTexture1Offset.x = mTexture1Offset.x + (mTexture1Move_x * correctValue);
		mTexture1Offset.y = mTexture1Offset.y + (mTexture1Move_y * correctValue);

		// Folds by one whole unit to stay in the 0 to 1 range: 0.9995 + 0.001 = 1.0005 becomes
		// 0.0005, and -0.0005 becomes 0.9995.
		if(mTexture1Offset.x >= 1f){ mTexture1Offset.x -= 1f; }
		if(mTexture1Offset.x <= 0f){ mTexture1Offset.x += 1f; }
		if(mTexture1Offset.y >= 1f){ mTexture1Offset.y -= 1f; }
		if(mTexture1Offset.y <= 0f){ mTexture1Offset.y += 1f; }

		if(mShouldUseTexture2)
		{
			mTexture2Offset.x = mTexture2Offset.x + (mTexture2Move_x * correctValue);
			mTexture2Offset.y = mTexture2Offset.y + (mTexture2Move_y * correctValue);

			if(mTexture2Offset.x >= 1f){ mTexture2Offset.x -= 1f; }
			if(mTexture2Offset.x <= 0f){ mTexture2Offset.x += 1f; }
			if(mTexture2Offset.y >= 1f){ mTexture2Offset.y -= 1f; }
			if(mTexture2Offset.y <= 0f){ mTexture2Offset.y += 1f; }
		}

		// Written every frame, since the offsets change every frame.
		mMaterial.SetTextureOffset(mTexture1, mTexture1Offset);

		if(mShouldUseTexture2)
		{
			mMaterial.SetTextureOffset(mTexture2, mTexture2Offset);
		}
	}
	/// <summary>
	/// Same search as Start but with no empty-name check, and it keeps the offsets already
	/// advanced; when nothing matches, the previous mMaterial stays in use.
	/// </summary>
	public void SetMaterial(string matName)
	{
		mTargetMaterialName = matName;
		MeshRenderer mesh_renderer = GetComponentInChildren<MeshRenderer>();
		if(mesh_renderer == null){
			SkinnedMeshRenderer skin_mesh_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
			foreach(Material currentMat in skin_mesh_renderer.materials)
			{
				if(currentMat.name.Contains(mTargetMaterialName))
				{
					mMaterial = currentMat;
					mMaterial.SetTextureOffset(mTexture1, mTexture1Offset);
					if(mShouldUseTexture2)
					{
						mMaterial.SetTextureOffset(mTexture2, mTexture2Offset);
					}
					break;
				}
			}
		}else{
			foreach(Material currentMat in mesh_renderer.materials)
			{
				if(currentMat.name.Contains(mTargetMaterialName))
				{
					mMaterial = currentMat;
					mMaterial.SetTextureOffset(mTexture1, mTexture1Offset);
					if(mShouldUseTexture2)
					{
						mMaterial.SetTextureOffset(mTexture2, mTexture2Offset);
					}
					break;
				}
			}
		}
	}
}
