/*
 * Places an orthographic camera at a fixed rotation and distance from a look-at point and controls
 * its zoom. In the Normal state the player zooms step by step with ZoomIn and ZoomOut, and the
 * look-at point is clamped to map limits that widen or narrow with the zoom; the orthographic size
 * is saved to the user's farm data. ZoomInForcibly and ZoomOutForcibly instead ease the size and
 * look-at over a fixed time, driven from Update, and then settle in ZoomedInForcibly or Normal.
 * The zoom methods read the limit parameters that Setup fills in from the map.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FarmCameraController : MonoBehaviour, IMainCameraController
{
	/// <summary>
	/// Normal allows manual zoom. The Zoomimg states ease between sizes, and ZoomedInForcibly holds
	/// the forced close-up until ZoomOutForcibly or Reset.
	/// </summary>
	private enum State
	{
		Normal = 0,
		ZoomimgInForcibly = 1,
		ZoomedInForcibly = 2,
		ZoomimgOutForcibly = 3
	}

	private State mState;

	private Transform mTransform;

	private Camera mCamera;

	/// <summary>
	/// Target without offset, which SetLookAtPos supplies; mLookAtPos is derived from it according
	/// to the state.
	/// </summary>
	private Vector3 mLookAtPosBase;

	private FloatQuinticEaser mOrthoSizeEaser = new FloatQuinticEaser();

	private Vector3QuinticEaser mLookAtEaser = new Vector3QuinticEaser();

	/// <summary>
	/// Point the camera actually looks at: the base plus an offset, clamped in Normal or eased
	/// during forced zooms.
	/// </summary>
	private Vector3 mLookAtPos;

	[SerializeField]
	private bool mIsPositionLimitEnable;

	[SerializeField]
	private Vector3 mPositionMap;

	/// <summary>
	/// Limits at the smallest and largest orthographic size; mLimitSizeNow holds the limits
	/// interpolated for the current size.
	/// </summary>
	[SerializeField]
	protected FarmMapController.CameraLimitParameter mLimitSizeMin;

	[SerializeField]
	protected FarmMapController.CameraLimitParameter mLimitSizeMax;

	[SerializeField]
	private FarmMapController.CameraLimitParameter mLimitSizeNow;

	public Vector3 LookAtPos
	{
		get
		{
			return mLookAtPos;
		}
	}

	public float OrthographicSize
	{
		get
		{
			return mCamera.orthographicSize;
		}
	}

	/// <summary>
	/// Height of the offset in use: the normal offset in Normal and while zooming out, the forced
	/// offset while zooming in or zoomed in.
	/// </summary>
	public float LookAtOffsetHeight
	{
		get
		{
			if (mState == State.Normal || mState == State.ZoomimgOutForcibly)
			{
				return Define.System.Camera.LOOK_AT_OFFSET.y;
			}
			return Define.System.Camera.FORCED_LOOK_AT_OFFSET.y;
		}
	}

	private void Awake()
	{
		mTransform = base.transform;
		mCamera = GetComponent<Camera>();
		UpdatePosition();
	}

	private void Start()
	{
		CameraAntiAliasingDisable(!SingletonMonoBehaviour<UserManager>.Instance.Option.IsEnabledAntiAliasing);
	}

	private void Update()
	{
		if (mState == State.ZoomimgInForcibly || mState == State.ZoomimgOutForcibly)
		{
			ZoomForcibly();
		}
	}

	public void Setup(GameObject map_obj, bool save_camera_orthographicsize = false)
	{
		// A map without FarmMapController disables clamping and clears all limit parameters.
		FarmMapController component = map_obj.GetComponent<FarmMapController>();
		if (component == null)
		{
			mIsPositionLimitEnable = false;
			mLimitSizeMin = null;
			mLimitSizeMax = null;
			mLimitSizeNow = null;
			return;
		}
		mIsPositionLimitEnable = component.IsCameraPositionLimitEnable;
		mPositionMap = map_obj.transform.localPosition;
		mLimitSizeMin = component.CameraLimitSizeMin;
		mLimitSizeMax = component.CameraLimitSizeMax;
		// Copied so UpdateLimit can change the current limits without altering the map's minimum.
		mLimitSizeNow = new FarmMapController.CameraLimitParameter(mLimitSizeMin);
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetIsSaveCameraOrthographicSize(save_camera_orthographicsize);
		// Depending on the saved-size check, either the current size or the size stored in the
		// farm data is used, clamped to the map's size range in both cases.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CheckNewSaveCameraOrthograpchicSize())
		{
			mCamera.orthographicSize = Mathf.Clamp(mCamera.orthographicSize, mLimitSizeMin.mCameraSize, mLimitSizeMax.mCameraSize);
		}
		else
		{
			mCamera.orthographicSize = Mathf.Clamp(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetCameraOrthographicSize(), mLimitSizeMin.mCameraSize, mLimitSizeMax.mCameraSize);
		}
		UpdateLimit(mCamera.orthographicSize);
		UpdatePosition();
	}

	public void SetLookAtPos(Vector3 pos)
	{
		// Repositions only when the base changes, so repeated calls with an unchanged position do
		// no work.
		if (mLookAtPosBase != pos)
		{
			mLookAtPosBase = pos;
			UpdatePosition();
		}
	}

	public void ZoomIn()
	{
		if (mState != State.Normal)
		{
			return;
		}
		// Manual zoom does not depend on frame rate: the size changes by ORTHO_SIZE_VARIATION per
		// second and stops at the minimum. Limits, saved size and position update only when
		// clamping is enabled.
		mCamera.orthographicSize -= Define.System.Camera.ORTHO_SIZE_VARIATION * Time.deltaTime;
		if (mCamera.orthographicSize < mLimitSizeMin.mCameraSize)
		{
			mCamera.orthographicSize = mLimitSizeMin.mCameraSize;
		}
		if (mIsPositionLimitEnable)
		{
			UpdateLimit(mCamera.orthographicSize);
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SaveCameraSize(mCamera.orthographicSize);
			UpdatePosition();
		}
	}

	public void ZoomOut()
	{
		if (mState != State.Normal)
		{
			return;
		}
		mCamera.orthographicSize += Define.System.Camera.ORTHO_SIZE_VARIATION * Time.deltaTime;
		if (mCamera.orthographicSize > mLimitSizeMax.mCameraSize)
		{
			mCamera.orthographicSize = mLimitSizeMax.mCameraSize;
		}
		if (mIsPositionLimitEnable)
		{
			UpdateLimit(mCamera.orthographicSize);
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SaveCameraSize(mCamera.orthographicSize);
			UpdatePosition();
		}
	}

	public void ZoomInForcibly()
	{
		if (mState == State.ZoomimgInForcibly || mState == State.ZoomedInForcibly)
		{
			return;
		}
		mState = State.ZoomimgInForcibly;
		// Eases from the current size and look-at to the forced size and the unclamped forced
		// offset over FORCED_ZOOM_TIME; this can also start partway through a zoom out.
		mOrthoSizeEaser.Setup(mCamera.orthographicSize, Define.System.Camera.FORCED_ORTHO_SIZE, Define.System.Camera.FORCED_ZOOM_TIME);
		mLookAtEaser.Setup(mLookAtPos, mLookAtPosBase + Define.System.Camera.FORCED_LOOK_AT_OFFSET, Define.System.Camera.FORCED_ZOOM_TIME);
	}

	public void ZoomOutForcibly()
	{
		if (mState == State.ZoomimgOutForcibly || mState == State.Normal)
		{
			return;
		}
		mState = State.ZoomimgOutForcibly;
		// Limits are set for the minimum size first, so the eased look-at target is clamped for
		// the size the zoom ends at.
		UpdateLimit(mLimitSizeMin.mCameraSize);
		mOrthoSizeEaser.Setup(mCamera.orthographicSize, mLimitSizeMin.mCameraSize, Define.System.Camera.FORCED_ZOOM_TIME);
		mLookAtEaser.Setup(mLookAtPos, CorrectLookAtPos(mLookAtPosBase + Define.System.Camera.LOOK_AT_OFFSET), Define.System.Camera.FORCED_ZOOM_TIME);
	}

	/// <summary>
	/// Drops any forced zoom at once without easing; the orthographic size is left as it is.
	/// </summary>
	public void Reset()
	{
		mState = State.Normal;
		UpdatePosition();
	}

	public void CameraAntiAliasingDisable(bool isDisable = true)
	{
		mCamera.allowMSAA = !isDisable;
	}

	private void UpdatePosition()
	{
		switch (mState)
		{
		case State.Normal:
			mLookAtPos = CorrectLookAtPos(mLookAtPosBase + Define.System.Camera.LOOK_AT_OFFSET);
			break;
		case State.ZoomimgInForcibly:
			// While easing, only the easer's target moves, so a moving base is followed without
			// restarting the ease.
			mLookAtEaser.SetTargetValue(mLookAtPosBase + Define.System.Camera.FORCED_LOOK_AT_OFFSET);
			break;
		case State.ZoomedInForcibly:
			mLookAtPos = mLookAtPosBase + Define.System.Camera.FORCED_LOOK_AT_OFFSET;
			break;
		case State.ZoomimgOutForcibly:
			mLookAtEaser.SetTargetValue(CorrectLookAtPos(mLookAtPosBase + Define.System.Camera.LOOK_AT_OFFSET));
			break;
		}
		Quaternion quaternion = Quaternion.Euler(Define.System.Camera.ROTATION);
		Matrix4x4 identity = Matrix4x4.identity;
		identity.SetTRS(Vector3.zero, quaternion, Vector3.one);
		// Offsets the camera LENGTH units back along its local -Z after applying ROTATION, then
		// aims it at the look-at point.
		Vector3 vector = identity.MultiplyPoint3x4(new Vector3(0f, 0f, 0f - Define.System.Camera.LENGTH));
		mTransform.localPosition = mLookAtPos + vector;
		mTransform.LookAt(mLookAtPos);
	}

	private Vector3 CorrectLookAtPos(Vector3 look_at_pos)
	{
		if (!mIsPositionLimitEnable)
		{
			return look_at_pos;
		}
		// Maps the point into the current limits: its map-relative x and z become 0..1 fractions
		// of the minimum-size range and are then rescaled into mLimitSizeNow. Example: with a
		// minimum X range of 0..10 and a current range of 2..8, x 5 gives 0.5 and then 5, x 0
		// gives 2, and x 12 clamps to 1, giving 8. The input y is kept.
		Vector3 vector = look_at_pos - mPositionMap;
		Vector3 vector2 = new Vector3(Mathf.Clamp01((vector.x - mLimitSizeMin.mPositionXMin) / (mLimitSizeMin.mPositionXMax - mLimitSizeMin.mPositionXMin)), vector.y, Mathf.Clamp01((vector.z - mLimitSizeMin.mPositionZMin) / (mLimitSizeMin.mPositionZMax - mLimitSizeMin.mPositionZMin)));
		Vector3 vector3 = new Vector3((mLimitSizeNow.mPositionXMax - mLimitSizeNow.mPositionXMin) * vector2.x + mLimitSizeNow.mPositionXMin, look_at_pos.y, (mLimitSizeNow.mPositionZMax - mLimitSizeNow.mPositionZMin) * vector2.z + mLimitSizeNow.mPositionZMin);
		return vector3 + mPositionMap;
	}

	private void UpdateLimit(float camera_size)
	{
		mLimitSizeNow.mCameraSize = camera_size;
		// Equal min and max sizes would divide by zero below, so the minimum limits are copied
		// instead.
		if (mLimitSizeMax.mCameraSize == mLimitSizeMin.mCameraSize)
		{
			mLimitSizeNow.mPositionXMin = mLimitSizeMin.mPositionXMin;
			mLimitSizeNow.mPositionXMax = mLimitSizeMin.mPositionXMax;
			mLimitSizeNow.mPositionZMin = mLimitSizeMin.mPositionZMin;
			mLimitSizeNow.mPositionZMax = mLimitSizeMin.mPositionZMax;
			return;
		}
		// Each bound is interpolated by how far the size lies between min and max. For example,
		// sizes 5 and 10 with a current size of 7.5 give t 0.5, so each bound lies halfway;
		// Mathf.Lerp clamps t to 0..1.
		mLimitSizeNow.mPositionXMin = Mathf.Lerp(mLimitSizeMin.mPositionXMin, mLimitSizeMax.mPositionXMin, (mLimitSizeNow.mCameraSize - mLimitSizeMin.mCameraSize) / (mLimitSizeMax.mCameraSize - mLimitSizeMin.mCameraSize));
		mLimitSizeNow.mPositionXMax = Mathf.Lerp(mLimitSizeMin.mPositionXMax, mLimitSizeMax.mPositionXMax, (mLimitSizeNow.mCameraSize - mLimitSizeMin.mCameraSize) / (mLimitSizeMax.mCameraSize - mLimitSizeMin.mCameraSize));
		mLimitSizeNow.mPositionZMin = Mathf.Lerp(mLimitSizeMin.mPositionZMin, mLimitSizeMax.mPositionZMin, (mLimitSizeNow.mCameraSize - mLimitSizeMin.mCameraSize) / (mLimitSizeMax.mCameraSize - mLimitSizeMin.mCameraSize));
		mLimitSizeNow.mPositionZMax = Mathf.Lerp(mLimitSizeMin.mPositionZMax, mLimitSizeMax.mPositionZMax, (mLimitSizeNow.mCameraSize - mLimitSizeMin.mCameraSize) / (mLimitSizeMax.mCameraSize - mLimitSizeMin.mCameraSize));
	}

	private void ZoomForcibly()
	{
		mOrthoSizeEaser.Update();
		mLookAtEaser.Update();
		mCamera.orthographicSize = mOrthoSizeEaser.EaseOut();
		mLookAtPos = mLookAtEaser.EaseOut();
		// When both easers finish, a zoom in settles as ZoomedInForcibly and a zoom out as Normal,
		// and the final size is saved.
		if (mOrthoSizeEaser.IsEnd() && mLookAtEaser.IsEnd())
		{
			mState = ((mState == State.ZoomimgInForcibly) ? State.ZoomedInForcibly : State.Normal);
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SaveCameraSize(mCamera.orthographicSize);
		}
		// Runs after the state change, so the settled frame already uses the new state's look-at
		// rule.
		UpdatePosition();
	}
}
