/*
 * Routes trigger contacts seen by this object to its serialized horse controller, choosing the
 * check by this object's own name and by the other collider's tag and name. Enter events start
 * hurdle avoidance, horse collisions and the jump check once per contact. Stay events repeat every
 * physics step for hurdle hits, jump success, horse avoidance, the finish line and carrots.
 */
using UnityEngine;

/// <summary>
/// 馬の衝突コントローラー
/// </summary>
public class HorseRaceHorseCollision : MonoBehaviour
{
	[SerializeField]
	private HorseRaceHorseController mHorseController = null;

	/// <summary>
	/// 衝突開始時コールバック
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (name == "LaneChangeArea")
		{
			// 障害物回避判定
			if (other.CompareTag("Obstacle") &&
				other.name == "MissCheckArea")
			{
				mHorseController.TryAvoidHurdle();
			}
		}
		else if (name == "HorseCheckArea")
		{
			// 他馬との衝突判定
			if (other.name == "HorseCheckArea")
			{
				mHorseController.HorseCollision(other);
			}
		}
		else if (name == "JumpCheckPoint")
		{
			// ジャンプチェック判定
			if (other.CompareTag("Obstacle") &&
				other.name == "JumpCheckArea")
			{
				mHorseController.SetJumpCheckArea();
			}
		}
	}

	/// <summary>
	/// 衝突中コールバック
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		if (name == "JumpCheckPoint")
		{
			// 障害物衝突判定
			if (other.CompareTag("Obstacle") &&
				other.name == "MissCheckArea")
			{
				// A true result breaks the hurdle. SetDestroy disables its box colliders, so this
				// stay event stops firing for it.
				if (mHorseController.Decelerate())
				{
					HorseRaceHurdleController hurdle_controller = other.GetComponentInParent<HorseRaceHurdleController>();
					if (hurdle_controller != null)
					{
						hurdle_controller.SetDestroy();
					}
				}
			}
			// ジャンプ成功判定
			else if (other.CompareTag("Obstacle") &&
				other.name == "JumpSuccessArea")
			{
				mHorseController.SetJumpSuccessArea();
			}
		}
		else if (name == "LaneChangeArea")
		{
			// 他馬判定
			if (other.name == "HorseCheckArea")
			{
				mHorseController.TryAvoidHorse();
			}
		}
		else if (name == "HorseCheckArea")
		{
			// ゴール判定
			if (other.CompareTag("Finish"))
			{
				mHorseController.SetGoal();
			}
			// にんじん衝突判定
			else if (other.CompareTag("Obstacle") &&
				 other.name.Contains("Carrot"))
			{
				mHorseController.CarrotCollision(other);
			}
		}
	}
}
