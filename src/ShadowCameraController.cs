/*
 * Renders shadow-layer objects into a 512x512 texture with no depth buffer, from a camera looking
 * straight down, rotated 45 degrees about the vertical, near the main camera's look-at point.
 * Start copies the main camera's projection settings and builds a bias matrix. LateUpdate
 * repositions and resizes the camera each frame. GetVPMatrix combines view, projection and bias so
 * a world point maps into 0 to 1 texture coordinates for sampling this texture.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ShadowCameraController : MonoBehaviour
{
	public RenderTexture ShadowTexture
	{
		get
		{
			return this.mRenderTexture;
		}
	}

	public Matrix4x4 GetVPMatrix()
	{
		Matrix4x4 worldToCameraMatrix = this.mSelfCamera.worldToCameraMatrix;
		// GetGPUProjectionMatrix adjusts the projection to the graphics API's clip-space
		// conventions.
		Matrix4x4 gpuprojectionMatrix = GL.GetGPUProjectionMatrix(this.mSelfCamera.projectionMatrix, false);
		Matrix4x4 matrix4x = gpuprojectionMatrix * worldToCameraMatrix;
		return this.mMatrixBias * matrix4x;
	}

	/// <summary>
	/// Unlike the reflect camera, only the Camera component is disabled, so LateUpdate keeps
	/// positioning it.
	/// </summary>
	public void ShadowCameraDisable(bool isDisable = true)
	{
		this.mSelfCamera.enabled = !isDisable;
	}

	public bool IsEnabledCamera()
	{
		return this.mSelfCamera.enabled;
	}

	private void Start()
	{
		this.mSelfTransform = base.transform;
		this.mSelfCamera = base.gameObject.GetComponent<Camera>();
		this.mSelfCamera.backgroundColor = Color.black;
		this.mRenderTexture = new RenderTexture(512, 512, 0);
		this.mRenderTexture.Create();
		this.mSelfCamera.clearFlags = CameraClearFlags.SolidColor;
		this.mSelfCamera.targetTexture = this.mRenderTexture;
		this.mSelfCamera.cullingMask = Define.Layer.MASK_SHADOW;
		this.mMainCamera = Camera.main;
		this.mMainCameraTransform = this.mMainCamera.transform;
		this.mMainCameraController = this.mMainCamera.gameObject.GetComponent<IMainCameraController>();
		this.mSelfCamera.orthographic = this.mMainCamera.orthographic;
		this.mSelfCamera.orthographicSize = this.mMainCamera.orthographicSize * 2f;
		this.mSelfCamera.fieldOfView = this.mMainCamera.fieldOfView;
		this.mSelfCamera.nearClipPlane = this.mMainCamera.nearClipPlane;
		this.mSelfCamera.farClipPlane = this.mMainCamera.farClipPlane;
		// The bias maps clip coordinates from -1..1 to 0..1; for example, x = -1 gives 0.5*-1 +
		// 0.5 = 0, and x = 1 gives 1.
		this.mMatrixBias.SetRow(0, new Vector4(0.5f, 0f, 0f, 0.5f));
		this.mMatrixBias.SetRow(1, new Vector4(0f, 0.5f, 0f, 0.5f));
		this.mMatrixBias.SetRow(2, new Vector4(0f, 0f, 0.5f, 0.5f));
		this.mMatrixBias.SetRow(3, new Vector4(0f, 0f, 0f, 1f));
		this.ShadowCameraDisable(!SingletonMonoBehaviour<UserManager>.Instance.Option.IsEnabledShadow);
	}

	private void OnDestroy()
	{
		UnityEngine.Object.Destroy(this.mRenderTexture);
	}

	private void LateUpdate()
	{
		if (this.mMainCamera == null)
		{
			return;
		}
		// The camera sits above the look-at point at the main camera's local height.
		this.mSelfTransform.localPosition = this.mMainCameraController.LookAtPos + this.mMainCameraTransform.localPosition.y * Vector3.up;
		// Horizontal direction from the main camera toward the look-at point; if the camera is
		// directly above that point, it normalizes to zero and no shift is applied.
		Vector3 vector = this.mMainCameraController.LookAtPos - this.mMainCameraTransform.position;
		vector.y = 0f;
		this.mSelfTransform.localPosition += vector.normalized * (this.mMainCameraController.LookAtOffsetHeight * 2f);
		this.mSelfTransform.localRotation = Quaternion.Euler(90f, 45f, 0f);
		// The size is twice the main camera's plus a margin; for example, 5 becomes 11.5.
		this.mSelfCamera.orthographicSize = this.mMainCamera.orthographicSize * 2f + 1.5f;
	}

	private const int RENDER_TEX_SIZE = 512;

	private const int RENDER_TEX_DEPTH = 0;

	private const float SIZE_COEFFICIENT = 2f;

	private const float EYE_VEC_COEFFICIENT = 1.733f;

	private const float ORTHO_SIZE_MARGIN = 1.5f;

	private Transform mSelfTransform;

	private Camera mSelfCamera;

	private Camera mMainCamera;

	private Transform mMainCameraTransform;

	private IMainCameraController mMainCameraController;

	private RenderTexture mRenderTexture;

	/// <summary>
	/// Stays identity until Start fills in the rows.
	/// </summary>
	private Matrix4x4 mMatrixBias = Matrix4x4.identity;
}
