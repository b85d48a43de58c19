/*
 * Moves feed held by the player into the storage chosen by the id. With exactly one item in hand,
 * that item is spent and added straight away. With more, Execute returns a response that opens a
 * count dialog. Its confirm path spends the chosen count, stores it and plays the controller's
 * action, and its cancel path cancels the action; both paths pop the dialog. The command is
 * offered only while the held item is this storage's feed and the store can take at least one
 * more.
 */
using System;

public class PutInFeedCommand : AbstractCommand
{
    // Const.

    // Public.

    // Private.
    private CustomActionPointController mController = null;

    // 処理対象ID
    private int mId = -1;
    // 飼料ID
    private int mFeedItemId = -1;


    // Property.

    // Function.
    public PutInFeedCommand(int id, CustomActionPointController controller)
    {
        mId = id;
        mFeedItemId = Define.Animal.GetFeedItemId(mId);
        mController = controller;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;

        ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
        // Holding exactly one item skips the dialog, since there is no count to choose.
        if (item.Count == 1)
        {
            // 入れる
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
            {
                // The item leaves the hand before PutInFeed runs, and PutInFeed's result becomes
                // the command's result.
                return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.PutInFeed(mId, 1);
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Free space in the store. For example, a maximum of 20 with 15 stocked leaves 5, so
            // holding 8 gives a dialog maximum of 5 while holding 3 gives 3.
            int max_count = Define.Animal.GetMaxFeedStorageStock(mId) - SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFeedStockCount(mId);
            int decide_count = Math.Min(item.Count, max_count);

            // 入れる個数の選択ダイアログ
            SelectItemCountDialogUIController.Argument argumnet = new SelectItemCountDialogUIController.Argument(
                item: item,
                min_count: 1,
                max_count: decide_count,
                text: string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1719_0000), item.Name),
                is_confirm: false,
                confirm_text: null,
                positive_callback: (int count) =>
                {
                    // 指定した数にして入れる
                    if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(count))
                    {
                        // PutInFeed's result is not used, and SetPlayAction below runs whether or
                        // not the hand could be reduced.
                        SingletonMonoBehaviour<UserManager>.Instance.User.Farm.PutInFeed(mId, count);
                    }

                    // アクションを再生
                    mController.SetPlayAction();

                    // ダイアログを削除
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                },
                negative_callback: () =>
                {
                    // アクションを中断
                    mController.SetCancelAction();
                    // ダイアログを削除
                    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
                } );

            // Execute returns true right away; the transfer happens only later, when the player
            // confirms the dialog.
            response = new ResponseModel(Define.UI.TypeEnum.SelectItemCountDialog, argumnet);

            return true;
        }
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5025_0000);
    }

    public override int GetButton()
    {
        return 31;
    }

    public override ActionModel[] GetActions()
    {
        return new ActionModel[]
        {
            new ActionModel(Define.Action.Id.None, mFeedItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    public override bool CanExecute()
    {
        // Checks room for one unit, the minimum the dialog allows.
        return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CanPutInFeed(mId, 1);
    }

    public override string GetWarningMessage()
    {
        // Returns the same narration text whatever made CanExecute fail.
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0004);
    }

    public override bool IsValid()
    {
        return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == mFeedItemId && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CanPutInFeed(mId, 1);
    }
}
