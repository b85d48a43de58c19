/*
 * Drives an in-game clock held in a TimeModel. Update adds frame time to the model's seconds and,
 * once they reach TICK_INTERVAL, advances one minute, fires the change callback and sets seconds
 * back to zero. Skip and SkipToNextDay jump the clock and also zero the seconds. Pause and Resume
 * nest through a counter, so time runs only after every Pause is matched.
 */
using System;
using UnityEngine;

public class ScheduleTimer {
	// 日付とか季節とかまとまっているやつ
	private TimeModel mTime;
	
	// 時刻が変わった時に呼ぶやつ
	private Action mChangedTimeCallback;

	// 時間を止めるカウント
	private int mPauseCount;

	// 時間を進めるかどうか
	private bool mIsTimeProgress;

	// コンストラクタ
	public ScheduleTimer(TimeModel time, Action callback, bool is_time_progress) {
		mTime = time;
		mChangedTimeCallback = callback;
		mIsTimeProgress = is_time_progress;
	}

	// 毎フレーム呼び出す
	public void Update() {
		if (mTime == null || !mIsTimeProgress) {
			return;
		}

		if (!IsPaused()) {
			mTime.Second += Time.deltaTime;
			if (mTime.Second >= Define.Time.TICK_INTERVAL) {
				mTime.AdvanceMinute();
				if (mChangedTimeCallback != null) {
					mChangedTimeCallback();
				}
				// 次の確認までにリセット
				mTime.Second = 0.0f;
			}
		}
	}

	// 指定時間に移動する
	public void Skip(int hour, int minute, Action<int, int, int, int> skipped_callback) {
		if (mTime == null) {
			return;
		}

		int src_hour = mTime.Hour;
		int src_minute = mTime.Minute;
		// The callback gets the time before and after the jump, and it fires only when TrySkip
		// accepts the jump.
		if (mTime.TrySkip(hour, minute)) {
			if (skipped_callback != null) {
				skipped_callback(src_hour, src_minute, hour, minute);
			}
			// 次の確認までにリセット
			mTime.Second = 0.0f;
		}
	}

	// 次の日の朝に移動する
	public void SkipToNextDay() {
		if (mTime == null) {
			return;
		}

		mTime.SkipToNextDay();
		// 次の確認までにリセット
		mTime.Second = 0.0f;
	}

	// 時間を止める
	public void Pause() {
		mPauseCount++;
	}

	// 時間をもとに戻す
	public void Resume() {
		mPauseCount--;
		if (mPauseCount < 0) {
			mPauseCount = 0;
		}
	}

	// 時間を強制的にもとに戻す
	public void ResumeForcibly() {
		mPauseCount = 0;
	}

	// 時間が止まっているか
	private bool IsPaused() {
		return mPauseCount > 0;
	}
}
