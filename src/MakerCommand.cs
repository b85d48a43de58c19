/*
 * Turns the ingredient held in hand into a made item at a machine through a count-selection
 * dialog. Execute converts nothing itself: it works out how many batches the player may pick,
 * limited by the held stack, by one stack of output and by inventory room, and returns a response
 * that opens the dialog. The dialog's confirm callback swaps ingredients for output and starts the
 * machine's play action, its cancel callback starts the cancel action, and both close the dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// マシーンにアイテムを入れ、アイテムを作成するコマンドを表すクラス
/// </summary>
public class MakerCommand : AbstractCommand
{
    /// <summary>
    /// マシーンの制御クラス
    /// </summary>
    private MakerController mMakerController;

    /// <summary>
    /// 加工するアイテムのID
    /// </summary>
    protected int mIngredientItemId;

    /// <summary>
    /// 加工された後のアイテムのID
    /// </summary>
    protected int mMadeItemId;

    /// <summary>
    /// 加工された後のアイテムの数
    /// </summary>
    private int mMadeItemCount;

    /// <summary>
    /// 最大で選択できる加工回数
    /// </summary>
    private int mMaxSelectCount;

    /// <summary>
    /// 警告メッセージ
    /// </summary>
    private string mWarningMessage;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="maker">マシーンの制御クラス</param>
    /// <param name="ingredient_item_id">加工するアイテムのID</param>
    /// <param name="made_item_id">加工された後のアイテムのID</param>
    /// <param name="made_item_count">加工された後のアイテムの数</param>
    public MakerCommand(MakerController maker, int ingredient_item_id, int made_item_id, int made_item_count)
    {
        mMakerController = maker;

        mIngredientItemId = ingredient_item_id;
        mMadeItemId = made_item_id;
        SetMadeItemCount(made_item_count);
    }

    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid())
        {
            ItemModel hand_item = UserManager.Instance.User.Inventory.GetItemInHand();
            // The {ItemName} placeholder in the confirm text is filled with the made item's name.
            string confirm_text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1300_0001);
            ItemModel item = new ItemModel(mMadeItemId);
            if (item != null)
            {
                confirm_text = confirm_text.Replace("{ItemName}", item.Name);
            }

            // Upper bound for the dialog: the held count, further limited by mMaxSelectCount so
            // one selection never yields more than a stack of output.
            int max_count = Mathf.Min(hand_item.Count, mMaxSelectCount);
            if (!UserManager.Instance.User.Inventory.CanAddItem(item.Id, item.Quality, mMadeItemCount * max_count))
            {
                // When the full amount will not fit, the bound falls back to the room left in the
                // last partial stack of the made item. For example, with a stack limit of 99, 120
                // held and 3 per batch: 120 % 99 = 21, then (99 - 21) / 3 = 26, capped by the held
                // count. An exact multiple of the stack leaves a remainder of 0, so a full stack
                // of room is assumed.
                int current_item_count = UserManager.Instance.User.Inventory.GetItemCount(item.Id);
                current_item_count %= Define.Item.MAX_STACK;
                // This fallback divides the room by the made-item count per batch.
                max_count = Mathf.Min((Define.Item.MAX_STACK - current_item_count) / mMadeItemCount, hand_item.Count);
            }

            // The dialog receives the held item, a minimum of 1, the computed maximum, a title
            // naming the held item and the confirm text, followed by the confirm and cancel
            // callbacks.
            SelectItemCountDialogUIController.Argument argument = new SelectItemCountDialogUIController.Argument(
                hand_item, 1, max_count,
                string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1300_0000), hand_item.Name),
                true, confirm_text
                , (count) =>
            {
                // The ingredient is taken before output is added; if adding fails the ingredient
                // is returned here.
                if (UserManager.Instance.User.Inventory.TryReduceItemInHand(count))
                {
                    // Output is mMadeItemCount per selected ingredient, with the ingredient's
                    // quality; success starts the machine's play action.
                    if (UserManager.Instance.User.Inventory.TryAddItem(mMadeItemId, hand_item.Quality, mMadeItemCount * count))
                    {
                        mMakerController.SetPlayAction();
                    }
                    else
                    {
                        UserManager.Instance.User.Inventory.TryAddItem(mIngredientItemId, hand_item.Quality, count);
                    }
                }
                // The dialog is closed whether or not the exchange succeeded.
                UIManager.Instance.PopExceptForBottom();
            }
                , () =>
                {
                    // Cancel plays the machine's cancel action and closes the dialog without
                    // touching the inventory.
                    mMakerController.SetCancelAction();
                    UIManager.Instance.PopExceptForBottom();
                });
            // The returned response only opens the count dialog; every inventory change happens
            // later in its callbacks.
            response = new ResponseModel(Define.UI.TypeEnum.SelectItemCountDialog, argument);
            return true;
        }
        return false;
    }

    /// <summary>
    /// コマンドの名前を返す
    /// </summary>
    /// <returns>コマンドの名前</returns>
    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5037_0000);
    }

    /// <summary>
    /// コマンドを使用するために必要なボタンを返す
    /// </summary>
    /// <returns>ボタン名</returns>
    public override int GetButton()
    {
        return 12;
    }

    /// <summary>
    /// コマンドを実行時のアクションを返す
    /// </summary>
    /// <returns>実行時のアクション</returns>
    public override ActionModel[] GetActions()
    {
        // Each of the two actions carries one item id, first the ingredient and then the made
        // item, at the bag item node.
        return new ActionModel[]
        {
            new ActionModel(Define.Action.Id.None, mIngredientItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
            new ActionModel(Define.Action.Id.None, mMadeItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
        };
    }

    /// <summary>
    /// コマンドの状態を返す
    /// <para>農場シーンのステートによってコマンドが有効かどうかが変化するため、ListCommandDebug()で印字するためだけに使用している</para>
    /// </summary>
    /// <returns>コマンドの状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// コマンド使用の際に警告なしで実行できるかを返すメソッド
    /// </summary>
    /// <returns>コマンド使用の際に警告なしで実行できるかどうか</returns>
    public override bool CanExecute()
    {
        ItemModel hand_item = UserManager.Instance.User.Inventory.GetItemInHand();

        // Only room for a single batch is checked here, and the larger amount is bounded by the
        // dialog in Execute. On failure the warning text is stored for GetWarningMessage.
        if (!UserManager.Instance.User.Inventory.CanAddItem(mMadeItemId, hand_item.Quality, mMadeItemCount))
        {
            mWarningMessage = MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
            return false;
        }
        return true;
    }

    /// <summary>
    /// コマンドを実行し、失敗した際に表示するメッセージを返す
    /// </summary>
    /// <returns>警告メッセージ</returns>
    public override string GetWarningMessage()
    {
        return mWarningMessage;
    }

    /// <summary>
    /// コマンドが有効かどうか返すメソッド
    /// </summary>
    /// <returns>有効かどうか</returns>
    public override bool IsValid()
    {
        // The command is valid only while the held item's id equals this command's ingredient id.
        return UserManager.Instance.User.Inventory.GetItemIdInHand() == mIngredientItemId;
    }
    
    /// <summary>
    /// 加工されたアイテムの数を設定する
    /// </summary>
    /// <param name="count">加工されたアイテムの数</param>
    public void SetMadeItemCount(int count)
    {
        mMadeItemCount = count;
        // Integer division gives how many batches fit in one stack, e.g. a stack limit of 99 and
        // 10 per batch allow 9.
        mMaxSelectCount = Define.Item.MAX_STACK / mMadeItemCount;
    }
}
