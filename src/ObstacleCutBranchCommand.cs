/*
 * Carries out a charged cut on a breakable obstacle with the tool in hand. When a charge
 * completes, ExecuteAtCharging checks IsValid and works out the hit power from the tool, any
 * grade-up liquid in use and the charge level. It then hits the obstacle through TryBreak, and on
 * a break it builds the message and calls the breaking callback before it shakes the object and
 * spends stamina. The three action getters rebuild their per-level tables from the item in hand
 * each time they are asked.
 */
using UnityEngine;

public class ObstacleCutBranchCommand : AbstractChargeCommand
{
	//================================================================================
	// private
	//================================================================================
	private ObstacleModel mObstacle;

	private ObjectShaker mShaker;

	/// <summary>
	/// Called after a hit that breaks the obstacle; when it is null nothing is called.
	/// </summary>
	private System.Action mBreakingCallback;


	//================================================================================
	// オーバーライド
	//================================================================================
	public ObstacleCutBranchCommand(ObstacleModel obstacle, ObjectShaker shaker, System.Action breaking_callback)
	{
		mObstacle = obstacle;
		mShaker = shaker;
		mBreakingCallback = breaking_callback;
	}

	/// <summary>
	/// Returns false when the command is not valid or the hand holds no tool. Otherwise it returns
	/// true whether or not the obstacle broke, and response stays null when it did not.
	/// </summary>
	protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response)
	{
		response = null;
		if (IsValid())
		{
			ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
			if (item == null || item.Tool == null)
			{
				return false;
			}

			// While the grade-up liquid is in use, the power of the mapped upgraded item replaces
			// the held tool's power; a mapping result of -1 keeps the held tool's power.
			int tool_power = item.Tool.Power;
			if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null)
			{
				int gradeup_item_id = Define.Item.GetUsingGradeupLiquidItemID(item.Id);
				if (gradeup_item_id != -1)
				{
					tool_power = new ItemModel(gradeup_item_id).Tool.Power;
				}
			}

			// Charge 0 leaves the power unchanged and any higher level multiplies it by twice the
			// level, so a power of 10 at charge 3 becomes 10 × 6 = 60.
			if (charge_num > 0)
			{
				tool_power *= (charge_num * 2);
			}

			// Read before TryBreak, so the message uses the name as it stood before the hit.
			string obstacle_name = mObstacle.Name;
			bool is_break = mObstacle.TryBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, tool_power);
			if (is_break)
			{
				response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5032_0001), obstacle_name));
				response.SetItemId(item.Id);
				if (mBreakingCallback != null)
				{
					mBreakingCallback();
				}
			}

			// The shake and the stamina cost happen on every valid hit, broken or not, and the
			// stamina cost is passed the charge level.
			if (mShaker != null)
			{
				mShaker.Shake();
			}

			SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool(charge_num);
			return true;
		}
		return false;
	}


	//================================================================================
	// 継承
	//================================================================================
	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5032_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override ActionModel[] GetActions()
	{
		// Rebuilt on each call and keyed by charge level 0 to 3, so every action carries the id of
		// whatever item is in hand at that moment; the base implementation then runs on the filled
		// table.
		mChargedActions.Clear();
		mChargedActions.Add(0, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeDown00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(1, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeDown01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(2, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeDown02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(3, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeDown03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		return base.GetActions();
	}

	public override ActionModel GetChargingAction()
	{
		mChargingActions.Clear();
		mChargingActions.Add(0, new ActionModel(Define.Action.Id.AxeDownCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(1, new ActionModel(Define.Action.Id.AxeDownCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(2, new ActionModel(Define.Action.Id.AxeDownCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(3, new ActionModel(Define.Action.Id.AxeDownCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		return base.GetChargingAction();
	}

	public override ActionModel GetEndAction()
	{
		mEndActions.Clear();
		mEndActions.Add(0, new ActionModel(Define.Action.Id.AxeDownEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(1, new ActionModel(Define.Action.Id.AxeDownEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(2, new ActionModel(Define.Action.Id.AxeDownEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(3, new ActionModel(Define.Action.Id.AxeDownEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		return base.GetEndAction();
	}

	/// <summary>
	/// Valid only with an obstacle, a cutting item in hand, and an obstacle that CanBreak reports
	/// as breakable in the current season.
	/// </summary>
	public override bool IsValid()
	{
		if (mObstacle == null)
		{
			return false;
		}

		if (!Define.Item.IsCuttingItem(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
		{
			return false;
		}

		return mObstacle.CanBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
	}
}
