/*
 * Runs a computer-controlled horse's boost. Entering plays the dash effect and sound, starts the
 * gallop animation and sets the acceleration timer. Each update runs the Run state's update for
 * movement, then counts elapsed time until ACC_TIME passes and the horse returns to Run. The
 * trigger hooks roll hurdle avoidance and change lane around horses. They send the horse to Dec on
 * hurdles or when it touches a horse no faster than itself, and they restart the boost on carrots.
 */
using UnityEngine;

/// <summary>
/// [Enemy]ダッシュ状態
/// </summary>
public class HorseRaceEnemyStateAcc : IHorseRacePlayerState
{
	/// <summary>
	/// 経過時間
	/// </summary>
	private float mDeltaTime;

	private HorseRaceContentsController mContentsController;

	private HorseRaceEnemyController mEnemyController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRaceEnemyStateAcc(HorseRaceContentsController contents_controller, HorseRaceEnemyController enemy_contrller)
	{
		mContentsController = contents_controller;
		mEnemyController = enemy_contrller;
	}

	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{ 
		// ダッシュエフェクト再生(この中で馬と騎手の両方のアクションが変わる)
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			(int)Define.Effect.Id.HorseRaceDash,
			(effect) =>
			{
				effect.transform.SetParent(mEnemyController.transform, false);
			}
		);

		mEnemyController.ChangeAction(Define.Action.Id.Gallop);
		mDeltaTime = 0.0f;
		// CalcMove picks AccSpeed while AccTime is above zero. Clearing DecTime cancels any
		// slowdown still in progress.
		mEnemyController.AccTime = HorseRaceHorseController.ACC_TIME;
		mEnemyController.DecTime = 0.0f;

		// ダッシュSE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(mContentsController.DashSE);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// 先行して値を計算しておく(被りを防ぐ)
		IHorseRacePlayerState state = mEnemyController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		state.Update();

		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= HorseRaceHorseController.ACC_TIME)
		{
			mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Run);
			return;
		}
		
		if (mEnemyController.IsChangeLane())
		{
			mEnemyController.ChangeLane();
		}
	}
	
	/// <summary>
	/// ステート終了時コールバック
	/// </summary>
	public void EndCallback()
	{

		
	}
	
	/// <summary>
	/// 入力コールバック
	/// </summary>
	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		
		
	}

	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHurdle()
	{
		int rate = mContentsController.HurdleAvoidRate(mEnemyController.Strength);

		// Random.Range with ints excludes the upper bound, so it yields 0 to 99. A rate of 30 lets
		// values 0 to 29 through, which is a 30 percent chance of a lane change.
		if (Random.Range(0, 100) < rate)
		{
			mEnemyController.ChangeLane();
		}
	}
	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHorse()
	{
		mEnemyController.ChangeLane();
	}

	/// <summary>
	/// 減速を試みる
	/// </summary>
	public bool Decelerate()
	{
		mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Dec);
		return true;
	}
	
	/// <summary>
	/// ジャンプ成功チェックエリア
	/// </summary>
	public void SetJumpSuccessArea()
	{
	}

	/// <summary>
	/// ジャンプチェックエリア
	/// </summary>
	public void SetJumpCheckArea()
	{
		mEnemyController.IsJumpCheckArea = true;
	}

	/// <summary>
	/// 馬同士の衝突
	/// </summary>
	public void HorseCollision(Collider other)
	{
		// アクセル中に限りダメージリアクション
		HorseRaceHorseController other_horse_controller = other.gameObject.GetComponentInParent<HorseRaceHorseController>();
		if (other_horse_controller == null)
		{
			return;
		}

		// Unlike the Run state, equal speeds also count here and the other horse's sliding is not
		// checked.
		if (mEnemyController.NowSpeed >= other_horse_controller.NowSpeed)
		{
			mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Dec);
		}
	}
	
	/// <summary>
	/// にんじんとの衝突
	/// </summary>
	public bool CarrotCollision(Collider other)
	{
		// Re-entering Acc ends and restarts this same instance. That resets the elapsed time and
		// AccTime, so each carrot gives a full boost.
		mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Acc);
		
		// にんじん非表示
		SystemUtility.Deactivate(other.gameObject);
		
		return true;
	}
}
