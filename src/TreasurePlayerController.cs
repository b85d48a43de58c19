/*
 * Drives the player character in the treasure mini game. Initialize creates the character unit
 * under this transform, adds footstep and slip-past components, builds the bag and sets up the
 * collision detector. It must run first, because the other methods use the cached transform and
 * unit. Left-stick input becomes a camera-relative move direction; its squared length picks both
 * an animation tier and a speed tier before the nav-mesh agent moves. Releasing the stick returns
 * the character to idle. Look buttons snap the facing to a diagonal, but only while the stick is
 * not held. Other states also use this class to play actions, turn toward points and reset the
 * position.
 */
using UnityEngine;
using System;

/// <summary>
/// プレイヤークラス
/// </summary>
public class TreasurePlayerController : MonoBehaviour
{
	#region フィールド
	[SerializeField]
	NavMeshAgentController mAgentController;
	[SerializeField]
	CollisionDetector mCollisionDetector;

	/// <summary>
	/// Character unit created in Initialize. PlayAction does nothing while this is null.
	/// </summary>
	UnitController mUnitController = null;
	/// <summary>
	/// Bag unit attached to the character. UpdateBag destroys and recreates it.
	/// </summary>
	UnitController mBagController = null;
	// 座標情報
	Transform mTransform = null;
	// 移動方向
	Vector3 mMoveDirection = Vector3.zero;
	/// <summary>
	/// Last look direction, kept between presses. A look press that matches none of the four codes
	/// reuses the stored direction.
	/// </summary>
	Vector3 mLookDirection = Vector3.zero;
	// 移動中かどうか
	bool mIsMoving = false;
	#endregion フィールド

