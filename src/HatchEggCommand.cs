/*
 * Places an egg held by the player into a hatchery. IsValid needs an empty hatchery slot and an
 * egg in hand. CanExecute also requires the farm manager to report room for the hatchery's parent
 * animal, and stores a warning text when there is none. Execute spends one held egg and asks the
 * hatchery controller to record it.
 */
using System;

public class HatchEggCommand : AbstractCommand
{
    // Const.

    // Public.

    // Private.
    private HatcheryController mHatcheryController = null;

    /// <summary>
    /// Filled only when CanExecute fails the room check, and never cleared afterwards, so
    /// GetWarningMessage returns the last failure's text.
    /// </summary>
    private string mWarningMessage = string.Empty;

    // Property.

    // Function.
    public HatchEggCommand(HatcheryController controller)
    {
        mHatcheryController = controller;
    }

    /// <summary>
    /// Returns false when no egg could be taken from the hand; otherwise it returns the hatchery's
    /// SetHatchEgg result. The response stays null in both cases.
    /// </summary>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // アイテムを消費
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
        {
            // 入れる
            return mHatcheryController.SetHatchEgg();
        }
        else
        {
            return false;
        }
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5024_0000);
    }

    public override int GetButton()
    {
        return 12;
    }


    public override ActionModel[] GetActions()
    {
        // アイテムを手に持つ（タマゴ固定）
        return new ActionModel[]
        {
            new ActionModel(Define.Action.Id.None, Define.Item.ID_EGG, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    public override bool CanExecute()
    {
        if (mHatcheryController == null)
        {
            return false;
        }

        if (!SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyAnimal(mHatcheryController.ParentAnimalId, true))
        {
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0003);
            return false;
        }

        return true;
    }

    public override string GetWarningMessage()
    {
        return mWarningMessage;
    }

    public override bool IsValid()
    {
        return !mHatcheryController.IsSetHatchEgg && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_EGG;
    }
}
