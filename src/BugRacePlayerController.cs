/*
 * Controls the player's racer. Initialize spawns the bug model, sets the course length, builds the
 * four input-driven states (Setup, Input, Turbo and Miss) and starts in Setup; ChangeState ends
 * one state and begins the next. Update forwards the frame to the current state. It then turns the
 * budgets those states leave in Turbo and TemporaryMove into forward motion, a remaining-distance
 * readout and walk or idle animation. A trigger contact marks the goal and clears both budgets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Define.BugRace;

public class BugRacePlayerController : MonoBehaviour
{
	// Serialize
	[SerializeField]
	private float mMove = MOVEMENT;
	[SerializeField]
	private float mSpeed = MOVE_SPEED;
	[SerializeField]
	private float mTurboSpeed = TURBO_SPEED;
	[SerializeField]
	private float mMissStayTime = MISS_STAY_TIME;
	[SerializeField]
	private float mAngle = MOVE_ANIMATION_ANGLE;
	[SerializeField]
	private float mOffset = MOVE_ANIMATION_OFFSET;
	
    // Private メンバ変数
    private float mDeltaTime = 0;
    private float mDistance = 0;
	private float mMoveAnimetionCount;
	private Transform mChildTran;
	/// <summary>
	/// Each PlayerStateEnum value maps to one state instance. The map is rebuilt on every
	/// Initialize after Clear, so Add never meets an existing key.
	/// </summary>
	private Dictionary<PlayerStateEnum, IBugRacePlayerState> mPlayerStateDic = new Dictionary<PlayerStateEnum, IBugRacePlayerState>();
	private BugRaceUIController mBugRaceUIController = null;
	private UnitController mUnitController = null;
	private TreasureCameraController mCameraController = null;
	private IBugRacePlayerState mCurrentState = null;
	private int mCommandSuccessCount = 0;
	private int mCurrentCommandPattern = 0;
	private bool mIsGoal = false;
	private Action mCheckRankingCallback = null;
	private int mRanking;
	private string mName;

	/// <summary>
	/// UnitController取得
	/// </summary>
	public UnitController UnitController
	{
		get {return mUnitController;}
	}

	/// <summary>
	/// コマンド成功数
	/// </summary>
	public int CommandSuccessCount
	{
		set {mCommandSuccessCount = value;}
		get {return mCommandSuccessCount;}
	}

	/// <summary>
	/// 現在のコマンドパターン
	/// </summary>
	public int CurrentCommandPattern
	{
		set {mCurrentCommandPattern = value;}
		get {return mCurrentCommandPattern;}
	}

	/// <summary>
	/// ゴールフラグ
	/// </summary>
	public bool IsGoal
	{
		get {return mIsGoal;}
	}

	/// <summary>
	/// チェックコールバック
	/// </summary>
	public Action CheckRankingCallback
	{
		set {mCheckRankingCallback = value;}
	}

	/// <summary>
	/// 順位
	/// </summary>
	public int Ranking
	{
		set {mRanking = value;}
		get {return mRanking;}
	}

	/// <summary>
	/// 一時的な移動値
	/// </summary>
	public float TemporaryMove
	{
		set;
		get;
	}

	/// <summary>
	/// ターボ値
	/// </summary>
	public float Turbo
	{
		set;
		get;
	}

	/// <summary>
	/// 自分の名前取得
	/// </summary>
	/// <value>The name.</value>
	public string Name{get{return mName;}}

	/// <summary>
	/// Must run before Update and InputButtonDownCallback, which use mCurrentState and the UI and
	/// camera controllers set here.
	/// </summary>
	public void Initialize(int bug_id , BugRaceUIController ui_controller ,TreasureCameraController camera_controller, Transform goal , bool is_tutorial)
    {
		mUnitController = UnitFactory.Instance.CreateBug(bug_id, this.transform);
		mUnitController.ActivateShadow();
        mChildTran = mUnitController.gameObject.transform;
		mBugRaceUIController = ui_controller;
        mBugRaceUIController.CreateCharacterIcon(CharacterEnum.Nobita , transform.position);
        mCommandSuccessCount = 0;
		mIsGoal = false;
		// The tutorial uses a shorter course; mDistance counts down from this value in Update.
		if (is_tutorial) {
			mDistance = TUTORIAL_COURSE_LENGTH;	
		}
		else
		{
			mDistance = COURSE_LENGTH;
		}
		mRanking = 0;
		mMoveAnimetionCount = 0;
		mPlayerStateDic.Clear();

		// The states receive mCheckRankingCallback as it stands at this moment, so a ranking
		// callback assigned later does not reach them.
		BugRacePlayerSetupState setup = new BugRacePlayerSetupState(ChangeState,mBugRaceUIController , this , mCheckRankingCallback);
		BugRacePlayerInputState input = new BugRacePlayerInputState(ChangeState , this , mBugRaceUIController  ,mCheckRankingCallback ,mMove);
		BugRacePlayerTurboState turbo = new BugRacePlayerTurboState(ChangeState , this , mCheckRankingCallback);
		BugRacePlayerMissState miss = new BugRacePlayerMissState(ChangeState , this , mBugRaceUIController ,mCheckRankingCallback, mMissStayTime);
		
		mPlayerStateDic.Add(PlayerStateEnum.Setup,setup);
		mPlayerStateDic.Add(PlayerStateEnum.Input,input);
		mPlayerStateDic.Add(PlayerStateEnum.Turbo,turbo);
		mPlayerStateDic.Add(PlayerStateEnum.Miss,miss);
		mCurrentState = SystemUtility.GetValue(mPlayerStateDic, PlayerStateEnum.Setup, null);
		mCurrentState.BeginCallback();
		mBugRaceUIController.UpdateRange(mDistance);
		
		mCameraController = camera_controller;

        mName = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Name;
        if (is_tutorial) {

			transform.position += TUTORIAL_START_POSITION_OFFSET;
        }
    }

	/// <summary>
	/// ボタン入力
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		mCurrentState.InputButtonDownCallback(buttons);
    }

	/// <summary>
	/// ボタン入力終了
	/// </summary>
	public void InputButtonUpCallback(InputButtonModel buttons)
    {

	}

	/// <summary>
	/// コマンドカウント
	/// </summary>
	public void CommandSuccessCountInncrement(int value)
    {
		mCommandSuccessCount += value;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
        mDeltaTime += Time.deltaTime;
        mBugRaceUIController.UpdateRange(mDistance);

		mCurrentState.Update();
        mCameraController.SetLookAtPos(transform.localPosition - CAMERA_OFFSET);

		//ターボ時
		if (Turbo > 0.0f)
		{
			// Turbo is a distance budget set by the turbo state and drained at mTurboSpeed per
			// second, so TURBO_SPEED with the default mTurboSpeed lasts about one second. The
			// early return leaves TemporaryMove untouched until the burst ends.
			transform.Translate(-transform.right * (mTurboSpeed * Time.deltaTime));
			mChildTran.position += new Vector3(0 , 0 , Mathf.Sin(mMoveAnimetionCount += mAngle) * mOffset);
			Turbo = Turbo - mTurboSpeed * Time.deltaTime;
			// The readout shrinks ten times faster than the world movement: a 0.02 s frame at
			// speed 5 moves 0.1 units and takes 1 off mDistance.
			mDistance -= mTurboSpeed * Time.deltaTime * 10;
			// The last frame can push Turbo below zero, so it is clamped back to zero once the UI
			// turbo display has been ended.
			if (Turbo <= 0.0f)
			{
				mBugRaceUIController.EndTurbo();
				Turbo = 0.0f;
			}
			return;
		}
		
		if(TemporaryMove > 0.0f)
        {
			// Movement banked by the input state is capped at MOVE_LIMIT and then drains at mSpeed
			// per second. With mSpeed 4, a budget of 2 walks for 0.5 s and takes 20 off mDistance.
			if (TemporaryMove >= MOVE_LIMIT)
			{
				TemporaryMove = MOVE_LIMIT;
			}
			transform.Translate(-transform.right * (mSpeed * Time.deltaTime));
			mChildTran.position += new Vector3(0 , 0 , Mathf.Sin(mMoveAnimetionCount += mAngle) * mOffset);
			TemporaryMove = TemporaryMove - mSpeed * Time.deltaTime;
			mDistance -= mSpeed * Time.deltaTime * 10;
			mUnitController.PlayAction(Define.Action.Id.Walk , Define.Action.TRANSITION_DURATION);
			
		}
		else
		{
			// A budget driven negative by the last frame is reset to zero here, and the model
			// returns to idle.
			TemporaryMove = 0.0f;
			mUnitController.PlayAction(Define.Action.Id.Idle , Define.Action.TRANSITION_DURATION);
		}
	}

	/// <summary>
	/// ゴール時
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		// Any trigger contact counts as reaching the goal. Zeroing both budgets ends any burst or
		// banked movement on the next Update.
		mIsGoal = true;
		Turbo = 0;
		TemporaryMove = 0;
	}

	/// <param name="next_state">Next state.</param>
	private void ChangeState(PlayerStateEnum next_state)
	{
		// The old state is ended before the lookup, so each state always gets EndCallback before
		// the next state's BeginCallback.
		mCurrentState.EndCallback();
		mCurrentState = SystemUtility.GetValue(mPlayerStateDic, next_state, null);
		mCurrentState.BeginCallback();
	}
}