	#region プロパティ
	public IUnitController UnitController { get { return mUnitController; } }
	public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }
	public ICollisionDetector CollisionDetector { get { return mCollisionDetector; } }
	/// <summary>
	/// Needs Initialize to have cached mTransform first.
	/// </summary>
	public Vector3 LocalPosition { get { return mTransform.localPosition; } }
	#endregion プロパティ

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// 参照を保持
		mTransform = transform;
		// キャラクター生成
		mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(100, 0, mTransform);
		// コンポーネント追加
		gameObject.AddComponent<FootStepController>();
		gameObject.AddComponent<AgentSlipPastController>();
		// かばん変更
		UpdateBag();
		// 衝突検知初期化
		mCollisionDetector.Initialize(mTransform, mUnitController);
	}

	#region 入力受付
	/// <summary>
	/// ボタン押下時処理
	/// </summary>
	/// <param name="buttons">押下されていたボタンのコード</param>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// 移動中は回転しない
		if (mIsMoving)
		{
			// Look buttons are ignored while the stick is held. Stick input sets mIsMoving and
			// stick release clears it.
			return;
		}

		// 方向転換
		if (buttons.Has(47))
		{
			// Each button gives an unnormalized diagonal on the XZ plane. TransformDirection
			// normalizes it, so (1,0,1) becomes about (0.707,0,0.707) when the main camera has no
			// rotation.
			mLookDirection.Set(+1f, 0f, +1f);
		}
		else if (buttons.Has(49))
		{
			mLookDirection.Set(+1f, 0f, -1f);
		}
		else if (buttons.Has(48))
		{
			mLookDirection.Set(-1f, 0f, -1f);
		}
		else if (buttons.Has(46))
		{
			mLookDirection.Set(-1f, 0f, +1f);
		}
		// カメラを基準に、対称変換。ボタンを前方にする
		mLookDirection = TransformDirection(mLookDirection);
		// 即座に向きを変える
		this.NavMeshAgentController.LookAtImmediately(mLookDirection);
	}
	/// <summary>
	/// アナログスティック入力時処理
	/// </summary>
	/// <param name="state">スティック状態</param>
	public void InputAnalogStickLCallback(Vector2 state)
	{
		mIsMoving = true;
		// While moving, the agent uses its reset avoidance priority; on release the priority is
		// set to 0.
		this.NavMeshAgentController.ResetAvoidancePriority();
		// Stick X maps to X and stick Y maps to Z. The vector stays in camera space until Move
		// converts it.
		mMoveDirection.Set(state.x, 0f, state.y);
		// 移動量を、アニメーションの再生割合に変換
		float rate = ConvertInputToRate(mMoveDirection);
		// アクション処理
		PlayAction(ConvertRateToAction(rate));
		// 移動処理
		Move(ConvertRateToSpeed(rate));
	}
	/// <summary>
	/// アナログスティック入力解除時処理
	/// </summary>
	public void InputAnalogStickLReleaseCallback()
	{
		mIsMoving = false;
		this.NavMeshAgentController.SetAvoidancePriority(0);
		// アニメを待機に
		PlayAction(Define.Action.Id.Idle);
	}
	#endregion 入力受付

	#region アニメーション
	/// <summary>
	/// アクションを再生する
	/// </summary>
	/// <param name="action_id">アクションID</param>
	/// <param name="end_callback">再生終了コールバック</param>
	/// <param name="start_callback">トランジション終了コールバック</param>
	public void PlayAction(Define.Action.Id action_id, System.Action end_callback = null, System.Action start_callback = null)
	{
		// ユニットがないなら処理しない
		if (null == mUnitController)
		{
			return;
		}
		// アニメーション再生
		mUnitController.PlayAction(action_id, Define.Action.TRANSITION_DURATION, end_callback, start_callback);
	}
	/// <summary>
	/// 指定の方向を向く
	/// </summary>
	/// <param name="target">ターゲット座標</param>
	/// <param name="rotated_callback">回転後動作</param>
	public void LookAt(Vector3 target, System.Action rotated_callback)
	{
		// 似たやつを呼び出し
		if (null != mAgentController)
		{
			// 強制解除を挟み込む
			rotated_callback += FinishLookAt;
			// Combined delegates run the caller's callback first and FinishLookAt after it. With a
			// null callback, only FinishLookAt runs.
			mAgentController.LookAt(target, rotated_callback);
		}
	}
	/// <summary>
	/// 指定の方向を向く処理の終了
	/// </summary>
	public void FinishLookAt()
	{
		// オブジェクトがあるならリセット
		if (null != mAgentController)
		{
			mAgentController.ChangeStateNone();
		}
	}
	#endregion アニメーション

	/// <summary>
	/// インベントリーののアイテムモデルリストから、全アイテムをユニットにつける
	/// </summary>
	public void AddAllInventoryItemToUnit()
	{
		var items = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Slots;
		for(int i = 0; i < items.Length; ++i)
		{
			if(items[i] == null)
			{
				continue;
			}
			// Each non-null slot adds its item to the character's R_Item_loc node. Empty slots are
			// skipped.
			SingletonMonoBehaviour<UnitFactory>.Instance.AddItem(items[i].Id, UnitNodeHolder.TypeEnum.R_Item_loc, mUnitController);
		}
	}
	/// <summary>
	/// かばんの情報を更新（宝箱のタイプ変更で更新）
	/// </summary>
	public void UpdateBag()
	{
		// 荷物を削除
		if (null != mBagController)
		{
			// The previous bag is destroyed before a new one is created, so the method can be
			// called again when the inventory changes.
			Destroy(mBagController.gameObject);
		}
		// 荷物サイズの変化
		int difference = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Level - 1;
		// 荷物を生成
		mBagController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(200, difference, mTransform);
		// 親子付け
		mUnitController.ClearChild();
		// The factory is given inventory level minus one, so level 1 passes 0. ClearChild before
		// AddChild leaves the new bag as the attached child. This needs mUnitController, which is
		// why Initialize creates the unit before calling UpdateBag.
		mUnitController.AddChild(mBagController);
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void InitPosition()
	{
		// Sets the transform directly, not through the agent. The interval state calls this while
		// the screen is faded out.
		this.transform.localPosition = Define.Treasure.PLAYER_DEFAULT_POS;
	}

	#region 移動処理
	/// <summary>
	/// 移動処理
	/// </summary>
	/// <param name="speed">移動速度</param>
	void Move(float speed)
	{
		// 移動方向
		mMoveDirection = TransformDirection(mMoveDirection);
		// 移動量
		Vector3 velocity = Vector3.zero;
		// 移動ベクトル
		velocity = mMoveDirection * speed;
		// 向きを変える
		mTransform.LookAt(this.LocalPosition + mMoveDirection);
		// 60fps保障
		velocity = (1f > Time.deltaTime) ? velocity * Time.deltaTime : velocity;
		// エージェントがいれば
		if (null != mAgentController)
		{
			// 移動
			mAgentController.Move(velocity);
		}
	}
	/// <summary>
	/// 移動量を、アニメーション再生割合に変換する
	/// </summary>
	/// <param name="move_direction">移動方向+移動量</param>
	/// <returns>変換したアニメーション再生割合</returns>
	float ConvertInputToRate(Vector3 move_direction)
	{
		// 割合を求める
		float rate = move_direction.sqrMagnitude / Define.Character.Player.MAX_MOVEMENT.sqrMagnitude;
		// 0.0f〜1.0fに収める
		if (1.0f < rate)
		{
			// The rate compares squared lengths. With a maximum of length 1, a half-tilted stick
			// (0.5) gives 0.25, and anything past the maximum is clamped to 1.
			rate = 1.0f;
		}
		// 結果を返す
		return rate;
	}
	/// <summary>
	/// アニメーション再生割合を、アクション種別に変換する
	/// </summary>
	/// <param name="rate">アニメ再生割合</param>
	/// <returns>種別</returns>
	Define.Action.Id ConvertRateToAction(float rate)
	{
		// Tiers are checked from the top: at or above RUN_RATE runs, at or above WALK_RATE walks,
		// and anything lower tiptoes. ConvertRateToSpeed uses the same thresholds, so the
		// animation and the speed stay in step.
		if(Define.Character.Player.RUN_RATE <= rate)
		{
			return Define.Action.Id.Run;
		}
		else if(Define.Character.Player.WALK_RATE <= rate)
		{
			return Define.Action.Id.Walk;
		}
		else
		{
			return Define.Action.Id.Tiptoe;
		}
	}
	/// <summary>
	/// アニメーション再生割合を、移動速度に変換する
	/// </summary>
	/// <param name="rate">アニメ再生割合</param>
	/// <returns>移動速度</returns>
	float ConvertRateToSpeed(float rate)
	{
		if (Define.Character.Player.RUN_RATE <= rate)
		{
			return Define.Character.Player.RUN_SPEED;
		}
		else if (Define.Character.Player.WALK_RATE <= rate)
		{
			return Define.Character.Player.WALK_SPEED;
		}
		else
		{
			return Define.Character.Player.TIPTOE_SPEED;
		}
	}
	/// <summary>
	/// カメラの向きを基準にして、方向ベクトル変換
	/// </summary>
	/// <param name="direction">移動方向</param>
	/// <returns>変換した方向</returns>
	Vector3 TransformDirection(Vector3 direction)
	{
		// Rotates the vector by the main camera's orientation and drops the vertical part that
		// camera pitch adds. It then normalizes, so speed alone sets the velocity length. A vector
		// that ends up zero stays zero under Unity's Normalize.
		direction = Camera.main.transform.TransformDirection(direction);
		// 不正をなくす
		direction.y = 0f;
		// 正規化
		direction.Normalize();
		return direction;
	}
	#endregion 移動処理
	#endregion メソッド
}
