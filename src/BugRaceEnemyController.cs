/*
 * Drives one AI opponent. Initialize loads its race data, spawns its bug model, and creates its UI
 * icon, starting rank and name. It then registers six states that share ChangeState and one
 * per-difficulty parameter entry. Outside tutorial the enemy starts in CountDown; in tutorial its
 * object is deactivated. Update runs the current state and times the run, and GetGoalTime turns
 * that time, or the remaining distance, into a finish time for sorting.
 */
using System.Collections.Generic;
using UnityEngine;

public class BugRaceEnemyController : MonoBehaviour {

	[SerializeField]
	private Define.BugRace.EnemyAIStateEnum mAIDifficulty;

	private IBugRaceEnemyState mCurrentState;
	private Dictionary<Define.BugRace.EnemyStateEnum, IBugRaceEnemyState> mEnemyStateDic = new Dictionary<Define.BugRace.EnemyStateEnum, IBugRaceEnemyState>();

	private BugRaceUIController mBugRaceUIController;
	private UnitController mUnitController;
	private int mCommandSuccessCount;
	private bool mIsGoal;
	public int CommandSuccessCount { get { return mCommandSuccessCount; } }
	public bool IsGoal { get { return mIsGoal; } }

	private BugRaceMasterModel mBugRaceMasterModel;

	private System.Action mCheckRankingCallback;
	public System.Action CheckRankingCallback { set { mCheckRankingCallback = value; } }

	// 順位関係
	private int mRanking;
	public int Ranking { get { return mRanking; } set { mRanking = value; } }

	// 順位決定のための変数
	private BugRaceContentsController.EnemyAIParameterDesc[] mEnemyAIParameters;
	private float mDeltaTime;
	/// <summary>
	/// Reads -1 until the goal is reached, which marks the enemy as unfinished.
	/// </summary>
	public float DeltaTime { get { return mIsGoal == true ? mDeltaTime : -1.0f; } }

	// 現在のステート
	private Define.BugRace.EnemyStateEnum mState;

	private string mName;
	public string Name { get { return mName; } }

