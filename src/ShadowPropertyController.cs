/*
 * Pushes a shadow texture, shadow color and light view-projection matrix into the materials of
 * every renderer under objects tagged as ground. The texture and matrix come from delegates that
 * other code installs, and the material list stays empty until UpdateTargets is called. Start
 * reads the user's shadow option and calls ShadowPropertyDisable, which writes the values once and
 * toggles enabled, so LateUpdate either keeps refreshing the materials each frame or stops. In
 * alpha-variable mode LateUpdate fades the written alpha toward the serialized alpha while the
 * shadow camera is enabled, and toward zero while it is not.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowPropertyController : MonoBehaviour
{
	//Public---------------------------------------------------
	public delegate RenderTexture GetRenderTextureDelegate();
	public delegate Matrix4x4 GetMatrixDelegate();
	//---------------------------------------------------Public

	//Private--------------------------------------------------
	//----------------------------------------------Serialize

	[SerializeField]
	private Color mShadowColor = new Color();
	//------------------------------------NonBinding/Unmatrix
	private GetRenderTextureDelegate mGetShadowTextureDelegate = null;
	/// <summary>
	/// LateUpdate does nothing until both delegates have been set.
	/// </summary>
	private GetMatrixDelegate mGetLightVPMatrixDelegate = null;

	private ShadowCameraController mShadowCameraController = null;
	/// <summary>
	/// When true, LateUpdate writes mShadowVariableColor, which fades, instead of mShadowColor
	/// directly.
	/// </summary>
	private bool mIsShadowAlphaVariable = false;
	/// <summary>
	/// Holds shared materials, so every value written here affects all renderers that use the same
	/// material.
	/// </summary>
	private List<Material> mListMaterial = new List<Material>();
	/// <summary>
	/// Working color for the fade; Start copies mShadowColor into it, and only its alpha changes
	/// afterwards.
	/// </summary>
	private Color mShadowVariableColor;
	//--------------------------------------------------Private

	private static class Uniforms
	{
		/// <summary>
		/// Property IDs are resolved once, so the per-frame setters avoid string lookups.
		/// </summary>
		internal static readonly int _ShadowTex = Shader.PropertyToID("_ShadowTex");
		internal static readonly int _ShadowColor = Shader.PropertyToID("_ShadowColor");
		internal static readonly int _LightVP = Shader.PropertyToID("_LightVP");
	}

	public void SetRenderTextureDelegate(GetRenderTextureDelegate get_shadow_tex_func)
	{
		mGetShadowTextureDelegate = get_shadow_tex_func;
	}
	public void SetLightVPMatrixDelegate(GetMatrixDelegate get_matrix_func)
	{
		mGetLightVPMatrixDelegate = get_matrix_func;
	}

	public void UpdateTargets()
	{
		// Clearing first makes repeated calls rebuild the list rather than append to it.
		mListMaterial.Clear();

		// Deduplication in AddToList is per object, so a material shared by two ground objects is
		// listed twice and simply receives the same values twice.
		var ground_list = GameObject.FindGameObjectsWithTag( Define.Tag.GROUND );
		for( int index = 0; index < ground_list.Length; ++index )
		{
			AddToList( ground_list[ index ] );
		}

	}

	public void SetShadowAlphaVariable( bool isActive )
	{
		mIsShadowAlphaVariable = isActive;
	}

	public void ShadowPropertyDisable( bool isDisable = true )
	{
		// With no texture delegate there is nothing to write, so only the enabled flag changes.
		if( mGetShadowTextureDelegate == null )
		{
			enabled = !isDisable;
			return;
		}

		var shadow_tex = mGetShadowTextureDelegate();
		var vp_matrix = mGetLightVPMatrixDelegate();
		Color shadow_color = mShadowColor;

		// Disabling writes alpha zero because enabled becomes false below, which stops LateUpdate,
		// and the last values written stay on the materials.
		if( isDisable == true )
		{
			shadow_color.a = 0.0f;
		}

		for( int index = 0; index < mListMaterial.Count; ++index )
		{
			if( mListMaterial[ index ] == null )
			{
				continue;
			}
			
			mListMaterial[ index ].SetTexture( Uniforms._ShadowTex, shadow_tex );
			mListMaterial[ index ].SetColor( Uniforms._ShadowColor, shadow_color );
			mListMaterial[ index ].SetMatrix( Uniforms._LightVP, vp_matrix );
		}
		// Disabling the component stops LateUpdate; re-enabling it lets LateUpdate resume the
		// per-frame writes.
		enabled = !isDisable;
	}

	void Start()
	{
		// Assumes the main camera carries a SetupRenderingController; the shadow camera it returns
		// is queried in alpha-variable mode.
		SetupRenderingController src = Camera.main.gameObject.GetComponent<SetupRenderingController>();
		mShadowCameraController = src.GetShadowCameraController();
		mShadowVariableColor = mShadowColor;

		// The option being off gives isDisable true, which hides the shadows and stops the
		// per-frame updates.
		ShadowPropertyDisable( !SingletonMonoBehaviour<UserManager>.Instance.Option.IsEnabledShadow );
	}

	void LateUpdate()
	{
		if( mGetShadowTextureDelegate == null || mGetLightVPMatrixDelegate == null )
		{
			return;
		}

		var shadow_tex = mGetShadowTextureDelegate();
		var vp_matrix = mGetLightVPMatrixDelegate();

		if( mIsShadowAlphaVariable == false )
		{
			//シャドウの透明度を変更しないなら即適用.
			for( int index = 0; index < mListMaterial.Count; ++index )
			{
				if( mListMaterial[ index ] == null )
				{
					continue;
				}

				mListMaterial[ index ].SetTexture( Uniforms._ShadowTex, shadow_tex );
				mListMaterial[ index ].SetColor( Uniforms._ShadowColor, mShadowColor );
				mListMaterial[ index ].SetMatrix( Uniforms._LightVP, vp_matrix );
			}
		}
		else
		{
			//シャドウの透明度を変更するなら徐々に反映.
			if( mShadowCameraController.IsEnabledCamera() == true )
			{
				// The step is per frame, not per second. Example: a target alpha of 0.5 reached
				// from 0 takes 50 frames.
				if( mShadowVariableColor.a < mShadowColor.a )
				{
					mShadowVariableColor.a += 0.01f;
					if( mShadowVariableColor.a > mShadowColor.a )
					{
						// Clamps the overshoot, for example 0.495 + 0.01 becomes 0.5.
						mShadowVariableColor.a = mShadowColor.a;
					}
				}
			}
			else
			{
				// Fades out by the same step while the shadow camera is off, stopping at zero.
				if( mShadowVariableColor.a > 0.0f )
				{
					mShadowVariableColor.a -= 0.01f;
					if( mShadowVariableColor.a < 0.0f )
					{
						mShadowVariableColor.a = 0.0f;
					}
				}
			}
			for( int index = 0; index < mListMaterial.Count; ++index )
			{
				if( mListMaterial[ index ] == null )
				{
					continue;
				}

				mListMaterial[ index ].SetTexture( Uniforms._ShadowTex, shadow_tex );
				mListMaterial[ index ].SetColor( Uniforms._ShadowColor, mShadowVariableColor );
				mListMaterial[ index ].SetMatrix( Uniforms._LightVP, vp_matrix );
			}
		}
	}

	private void AddToList( GameObject obj )
	{
		// Includes renderers on obj itself as well as on its children.
		var render_list = obj.GetComponentsInChildren<Renderer>();
		if( render_list == null )
		{
			return;
		}

		// The set is local to this object, so it only filters materials repeated among this
		// object's renderers.
		HashSet<int> mat_set = new HashSet<int>();

		for( int index = 0; index < render_list.Length; ++index )
		{
			if( render_list[ index ] == null )
			{
				continue;
			}

			for( int mat_idx = 0; mat_idx < render_list[ index ].sharedMaterials.Length; ++mat_idx )
			{
				if( render_list[ index ].sharedMaterials[ mat_idx ] == null )
				{
					continue;
				}
				// Materials are identified by GetHashCode; the first occurrence is kept.
				int hash = render_list[ index ].sharedMaterials[ mat_idx ].GetHashCode();
				if( mat_set.Contains( hash ) == true )
				{
					continue;
				}

				mat_set.Add( hash );
				mListMaterial.Add( render_list[ index ].sharedMaterials[ mat_idx ] );
			}
		}
	}
}
