/*
 * Ends the race. On entry it closes the mini game UI, plays the end sound and, outside the
 * tutorial, puts every enemy into its goal state. After END_STAY_TIME seconds a normal race moves
 * on to the ResultUI state, while the tutorial turns practice mode off and reloads the bug race
 * scene.
 */
using System;
using UnityEngine;

/// <summary>
/// バグレースのリザルト時ステート
/// </summary>
public class BugRaceResultState : IMiniGameState
{
	// Private メンバ変数
	private BugRaceEnemyController[] mBugRaceEnemyControllers;
	private BugRaceUIController mBugRaceUIController;
	private BugRacePlayState mPlayState;
	private Action<Define.BugRace.StateEnum> mChangeStateCallback;
	private float mDeltaTime ;
	private bool mIsFadeStart;
	private bool mIsTutorial;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRaceResultState(BugRacePlayerController player ,BugRaceEnemyController[] enemys , BugRaceUIController controller , Action<Define.BugRace.StateEnum> callback , bool is_tutorial)
	{
		mBugRaceEnemyControllers = enemys;
		mBugRaceUIController = controller;
		mChangeStateCallback = callback;
		mIsTutorial = is_tutorial;
	}

	/// <summary>
	/// 開始時
	/// </summary>
	public void BeginCallback()
	{
        mDeltaTime = 0.0f;
		mIsFadeStart = false;

		mBugRaceUIController.EndMiniGame();
		SoundManager.Instance.PlayOneShotSE(9000200);
		if (mIsTutorial)
        {
			return;
		}
		
		for (int i = 0; i < mBugRaceEnemyControllers.Length; i++)
		{
			mBugRaceEnemyControllers[i].SetGoalState();
		}
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;
        // Only the tutorial branch sets mIsFadeStart, which stops the scene load from being
        // requested again on later frames; the normal branch does not set it.
        if (mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && !mIsFadeStart && !mIsTutorial)
        {
			mChangeStateCallback(Define.BugRace.StateEnum.ResultUI);
        }
		else if(mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME && !mIsFadeStart && mIsTutorial){
			mIsFadeStart = true;
			// Practice mode is switched off before the scene load is requested.
			UserManager.Instance.User.IsMiniGamePracticeMode = false;
			SingletonMonoBehaviour<SceneManager>.Instance.GoToBugRace(Define.System.Save.SlotEnum.None);
		}
	}

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback(){}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons){}

	/// <summary>
	/// ボタンを離したとき
	/// </summary>
	public void InputButtonUpCallback(InputButtonModel buttons){}

	public void InputAnalogStickLCallback(Vector2 state)
	{
	}

	public void InputAnalogStickLReleaseCallback()
	{
	}

}
