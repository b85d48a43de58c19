/*
 * Command for taking feed out of a farm feed store into the inventory. Execute refreshes the stock
 * count on each call. With exactly one item in stock it moves that item at once with no dialog;
 * otherwise it opens a count dialog whose upper bound is capped by the stock and the inventory
 * room. The dialog callbacks do the transfer, then return the custom action point to its normal or
 * cancelled state and close popups. IsValid requires stock and room for at least one item.
 */
using UnityEngine;

/// <summary>
/// 給餌台から餌を取り出すのコマンド.
/// </summary>
public class TakeOutFeedCommand : AbstractCommand
{
    /// <summary>エサアイテムモデル.</summary>
    private ItemModel mFeedItem;

    /// <summary>CustomActionPointController.</summary>
    private CustomActionPointController mController;

    /// <summary>エサ箱の種類.</summary>
    private int mId = -1;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="id">エサ箱の種類</param>
    public TakeOutFeedCommand(int id, CustomActionPointController controller)
    {
        mId = id;
        // The model's Count is overwritten with the live stock count in Execute before it is used.
        mFeedItem = new ItemModel(Define.Animal.GetFeedItemId(mId));
        mController = controller;
    }

    /// <summary>
    /// 実行.
    /// </summary>
    /// <param name="response">レスポンス</param>
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        mFeedItem.Count = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFeedStockCount(mId);
        if (mFeedItem.Count == 1)
        {
            // Stock leaves the farm only after the inventory has accepted the item, and
            // TakeOutFeed's result becomes the command's result.
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(mFeedItem.Id, mFeedItem.Quality, 1))
            {
                return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.TakeOutFeed(mId, 1);
            }
            else
            {
                return false;
            }
        }

        // When the inventory is not full, the dialog allows up to one full stack.
        int __max_get_count = Define.Item.MAX_STACK;
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull())
        {
            // With a full inventory only the open part of the existing stack can take more. For
            // example, with MAX_STACK 10 and 23 held, 23 % 10 = 3, so up to 7 more fit.
            int __open_stuck = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(mFeedItem.Id) % Define.Item.MAX_STACK;
            __max_get_count = Define.Item.MAX_STACK - __open_stuck;
        }
        // The dialog maximum is the smaller of the stock and that room; for example, stock 5 and
        // room 7 gives 5.
        var __count = Mathf.Min(mFeedItem.Count, __max_get_count);

        SelectItemCountDialogUIController.Argument __argment = new SelectItemCountDialogUIController.Argument(
            mFeedItem,
            1,
            __count,
            string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1719_0001), mFeedItem.Name),
             is_confirm: false, confirm_text: null,
             positive_callback: (int count) =>
             {
                 // If adding fails, nothing is taken from stock, but the point still returns to
                 // the play state and the popups close.
                 if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(mFeedItem.Id, mFeedItem.Quality, count))
                 {
                     SingletonMonoBehaviour<UserManager>.Instance.User.Farm.TakeOutFeed(mId, count);
                 }

                 // CustomActionになっているものも通常状態に戻す.
                 mController.SetPlayAction();

                 // 終了したのでポップアップ閉じる
                 SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
             },
            negative_callback: () =>
            {
                // CustomActionになっているものも通常状態に戻す.
                mController.SetCancelAction();

                // 終了したのでポップアップ閉じる
                SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
            });

        // The response hands the dialog type and argument to the caller to open, so Execute
        // returns true before any count is chosen.
        response = new ResponseModel(Define.UI.TypeEnum.SelectItemCountDialog, __argment);

        return true;
    }

    /// <summary>
    /// 名称取得.
    /// </summary>
    /// <returns>名称</returns>
    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5027_0000);
    }

    /// <summary>
    /// ボタン取得.
    /// </summary>
    /// <returns>ボタン</returns>
    public override int GetButton()
    {
        return 32;
    }

    /// <summary>
    /// アクションモデルの配列取得.
    /// </summary>
    /// <returns>アクションモデルの配列</returns>
    public override ActionModel[] GetActions()
    {
        return new ActionModel[] { 
            new ActionModel(Define.Action.Id.None, mFeedItem.Id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc) 
        };
    }

    /// <summary>
    /// 状態遷移取得.
    /// </summary>
    /// <returns>状態遷移</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// 有効性の確認.
    /// </summary>
    /// <returns>有効な場合はtrue、それ以外はfalse</returns>
    public override bool IsValid()
    {
        return SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetFeedStockCount(mId) > 0 &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(mFeedItem.Id, mFeedItem.Quality, 1);
    }
}
