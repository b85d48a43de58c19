/*
 * Breaks rock obstacles with a charged tool. ExecuteAtCharging checks the command and the tool in
 * hand, then scales the tool's power by the charge level and tries to break the obstacle for the
 * current season. It then plays a charge-dependent effect, shakes the object and spends stamina.
 * The action overrides rebuild tables for charge levels 0 to 3 with the current hand item before
 * delegating to the base class.
 */
using UnityEngine;

public class ObstacleBreakRockCommand : AbstractChargeCommand
{
    private ObstacleModel mObstacle;
    private ObjectShaker  mShaker;
    private System.Action mBreakingCallback;

    /// <summary>
    /// Breaking effects indexed by charge level, from RockBreaking0 for an uncharged hit up to
    /// RockBreaking3.
    /// </summary>
    private Define.Effect.Id[] mBreakingEffectIds;

    public ObstacleBreakRockCommand(ObstacleModel obstacle, ObjectShaker shaker, System.Action breaking_callback)
    {
        mObstacle = obstacle;
        mShaker = shaker;
        mBreakingCallback = breaking_callback;

        mBreakingEffectIds = new Define.Effect.Id[] 
        {
            Define.Effect.Id.RockBreaking0,
            Define.Effect.Id.RockBreaking1,
            Define.Effect.Id.RockBreaking2,
            Define.Effect.Id.RockBreaking3,
        };
    }

    /// <summary>
    /// Returns false with no response if the command is invalid or the held item has no Tool data.
    /// Otherwise it returns true after striking, whether or not the rock broke.
    /// </summary>
    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response)
    {
        response = null;

        if (IsValid() == false)
        {
            return false;
        }

        ItemModel tool = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
        if (tool == null || tool.Tool == null)
        {
            return false;
        }

        // An uncharged hit uses the raw power. Charged hits multiply by twice the charge, so Power
        // 3 at charge 2 gives 3 × 2 × 2 = 12, and charge 1 doubles it to 6.
        int power = tool.Tool.Power;
        if (charge_num > 0)
        {
            power = power * charge_num * 2;
        }
        // The name is read before TryBreak, so the message uses the name the obstacle had when it
        // was struck.
        string name = mObstacle.Name;
        // Only a successful break produces a response message. The response carries the tool's
        // item id, and the breaking callback runs then.
        if (mObstacle.TryBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, power) == true)
        {
            response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5031_0001), name));
            response.SetItemId(tool.Id);

            if (mBreakingCallback != null)
            {
                mBreakingCallback.Invoke();
            }
        }

        // The effect, the shake and the stamina cost happen on every valid strike, even when the
        // rock does not break.
        PlayEffect(mBreakingEffectIds[Mathf.Min(charge_num, mBreakingEffectIds.Length)]);
        if (mShaker != null)
        {
            mShaker.Shake();
        }

        // The stamina cost is passed the charge level, so harder swings go through the same call
        // with a larger number.
        SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool(charge_num);
        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5031_0000);
    }

    public override int GetButton()
    {
        return 12;
    }

    /// <summary>
    /// The table is rebuilt on each call, so every charge level's action uses the item currently in
    /// hand.
    /// </summary>
    public override ActionModel[] GetActions()
    {
        mChargedActions.Clear();
        mChargedActions.Add(0, new ActionModel[] { new ActionModel(Define.Action.Id.Hammer00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(1, new ActionModel[] { new ActionModel(Define.Action.Id.Hammer01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(2, new ActionModel[] { new ActionModel(Define.Action.Id.Hammer02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(3, new ActionModel[] { new ActionModel(Define.Action.Id.Hammer03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });

        return base.GetActions();
    }

    public override ActionModel GetChargingAction()
    {
        mChargingActions.Clear();
        mChargingActions.Add(0, new ActionModel(Define.Action.Id.HammerCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(1, new ActionModel(Define.Action.Id.HammerCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(2, new ActionModel(Define.Action.Id.HammerCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(3, new ActionModel(Define.Action.Id.HammerCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));

        return base.GetChargingAction();
    }

    public override ActionModel GetEndAction()
    {
        mEndActions.Clear();
        mEndActions.Add(0, new ActionModel(Define.Action.Id.HammerEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(1, new ActionModel(Define.Action.Id.HammerEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(2, new ActionModel(Define.Action.Id.HammerEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(3, new ActionModel(Define.Action.Id.HammerEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));

        return base.GetEndAction();
    }

    /// <summary>
    /// The item in hand must be a breaking item, and the obstacle must be breakable in the current
    /// season.
    /// </summary>
    public override bool IsValid()
    {
        if (mObstacle == null)
        {
            return false;
        }

        if (Define.Item.IsBreakingItem(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) == false)
        {
            return false;
        }

        return mObstacle.CanBreak(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
    }

    private void PlayEffect(Define.Effect.Id effect_id)
    {
        if (mObstacle == null)
        {
            return;
        }
        // The effect is delivered through a callback. A null effect is ignored, and a created one
        // is placed one unit above the obstacle before it plays.
        SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)effect_id, (EffectController effect) =>
        {
            if (effect == null)
            {
                return;
            }
            effect.SetPosition(mObstacle.Position + Vector3.up);
            effect.Play(true, 0.0f);
        }, false);
    }
}
