/*
 * Keeps the race camera at a fixed rotation and distance from a look-at point. SetLookAtPos adds
 * the shared offset and repositions the camera only when the point changes.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class HorseRaceCameraController : MonoBehaviour, IMainCameraController
{
	private Transform mTransform;

	private Camera mCamera;

	private Vector3 mLookAtPosBase;

	private Vector3 mLookAtPos;

	public Vector3 LookAtPos => mLookAtPos;

	public float OrthographicSize => mCamera.orthographicSize;

	public float LookAtOffsetHeight => Define.System.Camera.LOOK_AT_OFFSET.y;

	private void Awake()
	{
		mTransform = base.transform;
		mCamera = GetComponent<Camera>();
	}

	public void SetLookAtPos(Vector3 pos)
	{
		pos += Define.System.Camera.LOOK_AT_OFFSET;
		// Skipping unchanged targets avoids recomputing the transform every call.
		if (mLookAtPosBase != pos)
		{
			mLookAtPosBase = pos;
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		mLookAtPos = mLookAtPosBase;
		Quaternion q = Quaternion.Euler(Define.System.Camera.ROTATION);
		Matrix4x4 identity = Matrix4x4.identity;
		identity.SetTRS(Vector3.zero, q, Vector3.one);
		// The camera sits LENGTH units back along the rotated -z axis from the target, then turns
		// to face it.
		Vector3 vector = identity.MultiplyPoint3x4(new Vector3(0f, 0f, 0f - Define.System.Camera.LENGTH));
		mTransform.localPosition = mLookAtPos + vector;
		mTransform.LookAt(mLookAtPos);
	}
}
