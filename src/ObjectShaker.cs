using UnityEngine;

/// <summary>
/// Shakes its object from side to side for a moment, as a hit obstacle does, then puts it back
/// where it stood.
/// </summary>
public class ObjectShaker : MonoBehaviour
{
	private static readonly float SHAKE_TIME = 0.3f;	// 揺れる時間（秒）
	private static readonly float AMPLITUDE = 0.05f;	// 揺れ幅
	private static readonly float FREQUENCY = 40.0f;	// 揺れの角速度（rad/s）

	private Vector3 mBasePosition;
	private float mElapsedTime;
	private bool mIsShaking;

	/// <summary>
	/// A shake during a shake starts over from the position held before the first one.
	/// </summary>
	public void Shake()
	{
		if (!mIsShaking)
		{
			mBasePosition = transform.localPosition;
		}

		mElapsedTime = 0.0f;
		mIsShaking = true;
	}

	private void Update()
	{
		if (!mIsShaking)
		{
			return;
		}

		mElapsedTime += Time.deltaTime;
		if (mElapsedTime >= SHAKE_TIME)
		{
			Stop();
			return;
		}

		// The swing dies away linearly over the shake time.
		float decay = 1.0f - mElapsedTime / SHAKE_TIME;
		float offset = Mathf.Sin(mElapsedTime * FREQUENCY) * AMPLITUDE * decay;
		transform.localPosition = mBasePosition + Vector3.right * offset;
	}

	private void OnDisable()
	{
		if (mIsShaking)
		{
			Stop();
		}
	}

	private void Stop()
	{
		transform.localPosition = mBasePosition;
		mIsShaking = false;
	}
}
