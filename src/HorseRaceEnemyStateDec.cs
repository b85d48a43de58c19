using UnityEngine;

/// <summary>
/// [Enemy]減速状態
/// </summary>
public class HorseRaceEnemyStateDec : IHorseRacePlayerState
{
	/// <summary>
	/// 経過時間
	/// </summary>
	private float mDeltaTime;
	
	private HorseRaceEnemyController mEnemyController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRaceEnemyStateDec(HorseRaceEnemyController enemy_contrller)
	{
		mEnemyController = enemy_contrller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// Clearing AccTime ends any dash, and setting DecTime makes CalcMove use DecSpeed for
		// DEC_TIME seconds.
		mEnemyController.ChangeAction(Define.Action.Id.Strike);
		mDeltaTime = 0.0f;
		mEnemyController.AccTime = 0.0f;
		mEnemyController.DecTime = HorseRaceHorseController.DEC_TIME;

		// アタックヒットエフェクト再生
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			Define.HorseRace.HIT_EFFECT_ID,
			(effect) =>
			{
				// The effect is placed at the horse's position when it spawns and is not parented,
				// so it stays where the hit happened.
				effect.transform.position = new Vector3(
					mEnemyController.transform.position.x,
					mEnemyController.transform.position.y, 
					mEnemyController.transform.position.z
					);
				effect.Play(true);
			}
		);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// 先行して値を計算しておく(被りを防ぐ)
		IHorseRacePlayerState state = mEnemyController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		// Movement comes from the Run state's Update, so the horse keeps moving, and can reach the
		// goal, while slowed.
		state.Update();

		mDeltaTime += Time.deltaTime;
		// After DEC_TIME (1.0 s) the horse goes back to Run. A Run update earlier in this frame
		// may already have changed the state.
		if (mDeltaTime >= HorseRaceHorseController.DEC_TIME)
		{
			mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Run);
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
	}
	/// <summary>
	/// 回避を試みる
	/// </summary>
	public void TryAvoidHorse()
	{
	}
	/// <summary>
	/// 減速を試みる
	/// </summary>
	public bool Decelerate()
	{
		// Returning true while already slowed still makes the caller play the hurdle sound and
		// break the hurdle, but the slowdown is not restarted.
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
	}
	
	/// <summary>
	/// 馬同士の衝突
	/// </summary>
	public void HorseCollision(Collider other)
	{
	}
	
	/// <summary>
	/// にんじんとの衝突
	/// </summary>
	public bool CarrotCollision(Collider other)
	{
		// Carrots are ignored while slowed; returning false skips the eating sound and leaves the
		// carrot showing.
		return false;
	}
}
