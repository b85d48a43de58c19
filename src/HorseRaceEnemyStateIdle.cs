using UnityEngine;

/// <summary>
/// [Enemy]待機状態
/// </summary>
public class HorseRaceEnemyStateIdle : IHorseRacePlayerState
{
	/// <summary>
	/// In the idle state the enemy does not move and does not react to any collision.
	/// </summary>
	private HorseRaceEnemyController mEnemyController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRaceEnemyStateIdle(HorseRaceEnemyController enemy_controller)
	{
		mEnemyController = enemy_controller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// ChangeAction also picks the matching rider action from the controller's table.
		mEnemyController.ChangeAction(Define.Action.Id.Idle);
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
		// Returning false makes hurdle contact do nothing during idle: no sound and no hurdle
		// break.
		return false;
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
		// Returning false leaves the carrot active and plays no sound.
		return false;
	}
}
