/*
 * Counts down before the race starts. On begin it resets its timers, hides the UI, and starts the
 * BGM and a pre-count sound. Update first waits BEGIN_START_TIME, then starts the UI countdown and
 * lowers mCountTime once per second. When the count reaches zero it asks for the Play state, and
 * its EndCallback reopens the UI.
 */
using UnityEngine;

public class BugRaceCountDownState : IMiniGameState {

	private System.Action<Define.BugRace.StateEnum> mChangeStateCallback;
	private BugRaceUIController mBugRaceUIController;
	private int mCountTime;
	private float mDeltaTime;
	private float mSEDeltaTime;
	private bool mIsStartCount;

	public BugRaceCountDownState(System.Action<Define.BugRace.StateEnum> callback, BugRaceUIController controller)
	{
		mChangeStateCallback = callback;
		mBugRaceUIController = controller;
	}
	public void BeginCallback()
	{
		// 各変数初期化
		mDeltaTime = 0.0f;
		// Starting this at 1 makes the first tick sound play on the first counting frame instead
		// of a second later.
		mSEDeltaTime = 1.0f;
		mCountTime = Define.MiniGameCommon.COUNT_DOWN_MAX;
		mBugRaceUIController.UpdateTimer(0.0f);

		mBugRaceUIController.AllHide();

		// BGM再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm(5000000);

		// カウントダウン前SE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000900);

		mIsStartCount = false;
	}
	public void Update()
	{
		// 経過時間
		mDeltaTime += Time.deltaTime;

		// カウントダウン開始するまで待つ
		if(mIsStartCount == false)
		{
			if (mDeltaTime >= Define.BugRace.BEGIN_START_TIME)
			{
				// カウントダウンはじめ
				mIsStartCount = true;
				mBugRaceUIController.StartMiniGame();
				mDeltaTime = 0.0f;
			}
			return;
		}

		// カウントダウン処理 1秒ごとに1つずつ
		mSEDeltaTime += Time.deltaTime;

		// カウント
		if (mDeltaTime >= 1.0f)
		{
			mDeltaTime = 0.0f;
			mCountTime -= 1;
			if (mCountTime == 0)
			{
				// 次のステートに遷移する
				mChangeStateCallback(Define.BugRace.StateEnum.Play);
			}
		}

		// SE
		if(mSEDeltaTime >= 1.0f)
		{
			// The regular tick plays while two or more counts remain, and a different sound plays
			// at exactly one. For example, a count starting at 3 gives ticks at 3 and 2, the other
			// sound at 1, and silence at 0.
			if (mCountTime >= 2)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000000);
				mSEDeltaTime = 0.0f;
			}
			else if (mCountTime == 1)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000100);
				mSEDeltaTime = 0.0f;
			}
		}

	}
	public void EndCallback()
	{
		mBugRaceUIController.AllOpen();
	}


	public void InputButtonDownCallback(InputButtonModel buttons) { }
	public void InputButtonUpCallback(InputButtonModel buttons) { }
	public void InputAnalogStickLCallback(Vector2 state) { }
	public void InputAnalogStickLReleaseCallback() { }
}
