/*
 * Makes this object's camera mirror another camera. SetTargetCamera copies the target's projection
 * settings once and its local pose, then LateUpdate keeps the local position, rotation and
 * orthographic size in sync every frame. Nothing runs until SetTargetCamera is called.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class TrackingCameraController : MonoBehaviour 
{
	//Private--------------------------------------------------
	private Transform mSelfTransform = null;
	private Transform mTargetCameraTransform = null;

	private Camera mSelfCamera = null;
	private Camera mTargetCamera = null;
	//--------------------------------------------------Private

	public void SetTargetCamera(GameObject target_camera)
	{
		mSelfTransform = gameObject.transform;
		mTargetCameraTransform = target_camera.transform;
		
		mSelfCamera = gameObject.GetComponent<Camera>();
		mTargetCamera = target_camera.GetComponent<Camera>();
		
		// Only orthographicSize is re-synced per frame, so later changes to the target's field of
		// view or clip planes are not followed.
		mSelfCamera.orthographic = mTargetCamera.orthographic;
		mSelfCamera.orthographicSize = mTargetCamera.orthographicSize;
		mSelfCamera.fieldOfView = mTargetCamera.fieldOfView;
		mSelfCamera.nearClipPlane = mTargetCamera.nearClipPlane;
		mSelfCamera.farClipPlane = mTargetCamera.farClipPlane;
		
		// Copies local values, so world poses match only when both cameras sit under equivalent
		// parents.
		mSelfTransform.localPosition = mTargetCameraTransform.localPosition;
		mSelfTransform.localRotation = mTargetCameraTransform.localRotation;
	}

	public void CameraAntiAliasingDisable( bool isDisable = true )
	{
		// Requires SetTargetCamera to have run first, because that is where mSelfCamera is
		// assigned.
		mSelfCamera.allowMSAA = !isDisable;
	}

	void LateUpdate () 
	{
		if( mTargetCamera == null )
		{
			return;
		}

		mSelfTransform.localPosition = mTargetCameraTransform.localPosition;
		mSelfTransform.localRotation = mTargetCameraTransform.localRotation;
		mSelfCamera.orthographicSize = mTargetCamera.orthographicSize;
	}
}
