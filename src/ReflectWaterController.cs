/*
 * Feeds a water mesh's material with the reflection texture from ReflectCameraController, plus
 * pattern, noise and scrolling UV parameters. Start finds the reflect controller through the main
 * camera's SetupRenderingController and sets the sampling and texture uniforms once. LateUpdate
 * pushes the per-frame values and advances a scroll offset. When the reflect camera object is
 * inactive, the strength uniform is zeroed once and updates pause until the object is active
 * again.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ReflectWaterController : MonoBehaviour
{
	public float ReflectStrength
	{
		get
		{
			return this.mReflectStrength;
		}
	}

	public Texture2D PatternTexture
	{
		get
		{
			return this.mPatternTexture;
		}
	}

	public float PatternStrength
	{
		get
		{
			return this.mPatternStrength;
		}
	}

	public Texture2D NoiseTexture
	{
		get
		{
			return this.mNoiseTexture;
		}
	}

	public float NoiseStrength
	{
		get
		{
			return this.mNoiseStrength;
		}
	}

	public Vector2 ScrollSpeed
	{
		get
		{
			return this.mScrollSpeed;
		}
	}

	/// <summary>
	/// A null source leaves every value unchanged, and textures are shared by reference. Pattern
	/// and noise textures reach the material only in Start, so copying after Start changes only the
	/// values sent in LateUpdate.
	/// </summary>
	public void Copy(ReflectWaterController src)
	{
		if (src == null)
		{
			return;
		}
		this.mReflectStrength = src.ReflectStrength;
		this.mPatternTexture = src.PatternTexture;
		this.mPatternStrength = src.PatternStrength;
		this.mNoiseTexture = src.NoiseTexture;
		this.mNoiseStrength = src.NoiseStrength;
		this.mScrollSpeed = src.ScrollSpeed;
	}

	private void Start()
	{
		if (Camera.main != null)
		{
			SetupRenderingController component = Camera.main.gameObject.GetComponent<SetupRenderingController>();
			this.mReflectCameraController = component.GetReflectCameraController();
		}
		this.mMeshRenderer = base.gameObject.GetComponent<MeshRenderer>();
		// These are the same numbers SetRenderTextureRate uses for its band. For ASPECT 16/9, the
		// coefficient is 0.5625 and the offset is 0.21875, which lets the shader map into that
		// band of the reflect texture.
		this.mSamplingCoefficient = 1f / Define.Screen.ASPECT;
		this.mSamplingOffset = (1f - this.mSamplingCoefficient) * 0.5f;
		// Accessing Renderer.material gives this renderer its own material instance. Without a
		// controller nothing is set, and LateUpdate returns early as well.
		if (this.mReflectCameraController)
		{
			this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._SamplingOffset, this.mSamplingOffset);
			this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._SamplingCoefficient, this.mSamplingCoefficient);
			this.mMeshRenderer.material.SetTexture(ReflectWaterController.Uniforms._PatternTex, this.mPatternTexture);
			this.mMeshRenderer.material.SetTexture(ReflectWaterController.Uniforms._NoiseTex, this.mNoiseTexture);
		}
	}

	private void LateUpdate()
	{
		if (this.mReflectCameraController == null)
		{
			return;
		}
		if (!this.mReflectCameraController.isActiveAndEnabled)
		{
			// mIsActiveRender starts true, so the first inactive frame writes 0 and later inactive
			// frames skip the write.
			if (this.mIsActiveRender)
			{
				this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._ReflectStrength, 0f);
				this.mIsActiveRender = false;
			}
			return;
		}
		this.mIsActiveRender = true;
		RenderTexture reflectTexture = this.mReflectCameraController.ReflectTexture;
		this.mMeshRenderer.material.SetTexture(ReflectWaterController.Uniforms._ReflectTex, reflectTexture);
		// The strength comes either from the camera's zoom-driven value or from this water's own
		// serialized value.
		if (this.mReflectCameraController.IsRefStrenVariable)
		{
			this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._ReflectStrength, this.mReflectCameraController.ReflectStrength);
		}
		else
		{
			this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._ReflectStrength, this.mReflectStrength);
		}
		this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._PatternStrength, this.mPatternStrength);
		this.mMeshRenderer.material.SetFloat(ReflectWaterController.Uniforms._NoiseStrength, this.mNoiseStrength);
		// The offset is sent before it is advanced, so the material always receives the previous
		// frame's value.
		this.mMeshRenderer.material.SetVector(ReflectWaterController.Uniforms._TextureOffset, this.mTextureOffset);
		this.mTextureOffset += this.mScrollSpeed * SystemUtility.GetUVScrollCorrectValue(Time.deltaTime);
		// Each component is pulled back by one when it passes 1 or -1; for example, x = 1.03
		// becomes 0.03.
		if (this.mTextureOffset.x > 1f)
		{
			this.mTextureOffset.x -= 1f;
		}
		else if (this.mTextureOffset.x < -1f)
		{
			this.mTextureOffset.x += 1f;
		}
		if (this.mTextureOffset.y > 1f)
		{
			this.mTextureOffset.y -= 1f;
		}
		else if (this.mTextureOffset.y < -1f)
		{
			this.mTextureOffset.y += 1f;
		}
	}

	[SerializeField]
	[Range(0f, 1f)]
	private float mReflectStrength = 0.25f;

	[SerializeField]
	private Texture2D mPatternTexture;

	[SerializeField]
	[Range(0f, 1f)]
	private float mPatternStrength = 0.25f;

	[SerializeField]
	private Texture2D mNoiseTexture;

	[SerializeField]
	[Range(0f, 1f)]
	private float mNoiseStrength = 0.01f;

	[SerializeField]
	private Vector2 mScrollSpeed;

	private ReflectCameraController mReflectCameraController;

	private MeshRenderer mMeshRenderer;

	private Vector2 mTextureOffset;

	private float mSamplingOffset;

	private float mSamplingCoefficient;

	private bool mIsActiveRender = true;

	/// <summary>
	/// Property IDs are computed once so each SetFloat call avoids a string lookup.
	/// </summary>
	private static class Uniforms
	{
		internal static readonly int _ReflectTex = Shader.PropertyToID("_ReflectTex");

		internal static readonly int _ReflectStrength = Shader.PropertyToID("_ReflectStrength");

		internal static readonly int _PatternTex = Shader.PropertyToID("_PatternTex");

		internal static readonly int _PatternStrength = Shader.PropertyToID("_PatternStrength");

		internal static readonly int _NoiseTex = Shader.PropertyToID("_NoiseTex");

		internal static readonly int _NoiseStrength = Shader.PropertyToID("_NoiseStrength");

		internal static readonly int _TextureOffset = Shader.PropertyToID("_TextureOffset");

		internal static readonly int _SamplingOffset = Shader.PropertyToID("_SamplingOffset");

		internal static readonly int _SamplingCoefficient = Shader.PropertyToID("_SamplingCoefficient");
	}
}
