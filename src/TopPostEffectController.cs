/*
 * Full-screen image effect on its camera that blits the source through a material built from a
 * serialized shader. Other code feeds it through setters and a delegate: transition rate, effect
 * intensity, per-effect color and blend-rate lists, and sub-buffer render textures. OnRenderImage
 * reads all of these each frame, together with the serialized overlay, effect and alpha-blend
 * textures. It also derives an overlay scroll offset from the camera position seen at the previous
 * render. CheckResources creates the material lazily through the PostEffectsBase helpers; if
 * support fails, the source is copied unchanged, and OnDestroy destroys the material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[AddComponentMenu("Image Effects/Custom/TopPostEffect")]
[RequireComponent(typeof(Camera))]
public class TopPostEffectController : PostEffectsBase
{
	/// <summary>
	/// OnRenderImage reads elements 1 and 2 of the returned array, so it must hold at least three
	/// textures.
	/// </summary>
	public delegate RenderTexture[] GetRenderTexturesDelegate();

	//Private--------------------------------------------------
	//----------------------------------------------Serialize
	[SerializeField]
	[Range( 0.0f, 1.0f )]
	private float mOverlayIntensity = 0.15f;
	[SerializeField]
	[Range( 0.0f, 4.0f )]
	private float mOverlayScale = 1.0f;
	[SerializeField]
	[Range( 1.0f, 2.0f )]
	private float mAddBlendCoefficient = 2.0f;
	[SerializeField]
	[Range( 0.0f, 1.0f )]
	private float mAlphaBlendIntensity = 1.0f;

	[SerializeField]
	private Shader mTopPostEffectShader = null;

	[SerializeField]
	private Texture mOverlayTexture = null;
	[SerializeField]
	private Texture mEffectTexture = null;
	[SerializeField]
	private Texture mAlphaBlendTexture = null;
	//------------------------------------NonBinding/Unmatrix
	private Material mTopPostEffectMaterial = null;

	private GetRenderTexturesDelegate mGetRenderTexturesDelegate = null;
	private float mTransitionRate = 0.0f;
	/// <summary>
	/// The lists are kept by reference, so changes the caller makes to them appear at the next
	/// render without calling the setters again.
	/// </summary>
	private List<Color> mListEffectColor = null;
	private List<float> mListEffectBlendRate = null;
	/// <summary>
	/// Awake sets this to 1, so the effect is at full strength until SetPostEffectIntencity is
	/// called.
	/// </summary>
	private float mPostEffectIntencity = 0.0f;

	private Camera mCamera;
	/// <summary>
	/// Camera position from the previous render; the overlay offset is computed from it.
	/// </summary>
	private Vector3 mPosPrev;
	//--------------------------------------------------Private

	private static class Uniforms
	{
		internal static readonly int _OverlayTex = Shader.PropertyToID("_OverlayTex");
		internal static readonly int _EffectTex = Shader.PropertyToID("_EffectTex");
		internal static readonly int _AlphaBlendTex = Shader.PropertyToID("_AlphaBlendTex");
		internal static readonly int _SubBufferTex1 = Shader.PropertyToID("_SubBufferTex1");
		internal static readonly int _SubBufferTex2 = Shader.PropertyToID("_SubBufferTex2");

		internal static readonly int _OverlayIntensity = Shader.PropertyToID("_OverlayIntensity");
		internal static readonly int _OverlayScale = Shader.PropertyToID("_OverlayScale");
		internal static readonly int _OverlayOffset = Shader.PropertyToID("_OverlayOffset");
		internal static readonly int _TransitionRate = Shader.PropertyToID("_TransitionRate");
		internal static readonly int _EffectIntensity = Shader.PropertyToID("_EffectIntensity");
		internal static readonly int _EffectColorArray = Shader.PropertyToID("_EffectColorArray");
		internal static readonly int _EffectBlendRateArray = Shader.PropertyToID("_EffectBlendRateArray");
		internal static readonly int _AdditiveBlendCoefficient = Shader.PropertyToID("_AdditiveBlendCoefficient");
		internal static readonly int _AlphaBlendIntensity = Shader.PropertyToID("_AlphaBlendIntensity");
		internal static readonly int _VerticalDirection = Shader.PropertyToID("_VerticalDirection");
	}

	public void SetRenderTextureDelegate(GetRenderTexturesDelegate render_tex_func)
	{
		mGetRenderTexturesDelegate = render_tex_func;
	}
	public void SetTransitionRate(float transition_rate)
	{
		mTransitionRate = transition_rate;
	}
	public void SetColorList(List<Color> list_color)
	{
		mListEffectColor = list_color;
	}
	public void SetBlendRateList(List<float> list_rate)
	{
		mListEffectBlendRate = list_rate;
	}
	public void SetPostEffectIntencity(float intencity)
	{
		mPostEffectIntencity = intencity;
	}

	public void CorrectVertical()
	{
		if( mTopPostEffectMaterial != null )
		{
			// Has no effect until CheckResources has created the material, which happens at the
			// first render.
			mTopPostEffectMaterial.SetFloat( Uniforms._VerticalDirection, 1.0f );
		}
	}
	public void InvertVertical()
	{
		if( mTopPostEffectMaterial != null )
		{
			mTopPostEffectMaterial.SetFloat( Uniforms._VerticalDirection, -1.0f );
		}
	}

	void Awake()
	{
		mCamera = gameObject.GetComponent<Camera>();
		// Seeding with the current position gives the first frame an offset that matches where the
		// camera starts.
		mPosPrev = transform.position;

		mPostEffectIntencity = 1.0f;
	}

	void OnDestroy()
	{
		if( mTopPostEffectMaterial != null )
		{
			DestroyImmediate( mTopPostEffectMaterial );
			mTopPostEffectMaterial = null;
		}
	}

	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		// Fallback when the shader or platform is unsupported: copy the image unchanged.
		if( CheckResources() == false )
		{
			Graphics.Blit( source, destination );
			return;
		}

		// orthographicSize times Define.Screen.ASPECT; this scales the horizontal offset, while
		// the vertical offset uses orthographicSize alone.
		float cameraToUv = mCamera.orthographicSize * Define.Screen.ASPECT;
		// The horizontal offset follows x minus z and the vertical offset follows x plus z.
		// Example: a previous position of (2, 0, 1) with scale 1 gives numerators 1 and 3.
		float x = ( mPosPrev.x - mPosPrev.z ) * mOverlayScale / ( cameraToUv * Define.Screen.WORLD_TO_SCREEN_X );
		float y = ( ( mPosPrev.x + mPosPrev.z ) * mOverlayScale ) / ( mCamera.orthographicSize * Define.Screen.WORLD_TO_SCREEN_Y );
		// Height also shifts the overlay vertically, with its own divisor constant.
		y += mPosPrev.y * mOverlayScale / ( mCamera.orthographicSize * Define.Screen.WORLD_TO_SCREEN_Y2 );
		// The position is stored after the offset is computed, so the overlay lags the camera by
		// one frame.
		mPosPrev = transform.position;

		mTopPostEffectMaterial.SetTexture( Uniforms._OverlayTex, mOverlayTexture );
		mTopPostEffectMaterial.SetTexture( Uniforms._EffectTex, mEffectTexture );
		mTopPostEffectMaterial.SetTexture( Uniforms._AlphaBlendTex, mAlphaBlendTexture );
		mTopPostEffectMaterial.SetFloat( Uniforms._OverlayIntensity, mOverlayIntensity );
		mTopPostEffectMaterial.SetFloat( Uniforms._OverlayScale, mOverlayScale );
		mTopPostEffectMaterial.SetVector( Uniforms._OverlayOffset, new Vector2( x, y ) );
		mTopPostEffectMaterial.SetFloat( Uniforms._TransitionRate, mTransitionRate );
		mTopPostEffectMaterial.SetFloat( Uniforms._EffectIntensity, mPostEffectIntencity );
		// When a list is null or empty, no array is sent this frame.
		if( mListEffectColor != null && mListEffectColor.Count > 0 )
		{
			mTopPostEffectMaterial.SetColorArray( Uniforms._EffectColorArray, mListEffectColor );
		}
		if( mListEffectBlendRate != null && mListEffectBlendRate.Count > 0 )
		{
			mTopPostEffectMaterial.SetFloatArray( Uniforms._EffectBlendRateArray, mListEffectBlendRate );
		}
		mTopPostEffectMaterial.SetFloat( Uniforms._AdditiveBlendCoefficient, mAddBlendCoefficient );
		mTopPostEffectMaterial.SetFloat( Uniforms._AlphaBlendIntensity, mAlphaBlendIntensity );
		// Without a delegate the sub-buffer textures are not set this frame.
		if( mGetRenderTexturesDelegate != null )
		{
			RenderTexture[] render_textures = mGetRenderTexturesDelegate();
			mTopPostEffectMaterial.SetTexture( Uniforms._SubBufferTex1, render_textures[ 1 ] );
			mTopPostEffectMaterial.SetTexture( Uniforms._SubBufferTex2, render_textures[ 2 ] );
		}

		// Repeat wrapping lets shader samples outside 0 to 1 wrap; this changes the source
		// texture's own setting.
		source.wrapMode = TextureWrapMode.Repeat;

		Graphics.Blit( source, destination, mTopPostEffectMaterial );
	}

	public override bool CheckResources()
	{
		// The false argument requests no depth texture support.
		CheckSupport( false );
		// Reuses the existing material when it is still valid, otherwise builds one from
		// mTopPostEffectShader.
		mTopPostEffectMaterial = CheckShaderAndCreateMaterial( mTopPostEffectShader, mTopPostEffectMaterial );

		if( !isSupported )
		{
			ReportAutoDisable();
		}

		return isSupported;
	}
}
