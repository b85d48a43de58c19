/*
 * Carries out a charged sideways axe swing against a breakable obstacle and shows a breaking
 * effect sized by the charge level. ExecuteAtCharging validates the command and computes hit power
 * from the held tool, the grade-up liquid and the charge. It then tries the break, reporting and
 * calling back on success, and afterwards plays the effect, shakes the object and uses stamina.
 * Its action getters fill the base class's level-keyed tables with side-swing animations for the
 * current item before calling the base implementation.
 */
using UnityEngine;

public class ObstacleCutTreeCommand : AbstractChargeCommand
{
	//================================================================================
	// private
	//================================================================================
	private ObstacleModel mObstacle;

	private ObjectShaker mShaker;

	/// <summary>
	/// Runs only when a hit actually breaks the obstacle; it may be null.
	/// </summary>
	private System.Action mBreakingCallback;

	// リソースIDを弄らないように、変数にしとく
	private Define.Effect.Id[] mBreakingEffectIds;


	//================================================================================
	// オーバーライド
	//================================================================================
	public ObstacleCutTreeCommand(ObstacleModel obstacle, ObjectShaker shaker, System.Action breaking_callback)
	{
		mObstacle = obstacle;
		mShaker = shaker;
		mBreakingCallback = breaking_callback;
		// Effect ids indexed by charge level, from level 0 through level 3.
		mBreakingEffectIds = new Define.Effect.Id[] {
			Define.Effect.Id.TreeBreaking0,
			Define.Effect.Id.TreeBreaking1,
			Define.Effect.Id.TreeBreaking2,
			Define.Effect.Id.TreeBreaking3,
		};
	}

	/// <summary>
	/// Gives false when invalid or when no tool is held. Any valid swing gives true, with response
	/// null unless the obstacle broke.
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
			// With the grade-up liquid in use, the upgraded counterpart's tool power replaces the
			// held tool's, unless the lookup returns -1.
			if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null)
			{
				int gradeup_item_id = Define.Item.GetUsingGradeupLiquidItemID(item.Id);
				if (gradeup_item_id != -1)
				{
					tool_power = new ItemModel(gradeup_item_id).Tool.Power;
				}
			}

			// Charge 0 keeps the power as is and higher levels scale it by 2 × level: power 8 at
			// charge 1 becomes 16.
			if (charge_num > 0)
			{
				tool_power *= (charge_num * 2);
			}

			// Taken before TryBreak, so the message shows the name from before this hit.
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

			// The effect is chosen by charge level (charge 1 plays TreeBreaking1) and plays
			// whether or not the tree broke.
			PlayEffect(mBreakingEffectIds[Mathf.Min(charge_num, mBreakingEffectIds.Length)]);

			if (mShaker != null)
			{
				mShaker.Shake();
			}

			// Every valid swing costs stamina, with the charge level passed in.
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
		// Refilled on each call for levels 0 to 3 with side-swing actions bound to the item in
		// hand at that moment, then handed to the base implementation.
		mChargedActions.Clear();
		mChargedActions.Add(0, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeSide00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(1, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeSide01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(2, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeSide02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		mChargedActions.Add(3, new ActionModel[]{ new ActionModel(Define.Action.Id.AxeSide03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
		return base.GetActions();
	}

	public override ActionModel GetChargingAction()
	{
		mChargingActions.Clear();
		mChargingActions.Add(0, new ActionModel(Define.Action.Id.AxeSideCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(1, new ActionModel(Define.Action.Id.AxeSideCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(2, new ActionModel(Define.Action.Id.AxeSideCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mChargingActions.Add(3, new ActionModel(Define.Action.Id.AxeSideCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		return base.GetChargingAction();
	}

	public override ActionModel GetEndAction()
	{
		mEndActions.Clear();
		mEndActions.Add(0, new ActionModel(Define.Action.Id.AxeSideEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(1, new ActionModel(Define.Action.Id.AxeSideEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(2, new ActionModel(Define.Action.Id.AxeSideEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		mEndActions.Add(3, new ActionModel(Define.Action.Id.AxeSideEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
		return base.GetEndAction();
	}

	/// <summary>
	/// Needs an obstacle, a cutting item in hand, and an obstacle breakable in the current season.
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
		// Nothing is created without an obstacle, since its position places the effect.
		if (mObstacle == null)
		{
			return;
		}
		// A null effect from the factory callback is skipped; otherwise it is placed one unit
		// above the obstacle and played.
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
