/*
 * Drives a second camera that renders objects on the reflective layer into its own 512x512 render
 * texture, from a viewpoint mirrored below the main camera, for water surfaces to sample. Start
 * copies the main camera's projection settings and points this camera at the texture. LateUpdate
 * then mirrors the main camera's position and pitch each frame and recomputes a reflection
 * strength. When variable mode is on, that strength fades with the object camera's zoom.
 * ReflectWaterController reads the texture, the mode flag and the strength, and
 * SetupRenderingController creates this component at runtime.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[RequireComponent(typeof(Camera))]
public class ReflectCameraController : MonoBehaviour
{
	public RenderTexture ReflectTexture
	{
		get
		{
			return this.mRenderTexture;
		}
	}

	public bool IsRefStrenVariable
	{
		get
		{
			return this.mIsRefStrenVariable;
		}
	}

	public float ReflectStrength
	{
		get
		{
			return this.mReflectStrength;
		}
	}

	public void ReflectCameraDisable(bool isDisable = true)
	{
		// This deactivates the whole GameObject, not only the Camera component, so LateUpdate
		// stops too and isActiveAndEnabled turns false. ReflectWaterController checks that flag to
		// zero its strength.
		this.mSelfCamera.gameObject.SetActive(!isDisable);
	}

	public void SetReflectStrengthVariable(bool isActive)
	{
		this.mIsRefStrenVariable = isActive;
	}

	private void Start()
	{
		this.mSelfTransform = base.transform;
		this.mSelfCamera = base.gameObject.GetComponent<Camera>();
		// The background is transparent white, so pixels where nothing reflective is drawn keep
		// alpha 0.
		this.mSelfCamera.backgroundColor = new Color(1f, 1f, 1f, 0f);
		this.mRenderTexture = new RenderTexture(512, 512, 24);
		this.mRenderTexture.Create();
		this.mSelfCamera.clearFlags = CameraClearFlags.SolidColor;
		this.mSelfCamera.targetTexture = this.mRenderTexture;
		this.mSelfCamera.cullingMask = Define.Layer.MASK_REF_OBJ;
		this.mMainCamera = Camera.main;
		this.mMainCameraTransform = this.mMainCamera.transform;
		this.mSelfCamera.orthographic = this.mMainCamera.orthographic;
		this.mSelfCamera.orthographicSize = this.mMainCamera.orthographicSize;
		this.mSelfCamera.fieldOfView = this.mMainCamera.fieldOfView;
		this.mSelfCamera.nearClipPlane = this.mMainCamera.nearClipPlane;
		this.mSelfCamera.farClipPlane = this.mMainCamera.farClipPlane;
		// This must come after targetTexture is assigned, because SetRenderTextureRate reads the
		// target texture's size.
		this.SetRenderTextureRate(this.mSelfCamera);
		// The camera is looked up by a fixed scene path; if the lookup finds nothing,
		// mObjectCamera stays null.
		GameObject gameObject = GameObject.Find("FarmContents(Clone)/ObjectCamera");
		if (gameObject)
		{
			this.mObjectCamera = gameObject.GetComponent<Camera>();
		}
		// Initial visibility follows the user's water-reflection option.
		this.ReflectCameraDisable(!SingletonMonoBehaviour<UserManager>.Instance.Option.IsEnabledWaterReflect);
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.mRenderTexture);
	}

	private void LateUpdate()
	{
		// Unity's overloaded null check is also true once the main camera has been destroyed.
		if (this.mMainCamera == null)
		{
			return;
		}
		// Negating local y mirrors the camera across the parent's y = 0 plane.
		this.mSelfTransform.localPosition = new Vector3(this.mMainCameraTransform.localPosition.x, -this.mMainCameraTransform.localPosition.y, this.mMainCameraTransform.localPosition.z);
		this.mSelfTransform.localRotation = this.mMainCameraTransform.localRotation;
		// Rotating by minus twice the pitch flips the pitch; for example, 30 degrees down becomes
		// 30 degrees up. A pitch reported as 330 gives -660, which lands on the same 30 degrees
		// modulo 360.
		this.mSelfTransform.Rotate(-this.mSelfTransform.localRotation.eulerAngles.x * 2f, 0f, 0f);
		this.mSelfCamera.orthographicSize = this.mMainCamera.orthographicSize;
		if (this.mIsRefStrenVariable)
		{
			// With the constants 0.25, 5 and 0.0625: size 5 gives 0.25, size 7 gives 0.25 -
			// 2*0.0625 = 0.125, and size 9 or more gives 0. Sizes below 5 exceed 0.25; for
			// example, size 3 gives 0.375.
			if (this.mObjectCamera.orthographicSize < ReflectCameraController.mRefOffCameraSize)
			{
				this.mReflectStrength = ReflectCameraController.mReflectStrengthDefault - (this.mObjectCamera.orthographicSize - ReflectCameraController.mZoomMaxCameraSize) * ReflectCameraController.mCameraSizeRate;
			}
			else
			{
				this.mReflectStrength = 0f;
			}
		}
		else
		{
			this.mReflectStrength = ReflectCameraController.mReflectStrengthDefault;
		}
	}

	/// <summary>
	/// Renders the given camera once into render_tex with only the reflective layers and no post
	/// effects, then reads pixels into tex. Clear flags, rect and culling mask are restored
	/// afterwards, but targetTexture is set to null rather than restored. ReadPixels copies from
	/// whichever RenderTexture is currently active.
	/// </summary>
	private void Render(Camera camera, RenderTexture render_tex, Texture2D tex)
	{
		CameraClearFlags clearFlags = camera.clearFlags;
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.targetTexture = render_tex;
		Rect rect = camera.rect;
		int cullingMask = camera.cullingMask;
		camera.cullingMask = Define.Layer.MASK_REF_OBJ;
		// Each post effect's enabled flag is saved so it can be restored after the render.
		PostEffectsBase[] components = camera.GetComponents<PostEffectsBase>();
		bool[] array = new bool[components.Length];
		for (int i = 0; i < components.Length; i++)
		{
			array[i] = components[i].enabled;
			components[i].enabled = false;
		}
		this.SetRenderTextureRate(camera);
		camera.Render();
		// The read rectangle is offset vertically by half the width-minus-height difference; for
		// example, a 512x256 tex starts reading at y = 128.
		float num = (float)(tex.width - tex.height) * 0.5f;
		tex.ReadPixels(new Rect(0f, num, (float)tex.width, (float)tex.height), 0, 0);
		tex.Apply();
		for (int j = 0; j < components.Length; j++)
		{
			components[j].enabled = array[j];
		}
		camera.clearFlags = clearFlags;
		camera.targetTexture = null;
		camera.rect = rect;
		camera.cullingMask = cullingMask;
	}

	/// <summary>
	/// Shrinks the camera's viewport to a centered band whose shape matches 1/ASPECT inside the
	/// target texture. ResetAspect then makes the camera recompute its aspect from the new rect.
	/// For example, with ASPECT 16/9 and a 512x512 texture, num = 0.5625 and num2 = 1, so the else
	/// branch gives a band with y = 0.21875 and height 0.5625.
	/// </summary>
	private void SetRenderTextureRate(Camera camera)
	{
		float num = 1f / Define.Screen.ASPECT;
		int width = camera.targetTexture.width;
		int height = camera.targetTexture.height;
		float num2 = (float)height / (float)width;
		if (num > num2)
		{
			float num3 = num2 / num;
			camera.rect = new Rect((1f - num3) * 0.5f, 0f, num3, 1f);
		}
		else
		{
			float num4 = num / num2;
			camera.rect = new Rect(0f, (1f - num4) * 0.5f, 1f, num4);
		}
		camera.ResetAspect();
	}

	private const int RENDER_TEX_SIZE = 512;

	private const int RENDER_TEX_DEPTH = 24;

	private Transform mSelfTransform;

	private Camera mSelfCamera;

	private Transform mMainCameraTransform;

	private Camera mMainCamera;

	private RenderTexture mRenderTexture;

	private static float mReflectStrengthDefault = 0.25f;

	private static float mZoomMaxCameraSize = 5f;

	private static float mRefOffCameraSize = 9f;

	/// <summary>
	/// Static initializers run in text order, so these use the three values above: 9 - 5 = 4, and
	/// 0.25 / 4 = 0.0625 strength per unit of camera size.
	/// </summary>
	private static float mVariationRange = ReflectCameraController.mRefOffCameraSize - ReflectCameraController.mZoomMaxCameraSize;

	private static float mCameraSizeRate = ReflectCameraController.mReflectStrengthDefault / ReflectCameraController.mVariationRange;

	/// <summary>
	/// Holds the default until the first LateUpdate sets it.
	/// </summary>
	private float mReflectStrength = ReflectCameraController.mReflectStrengthDefault;

	private bool mIsRefStrenVariable;

	private Camera mObjectCamera;
}
