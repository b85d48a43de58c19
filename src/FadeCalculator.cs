/*
 * Interpolates linearly from a start value to a target over a fixed time. Time advances by the
 * delta passed to each CalculateValue call.
 */
using UnityEngine;

public class FadeCalculator
{
	private float mStartValue;
	private float mTargetValue;
	private float mFadeTime;
	private float mElapsedTime;

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(float start_value, float target_value, float fade_time)
	{
		mStartValue = start_value;
		mTargetValue = target_value;
		mFadeTime = fade_time;
		mElapsedTime = 0.0f;
	}

	/// <summary>
	/// 値算出
	/// </summary>
	public float CalculateValue(float delta_time)
	{
		mElapsedTime += delta_time;
		// Example: start 0, target 1, time 2; after 0.5 s in total it returns 0.25, and from 2 s
		// on it returns the target exactly; a fade time of 0 returns the target at once.
		return (mFadeTime <= mElapsedTime) ? (mTargetValue) : (Mathf.Lerp(mStartValue, mTargetValue, (mElapsedTime / mFadeTime)));
	}

	/// <summary>
	/// ターゲット値設定
	/// </summary>
	public void SetTargetValue(float target_value)
	{
		// Only the target changes, so later values blend from the original start toward the new
		// target at the same elapsed fraction.
		mTargetValue = target_value;
	}

	/// <summary>
	/// 終了チェック
	/// </summary>
	public bool IsEnd()
	{
		return (mFadeTime <= mElapsedTime);
	}
}
