/*
 * At Awake, splits the main camera's work across three sibling cameras, ObjectCamera,
 * ReflectCamera and ShadowCamera, created under the same parent. It keeps their controllers for
 * the getters to expose. ObjectCamera takes over the main camera's clear flags, background and
 * culling mask and tracks it, after which the main camera clears nothing and culls every layer.
 * The getters return null, or an identity matrix, when the matching controller is missing.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class SetupRenderingController : MonoBehaviour
{
	public RenderTexture[] GetRenderTextures()
	{
		if (this.mMultipleRenderTargetController == null)
		{
			return null;
		}
		return this.mMultipleRenderTargetController.RenderTextures;
	}

	public ShadowCameraController GetShadowCameraController()
	{
		return this.mShadowCameraController;
	}

	public RenderTexture GetShadowTexture()
	{
		if (this.mShadowCameraController == null)
		{
			return null;
		}
		return this.mShadowCameraController.ShadowTexture;
	}

	public Matrix4x4 GetShadowCameraVPMatrix()
	{
		if (this.mShadowCameraController == null)
		{
			return Matrix4x4.identity;
		}
		return this.mShadowCameraController.GetVPMatrix();
	}

	public ReflectCameraController GetReflectCameraController()
	{
		return this.mReflectCameraController;
	}

	private void Awake()
	{
		Camera component = base.gameObject.GetComponent<Camera>();
		GameObject gameObject = new GameObject("ObjectCamera");
		// SetParent with false keeps a zero local transform in the main camera's parent space.
		// ReflectCameraController's local-position mirroring depends on sharing that space.
		gameObject.transform.SetParent(base.gameObject.transform.parent, false);
		Camera camera = gameObject.AddComponent<Camera>();
		camera.clearFlags = component.clearFlags;
		camera.backgroundColor = component.backgroundColor;
		camera.cullingMask = component.cullingMask;
		TrackingCameraController trackingCameraController = gameObject.AddComponent<TrackingCameraController>();
		trackingCameraController.SetTargetCamera(base.gameObject);
		this.mMultipleRenderTargetController = gameObject.AddComponent<MultipleRenderTargetController>();
		GameObject gameObject2 = new GameObject("ReflectCamera");
		gameObject2.transform.SetParent(base.gameObject.transform.parent, false);
		// The Camera is added explicitly, and the controllers' Start methods fetch it with
		// GetComponent.
		gameObject2.AddComponent<Camera>();
		this.mReflectCameraController = gameObject2.AddComponent<ReflectCameraController>();
		GameObject gameObject3 = new GameObject("ShadowCamera");
		gameObject3.transform.SetParent(base.gameObject.transform.parent, false);
		gameObject3.AddComponent<Camera>();
		this.mShadowCameraController = gameObject3.AddComponent<ShadowCameraController>();
		// The settings were already copied to ObjectCamera above, so clearing them here does not
		// affect it.
		component.clearFlags = CameraClearFlags.Nothing;
		component.cullingMask = 0;
	}

	private MultipleRenderTargetController mMultipleRenderTargetController;

	private ReflectCameraController mReflectCameraController;

	private ShadowCameraController mShadowCameraController;
}
