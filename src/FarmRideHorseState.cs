/*
 * Runs the farm scene while the player mounts, rides and dismounts an animal. BeginCallback runs
 * the stacked command, locks input and starts the approach. Update then advances a phase machine:
 * the animal turns in place toward the player, the player walks up, RideOn plays the mount action,
 * and the Update phase watches warp points, events, map changes and room to dismount. LateUpdate
 * copies the player's pose onto the animal while riding, aims the camera, and hands over to the
 * overwork state on empty stamina. Dismounting runs ExecCommand, a short delay, the ride-off
 * action, then CompletedCallback, which restores both units and returns to the free state.
 */
using System;
using UnityEngine;

/// <summary>
/// Sceneステートクラス[畑]「騎乗」
/// </summary>
public class FarmRideHorseState : IFarmState
{
	/// <summary>
	/// フェーズ
	/// </summary>
	enum Phase
	{
		/// <summary>
		/// Update does nothing in Wait. The state rests here after the mount delay until the mount
		/// action completes, and again after CompletedCallback or the overwork hand-over.
		/// </summary>
		Wait,		// 待機中
		/// <summary>
		/// Begin covers the setup approach. ApproachAnimalToPlayer enters it, and it ends when
		/// RideOn is called.
		/// </summary>
		Begin,		// 開始
		/// <summary>
		/// RideOn only counts RIDEON_ANIMAL_POSITION_DELAY_TIME before falling back to Wait. The
		/// mount action's completion callback is what moves the phase to Update.
		/// </summary>
		RideOn,		// 騎乗
		/// <summary>
		/// RideOff does nothing per frame; the ride-off action's callback moves the phase on to
		/// End.
		/// </summary>
		RideOff,	// 下馬
		/// <summary>
		/// Update is the riding phase, in which movement, warp points and events are checked each
		/// frame.
		/// </summary>
		Update,		// 更新
		/// <summary>
		/// End runs CompletedCallback once on the next Update and then parks the phase at Wait.
		/// </summary>
		End			// 終了
	}
	/// <summary>
	/// 動物位置調整時の回転移動速度
	/// </summary>
	static readonly float SETUP_ROTATION_SPEED = 270f;

	/// <summary>
	/// 動物位置調整時の移動速度
	/// </summary>
	static readonly float SETUP_MOVE_SPEED = 5f;

	/// <summary>
	/// 開始アクション遅延時間
	/// </summary>
	static readonly float START_ACTION_DELAY_TIME = 0.3f;

	/// <summary>
	/// セットアップ開始から終了までの最大時間
	/// </summary>
	static readonly float SETUP_TIMEOUT = 5.0f;

	/// <summary>
	/// 騎乗して動物位置が確定されるまでの時間
	/// </summary>
	static readonly float RIDEON_ANIMAL_POSITION_DELAY_TIME = 0.25f;

	/// <summary>
	/// 騎乗時のプレイヤー位置調整オフセット
	/// </summary>
	static readonly float RIDEON_PLAYER_POSITION_OFFSET = 0.4f;

	/// <summary>
	/// 下馬時のプレイヤー位置調整オフセット
	/// </summary>
	static readonly float RIDEOFF_PLAYER_POSITION_OFFSET = 0.53f;

	/// <summary>
	/// 回転計算可能な角度
	/// </summary>
	static readonly float ROTATE_SKIP_ANGLE = 5f;

	/// <summary>
	/// 動物開始回転（プレイヤーの方を向ける）
	/// </summary>
	static readonly Vector3 RIDEON_ANIMAL_ROTATION = new Vector3(0f, -90f, 0f);

	/// <summary>
	/// 下馬時の動物のNavMeshAgentの半径
	/// </summary>
	static readonly float RIDE_OFF_AGENT_RADIUS = 0.03f;

	/// <summary>
	/// コマンドボタン一覧
	/// </summary>
	static readonly int[] RIDE_OFF_COMMAND_BUTTONS =
	{
		Define.Input.Button.X
	};

