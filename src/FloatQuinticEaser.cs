/*
 * Eases between two values with a quintic curve. Update advances time using Time.deltaTime, while
 * EaseIn and EaseOut only read the current value and never advance it. Once elapsed time reaches
 * the transition time, both return the target exactly.
 */
using UnityEngine;

/// <summary>
/// フロート値を5次のイージングで補間(状態保持型)
/// </summary>
public class FloatQuinticEaser
{
	// 開始値
	private float mStartValue;
	// 終了値
	private float mTargetValue;
	// フェードにかかる時間
	private float mTransitionTime;
	// 所要時間
	private float mElapsedTime;

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(float start_value, float target_value, float transition_time)
	{
		mStartValue = start_value;
		mTargetValue = target_value;
		mTransitionTime = transition_time;
		mElapsedTime = 0.0f;
	}

	/// <summary>
	/// ターゲットの値を設定する
	/// </summary>
	public void SetTargetValue(float target_value)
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
	/// EaseInで値を取得する
	/// </summary>
	public float EaseIn()
	{
		if (IsEnd()) {
			return mTargetValue;
		}

		float time = mElapsedTime / mTransitionTime;
		// Example: start 0, target 10, half the time elapsed gives 10 × 0.5^5 ≈ 0.31, so the
		// change starts slowly.
		return (mTargetValue - mStartValue) * Mathf.Pow(time, 5.0f) + mStartValue;
	}

	/// <summary>
	/// EaseOutで値を取得する
	/// </summary>
	public float EaseOut()
	{
		if (IsEnd()) {
			return mTargetValue;
		}

		float time = mElapsedTime / mTransitionTime;
		// Shifting t into the range -1 to 0 makes (t − 1)^5 + 1 rise fast and then flatten; at
		// half time, 0 to 10 gives 10 × (1 − 0.03125) ≈ 9.69.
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
