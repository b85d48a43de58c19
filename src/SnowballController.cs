/*
 * Controls a rolling snowball that grows in stages and can be broken. Start reads the child
 * collision detector, the nav mesh agent and the child model, sets the Small scale, offers a
 * single MakeSnowmanCommand and leaves collision and agent disabled. Each SizeUp call counts
 * rolling time and plays a rolling sound every PLAY_SE_INTERVAL seconds. Once mSizeUpRate seconds
 * have built up, it steps to the next size and runs a scale animation coroutine, and growth is
 * held while that runs. Break plays an effect and sound and destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgentController))]
public class SnowballController : MonoBehaviour, ICommandHolderObject {
	[SerializeField, Tooltip("雪玉の成長レート(入力された値(=秒)転がすと1段階成長)")]
	private float mSizeUpRate = 3.0f;

	// コマンドリスト
	private ICommand[] mCommands = null;

	// ナビメッシュエージェント操作クラス
	private NavMeshAgentController mAgentController = null;

	// サイズ
	private Define.Snowman.SizeEnum mSizeEnum;

	// サイズ倍率
	private float mSize = 0.0f;

	// SE再生まで
	private float mDeltaTime = 0.0f;

	// 当たり判定
	private CollisionDetector mCollisionDetector;

	// プレハブの実体
	private Transform mChildrenTransform = null;

	// スケールアップしきったかのフラグ
	private bool mIsSizeup = false;

	// SE再生間隔
	private static readonly float PLAY_SE_INTERVAL = 1.5f;

	// 再生するSEのID
	private static readonly int PLAY_SE_ID = 2000101;

	public int Id {
		get { return 0; }
	}

	public Define.Object.TypeEnum Type {
		get { return Define.Object.TypeEnum.Obstacle; }
	}

	public Vector3 LocalPosition {
		get { return this.transform.localPosition; }
	}

	public ICommand[] Commands {
		get { return mCommands; }
	}

	public IUnitController UnitController {
		get { return null; }
	}

	public INavMeshAgentController NavMeshAgentController {
		get { return mAgentController; }
	}

	//衝突判定
	public CollisionDetector CollisionDetector {
		get { return mCollisionDetector; }
	}

	//サイズのプロパティ
	public Define.Snowman.SizeEnum Size {
		get { return mSizeEnum; }
	}

	//プレハブの実体のプロパティ
	public Transform ChildrenTransform {
		get { return mChildrenTransform; }
	}

	/// <summary>
	/// サイズアップの処理
	/// Actionを渡してそっちで処理をさせる
	/// </summary>
	/// <param name="sizeup_callback">割るときはnullを渡して</param>
	public void SizeUp(Action break_callback, Action sizeup_callback, EffectController sizeup_effect) {
		// Sound timing runs on every call, even while growth is held by a running scale animation.
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= PLAY_SE_INTERVAL) {
			//雪玉が動く音
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(PLAY_SE_ID);

			//カウント初期化
			mDeltaTime = 0.0f;
		}


		//連続でサイズアップしないように
		if (!mIsSizeup) {
			// While this is false, mSize does not build up, so a new stage cannot start before the
			// previous scale animation finishes.
			return;
		}
		mSize += Time.deltaTime;
		//成長
		if (mSize >= mSizeUpRate && mSizeEnum != Define.Snowman.SizeEnum.Large) {
			// Example with the default rate of 3: about three seconds of SizeUp calls move Small
			// up one step, and the count restarts only after the animation ends.
			mSizeEnum++;
			//初期化
			mSize = 0.0f;
			//スケールアップ開始するので止める
			mIsSizeup = false;

			// The coroutine is started by its method name as a string, so renaming
			// ScaleUpAnimationCoroutine breaks this without a compile error.
			StartCoroutine("ScaleUpAnimationCoroutine", mSizeEnum);

			//雪玉デカくなるとき
			if (sizeup_effect != null) {
				sizeup_effect.SetPosition(transform.position);
				sizeup_effect.Play(true);
				// sizeup_callback is only invoked when an effect was passed.
				if (sizeup_callback != null) {
					sizeup_callback();
				}
			}
		} else if (mSize >= mSizeUpRate && mSizeEnum == Define.Snowman.SizeEnum.Large) {
			// At Large, mSize is not reset here, so break_callback is called on every SizeUp call
			// once the rate is reached.
			if (break_callback != null) {
				break_callback();
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {
		mCollisionDetector = GetComponentInChildren<CollisionDetector>();
		mCollisionDetector.Initialize(transform, null);
		mAgentController = GetComponent<NavMeshAgentController>();
		mSize = 0.0f;
		mDeltaTime = 0.0f;
		mSizeEnum = Define.Snowman.SizeEnum.Small;

		//雪玉プレハブ名のアクセス。
		mChildrenTransform = transform.Find(Define.Snowman.SNOWBALL_PREFAB_NAME);
		//スケールの初期化
		mChildrenTransform.localScale = Define.Snowman.GetScaleTable(mSizeEnum);
		//オフセットをかける。
		PositionYOffset(mChildrenTransform.localScale);

		mCommands = new ICommand[] { new MakeSnowmanCommand(this,mAgentController) };

		mIsSizeup = true;

		mAgentController.SetObstacleAvoidanceType(ObstacleAvoidanceType.NoObstacleAvoidance);

		mCollisionDetector.IsShowOutline = false;
		DisableCollisionDetector();
	}

	/// <summary>
	/// 毎フレーム行う処理
	/// </summary>
	private void Update() {
	}

	//中央に座標を持ってくる
	private void PositionYOffset(Vector3 scale) {
		if (mChildrenTransform == null) {
			return;
		}
		// Raising the child by half its scale keeps its centre at half its height above this
		// object's origin as it grows.
		mChildrenTransform.localPosition = new Vector3(0.0f, scale.y / 2.0f, 0.0f);
	}

	//雪玉が大きくなるアニメをさせる
	IEnumerator ScaleUpAnimationCoroutine(Define.Snowman.SizeEnum size) {
		Vector3 target_scale = Define.Snowman.GetScaleTable(size);
		while (true) {
			// MoveTowards, with deltaTime as the maximum step, moves the scale at most one unit of
			// vector length per second. It returns the target exactly once it is close enough, so
			// the equality check below ends the loop.
			mChildrenTransform.localScale = Vector3.MoveTowards(mChildrenTransform.localScale, target_scale, Time.deltaTime);
			PositionYOffset(mChildrenTransform.localScale);
			//大きさアップが終了したか判定。
			if (mChildrenTransform.localScale == target_scale) {
				break;
			}
			yield return null;
		}
		mIsSizeup = true;
	}

	//雪だるま生成前の判定処理
	IEnumerator AdjustmentCoroutine() {
		//コンタクト配列の更新が終わるまで待機
		yield return null;
		yield return null;

		EnableCollisionDetector();

		yield return null;
		yield return null;

		DisableCollisionDetector();
	}

	//衝突判定を有効化
	public void EnableCollisionDetector() {
		SystemUtility.Activate(mCollisionDetector);
		mAgentController.SetEnabled(true);
	}
	//衝突判定無効化
	public void DisableCollisionDetector() {
		SystemUtility.Deactivate(mCollisionDetector);
		mAgentController.SetEnabled(false);
	}

	public void HideOutline() {
	}

	public void ShowOutline() {
	}

	/// <summary>
	/// 割れたときの処理
	/// </summary>
	/// <param name="break_effect">The break effect.</param>
	/// <param name="is_play_effect">If set to <c>false</c> is play effect.</param>
	public void Break(EffectController break_effect, bool is_play_effect = true) {
		//プレイ中ならエフェクト、SEを鳴らす
		if (is_play_effect) {
			if (break_effect != null) {
				break_effect.SetPosition(transform.position);
				// The break effect is scaled to the snowball's current size.
				break_effect.transform.localScale = mChildrenTransform.localScale;
				break_effect.Play(true);
			}

			//雪砕ける音
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(7000000);
		}

		Destroy(gameObject);
	}
}
