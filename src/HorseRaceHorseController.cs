/*
 * Base controller shared by the player and computer horses. It owns the horse and rider models, a
 * table of state objects keyed by state number, and the speeds and timers that CalcMove turns into
 * movement. Trigger handlers and input are forwarded to the current state, which decides the
 * reaction and calls back into ChangeState, CalcMove and ChangeAction. This class adds the sound
 * effects and goal bookkeeping. Subclasses fill States and assign mCurrentState directly, because
 * ChangeState does nothing while no state is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 馬コントローラー
/// </summary>
public abstract class HorseRaceHorseController : MonoBehaviour
{
	/// <summary>
	/// 加速時間
	/// </summary>
	public static readonly float ACC_TIME = 2.0f;
	/// <summary>
	/// 減速時間
	/// </summary>
	public static readonly float DEC_TIME = 1.0f;

	private float mRunSpeed = 0.0f;
	/// <summary>
	/// 走行速度
	/// </summary>
	public 
		float RunSpeed
	{
		get
		{
			return mRunSpeed;
		}
		set
		{
			mRunSpeed = value;
		}
	}

	private float mAccSpeed = 0.0f;
	/// <summary>
	/// 加速走行速度
	/// </summary>
	public 
		float AccSpeed
	{
		get
		{
			return mAccSpeed;
		}
		set
		{
			mAccSpeed = value;
		}
	}

	private float mDecSpeed = 0.0f;
	/// <summary>
	/// 減速走行速度
	/// </summary>
	public 
		float DecSpeed
	{
		get
		{
			return mDecSpeed;
		}
		set
		{
			mDecSpeed = value;
		}
	}

	/// <summary>
	/// Seconds of boost left. The Acc states set it, and CalcMove counts it down and uses AccSpeed
	/// while it is above zero.
	/// </summary>
	private float mAccTime = 0.0f;
	/// <summary>
	/// 加速時間
	/// </summary>
	public 
		float AccTime
	{
		get
		{
			return mAccTime;
		}
		set
		{
			mAccTime = value;
		}
	}

	/// <summary>
	/// Seconds of slowdown left. The Dec states set it, CalcMove counts it down, and the player
	/// controller also reads it to blink the model.
	/// </summary>
	private float mDecTime = 0.0f;
	/// <summary>
	/// 減速時間
	/// </summary>
	public 
		float DecTime
	{
		get
		{
			return mDecTime;
		}
		set
		{
			mDecTime = value;
		}
	}

	/// <summary>
	/// ユニットコントローラー
	/// </summary>
	private UnitController mUnitController = null;

	/// <summary>
	/// ステート管理
	/// </summary>
	private Dictionary<int, IHorseRacePlayerState> mStates = new Dictionary<int, IHorseRacePlayerState>();
	public 
		Dictionary<int, IHorseRacePlayerState> States
	{
		get
		{
			return mStates;
		}
	}
	/// <summary>
	/// ステートコントローラーを返す
	/// </summary>
	public IHorseRacePlayerState	GetState(int state)
	{
		return mStates[state];
	}

	/// <summary>
	/// 現在のアクティブステート
	/// </summary>
	protected IHorseRacePlayerState mCurrentState = null;

	/// <summary>
	/// ゴールフラグ
	/// </summary>
	private bool mIsGoal = false;
	public 
		bool IsGoal
	{
		get
		{
			return mIsGoal;
		}
		set
		{
			mIsGoal = value;
		}
	}

	[SerializeField] 
	/// <summary>
	/// レーン番号
	/// </summary>
	private int mLineNo = 0;
	public 
		int LineNo
	{
		get
		{
			return mLineNo;
		}
		set
		{
			mLineNo = value;
		}
	}

	/// <summary>
	/// ジャンプ成功エリア進入フラグ
	/// </summary>
	private bool mIsJumpSuccessArea = false;
	public 
		bool IsJumpSuccessArea
	{
		get
		{
			return mIsJumpSuccessArea;
		}
		set
		{
			mIsJumpSuccessArea = value;
		}
	}

	/// <summary>
	/// ジャンプチェックエリア進入フラグ
	/// </summary>
	private bool mIsJumpCheckArea = false;
	public 
		bool IsJumpCheckArea
	{
		get
		{
			return mIsJumpCheckArea;
		}
		set
		{
			mIsJumpCheckArea = value;
		}
	}

	/// <summary>
	/// スライド目標地点
	/// </summary>
	private float mSlideTarget = 0.0f;
	public 
		float SlideTarget
	{
		get
		{
			return mSlideTarget;
		}
		set
		{
			mSlideTarget = value;
		}
	}

	[SerializeField] 
	/// <summary>
	/// 障害物用ボックスコライダー
	/// </summary>
	private BoxCollider mHurdleCollision = null;
	public 
		BoxCollider HurdleCollision
	{
		get
		{
			return mHurdleCollision;
		}
	}

	/// <summary>
	/// 走行距離
	/// </summary>
	private float mMileage = 0.0f;
	public 
		float Mileage
	{
		get
		{
			return mMileage;
		}
	}

	/// <summary>
	/// 現在の移動速度
	/// </summary>
	private float mNowSpeed = 0.0f;
	public 
		float NowSpeed
	{
		get
		{
			return mNowSpeed;
		}
	}

	/// <summary>
	/// プレイヤーフラグ
	/// </summary>
	private bool mIsPlayer = false;
	public 
		bool IsPlayer
	{
		get
		{
			return mIsPlayer;
		}
		set
		{
			mIsPlayer = value;
		}
	}

	/// <summary>
	/// 強さ
	/// </summary>
	private Define.HorseRace.StrengthEnum mStrength = Define.HorseRace.StrengthEnum.Strong;
	public 
		Define.HorseRace.StrengthEnum Strength
	{
		get
		{
			return mStrength;
		}
		set
		{
			mStrength = value;
		}
	}

	[SerializeField]
	/// <summary>
	/// 競技コントローラー
	/// </summary>
	protected HorseRaceContentsController mContentsController = null;
	/// <summary>
	/// 騎手ユニットコントローラー
	/// </summary>
	private UnitController mRiderUnitController = null;
	/// <summary>
	/// 馬のトランスフォーム
	/// </summary>
	private Transform mAnimalTransform = null;
	/// <summary>
	/// 騎手のトランスフォーム
	/// </summary>
	private Transform mRiderTransform = null;

	/// <summary>
	/// 点滅周期
	/// </summary>
	protected float mBlinkTime = 0.0f;
	
		/// <summary>
		/// Maps each horse action to the rider action that ChangeAction plays alongside it.
		/// </summary>
		private Dictionary<Define.Action.Id,Define.Action.Id> mRiderActionDic = new Dictionary<Define.Action.Id, Define.Action.Id>(){
		{Define.Action.Id.Idle,Define.Action.Id.Ride},
		{Define.Action.Id.Idle2,Define.Action.Id.Ride},
		{Define.Action.Id.Run,Define.Action.Id.RideRun},
		{Define.Action.Id.Gallop,Define.Action.Id.RideGallop},
		{Define.Action.Id.Jump,Define.Action.Id.RideJump},
		{Define.Action.Id.Strike,Define.Action.Id.RideStrike},
	};
	
	/// <summary>
	/// UIコントローラー
	/// </summary>
	protected HorseRaceUIController mUIController = null;

	/// <summary>
	/// 順位
	/// </summary>
	private int mRank = 0;
	public 
		int Rank
	{
		get
		{
			return mRank;
		}
		set
		{
			mRank = value;
		}
	}

	/// <summary>
	/// ゴールタイム
	/// </summary>
	private float mGoalTime = -1.0f;
	public 
		float GoalTime
	{
		get
		{
			return mGoalTime;
		}
		set
		{
			mGoalTime = value;
		}
	}
	/// <summary>
	/// 名前
	/// </summary>
	private string mName = "";
	public 
		string Name
	{
		get
		{
			return mName;
		}
		set
		{
			mName = value;
		}
	}

	/// <summary>
	/// アイコンID
	/// </summary>
	private int mIconId = -1;
	public 
		int IconId
	{
		get
		{
			return mIconId;
		}
		set
		{
			mIconId = value;
		}
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public
		void Initialize(int animal_id, HorseRaceBGController bg_controller, HorseRaceUIController ui_controller)
	{
		mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateAnimal(animal_id,transform);
		mUnitController.ActivateShadow();

		mIsGoal = false;
		// With a course length of 100 and a straight goal time of 20, RunSpeed is 5. An accelerate
		// rate of 20 then gives AccSpeed 6, and a decelerate rate of 40 gives DecSpeed 3.
		mRunSpeed = bg_controller.CourseLength / mContentsController.StraightGoalTime;
		mAccSpeed = mRunSpeed + mRunSpeed * (mContentsController.AccelerateRate / 100.0f);
		mDecSpeed = mRunSpeed - mRunSpeed * (mContentsController.DecelerateRate / 100.0f);
		// Starting the slide target at the current depth means the horse is not sliding until
		// something sets a new target.
		mSlideTarget = transform.position.z;
		mMileage = 0.0f;
		// A negative goal time marks the horse as not yet finished. SetGoal only records a time
		// while it is negative.
		mGoalTime = -1.0f;
		mUIController = ui_controller;
	}

	/// <summary>
	/// 入力ボタンが押された時に呼ばれるコールバック
	/// </summary>
	public 
		void InputButtonDownCallback(InputButtonModel buttons)
	{
		mCurrentState.InputButtonDownCallback(buttons);
	}

	/// <summary>
	/// 指定された番号のState状態に遷移する
	/// </summary>
	public
		void ChangeState(int next_state)
	{
		if (mCurrentState == null)
		{
			// Without a current state there is nothing to end, so the switch is skipped and the
			// first state has to be assigned directly.
			return;
		}

		mCurrentState.EndCallback();
		// Passing the current state's own number ends and restarts the same instance, which is how
		// carrots restart a boost.
		mCurrentState = SystemUtility.GetValue(mStates, next_state);
		mCurrentState.BeginCallback();
	}

	/// <summary>
	/// 見た目の表示状態を反転
	/// </summary>
	public
		void ReverseRender(bool force_on = false)
	{
		// 反転
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		// Each renderer is flipped on its own, so they stay in step only if they started in step.
		// force_on brings every one back on.
		foreach (Renderer renderer in renderers)
		{
			if (force_on)
			{
				renderer.enabled = true;
			}
			else
			{
				renderer.enabled = !renderer.enabled;
			}
		}
	}
	
	/// <summary>
	/// 見た目が表示されているか判定
	/// </summary>
	public
		bool IsRendererOn()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			// Only the first renderer is read, standing for all of them because ReverseRender
			// switches every one together. No renderers counts as hidden.
			return renderer.enabled;
		}

		return false;
	}

	/// <summary>
	/// ジャンプ状態か判定
	/// </summary>
	public virtual bool IsJumpState()
	{
		return false;
	}

	/// <summary>
	/// 計算
	/// </summary>
	public virtual void CalcMove()
	{
		// スピードアクション
		mNowSpeed = mRunSpeed;
		// After the goal the horse always runs at RunSpeed. Before it, a boost takes priority over
		// a slowdown if both timers are running.
		if (IsGoal == false)
		{
			if (mAccTime > 0.0f)
			{
				mNowSpeed = mAccSpeed;
			}
			else
			if (mDecTime > 0.0f)
			{
				mNowSpeed = mDecSpeed;
			}
		}

		// Timers count down by frame time and clamp at zero. A state that sets AccTime to 2
		// therefore gets the boosted speed for about two seconds of frames that call CalcMove.
		mAccTime -= Time.deltaTime;
		if (mAccTime < 0.0f)
		{
			mAccTime = 0.0f;
		}
		mDecTime -= Time.deltaTime;
		if (mDecTime < 0.0f)
		{
			mDecTime = 0.0f;
		}

		Vector3 pos = transform.position;

		float x_add = mNowSpeed * Time.deltaTime;
		pos.x += x_add;

		// 走行距離を計算する
		mMileage += x_add;

		// Z方向には補正で動く形を取る
		float z_add = mRunSpeed * Time.deltaTime;

		// The horse crosses lanes at RunSpeed toward the slide target and is clamped so it never
		// overshoots. At RunSpeed 5 and a 0.1-second frame, with a target of 0, z goes from 2 to
		// 1.5, and from 0.3 straight to 0.
		if (pos.z > mSlideTarget)
		{
			pos.z -= z_add;
			if (pos.z < mSlideTarget)
			{
				pos.z = mSlideTarget;
			}
		}
		else
		if (pos.z < mSlideTarget)
		{
			pos.z += z_add;
			if (pos.z > mSlideTarget)
			{
				pos.z = mSlideTarget;
			}


		}

		transform.position = new Vector3(pos.x, pos.y, pos.z);
	}

	/// <summary>
	///	スライド中か判定
	/// </summary>
	public bool IsSliding()
	{
		// Exact comparison works because CalcMove sets z to the target value itself when it
		// arrives.
		return (transform.position.z != mSlideTarget);
	}

	/// <summary>
	///	加速中か判定
	/// </summary>
	public bool IsAccelerating()
	{
		return (mAccTime > 0.0f);
	}

	/// <summary>
	///	減速中か判定
	/// </summary>
	public bool IsDecelerating()
	{
		return (mDecTime > 0.0f);
	}

	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHurdle()
	{
		if (mCurrentState == null)
		{
			return;
		}

		mCurrentState.TryAvoidHurdle();
	}
	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHorse()
	{
		if (mCurrentState == null)
		{
			return;
		}

		mCurrentState.TryAvoidHorse();
	}

	/// <summary>
	/// 減速を試みる
	/// </summary>
	public bool Decelerate()
	{
		if (mCurrentState == null)
		{
			return false;
		}

		// The hurdle sound, and the true result that lets the trigger handler break the hurdle,
		// both depend on the state accepting the slowdown.
		if (mCurrentState.Decelerate())
		{
			// 減速確認用SE
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
				mContentsController.CollideWithHurdleSE
			);

			return true;
		}

		return false;
	}
	
	/// <summary>
	/// ジャンプ成功エリアを設定
	/// </summary>
	public void SetJumpSuccessArea()
	{
		if (mCurrentState == null)
		{
			return;
		}

		mCurrentState.SetJumpSuccessArea();
	}
	
	/// <summary>
	/// ジャンプチェックエリアを設定
	/// </summary>
	public void SetJumpCheckArea()
	{
		if (mCurrentState == null)
		{
			return;
		}

		mCurrentState.SetJumpCheckArea();
	}
	
	/// <summary>
	/// 馬同士の衝突
	/// </summary>
	public void HorseCollision(Collider other)
	{
		if (mCurrentState == null)
		{
			return;
		}

		// The horse-push sound plays on every contact while a state is current, whether or not the
		// state reacts.
		mCurrentState.HorseCollision(other);

		// 馬を押し出すSE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
			mContentsController.CollideWithHorseSE
		);
	}

	/// <summary>
	/// にんじんとの衝突
	/// </summary>
	public void CarrotCollision(Collider other)
	{
		if (mCurrentState == null)
		{
			return;
		}

		if (mCurrentState.CarrotCollision(other) == true)
		{
			// にんじんを食べるSE
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
				mContentsController.GetCarrotSE
			);
		}
	}

	/// <summary>
	/// ゴールに到着
	/// </summary>
	public void SetGoal()
	{
		if (mCurrentState == null)
		{
			return;
		}

		// Stay events keep reporting the finish line, so only the first call records the goal and
		// stores the race time. For the player, that first call also plays the goal sound and
		// stops the UI timer.
		if (mIsGoal == false)
		{
			mIsGoal = true;

			if (mGoalTime < 0.0f)
			{
				mGoalTime = mContentsController.RaceTime;
			}

			if (mIsPlayer)
			{
				// ゴール通過SE
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
				mContentsController.GoalSE
			);

				mUIController.StopTimer = true;
			}
		}
	}
	/// <summary>
	/// アクションを変更
	/// </summary>
	public
		void ChangeAction(Define.Action.Id horse_action_id,System.Action end_callback = null)
	{
		// Both models must exist; before SetupRider creates the rider, calls here do nothing.
		if(mUnitController == null){
			return;
		}
		if(mRiderUnitController == null){
			return;
		}
		
		// The dictionary indexer throws for a horse action with no rider mapping, so only the six
		// listed actions can be passed.
		Define.Action.Id rider_action = mRiderActionDic[horse_action_id];
		
		mUnitController.PlayAction(horse_action_id,Define.Action.TRANSITION_DURATION,end_callback);
		mRiderUnitController.PlayAction(rider_action,Define.Action.TRANSITION_DURATION);
	}

	/// <summary>
	/// 騎手の位置を合わせる
	/// </summary>
	public
		void SyncRiderPosition()
	{
		if(mRiderTransform == null){
			return;
		}
		if(mAnimalTransform == null){
			return;
		}

		mRiderTransform.position = mAnimalTransform.position;
		mRiderTransform.rotation = mAnimalTransform.rotation;
	}

	/// <summary>
	/// 騎手をセット
	/// </summary>
	public
		void SetupRider(Define.Character.Id chara_id)
	{
		// The rider is created as a child of this horse and scaled up by 1.3. It is then given the
		// Idle pose and placed on the horse.
		mRiderUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter((int)chara_id,0,transform);
		mRiderUnitController.transform.localScale = new Vector3(1.3f,1.3f,1.3f);

		mRiderTransform = mRiderUnitController.transform;
		mAnimalTransform = this.transform;

		ChangeAction(Define.Action.Id.Idle);
		SyncRiderPosition();
	}
}
