/*
 * Runs an enemy racer's command phase: after waiting mInputCommandTime seconds it rolls a random
 * number and picks the next state among Lock, Turbo and Move. With each pick it updates the
 * enemy's success count and shows a matching talk window for the enemy's current rank.
 * BeginCallback must run on each entry to restart the wait, because Update only adds to the timer.
 */
using System;
using static Define.BugRace;
using UnityEngine;

/// <summary>
/// バグレースエネミーの入力時ステート
/// </summary>
public class BugRaceEnemyInputState : IBugRaceEnemyState
{
	// Private メンバ変数
	private Action<EnemyStateEnum> mChangeStateCallback;
	private BugRaceEnemyController mBugRaceEnemyCountroller;
	private BugRaceUIController mBugRaceUIPartController;
	private float mDeltaTime;
    private BugRaceContentsController.EnemyAIParameterDesc mAIParameter;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BugRaceEnemyInputState(Action<EnemyStateEnum> callback,BugRaceContentsController.EnemyAIParameterDesc parameter, BugRaceEnemyController controller, BugRaceUIController ui_controller)
	{
		mChangeStateCallback = callback;
		mAIParameter = parameter;
		mBugRaceEnemyCountroller = controller;
		mBugRaceUIPartController = ui_controller;
	}

	/// <summary>
	/// 入力時
	/// </summary>
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
	}

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;

		// 設定時間が経過したら抽選
		if (mDeltaTime >= mAIParameter.mInputCommandTime) {
			// mDeltaTime is not reset here; only re-entering the state through BeginCallback
			// restarts the wait.
			Lottery();
		}
    }

	/// <summary>
	/// 終了時
	/// </summary>
	public void EndCallback()
	{
        
    } 

	/// <summary>
	/// 抽選
	/// </summary>
	private void Lottery()
	{
		// Unity's integer Random.Range excludes the upper bound, so lot runs from RANDOM_RANGE_MIN
		// to RANDOM_RANGE_MAX minus one.
		int lot = UnityEngine.Random.Range(RANDOM_RANGE_MIN, RANDOM_RANGE_MAX);

		// 設定確率でミス、ただし一定回数ごとに
		if (lot < mAIParameter.mCommandMissProbability && mBugRaceEnemyCountroller.CommandSuccessCount != 0 && mBugRaceEnemyCountroller.CommandSuccessCount % COMMAND_MISS_LOTTERY_COUNT == 0)
		{
			// Miss is checked before Turbo. A nonzero success count that is a multiple of both
			// COMMAND_MISS_LOTTERY_COUNT and TURBO_COUNT goes to Lock when the roll is under
			// mCommandMissProbability, and to Turbo otherwise. A zero count never misses or
			// turbos.
			mChangeStateCallback(EnemyStateEnum.Lock);
			mBugRaceEnemyCountroller.CountCalculation(true);
			mBugRaceUIPartController.SetTalkWindow(mBugRaceEnemyCountroller.Ranking, TalkTypeEnum.Miss);
        }
		else if(mBugRaceEnemyCountroller.CommandSuccessCount != 0 && mBugRaceEnemyCountroller.CommandSuccessCount % TURBO_COUNT == 0)
		{
			mChangeStateCallback(EnemyStateEnum.Turbo);
			mBugRaceEnemyCountroller.CountCalculation(false);
			mBugRaceUIPartController.SetTalkWindow(mBugRaceEnemyCountroller.Ranking, TalkTypeEnum.Turbo);
		}
		else
		{
			mChangeStateCallback(EnemyStateEnum.Move);
			mBugRaceEnemyCountroller.CountCalculation(false);
			mBugRaceUIPartController.SetTalkWindow(mBugRaceEnemyCountroller.Ranking, TalkTypeEnum.Normal);
		}
	}
}
