using UnityEngine;

/// <summary>
/// 馬が停止状態
/// </summary>
public class HorseRaceHorseStateStop : IHorseRacePlayerState
{
	/// <summary>
	/// 経過時間
	/// </summary>
	private float mDeltaTime;

	private HorseRaceHorseController mHorseController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRaceHorseStateStop(HorseRaceHorseController horse_contrller)
	{
		mHorseController = horse_contrller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		// 1位は1.5秒・2位は1.0秒・3位は0.5秒停止する
		float[] time = { 1.5f, 1.0f, 0.5f };
		// Rank is used as an index from 0, so only ranks 0 to 2 are valid and any other throws.
		// Rank 0 waits 1.5 s.
		mDeltaTime = time[mHorseController.Rank];
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		mDeltaTime -= Time.deltaTime;

		// CalcMove runs at the base speed after the goal, so the horse coasts past the finish
		// until it goes idle.
		mHorseController.CalcMove();

		if (mDeltaTime < 0.0f) 
		{
			mHorseController.ChangeState((int)Define.HorseRace.HorseStateEnum.Idle);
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
		// After the goal, carrots are ignored.
		return false;
	}
}
