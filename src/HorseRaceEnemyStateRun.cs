/*
 * Handles normal running for a computer-controlled horse, and also serves as the per-frame step
 * that the enemy Acc and Dec states call first. Each update moves the horse, switches to Stop at
 * the goal, rolls the jump once per jump-check flag and changes lane when the controller asks. The
 * trigger hooks roll hurdle avoidance, change lane around horses, and start deceleration or a
 * boost.
 */
using UnityEngine;

/// <summary>
/// [Enemy]走っている状態
/// </summary>
public class HorseRaceEnemyStateRun : IHorseRacePlayerState
{
	private HorseRaceContentsController mContentsController;

	private HorseRaceEnemyController mEnemyController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public HorseRaceEnemyStateRun(HorseRaceContentsController contents_controller, HorseRaceEnemyController enemy_contrller)
	{
		mContentsController = contents_controller;
		mEnemyController = enemy_contrller;
	}
	
	/// <summary>
	/// ステート切替時コールバック
	/// </summary>
	public void BeginCallback()
	{
		mEnemyController.ChangeAction(Define.Action.Id.Run);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		mEnemyController.CalcMove();

		if (mEnemyController.IsGoal) 
		{
			mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Stop);
			return;
		}

		if (mEnemyController.IsJumpCheckArea)
		{
			// Clearing the flag before rolling means one flag set by SetJumpCheckArea gives
			// exactly one jump roll.
			mEnemyController.IsJumpCheckArea = false;

			// ジャンプ成功にかかるのは、回避失敗後
			int rate = 100 - mContentsController.HurdleAvoidRate(mEnemyController.Strength);
			// The roll is made among the outcomes left after a failed avoidance. With an avoid
			// rate of 30 and a jump rate of 35, Random.Range(0, 70) gives 0 to 69, and values 0 to
			// 34 jump, which is a 50 percent chance.
			if (Random.Range(0, rate) < mContentsController.JumpSuccessRate(mEnemyController.Strength))
			{
				mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Jump);
				return;
			}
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
		// 失敗すればジャンプ成功判定に進める
		int rate = mContentsController.HurdleAvoidRate(mEnemyController.Strength);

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
		// 回避成功を見た後に実行したいため、ここでフラグを立てる
		mEnemyController.IsJumpCheckArea = true;
	}
	
	/// <summary>
	/// 馬同士の衝突
	/// </summary>
	public void HorseCollision(Collider other)
	{
		HorseRaceHorseController other_horse_controller = other.gameObject.GetComponentInParent<HorseRaceHorseController>();
		if (other_horse_controller == null)
		{
			return;
		}

		// スライディングしている馬が前にいれば、ぶつかる
		if (mEnemyController.NowSpeed > other_horse_controller.NowSpeed &&
		    other_horse_controller.IsSliding() == false)
		{
			// Only a faster horse touching one that is not mid-slide is slowed. Equal speeds, or a
			// sliding horse ahead, leave this horse running.
			mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Dec);
		}
	}
	
	/// <summary>
	/// にんじんとの衝突
	/// </summary>
	public bool CarrotCollision(Collider other)
	{
		mEnemyController.ChangeState((int)Define.HorseRace.HorseStateEnum.Acc);
		
		// にんじん非表示
		SystemUtility.Deactivate(other.gameObject);
		
		return true;
	}
}
