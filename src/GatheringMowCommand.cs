/// <summary>
/// Charge command that mows a weed gathering with the tool in hand. GetActions, GetChargingAction
/// and GetEndAction each refill a base-class table with sickle actions for charge levels 0 to 3,
/// tagged with the held item id, and then defer to the base implementation. ExecuteAtCharging
/// checks IsValid, resets the gathering and consumes stamina unless executing at once. It then
/// plays the weed effect, builds the result message and runs the mowed callback.
/// </summary>
public class GatheringMowCommand : AbstractChargeCommand
{
    private GatheringModel mGathering;
    private System.Action mMowedGatheringCallback;

    public GatheringMowCommand(GatheringModel gathering, System.Action mowed_gathering_callback)
    {
        mGathering = gathering;
        mMowedGatheringCallback = mowed_gathering_callback;
    }

    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response)
    {
        response = null;

        // Returns false with a null response, before anything is reset or consumed.
        if (!IsValid())
        {
            return false;
        }

        // The name is captured before Reset so the message uses the mowed gathering's name.
        string gathering_name = mGathering.Name;
        mGathering.Reset();

        // Stamina is consumed using charge_num only when not executing at once.
        if (!is_executing_at_once)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool(charge_num);
        }

        this.PlayEffect();

        // The master text is a format string that takes the gathering name as its only argument.
        // The held item id is attached to the response.
        response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5008_0001), gathering_name));
        response.SetItemId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());

        if (mMowedGatheringCallback != null)
        {
            mMowedGatheringCallback();
        }

        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5008_0000);
    }

    public override int GetButton()
    {
        return (int)Define.Command.Button.X;
    }

    public override ActionModel[] GetActions()
    {
        // Cleared and rebuilt on every call so the item id matches whatever is in hand now.
        mChargedActions.Clear();
        mChargedActions.Add(0, new ActionModel[] { new ActionModel(Define.Action.Id.Sickle00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(1, new ActionModel[] { new ActionModel(Define.Action.Id.Sickle01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(2, new ActionModel[] { new ActionModel(Define.Action.Id.Sickle02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });
        mChargedActions.Add(3, new ActionModel[] { new ActionModel(Define.Action.Id.Sickle03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) });

        return base.GetActions();
    }

    public override ActionModel GetChargingAction()
    {
        // Rebuilt per call for the same reason as in GetActions.
        mChargingActions.Clear();
        mChargingActions.Add(0, new ActionModel(Define.Action.Id.SickleCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(1, new ActionModel(Define.Action.Id.SickleCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(2, new ActionModel(Define.Action.Id.SickleCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(3, new ActionModel(Define.Action.Id.SickleCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));

        return base.GetChargingAction();
    }

    public override ActionModel GetEndAction()
    {
        // Rebuilt per call for the same reason as in GetActions.
        mEndActions.Clear();
        mEndActions.Add(0, new ActionModel(Define.Action.Id.SickleEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(1, new ActionModel(Define.Action.Id.SickleEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(2, new ActionModel(Define.Action.Id.SickleEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));
        mEndActions.Add(3, new ActionModel(Define.Action.Id.SickleEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()));

        return base.GetEndAction();
    }

    public override bool IsValid()
    {
        if (mGathering == null)
        {
            return false;
        }

        // The held item must be a mowing item, and only the weed gathering id can be mowed.
        if(!Define.Item.IsMowingItem(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
        {
            return false;
        }

        return mGathering.Id == Define.Gathering.ID_WEED;
    }

    private void PlayEffect()
    {
        if (mGathering == null)
        {
            return;
        }

        // 雑草採取エフェクト再生
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            (int)Define.Effect.Id.WeedBroken,
            (EffectController effect) =>
            {
                // The factory reports through this callback. A null effect means none was made,
                // and nothing plays.
                if (effect == null)
                {
                    return;
                }

                effect.SetPosition(mGathering.Position);
                effect.Play();
            },
            false
        );
    }
}