	/// <summary>
	/// コマンド文言一覧
	/// </summary>
	static readonly string[] RIDE_OFF_COMMAND_TEXTS =
	{
		SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5029_0003)	// 「おりる」
	};

	Phase mPhase;												// フェーズ
	FarmPlayerController mPlayerController;                     // ゲームコントローラ[プレイヤー]
	NpcGroupController mNpcGroupController;						// ゲームコントローラ[NPCグループ]
	AnimalGroupController mAnimalGroupController;				// ゲームコントローラ[動物グループ]
	BugGroupController mBugGroupCountroller;					// ゲームコントローラ[虫グループ]
	FarmCameraController mCameraContoller;						// カメラコントローラ
	System.Action<WarpPointModel, bool, Action> mMapMovementCallback;// マップ移動コールバック
	Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;	// ステート変更コールバック
	FarmTopUIController mFarmTopUIController;                   // UIコントローラ[畑TOP]
	AnimalController mAnimalController;                         // 動物コントローラ
	FootStepController mFootStepController;						// 足跡コントローラ
	Transform mCameraLookAtNode;								// カメラの注視点
	Transform mAnimalTransform;									// 動物のトランスフォーム
	Transform mPlayerTransform;									// プレイヤーのトランスフォーム
	Vector3 mSetupPlayerPos;									// プレイヤーのセットアップ時目的地点
	Vector3 mSetupAnimalPos;									// 動物のセットアップ時目的地点
	Vector3 mRideOffPlayerPos;									// プレイヤーの下馬地点
	Vector3 mRideOnPlayerPos;									// プレイヤーの騎乗地点
	Vector3 mBeforePosition;									// プレイヤーの前座標
	Quaternion mSetupPlayerLookQuat;							// プレイヤーのセットアップ時回転
	Quaternion mSetupAnimalLookQuat;							// 動物のセットアップ時回転
	/// <summary>
	/// Gates the Update phase checks. It is first set when the mount action finishes. It is cleared
	/// while a warp point's map move runs and set again in that move's completion callback.
	/// </summary>
	bool mIsCheck;												// プレイヤーの座標チェック
	bool mIsDelayCommand;										// コマンド実行遅延中
	bool mIsEndedRideOn;										// 騎乗完了
	/// <summary>
	/// While true, LateUpdate moves the animal onto the player each frame, so the player's movement
	/// drives the pair.
	/// </summary>
	bool mIsSyncRideNode;										// 動物のトランスフォームをプレイヤーに同期するか
	bool mCanRideOff;											// 下馬可能フラグ
	bool mIsSleeping;											// 動物が睡眠していたか
	/// <summary>
	/// Compared by reference with RIDE_OFF_COMMAND_TEXTS, so the button display is rewritten only
	/// when dismount availability changes.
	/// </summary>
	string[] mLaststCommand;									// 最後に表示したコマンド
	/// <summary>
	/// One timer serves three uses: the setup timeout in Begin, the mount delay in RideOn, and the
	/// dismount command delay. Each user resets it to zero before counting.
	/// </summary>
	float mDeltaTime;											// 騎乗ボタン操作コマンド遅延時間
	/// <summary>
	/// Holds the player's own area mask while it borrows the animal's; EndCallback restores it.
	/// </summary>
	int mAreaMaskBuff;                                          // プレイヤーのNavMeshAgentのAreaMaskバッファ
	int mLatestCheckEventMinute;                                // プレイヤーの最後にフィールド・イベントフラグを確認した時（分）

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="player">ゲームコントローラ[プレイヤー]</param>
	/// <param name="npc_group">ゲームコントローラ[NPCグループ]</param>
	/// <param name="animal_group">ゲームコントローラ[動物グループ]</param>
	/// <param name="bug_group">ゲームコントローラ[虫グループ]</param>
	/// <param name="camera">ゲームコントローラ[カメラ]</param>
	/// <param name="map_movement">コールバック[マップ移動]</param>
	/// <param name="change_state">コールバック[ステート変更]</param>
	public FarmRideHorseState(FarmPlayerController player, NpcGroupController npc_group, AnimalGroupController animal_group, BugGroupController bug_group, FarmCameraController camera, System.Action<WarpPointModel, bool, Action> map_movement, Action<Define.Scene.Farm.StateEnum> change_state)
	{
		// 引数を受け取る
		this.mPlayerController = player;
		this.mNpcGroupController = npc_group;
		this.mAnimalGroupController = animal_group;
		this.mBugGroupCountroller = bug_group;
		this.mCameraContoller = camera;
		this.mMapMovementCallback = map_movement;
		this.mChangeStateCallback = change_state;


		// 各メンバ変数を初期化する
		this.mAnimalController = null;
		this.mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
	}

	/// <summary>
	/// 開始 - コールバック
	/// </summary>
	/// <param name="collided_obj">衝突オブジェクト</param>
	/// <param name="stacked_command">先行入力されたコマンド</param>
	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
	{
		// 例外処理
		if (collided_obj == null || stacked_command == null || mAnimalGroupController == null || mNpcGroupController == null)
		{
			// 「通常」状態に遷移する
			mChangeStateCallback?.Invoke(Define.Scene.Farm.StateEnum.Free);

			return;
		}
		
		// 先行入力されたコマンドを実行する
		ResponseModel model = null;
		// Only a successful command leads into the ride. A failed one falls back to the free state
		// before any input or unit is touched.
		if (stacked_command.Execute(out model) == false)
		{
			// 「通常」状態に遷移する
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);

			return;
		}

		// 初期化
		Initialize();

		// 入力・UIを無効にする
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

		// 各種コントローラを初期化する
		mAnimalController = collided_obj as AnimalController;
		// The group controllers are resumed for the ride and returned to Stay in EndCallback.
		mNpcGroupController?.Resume();
		mAnimalGroupController?.Resume();
		mBugGroupCountroller?.Resume();

		// 操作対象の追跡をやめてイベントをクリアする
		mAnimalController.ChaseEnd();
		mAnimalController.NavMeshAgentController.Stay();
		mAnimalController.UnitController.ClearEvent();

		// プレイヤーのAreaMaskを退避して動物のAreaMaskに合わせ、動物のNavMeshAgentを無効にする
		mAreaMaskBuff = mPlayerController.NavMeshAgentController.GetAgentAreaMask();	
		// The player walks on the animal's area mask while riding. The animal's agent is switched
		// off because its transform is set directly, first by SetupProgress and then by the ride
		// sync.
		mPlayerController.NavMeshAgentController.SetAgentAreaMask(mAnimalController.NavMeshAgentController.GetAgentAreaMask());
		mAnimalController.NavMeshAgentController.SetEnabled(false);

		// 騎乗対象の行動対象地域を更新する
		SingletonMonoBehaviour<FarmManager>.Instance.SetAllowedDestinationMapIds(Define.Animal.GetAllowedMapIds(mAnimalController.AnimalModel.AnimalId));

		// プレイヤー・動物の自動行動を止める
		mPlayerController.IsAutoMoveAction = false;
        mAnimalController.IsAutoMoveAction = false;
		mIsSleeping = false;

		// 各種トランスフォーム・コンポーネントを取得する
		mPlayerTransform = mPlayerController.transform;
		mAnimalTransform = mAnimalController.transform;
		// The camera follows the player until RideOn switches it to the shadow node and later to
		// the animal.
		mCameraLookAtNode = mPlayerTransform;
		mFootStepController = mPlayerController.GetComponent<FootStepController>();

		// 動物を騎乗状態にする
		mAnimalController.IsRideOn = true;

		// 動物をプレイヤーの近くまで移動させる
		ApproachAnimalToPlayer();

		// 下馬可能フラグの状態を取得しておく
		mCanRideOff = CheckCanRideOff();

		// ボタン情報を更新する
		UpdateButtonInfomations();
	}

	/// <summary>
	/// 終了 - コールバック
	/// </summary>
	public void EndCallback()
	{
		// 入力・UIを有効にする
		SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
		SingletonMonoBehaviour<UIManager>.Instance.EnableInput();

		// プレイヤーのNavMeshAgent設定を元に戻す
		mPlayerController.NavMeshAgentController.SetAgentAreaMask(mAreaMaskBuff);

		// 各種コントローラを停止状態にする
		mNpcGroupController?.Stay();
		mAnimalGroupController?.Stay();
		mBugGroupCountroller?.Stay();
	}
    
	/// <summary>
	/// 入力 - 左アナログスティック - コールバック
	/// </summary>
	/// <param name="state">アナログスティック入力状態</param>
	public void InputAnalogStickLCallback(Vector2 state)
	{
		// The player controller moves the pair. The animal only gets a matching walk or run
		// animation; its position follows the player in LateUpdate.
		mPlayerController.InputAnalogStickLCallback(state);
		HorseAction( new Vector3( state.x, 0f, state.y ) );
	}

	/// <summary>
	/// 入力 - 左アナログスティック解放 - コールバック
	/// </summary>
	public void InputAnalogStickLReleaseCallback()
	{
		mPlayerController.InputAnalogStickLReleaseCallback();
		// On release the player returns to the riding pose and the animal to idle.
		mPlayerController.PlayAction(Define.Action.Id.Ride);
		mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
	}

	/// <summary>
	/// 入力 - 右アナログスティック - コールバック
	/// </summary>
	/// <param name="state">アナログスティック入力状態</param>
	public void InputAnalogStickRCallback(Vector2 state)
	{
		// Y軸で拡大縮小
		if(state.y > 0)
		{
			if(mCameraContoller != null)
			{
				mCameraContoller.ZoomIn();
			}
		}

		else if(state.y < 0)
		{
			if(mCameraContoller != null)
			{
				mCameraContoller.ZoomOut();
			}
		}
	}

	/// <summary>
	/// 入力 - 右アナログスティック解放 - コールバック
	/// </summary>
	public void InputAnalogStickRReleaseCallback()
	{
	}

	/// <summary>
	/// 入力 - ボタン - コールバック
	/// </summary>
	/// <param name="buttons">ボタン入力状態</param>
	public void InputButtonCallback(InputButtonModel buttons)
	{
	}

	/// <summary>
	/// 入力 - ボタン押下 - コールバック
	/// </summary>
	/// <param name="buttons">ボタン入力状態</param>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// X starts a dismount only when the last check found room beside the player and no
		// dismount delay is already pending.
		if (mCanRideOff && buttons.Has(Define.Input.Button.X) && !mIsDelayCommand)
		{
			// コマンドを実行する
			ExecCommand();
		}
	}

	/// <summary>
	/// 入力 - ボタン解放 - コールバック
	/// </summary>
	/// <param name="buttons">ボタン入力状態</param>
	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		if (mIsDelayCommand)
		{
			// The dismount waits START_ACTION_DELAY_TIME (0.3 s) after ExecCommand. During that
			// wait the Update phase keeps re-evaluating mCanRideOff.
			mDeltaTime += Time.deltaTime;
			if (mDeltaTime >= FarmRideHorseState.START_ACTION_DELAY_TIME)
			{
				// If room beside the player is still there when the delay ends, the ride-off
				// action plays and the phase becomes RideOff.
				if (mCanRideOff)
				{
					// フェーズを下馬に遷移する
					mPhase = Phase.RideOff;

					// プレイヤーが下馬できる時、下馬アクションに移る
					mCameraLookAtNode = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc).transform;
					mPlayerController.PlayAction(Define.Action.Id.RideOff,
						() =>
						{
							// プレイヤーと動物のTransform同期を止める
							mIsSyncRideNode = false;

							// シャドウを表示しておく
							mPlayerController.UnitController.ActivateShadow();

							// カメラの注視点をプレイヤーの足元になるように更新しておく
							mCameraLookAtNode = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc);

							// プレイヤーの位置をシャドウ座標に合わせる
							mRideOffPlayerPos = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc).transform.position;

							// プレイヤーを待機させる
							mPlayerController.UnitController.PlayAction(Define.Action.Id.Idle, 0, null, ()=> {
								// The warp runs from a callback passed to the idle action and puts
								// the player's agent at the shadow position stored just above.
								mPlayerController.NavMeshAgentController.Warp(mRideOffPlayerPos);
							});

							// フェーズを終了に遷移する
							mPhase = Phase.End;
						}, null);

					// 動物を待機状態にする
					mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
				}

				// Reached once the delay has elapsed, whether or not a dismount started.
				mDeltaTime = 0f;
				mIsDelayCommand = false;
			}
			else
			{
				// プレイヤーが下馬できない時、入力を受け付ける
				if (mCanRideOff == false)
				{
					// If the Update phase found no room during the delay, the command is dropped
					// and input is handed back.
					SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
					mIsDelayCommand = false;
				}
			}
		}

		// フェーズによって分岐
		switch (mPhase)
		{
			case Phase.Wait:
				// 何もしない
				break;
			case Phase.Begin:
                // Counts toward SETUP_TIMEOUT, starting from the zero set in Initialize.
                mDeltaTime += Time.deltaTime;

                // 騎乗対象が別のマップにいる時は終了する
                if (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != mAnimalController.AnimalModel.CurrentMapId)
				{
					// If the animal is on another map, the ride is abandoned through
					// CompletedCallback.
					CompletedCallback();
					return;
				}

				// 開始前準備中
				{
					// The animal adjusts first; the player starts walking only once the animal is
					// done.
					bool is_player = false;
					bool is_animal = true;

					// 軸となる回転量を有効な角度かどうかで判定する
					float animalAngle = Quaternion.Angle(mAnimalTransform.localRotation, mSetupAnimalLookQuat);
					float playerAngle = Quaternion.Angle(mPlayerTransform.localRotation, mSetupPlayerLookQuat);

					// 動物準備中で、動物の座標と回転が一定の範囲内に収まった場合、プレイヤー準備も実行する
					// 動物準備完了の判定条件の一つとして睡眠中ではないか含める
					if (mAnimalTransform.localPosition == mSetupAnimalPos &&
						animalAngle < FarmRideHorseState.ROTATE_SKIP_ANGLE &&
						mIsSleeping == false)
					{
						// The animal is done when it stands at its target, is within
						// ROTATE_SKIP_ANGLE (5 degrees) of the target rotation, and has finished
						// waking. Its rotation is then snapped. From then on
						// ApproachPlayerToAnimal runs every frame, so the player's target is
						// recomputed from the player's current position.
						is_player = true;
						is_animal = false;
						mAnimalTransform.localRotation = mSetupAnimalLookQuat;

						// プレイヤーを動物の近くまで歩かせる
						ApproachPlayerToAnimal();
					}

					// プレイヤー・動物を指定の位置まで移動させる
					SetupProgress(is_player, is_animal);

					// 開始前準備の完了判定
					if (mDeltaTime > SETUP_TIMEOUT || // 最大時間を超えた時は無条件で完了させて騎乗させる
						mPlayerTransform.localPosition == mSetupPlayerPos && animalAngle < FarmRideHorseState.ROTATE_SKIP_ANGLE && playerAngle < FarmRideHorseState.ROTATE_SKIP_ANGLE) // 条件が満たしている時は正常に完了させる
					{
						// プレイヤーを目的地点にワープさせる
						mPlayerController.NavMeshAgentController.Warp(mSetupPlayerPos);
						// The closing warp puts the agent exactly on the target, even when
						// SETUP_TIMEOUT (5 s) ran out before the walk arrived. It also resets the
						// avoidance priority lowered in ApproachPlayerToAnimal.
						mPlayerController.NavMeshAgentController.ResetAvoidancePriority();

						// プレイヤーを動物に騎乗する
						RideOn();
					}
				}

				break;
			// The counter, zeroed in RideOn, must reach RIDEON_ANIMAL_POSITION_DELAY_TIME (0.25 s)
			// before the phase drops to Wait. This check runs only while the mount action's
			// callback has not yet moved the phase to Update.
			case Phase.RideOn:
				// 騎乗終了
				if (mDeltaTime >= RIDEON_ANIMAL_POSITION_DELAY_TIME)
				{
					// フェーズを待機に変更
					mPhase = Phase.Wait;

					break;
				}

				mDeltaTime += Time.deltaTime;
				break;

			case Phase.RideOff:
				break;
			case Phase.Update:
				// チェック停止中、またはプレイヤーが移動していない時は何もしない
				if (mIsCheck == false || mBeforePosition == mPlayerTransform.position)
				{
					// Returning here also skips the event checks and button updates on frames
					// where the player stands still.
					return;
				}

				// 下馬可能フラグの状態を取得する
				if (CheckWarpPoint(mPlayerController.LocalPosition))
				{
					// ワープポイントの上では下馬は出来ないので座標を戻しておく
					if(mBeforePosition != Vector3.zero)mPlayerTransform.position = mBeforePosition;
					// On a warp point the player is put back to its last off-warp position, if one
					// has been stored, and the animal follows. Dismounting is blocked there.
					SyncPlayerPositionAndRotationToAnimal();
					mCanRideOff = false;
				}
				else
				{
					// プレイヤーの現在座標を保存しておく
					mBeforePosition = mPlayerTransform.position;

					// 下馬可能フラグの状態を取得する
					mCanRideOff = CheckCanRideOff();
				}

				// 分が変わった時、動的イベントの発生を監視する
				int minute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
				// Map events are re-activated once per in-game minute, tracked by
				// mLatestCheckEventMinute.
				if (mLatestCheckEventMinute != minute)
				{
					mLatestCheckEventMinute = minute;

					// フィールドイベントをアクティベートする
					SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
				}

				// 現在地でイベントの発生を監視する
				SingletonMonoBehaviour<EventManager>.Instance.UpdateCollideMapEvent(mPlayerController.LocalPosition);

				// イベント要求がキューイングされている場合はドラマへ移動する
				if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
				{
					// A queued event leaves for the event scene at once, skipping the remaining
					// checks this frame.
					SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
					return;
				}

				// ボタン情報を更新する
				UpdateButtonInfomations();

				// 騎乗対象の現在地が更新されている時
				if (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != mAnimalController.AnimalModel.CurrentMapId)
				{
					// 騎乗対象のマップ切り替えの処理を実行する
					mAnimalController.ChangedMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
				}
				break;
			case Phase.End:
				// 終了処理
				CompletedCallback();

				// フェーズを待機に変更
				mPhase = Phase.Wait;
				// CompletedCallback switches to the free state, and the phase is parked at Wait so
				// this runs only once.
				break;
		}
	}

	/// <summary>
	/// 更新 - 後処理
	/// </summary>
	public void LateUpdate()
	{
		// 動物の座標・回転をプレイヤーに合わせる
		if (mIsSyncRideNode)SyncPlayerPositionAndRotationToAnimal();

		// カメラの注視点をプレイヤーに合わせる
		if (mCameraContoller != null && mPlayerController != null)
		{
			// The look-at node goes from the player to its shadow node, to the animal while
			// riding, and back to the shadow node during dismount.
			mCameraContoller.SetLookAtPos(mCameraLookAtNode.position);
		}

		// プレイヤーが気絶してたら「気絶」状態に遷移する
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty && mPhase == Phase.Update)
		{
			// 動物を停止状態にする
			mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

			// 動物・プレイヤーの設定を元に戻す. IsRide stays set, as the overwork state reads it
			// to play RideFall.
			mIsSyncRideNode = false;
			// Running out of stamina while riding unwinds the ride much as CompletedCallback does.
			// It skips the hook return, the wander order, the IsRide reset and the collision pass
			// before the overwork state starts.
			mAnimalController.NavMeshAgentController.SetAgentRadius(RIDE_OFF_AGENT_RADIUS);
			mAnimalController.NavMeshAgentController.SetEnabled(true);
			mAnimalController.IsAutoMoveAction = true;
			mPlayerController.IsAutoMoveAction = true;
			mAnimalController.IsRideOn = false;
			SingletonMonoBehaviour<FarmManager>.Instance.ClearAllowedDestinationMapIds();
			if (mFootStepController != null) mFootStepController.Enable();
			// Parking at Wait stops this branch, which needs the Update phase, from running again.
			mPhase = Phase.Wait;

			// 「気絶」状態に遷移する
			mChangeStateCallback.Invoke(Define.Scene.Farm.StateEnum.Overwork);

			return;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Initialize()
	{
		// 各メンバ変数を初期化する
		mIsSyncRideNode = false;
		mIsCheck = false;
		mCanRideOff = false;
		mIsEndedRideOn = false;
		mBeforePosition = Vector3.zero;
		// The timer starts at zero because the Begin phase counts the setup timeout from here.
		mDeltaTime = 0f;
	}

	/// <summary>
	/// プレイヤーを動物に近づけたセットアップ座標と回転を取得する
	/// </summary>
	void ApproachPlayerToAnimal()
	{
		// ターゲットへの方向を計算する
		Vector3 dir = (mAnimalTransform.localPosition - mPlayerTransform.localPosition).normalized;
		
		// Priority 0 is the most important avoidance priority for a NavMesh agent, so others give
		// way to the player while it walks in. Update resets it on arrival.
		mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
		// The target sits RIDEON_PLAYER_POSITION_OFFSET (0.4) from the animal on the player's
		// side. For example, an animal at (0,0,0) and a player at (2,0,0) give dir (-1,0,0) and a
		// target of (0.4,0,0).
		mSetupPlayerPos = mAnimalTransform.localPosition + -dir* RIDEON_PLAYER_POSITION_OFFSET;
		// The mount warp target is the animal's Ride_loc node, read after the animal's rotation
		// has been snapped.
		mRideOnPlayerPos = mAnimalController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Ride_loc).position;
		// The target rotation is the player's current one, so the player walks in without turning.
		mSetupPlayerLookQuat = mPlayerTransform.rotation;
	}

	/// <summary>
	/// 動物をプレイヤーに近づけたセットアップ座標と回転を取得する
	/// </summary>
	void ApproachAnimalToPlayer()
	{
		// The animal's target position is where it already stands, so setup only turns it in
		// place.
		mSetupAnimalPos = mAnimalTransform.localPosition;
		// The target yaw is the player's yaw plus RIDEON_ANIMAL_ROTATION. For example, a player at
		// yaw 30 gives the animal a target of yaw -60, perpendicular to the player's facing.
		mSetupAnimalLookQuat = Quaternion.Euler(mPlayerTransform.rotation.eulerAngles + RIDEON_ANIMAL_ROTATION);

		// 動物が眠っているなら起こしてから歩かせる
		if (mAnimalController.UnitController.IsPlaying(Define.Action.Id.Sleeping) || mAnimalController.UnitController.IsPlaying(Define.Action.Id.Sleep))
		{
			// 起床してから歩かせる
			mIsSleeping = true;
			// mIsSleeping holds both the animal's setup movement and the player's approach until
			// the wake-up action's callback clears it and starts the walk.
			mAnimalController.UnitController.PlayAction(Define.Action.Id.Wakeup, Define.Action.TRANSITION_DURATION,
				() =>
				{
					mIsSleeping = false;
					mAnimalController.UnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
				});
		}
		else
		{
			// 動物を歩かせる
			mAnimalController.UnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
		}

		// プレイヤーを待機状態にする
		mPlayerController.PlayAction(Define.Action.Id.Idle);

		// フェーズを遷移する
		mPhase = Phase.Begin;
	}

	/// <summary>
	/// セットアップ処理を完了させる
	/// </summary>
	/// <param name="is_player">プレイヤー調整を実行するか</param>
	/// <param name="is_animal">動物調整を実行するか</param>
	void SetupProgress(bool is_player, bool is_animal)
	{
		// 動物を処理する
		if (is_animal)
		{
			if (mAnimalTransform.localPosition != mSetupAnimalPos || mAnimalTransform.localRotation != mSetupAnimalLookQuat)
			{
                // A waking animal is not moved. Otherwise rotation and position advance at
                // SETUP_ROTATION_SPEED (270 degrees/s) and SETUP_MOVE_SPEED (5 units/s), scaled by
                // frame time, so at 60 fps a 90 degree turn takes about 20 frames.
                if ( !mIsSleeping )
                {
                    // ターゲットの位置まで少しずつ移動させる
                    mAnimalTransform.localPosition = Vector3.MoveTowards(mAnimalTransform.localPosition, mSetupAnimalPos, Time.deltaTime * SETUP_MOVE_SPEED);

                    // ターゲットの回転に少しずつ回転を近づける
                    mAnimalTransform.localRotation = Quaternion.RotateTowards(mAnimalTransform.localRotation, mSetupAnimalLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED);

                    // 完了した場合は待機状態にする
                    if (mAnimalTransform.localPosition == mSetupAnimalPos && mAnimalTransform.localRotation == mSetupAnimalLookQuat)
                    {
                        // Idle plays here only on an exact match. When Update snaps the rotation
                        // within tolerance instead, RideOn plays the animal's idle later.
                        mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);
                    }
                }
			}
		}

		// プレイヤーを処理する
		if (is_player)
		{
			// The walk action is replayed every frame until the player reaches its target position
			// and rotation.
			if (mPlayerTransform.localPosition != mSetupPlayerPos || mPlayerTransform.localRotation != mSetupPlayerLookQuat)
			{
				// プレイヤーを歩かせる
				mPlayerController.PlayAction(Define.Action.Id.Walk);

				// ターゲットの位置まで少しずつ移動させる
				mPlayerTransform.localPosition = Vector3.MoveTowards(mPlayerTransform.localPosition, mSetupPlayerPos, Time.deltaTime * SETUP_MOVE_SPEED);

				// ターゲットの回転に少しずつ回転を近づける
				mPlayerTransform.localRotation = Quaternion.RotateTowards(mPlayerTransform.localRotation, mSetupPlayerLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED);

				// 完了した場合は待機状態にする
				if (mPlayerTransform.localPosition == mSetupPlayerPos && mPlayerTransform.localRotation == mSetupPlayerLookQuat)
				{
					mPlayerController.PlayAction(Define.Action.Id.Idle);
				}
			}
		}
	}

	/// <summary>
	/// 騎乗
	/// </summary>
	void RideOn()
	{
		// 動物を待機状態にする
		mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

		// プレイヤーの回転を更新する
		mPlayerTransform.rotation = mAnimalTransform.rotation;

		// プレイヤーを騎乗地点にワープさせる
		mPlayerController.NavMeshAgentController.Warp(mRideOnPlayerPos);

		// カメラの注視点をプレイヤーの足元になるように更新しておく
		mCameraLookAtNode = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Shadow_loc).transform;

		// プレイヤーを騎乗させる
		Define.Action.Id id = Define.Action.Id.RideOn;
		// Everything that makes the player a rider waits for the mount action's completion
		// callback: the riding pose, the dismount button, input, checks, IsRide, the animal sync
		// and the Update phase.
		mPlayerController.PlayAction(id,
			() =>
			{
				// プレイヤーを騎乗状態にする
				mPlayerController.PlayAction(Define.Action.Id.Ride);

				// コマンドを表示する
				string[] commands =
				{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5029_0003)	// 「おりる」
				};
				mFarmTopUIController.SetButtonInformations(commands, RIDE_OFF_COMMAND_BUTTONS);

				// 入力を解禁する
				SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

				// チェック開始
				mIsCheck = true;

				// プレイヤーの状態をRideに設定する
				mPlayerController.IsRide = true;

				// プレイヤーの位置・回転を動物に合わせる
				mPlayerTransform.position = mAnimalTransform.position;
				// The player is placed on the animal before sync starts, so from then on the
				// animal follows the player.
				mPlayerTransform.rotation = mAnimalTransform.rotation;

				// カメラの注視点を動物に向ける
				mCameraLookAtNode = mAnimalTransform;

				// 同期を開始する
				mIsSyncRideNode = true;

				// プレイヤーのシャドウを非表示にする
				mPlayerController.UnitController.DeactivateShadow();

				// 足跡を停止する
				if (mFootStepController != null) mFootStepController.Disable();

				// 騎乗完了にする
				mIsEndedRideOn = true;

				// フェーズを更新に進める
				mPhase = Phase.Update;
			});

		// 騎乗時間をリセットする
		mDeltaTime = 0f;

		// フェーズを騎乗に進める
		mPhase = Phase.RideOn;
	}

	/// <summary>
	/// 動物の位置・回転をプレイヤーに合わせる
	/// </summary>
	void SyncPlayerPositionAndRotationToAnimal()
	{
		// The animal is moved to the player: the player's world position and rotation are copied
		// onto the animal.
		Vector3 node_pos = mPlayerTransform.position;
		mAnimalTransform.position = node_pos;
		mAnimalTransform.rotation = mPlayerTransform.rotation; // プレイヤーと回転を合わせる
	}

	/// <summary>
	/// 入力を移動量変換率に変換する
	/// </summary>
	/// <param name="vec">ベクトル入力値</param>
	/// <returns>移動量変換率</returns>
	float ConvertInputToRate(Vector3 vec)
	{
		// The ratio compares squared lengths. An input half as long as MAX_MOVEMENT gives 0.25,
		// zero input gives 0, and anything longer than MAX_MOVEMENT is clamped to 1.
		float rate = vec.sqrMagnitude / Define.Character.Player.MAX_MOVEMENT.sqrMagnitude;
		if(rate > 1f)
		{
			rate = 1f;
		}

		return rate;
	}

	/// <summary>
	/// 馬のアクション
	/// </summary>
	/// <param name="vec">ベクトル入力値</param>
	void HorseAction(Vector3 vec)
	{
		// 変換レートを求める
		float rate = ConvertInputToRate(vec);

		// 移動量が一定地点を超えている場合は走る状態にする
		if (rate >= Define.Character.Player.RUN_RATE)
		{
			// Rates at or above RUN_RATE play run; all lower rates, zero included, play walk.
			mAnimalController.UnitController.PlayAction(Define.Action.Id.Run, Define.Action.TRANSITION_DURATION);
		}

		// 止まっている時と歩いている時は歩く状態
		else
		{
			mAnimalController.UnitController.PlayAction(Define.Action.Id.Walk, Define.Action.TRANSITION_DURATION);
		}
	}

	/// <summary>
	/// 下馬可能かどうか
	/// プレイヤーの左横を下馬候補としてNavMeshでパスを計算し、候補地まで到達できるか確認する
	/// 下馬候補座標はmRideOffPlayerPosに保持しておく
	/// </summary>
	/// <returns>下馬可能かどうか</returns>
	bool CheckCanRideOff()
	{
		// 下馬候補
		mRideOffPlayerPos = mPlayerTransform.position + -mPlayerTransform.right * RIDEOFF_PLAYER_POSITION_OFFSET;

		// 目的地を取得する
		Vector3 pos = GetAvailablePosition(mPlayerTransform.position, mRideOffPlayerPos);

		// 下馬候補と到達座標を比較する
		pos.y = mPlayerTransform.position.y;

		// The candidate lies RIDEOFF_PLAYER_POSITION_OFFSET (0.53) to the player's left. The
		// reachable end point, with its height forced to the player's, must equal the candidate
		// within Unity's small Vector3 equality tolerance. A path cut short or an edge fallback
		// fails the test, and the candidate stays in mRideOffPlayerPos either way.
		return pos == mRideOffPlayerPos;
	}

	/// <summary>
	/// コマンドの実行
	/// </summary>
	void ExecCommand()
	{
		// 入力を無効状態にする
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

		// プレイヤーのモーションを設定する
		mPlayerController.PlayAction(Define.Action.Id.Ride);

		// ボタンを非表示にする
		mFarmTopUIController.SetButtonInformations(null, null);

		// コマンド実行遅延時間をリセットする
		mDeltaTime = 0f;
		// Input stays disabled and the button hidden while Update counts the
		// START_ACTION_DELAY_TIME delay before acting on this flag.
		mIsDelayCommand = true;
	}

	/// <summary>
	/// Agentを移動させる到達座標を取得する
	/// </summary>
	/// <param name="source_pos">開始座標</param>
	/// <param name="target_pos">ターゲット座標</param>
	/// <returns>到達座標</returns>
	Vector3 GetAvailablePosition(Vector3 source_pos, Vector3 target_pos)
	{
		UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();

        // Agentがターゲット座標まで行けるか確認する (MASK_NOT_WALKABLEは除外マスク)
        if (UnityEngine.AI.NavMesh.CalculatePath(source_pos, target_pos, ~Define.NavMeshArea.MASK_NOT_WALKABLE, path))
        {
			// The last corner is where the computed path ends, which falls short of the target
			// when only a partial path exists.
			return path.corners[path.corners.Length - 1];
		}
		else
		{
			// 開始座標から最も近い縁の座標を探す
			UnityEngine.AI.NavMeshHit hit;
			// With no path, the NavMesh edge closest to the start point is returned instead.
			UnityEngine.AI.NavMesh.FindClosestEdge(source_pos, out hit, ~Define.NavMeshArea.MASK_NOT_WALKABLE);

			return hit.position;
		}
	}

	
	/// <summary>
	/// 現在地にワープポイントがあるかどうかを確認する
	/// </summary>
	/// <param name="pos">座標</param>
	bool CheckWarpPoint(Vector3 pos)
	{
		WarpPointModel model = null;
		// Returns true whenever the player touches a warp point on the current map. The map move
		// starts only when a model comes back.
		if (SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, pos, out model))
		{
			// ワープポイント情報が↑で取得できた場合は、ワープポイントが指すマップに移動する
			if(model != null)
			{
				// 処理を実行されないようにチェックをオフにする
				mIsCheck = false;

				// プレイヤーを待機状態にする
				mPlayerController.PlayAction(Define.Action.Id.Ride);

				// 動物を待機状態にする
				mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

				// マップに移動して、コールバックでチェックをオンにする
				mMapMovementCallback(model, true, ()=> 
				{
					// Checks resume only once the map move reports completion, so the Update phase
					// stays idle during the transition.
					mIsCheck = true;
				});
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// コマンドボタン評価
	/// </summary>
	void UpdateButtonInfomations()
	{
		// Buttons are left alone during the dismount delay, when ExecCommand has hidden them, and
		// before the mount action has finished.
		if (mIsDelayCommand || mIsEndedRideOn == false)
		{
			return;
		}

		// mLaststCommand tracks what is on screen, so SetButtonInformations is called only when
		// mCanRideOff changes, not every frame.
		if (mCanRideOff == false && mLaststCommand != null)
		{
			mFarmTopUIController.SetButtonInformations(null, null);
			mLaststCommand = null;
		}
		else if (mCanRideOff == true && mLaststCommand != RIDE_OFF_COMMAND_TEXTS)
		{
			mFarmTopUIController.SetButtonInformations(RIDE_OFF_COMMAND_TEXTS, RIDE_OFF_COMMAND_BUTTONS);
			mLaststCommand = RIDE_OFF_COMMAND_TEXTS;
		}
	}

	/// <summary>
	/// 下馬終了時処理
	/// </summary>
	void CompletedCallback()
	{
		// 動物に下馬時の半径に切り替える
		mAnimalController.NavMeshAgentController.SetAgentRadius(RIDE_OFF_AGENT_RADIUS);
		// The animal's agent is turned back on with the small RIDE_OFF_AGENT_RADIUS before the
		// animal is sent wandering from where it stands.
		mAnimalController.NavMeshAgentController.SetEnabled(true);

		// 動物に妊娠フックが渡されていたなら返却する
		if(mAnimalController.PregnantHook != null)
		{
			// A pregnancy hook held by the animal is returned to the farm's hook holder and
			// cleared from the animal.
			SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook(mAnimalController.PregnantHook.Id);
			mAnimalController.SetPregnantHook(null);
		}

		// 動物に徘徊命令を出す
		mAnimalController.NavMeshAgentController.Wander(mAnimalController.LocalPosition);

		// プレイヤー・動物の行動パターンを元に戻す
		mAnimalController.IsAutoMoveAction = true;
        mPlayerController.IsAutoMoveAction = true;
		mPlayerController.IsRide = false;
		mAnimalController.IsRideOn = false;

		// 騎乗対象の行動対象地域を削除する
		SingletonMonoBehaviour<FarmManager>.Instance.ClearAllowedDestinationMapIds();

		// 衝突中のオブジェクトを強制実行する
		mPlayerController.CollisionDetector.ForceExecuteColidedObjects();

		// 足音の再生を再開する
		if (mFootStepController != null) mFootStepController.Enable();

		// 「通常」状態に遷移する
		mChangeStateCallback?.Invoke(Define.Scene.Farm.StateEnum.Free);
	}
}
