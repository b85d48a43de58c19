/*
 * Runs the racing phase of the bug race: each frame it advances and displays the race timer,
 * switches the mini game to Result once the player has reached the goal, and recomputes the
 * standings. The constructor hands CheckRanking to the player and to every enemy controller so
 * they can request a recount too. Standings are rebuilt from each racer's previous Ranking and x
 * position, then written back to the racers and to the UI rank icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バグレースのプレイステート
/// </summary>
public class BugRacePlayState : IMiniGameState
{
	/// <summary>
	/// Snapshot of one racer used while sorting: its world position, its character tag and whether
	/// it has reached the goal.
	/// </summary>
	private struct Comparison
	{
		public UnityEngine.Vector3 pos;
		public Define.BugRace.CharacterEnum character;
		public bool is_goal;
	};

	// Private メンバ変数
	private float mDeltaTime = 0;
	private BugRacePlayerController mBugRacePlayerContoroller;
	private BugRaceEnemyController[] mBugRaceEnemyControllers;
	private BugRaceUIController mBugRaceUIController;
	private Action<Define.BugRace.StateEnum> mChangeStateCallback;
	private Define.BugRace.CharacterEnum[] mRanking;

	/// <summary>
	/// DeltaTime取得のみ
	/// </summary>
	public float DeltaTime{get{return mDeltaTime;}}

	/// <summary>
	/// コンストラ
	/// </summary>
	public BugRacePlayState(BugRacePlayerController player ,BugRaceEnemyController[] enemys , BugRaceUIController ui_controller , Action<Define.BugRace.StateEnum> callback)
	{
		mBugRacePlayerContoroller = player;
		mBugRaceEnemyControllers = enemys;
		mBugRaceUIController = ui_controller;
		mChangeStateCallback = callback;
		mBugRacePlayerContoroller.CheckRankingCallback = CheckRanking;
		for (int i = 0; i < mBugRaceEnemyControllers.Length; i++)
		{
			mBugRaceEnemyControllers[i].CheckRankingCallback = CheckRanking;
		}
	}

	/// <summary>
	/// プレイ時
	/// </summary>
	public void BeginCallback()
	{
		mDeltaTime = 0.0f;
        mBugRaceUIController.UpdateTimer(mDeltaTime);
    }

	/// <summary>
	/// Update
	/// </summary>
	public void Update()
	{
		mDeltaTime += Time.deltaTime;
        mBugRaceUIController.UpdateTimer(mDeltaTime);
		
		if(mBugRacePlayerContoroller.IsGoal == true)
        {
            // CheckRanking still runs below in the same frame, after the switch to Result.
            mChangeStateCallback(Define.BugRace.StateEnum.Result);
		}
		CheckRanking();
	}

	/// <summary>
	/// ステート終了
	/// </summary>
	public void EndCallback(){}

	/// <summary>
	/// ボタンをおしたとき
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		mBugRacePlayerContoroller.InputButtonDownCallback(buttons);
    }

	/// <summary>
	/// ボタンを離したとき
	/// </summary>
	public void InputButtonUpCallback(InputButtonModel buttons)
	{
		mBugRacePlayerContoroller.InputButtonUpCallback(buttons);
	}

	public void InputAnalogStickLCallback(Vector2 state)
	{
	}

	public void InputAnalogStickLReleaseCallback()
	{
	}

	/// <summary>
	/// 順位
	/// </summary>
	private void CheckRanking()
	{
		Comparison comparison;
		// Keys are each racer's previous Ranking, so they must be exactly 0 to 3 with no repeats.
		// A repeated rank makes Add throw, and a missing one makes the dic[i] lookups throw.
		Dictionary<int , Comparison> dic = new Dictionary<int, Comparison>();
		
		dic.Clear();
		comparison.pos = mBugRacePlayerContoroller.transform.position;
		comparison.character = Define.BugRace.CharacterEnum.Nobita;
		comparison.is_goal = mBugRacePlayerContoroller.IsGoal;
		dic.Add(mBugRacePlayerContoroller.Ranking,comparison);
		// Enemy slots are fixed: index 0 is Ranti, 1 is Gyaian and 2 is Ken, so the enemy array
		// needs at least three entries.
		comparison.pos = mBugRaceEnemyControllers[0].transform.position;
		comparison.character = Define.BugRace.CharacterEnum.Ranti;
		comparison.is_goal = mBugRaceEnemyControllers[0].IsGoal;
		dic.Add(mBugRaceEnemyControllers[0].Ranking,comparison);
		comparison.pos = mBugRaceEnemyControllers[1].transform.position;
		comparison.character = Define.BugRace.CharacterEnum.Gyaian;
		comparison.is_goal = mBugRaceEnemyControllers[1].IsGoal;
		dic.Add(mBugRaceEnemyControllers[1].Ranking,comparison);
		comparison.pos = mBugRaceEnemyControllers[2].transform.position;
		comparison.character = Define.BugRace.CharacterEnum.Ken;
		comparison.is_goal = mBugRaceEnemyControllers[2].IsGoal;
		dic.Add(mBugRaceEnemyControllers[2].Ranking,comparison);
		
		// Bubble sort on the previous ranking order; racers further toward higher x rank higher, so
		// the course runs toward positive x.
		while(true)
		{
			bool shouldSwap = false;
			for(int i = 0; i < dic.Count - 1; i++)
			{
				// A racer that has reached the goal is not compared with the one behind it. Nobody
				// can overtake it from behind, but it can still move ahead of a slower unfinished
				// racer in front of it.
				if(dic[i].is_goal || dic[i].is_goal)
				{
					continue;
				}
				// Example: the player at key 0 with x 5 and Ranti at key 1 with x 8 swap, leaving
				// Ranti at index 0 and the player at index 1. Passes repeat until one makes no
				// swap.
				if (dic[i].pos.x < dic[i + 1].pos.x)
				{
					Comparison tmp = dic[i];
					dic[i] = dic[i + 1];
					dic[i + 1] = tmp;
					shouldSwap = true;
				}
			}
			if (!shouldSwap)
				break;
		}					
		for (int i = 0; i < dic.Count; i++)
		{
			// The final index is the new 0-based rank. It sets the UI icon for that place and is
			// written back to the matching racer, becoming that racer's key on the next call.
			mBugRaceUIController.RankingIconUpdate(i , (int)dic[i].character);
			if (dic[i].character == Define.BugRace.CharacterEnum.Nobita)
			{
				mBugRacePlayerContoroller.Ranking = i;
			}
            else if (dic[i].character == Define.BugRace.CharacterEnum.Ranti)
            {
				mBugRaceEnemyControllers[0].Ranking = i;
			}
            else if (dic[i].character == Define.BugRace.CharacterEnum.Gyaian)
            {
				mBugRaceEnemyControllers[1].Ranking = i;
			}
            else if (dic[i].character == Define.BugRace.CharacterEnum.Ken)
            {
				mBugRaceEnemyControllers[2].Ranking = i;
			}
		}
	}
}
