/*
 * Counts how long a tool command has been charged and runs it at that level. Each Charge call
 * raises mChargeNum by one while CanCharge allows it. Execute runs the subclass's
 * ExecuteAtCharging with the current count, and ExecuteAtOnce runs it with a count given by the
 * caller. Both then reset the count to zero. The action getters pick the entry for the current
 * count from the keyed tables that subclasses fill.
 */
using System;
using System.Collections.Generic;

public abstract class AbstractChargeCommand : AbstractCommand
{
	private int mChargeNum;

	protected Dictionary<int, ActionModel> mChargingActions = new Dictionary<int, ActionModel>();

	protected Dictionary<int, ActionModel[]> mChargedActions = new Dictionary<int, ActionModel[]>();

	protected Dictionary<int, ActionModel> mEndActions = new Dictionary<int, ActionModel>();

	/// <summary>
	/// Set by subclasses; CanExecuteInRange reports true only when this is non-null.
	/// </summary>
	protected Action<GroundModel, int, Type> mExecutedChargeCommandCallback;

	protected AbstractChargeCommand()
	{
	}

	/// <summary>
	/// Subclasses override this to do the work for a given charge level. The base version does
	/// nothing and returns false.
	/// </summary>
	protected virtual bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response)
	{
		response = null;
		return false;
	}

	public sealed override bool Execute(out ResponseModel response)
	{
		// The count is read before CancelCharging zeroes it, so the subclass sees the level that
		// was reached.
		bool flag = this.ExecuteAtCharging(this.mChargeNum, false, out response);
		this.CancelCharging();
		return flag;
	}

	public sealed override void ExecuteAtOnce(int charge_num)
	{
		ResponseModel responseModel = null;
		this.ExecuteAtCharging(charge_num, true, out responseModel);
		this.CancelCharging();
	}

	public sealed override void Charge()
	{
		// The count stops at the tool's MaxCharge. With MaxCharge 3, calls take it 0→1→2→3, and a
		// fourth call leaves it at 3.
		if (this.CanCharge())
		{
			this.mChargeNum++;
		}
	}

	public sealed override void CancelCharging()
	{
		this.mChargeNum = 0;
	}

	public override ActionModel[] GetActions()
	{
		// The tables are keyed by charge count, with null as the fallback. A count that has no
		// entry yields null.
		return SystemUtility.GetValue<int, ActionModel[]>(this.mChargedActions, this.mChargeNum, null);
	}

	public override ActionModel GetChargingAction()
	{
		return SystemUtility.GetValue<int, ActionModel>(this.mChargingActions, this.mChargeNum, null);
	}

	public override ActionModel GetEndAction()
	{
		return SystemUtility.GetValue<int, ActionModel>(this.mEndActions, this.mChargeNum, null);
	}

	public sealed override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Charge;
	}

	public sealed override int GetChargeNum()
	{
		return this.mChargeNum;
	}

	public override bool CanCharge()
	{
		ItemModel itemInHand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
		// The limit comes from a substitute item only when all three hold: something is in hand,
		// the grade-up liquid gadget is in use, and the scene is Farm.
		if (itemInHand != null && SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null && SingletonMonoBehaviour<SceneManager>.Instance.Scene == Define.Scene.NameEnum.Farm)
		{
			int usingGradeupLiquidItemID = Define.Item.GetUsingGradeupLiquidItemID(itemInHand.Id);
			// A result of -1 means the held item has no substitute. In that case the check falls
			// through to the held item's own MaxCharge.
			if (usingGradeupLiquidItemID != -1)
			{
				ItemModel itemModel = new ItemModel(usingGradeupLiquidItemID);
				return itemModel != null && itemModel.Tool != null && this.mChargeNum < itemModel.Tool.MaxCharge;
			}
		}
		return itemInHand != null && itemInHand.Tool != null && this.mChargeNum < itemInHand.Tool.MaxCharge;
	}

	public sealed override bool CanExecuteInRange()
	{
		return this.mExecutedChargeCommandCallback != null;
	}
}
