using UnityEngine;

/// <summary>
/// [Player]減速状態
/// </summary>
public class HorseRacePlayerStateDec : IHorseRacePlayerState
{
	/// <summary>
	/// 経過時間
	/// </summary>
	private float mDeltaTime;
	
	private HorseRacePlayerController mPlayerController; 

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRacePlayerStateDec(HorseRacePlayerController player_contrller)
	{
		mPlayerController = player_contrller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// Clearing AccTime ends any dash, and DEC_TIME starts the slowdown and the blinking in the
		// player controller.
		mPlayerController.ChangeAction(Define.Action.Id.Strike);
		mDeltaTime = 0.0f;
		mPlayerController.AccTime = 0.0f;
		mPlayerController.DecTime = HorseRaceHorseController.DEC_TIME;

		// アタックヒットエフェクト再生
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(
			Define.HorseRace.HIT_EFFECT_ID,
			(effect) =>
			{
				effect.transform.position = new Vector3(
					mPlayerController.transform.position.x,
					mPlayerController.transform.position.y, 
					mPlayerController.transform.position.z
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
		// 走りと共通処理
		IHorseRacePlayerState state = mPlayerController.GetState((int)Define.HorseRace.HorseStateEnum.Run);
		// The Run state's update keeps the player moving and reading input while slowed.
		state.Update();

		mDeltaTime += Time.deltaTime;
		// After DEC_TIME (1.0 s) the player returns to Run.
		if (mDeltaTime >= HorseRaceHorseController.DEC_TIME)
		{
			mPlayerController.ChangeState((int)Define.HorseRace.HorseStateEnum.Run);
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
		// Returning true makes further hurdles break and play the sound without restarting the
		// slowdown.
		return true;
	}

	/// <summary>
	/// ジャンプ成功エリア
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
		// Carrots are ignored while slowed.
		return false;
	}
}