	public void Initialize(int bug_id, BugRaceContentsController.EnemyAIParameterDesc[] parameters, BugRaceUIController ui_controller, bool is_tutorial)
	{
		// マスターデータセット
		mBugRaceMasterModel = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.GetBugRaceData(bug_id);
		mEnemyAIParameters = parameters;
		mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateBug(mBugRaceMasterModel.BugId, this.transform);
		mUnitController.ActivateShadow();
		mBugRaceUIController = ui_controller;
		// 虫アイコンを生成
		if (mBugRaceMasterModel.Id == Define.BugRace.RANTI_BUGRACE_PATTERN_ID)
		{
			mBugRaceUIController.CreateCharacterIcon(Define.BugRace.CharacterEnum.Ranti, this.transform.position);
			mRanking = 1;
			mName = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(105).Name;
		}
		else if (mBugRaceMasterModel.Id == Define.BugRace.GYAIAN_BUGRACE_PATTERN_ID)
		{
			mBugRaceUIController.CreateCharacterIcon(Define.BugRace.CharacterEnum.Gyaian, this.transform.position);
			mRanking = 2;
			mName = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(103).Name;
		}
		else
		{
			mBugRaceUIController.CreateCharacterIcon(Define.BugRace.CharacterEnum.Ken, this.transform.position);
			mRanking = 3;
			mName = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(110).Name;
		}

		// 各変数初期化
		mCommandSuccessCount = 0;
		mIsGoal = false;
		mDeltaTime = 0.0f;

		// ステートの登録
		mEnemyStateDic.Clear();
		BugRaceEnemyInputState input_state = new BugRaceEnemyInputState(ChangeState, mEnemyAIParameters[(int)mAIDifficulty], this, mBugRaceUIController);
		// mCheckRankingCallback is read at construction. A value set through CheckRankingCallback
		// after Initialize does not reach the move or turbo states.
		BugRaceEnemyMoveState move_state = new BugRaceEnemyMoveState(ChangeState, mCheckRankingCallback, mEnemyAIParameters[(int)mAIDifficulty], this, mUnitController);
		BugRaceEnemyTurboState turbo_state = new BugRaceEnemyTurboState(ChangeState, mCheckRankingCallback, mEnemyAIParameters[(int)mAIDifficulty], this, mUnitController);
		BugRaceEnemyLockState lock_state = new BugRaceEnemyLockState(ChangeState, mEnemyAIParameters[(int)mAIDifficulty]);
		BugRaceEnemyCountDownState count_down_state = new BugRaceEnemyCountDownState(ChangeState);
		BugRaceEnemyGoalState goal_state = new BugRaceEnemyGoalState();
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.Input, input_state );
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.Move, move_state );
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.Turbo, turbo_state);
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.Lock, lock_state);
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.CountDown, count_down_state);
		mEnemyStateDic.Add(Define.BugRace.EnemyStateEnum.Goal, goal_state );

		// チュートリアルかどうかで見た目が変わる
		if (is_tutorial == true)
		{
			// チュートリアルならこいつは見せない
			SystemUtility.Deactivate(this.gameObject);
		}
		else
		{
			mState = Define.BugRace.EnemyStateEnum.CountDown;
			mCurrentState = SystemUtility.GetValue(mEnemyStateDic, Define.BugRace.EnemyStateEnum.CountDown);
			mCurrentState.BeginCallback();
		}
	}
	// Update is called once per frame
	private void Update () {
		mCurrentState.Update();

		// スタートからゴールまでの時間を計測
		if(mState != Define.BugRace.EnemyStateEnum.CountDown && mState != Define.BugRace.EnemyStateEnum.Goal )
		{
			mDeltaTime += Time.deltaTime;
		}
	}

	// コマンド成功回数を算出する
	public void CountCalculation(bool is_clear)
	{
		// クリアならコマンド回数は0にする
		if(is_clear == true)
		{
			mCommandSuccessCount = 0;
			return;
		}

		mCommandSuccessCount++;
	}

	// ステートを変更する
	private void ChangeState(Define.BugRace.EnemyStateEnum next_state)
	{
		// mState changes before the old state ends, so the timing check in Update sees the new
		// state from here on.
		mState = next_state;
		mCurrentState.EndCallback();
		mCurrentState = SystemUtility.GetValue(mEnemyStateDic, next_state);
		mCurrentState.BeginCallback();
	}

	// 衝突示したらゴール
	private void OnTriggerEnter(Collider other)
	{
		// Contact with any trigger marks the goal and switches to Goal, which stops timing.
		mIsGoal = true;

		ChangeState(Define.BugRace.EnemyStateEnum.Goal);
	}

	// ゴールステートに変更する
	public void SetGoalState()
	{
		// This switches to Goal without setting mIsGoal. DeltaTime therefore stays -1, and
		// GetGoalTime still estimates a time.
		ChangeState(Define.BugRace.EnemyStateEnum.Goal);
	}

	// プレイヤーのタイムけ受け取って、順位をソートするためのタイムを算出する
	public float GetGoalTime(float player_time)
	{
		// ゴールできているならこれまでのタイムを返す
		if(mIsGoal == true)
		{
			return mDeltaTime;
		}

		// 向いている方向にレイを飛ばす
		RaycastHit hit;
		// The ray follows the facing direction for up to COURSE_LENGTH. When nothing is hit,
		// hit.collider stays null and the check below falls through.
		Physics.Raycast( transform.position, transform.forward, out hit, Define.BugRace.COURSE_LENGTH);

		// レイがヒットしているならレイの距離をタイムに変換する
		if(hit.collider != null)
		{
			// 規定の距離より小さい場合は一定値を加算する
			if(hit.distance < Define.BugRace.COULD_NOT_GOAL_DISTANCE_EXTEND)
			{
				return player_time + Define.BugRace.COULD_NOT_GOAL_ENEMY_TIME_EXTEND;
			}

			// Beyond the threshold, the penalty scales with the distance still to go. A hit at
			// twice the threshold adds twice the fixed extension to player_time. Closer hits add
			// the fixed extension as a floor.
			return player_time + (hit.distance / Define.BugRace.COULD_NOT_GOAL_DISTANCE_EXTEND) * Define.BugRace.COULD_NOT_GOAL_ENEMY_TIME_EXTEND;
		}

		// だめっぽい。。一定値を加算する
		return player_time + Define.BugRace.COULD_NOT_GOAL_ENEMY_TIME_EXTEND;
	}
}
