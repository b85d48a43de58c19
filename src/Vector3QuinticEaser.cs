using UnityEngine;

/// <summary>
/// Vector3値を5次のイージングで補間(状態保持型)。FloatQuinticEaserのVector3版。
/// </summary>
public class Vector3QuinticEaser
{
	// 開始値
	private Vector3 mStartValue;
	// 終了値
	private Vector3 mTargetValue;
	// フェードにかかる時間
	private float mTransitionTime;
	// 所要時間
	private float mElapsedTime;

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(Vector3 start_value, Vector3 target_value, float transition_time)
	{
		mStartValue = start_value;
		mTargetValue = target_value;
		mTransitionTime = transition_time;
		mElapsedTime = 0.0f;
	}

	/// <summary>
	/// ターゲットの値を設定する
	/// </summary>
	public void SetTargetValue(Vector3 target_value)
	{
		mTargetValue = target_value;
	}

	/// <summary>
	/// 所要時間を更新する
	/// </summary>
	public void Update()
	{
		mElapsedTime += Time.deltaTime;
	}

	/// <summary>
	/// EaseOutで値を取得する
	/// </summary>
	public Vector3 EaseOut()
	{
		if (IsEnd()) {
			return mTargetValue;
		}

		// IsEnd has already returned when the transition time is 0 or less, so there is no
		// division by zero here.
		float time = mElapsedTime / mTransitionTime;
		// Shifts t into [-1, 0), so t^5 + 1 rises fast and then slows.
		--time;
		return (mTargetValue - mStartValue) * (Mathf.Pow(time, 5.0f) + 1) + mStartValue;
	}

	/// <summary>
	/// 制御が終了しているかどうかを取得する
	/// </summary>
	public bool IsEnd()
	{
		return mTransitionTime <= mElapsedTime;
	}
}
