using UnityEngine;

/// <summary>
/// [Player]待機状態
/// </summary>
public class HorseRacePlayerStateIdle : IHorseRacePlayerState
{
	private HorseRacePlayerController mPlayerController; 

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRacePlayerStateIdle(HorseRacePlayerController player_controller)
	{
		mPlayerController = player_controller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// The player idles with Idle2, which, like Idle, maps to the Ride action for the rider.
		mPlayerController.ChangeAction(Define.Action.Id.Idle2);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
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
		// In idle, a hurdle causes no slowdown, no sound and no break.
		return false;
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
		// Before the start, carrots are not eaten.
		return false;
	}
}
