/*
 * Carries out a charged downward axe cut on a breakable obstacle, and also plays a breaking effect
 * whose strength follows the charge level. ExecuteAtCharging checks IsValid and derives the hit
 * power from the held tool, an active grade-up liquid and the charge. It then calls TryBreak, and
 * on a break it builds the message and fires the breaking callback. After that it plays the
 * effect, shakes the object and charges stamina. The action getters refill the base class's
 * per-level tables from the item in hand before deferring to the base implementation.
 */
using UnityEngine;

public class ObstacleCutStumpCommand : AbstractChargeCommand
{
	//================================================================================
	// private
	//================================================================================
	private ObstacleModel mObstacle;

	private ObjectShaker mShaker;

	/// <summary>
	/// Invoked only when TryBreak reports a break; a null callback is skipped.
	/// </summary>
	private System.Action mBreakingCallback;

	// リソースIDを弄らないように、変数にしとく
	private Define.Effect.Id[] mBreakingEffectIds;


	//================================================================================
	// オーバーライド
	//================================================================================
	public ObstacleCutStumpCommand(ObstacleModel obstacle, ObjectShaker shaker, System.Action breaking_callback)
	{
		mObstacle = obstacle;
		mShaker = shaker;
		mBreakingCallback = breaking_callback;
		// One effect id per charge level, in order from level 0 to level 3.
		mBreakingEffectIds = new Define.Effect.Id[] {
			Define.Effect.Id.TreeBreaking0,
			Define.Effect.Id.TreeBreaking1,
			Define.Effect.Id.TreeBreaking2,
			Define.Effect.Id.TreeBreaking3,
		};
	}

	/// <summary>
	/// Returns false if the command is invalid or the held item has no tool. A valid hit returns
	/// true even when nothing broke, and response is then left null.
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

			int tool_power = item.Tool.Power;
			// When the grade-up liquid gadget is active and the held item maps to an upgraded id
			// other than -1, that upgraded item's tool power is used in place of the held tool's.
			if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null)
			{
				int gradeup_item_id = Define.Item.GetUsingGradeupLiquidItemID(item.Id);
				if (gradeup_item_id != -1)
				{
					tool_power = new ItemModel(gradeup_item_id).Tool.Power;
				}
			}

			// Level 0 keeps the base power and higher levels multiply it by 2 × level: a power of
			// 5 at charge 2 gives 5 × 4 = 20.
			if (charge_num > 0)
			{
				tool_power *= (charge_num * 2);
			}

			// Captured before TryBreak so the message names the obstacle as it was before this
			// hit.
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

			// The effect is picked by charge level, so charge 2 plays TreeBreaking2. It plays on
			// every valid hit, not only on a break.
			PlayEffect(mBreakingEffectIds[Mathf.Min(charge_num, mBreakingEffectIds.Length)]);

			if (mShaker != null)
			{
				mShaker.Shake();
			}

			// Stamina is spent for every valid swing, with the charge level passed along.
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
		// Cleared and refilled for levels 0 to 3 on each call, so the actions carry the item id in
		// hand right now; the base implementation then reads the filled table.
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
	/// Requires an obstacle, a cutting item in hand, and CanBreak to hold for the current season.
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

	//================================================================================
	// private
	//================================================================================
	private void PlayEffect(Define.Effect.Id effect_id)
	{
		// With no obstacle there is no position for the effect, so nothing is created.
		if (mObstacle == null)
		{
			return;
		}
		// The effect is handed back through a callback; a null effect is ignored, and otherwise
		// the effect is placed one unit above the obstacle and played.
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)effect_id, (effect) =>
		{
			if (effect == null)
			{
				return;
			}
			effect.SetPosition(mObstacle.Position + Vector3.up);
			effect.Play(true, 0f);
		}, false);
	}
}
