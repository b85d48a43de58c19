/*
 * Runs scripted camera motions on top of FarmCameraController as a single-state machine stepped in
 * LateUpdate. The motions are timed moves, following a target, sinusoidal shaking and zooming
 * until a zoom step stops changing the size. Starting any motion replaces the current one. Moves
 * and animated zooms share mMoveEndCallback, which fires once when they finish. StopShake runs
 * beside the state and narrows the shake range toward the pre-shake position before ending it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EventCameraController : FarmCameraController
{
	private enum State
	{
		None = 0,
		Move,
		Chase,
		Shake,
		ZoomIn,
		ZoomOut,
	}

	private State mCurrentState = State.None;

	private float mMoveTime = 0;
	private float mTime = 0;

	private Vector3 mRawPosition = Vector3.zero;
	private Vector3 mMoveStartPosition = Vector3.zero;
	private Vector3 mMoveEndPosition = Vector3.zero;

	System.Action mMoveEndCallback = null;

	private Transform mChaseTarget = null;

	private Vector3 mBeforeCameraPosition;
	private Vector3 mShakeMinPosition;
	private Vector3 mShakeMaxPosition;
	private float mShakeSpeed;
	private float mBeforeOrthographicSize = 0;

	private float mStopShakeTime = -1f;
	private float mStopShakeProcessTime = -1f;
	private Vector3 mStartShakeMinPosition;
	private Vector3 mStartShakeMaxPosition;

	public bool IsShaking
	{
		get { return mCurrentState == State.Shake; }
	}

	void LateUpdate()
	{
		switch (mCurrentState)
		{
			case State.None:
				break;
			case State.Move:
				// The lerp fraction is mTime / mMoveTime: with move_time 2, after 0.5 s the camera
				// is a quarter of the way there. A move_time of zero snaps to the end on the first
				// frame.
				mTime += Time.deltaTime;
				if (mTime > mMoveTime)
				{
					SetCameraPosition(mMoveEndPosition);
					mCurrentState = State.None;
					if (mMoveEndCallback != null)
					{
						mMoveEndCallback();
					}
					return;
				}
				else
				{
					SetCameraPosition(Vector3.Lerp(mMoveStartPosition, mMoveEndPosition, mTime / mMoveTime));
				}
				break;
			case State.Chase:
				if (mChaseTarget != null)
				{
					SetCameraPosition(mChaseTarget.localPosition);
				}
				break;
			case State.Shake:
				mTime += Time.deltaTime;
				// Maps the sine into 0..1, so the position swings between the two extremes; at
				// mTime * mShakeSpeed = π/2 it sits at mShakeMaxPosition. This writes the
				// transform directly, so mRawPosition is left untouched.
				var inertialValue = Mathf.Sin(mTime * mShakeSpeed) / 2f + 0.5f;
				transform.localPosition = Vector3.Lerp(mShakeMinPosition, mShakeMaxPosition, inertialValue);
				break;
			case State.ZoomIn:
				// The zoom is finished when the previous frame's zoom step left OrthographicSize
				// unchanged. The starters reset mBeforeOrthographicSize to 0 so the first frame
				// takes a step.
				if (OrthographicSize == mBeforeOrthographicSize)
				{
					mCurrentState = State.None;
					if (mMoveEndCallback != null)
					{
						mMoveEndCallback();
					}
				}
				else
				{
					mBeforeOrthographicSize = OrthographicSize;
					ZoomIn();
				}
				break;
			case State.ZoomOut:
				if (OrthographicSize == mBeforeOrthographicSize)
				{
					mCurrentState = State.None;
					if (mMoveEndCallback != null)
					{
						mMoveEndCallback();
					}
				}
				else
				{
					mBeforeOrthographicSize = OrthographicSize;
					ZoomOut();
				}
				break;
			default:
				break;
		}

		// A value of -1 means no stop is in progress. Once the elapsed time reaches the stop time,
		// the state is cleared and the pre-shake position restored.
		if (mStopShakeTime > -1)
		{
			if(mStopShakeProcessTime >= mStopShakeTime)
			{
				mCurrentState = State.None;
				transform.localPosition = mBeforeCameraPosition;
				mStopShakeTime = mStopShakeProcessTime = -1;
			}
			else
			{
				mStopShakeProcessTime += Time.deltaTime;
				mShakeMinPosition = Vector3.Lerp(mStartShakeMinPosition, mBeforeCameraPosition, mStopShakeProcessTime / mStopShakeTime);
				mShakeMaxPosition = Vector3.Lerp(mStartShakeMaxPosition, mBeforeCameraPosition, mStopShakeProcessTime / mStopShakeTime);
			}
		}
	}

	public void SetCameraPosition(Vector3 pos)
	{
		mRawPosition = pos;
		SetLookAtPos(pos);
	}
	public void SetChase(bool enable)
	{
		mCurrentState = enable ? State.Chase : State.None;
	}
	public void SetChaseTarget(Transform target)
	{
		mChaseTarget = target;
		mCurrentState = State.Chase;
	}

	public void MoveCamera(Vector3 pos, float move_time, System.Action callback = null)
	{
		mCurrentState = State.Move;
		// The move starts from the last position set through SetCameraPosition, not from the
		// current transform.
		mMoveStartPosition = mRawPosition;
		mMoveEndPosition = pos;
		mMoveTime = move_time;
		mTime = 0;
		mMoveEndCallback = callback;
	}
	public void Shake(float v, float h ,float speed)
	{
		// The shake range is plus or minus the amplitude along the camera's current up and right
		// axes, around the position saved for StopShake.
		mBeforeCameraPosition = transform.localPosition;
		Vector3 amplitude = transform.up * v + transform.right  * h;
		mShakeMinPosition = transform.localPosition - amplitude;
		mShakeMaxPosition = transform.localPosition + amplitude;
		mShakeSpeed = speed;
		mTime = 0;
		mCurrentState = State.Shake;
	}
	/// <summary>
	/// Leaves the state unchanged, so shaking continues while its range narrows.
	/// </summary>
	public void StopShake(float time)
	{
		mStopShakeTime = time;
		mStopShakeProcessTime = 0;
		mStartShakeMinPosition = mShakeMinPosition;
		mStartShakeMaxPosition = mShakeMaxPosition;
	}
	public void ToTheLimitZoomIn(System.Action callback = null)
	{
		mCurrentState = State.ZoomIn;
		mBeforeOrthographicSize = 0;

		mMoveEndCallback = callback;
	}
	public void ToTheLimitZoomOut(System.Action callback = null)
	{
		mCurrentState = State.ZoomOut;
		mBeforeOrthographicSize = 0;
		mMoveEndCallback = callback;
	}
	public void ToTheLimitZoomInImmediate()
	{
		do
		{
			mBeforeOrthographicSize = OrthographicSize;
			ZoomIn();
		} while (OrthographicSize != mBeforeOrthographicSize);
	}
	public void ToTheLimitZoomOutImmediate()
	{
		do
		{
			mBeforeOrthographicSize = OrthographicSize;
			ZoomOut();
		} while (OrthographicSize != mBeforeOrthographicSize);
	}
	public void ZoomInForciblyImmediate(float target_size)
	{
		// Temporarily lowers the minimum size limit to target_size so ZoomIn can go past it, then
		// restores the limit.
		var raw_size = mLimitSizeMin.mCameraSize;
		mLimitSizeMin.mCameraSize = target_size;
		do
		{
			mBeforeOrthographicSize = OrthographicSize;
			ZoomIn();
		} while (OrthographicSize != mBeforeOrthographicSize);
		mLimitSizeMin.mCameraSize = raw_size;
	}
}
