/*
 * Drives the inventory screen: it builds one inventory window part, lets the base slot controller
 * handle each button press first, and then adds the inventory's own actions for drop, sort, split,
 * closing and switching to the menu. Drop and split ask the base class for a count and pass the
 * window's own methods as callbacks, while sort goes through a yes/no text dialog. After
 * initialization and after each button event, the bottom button guide is rebuilt from the window's
 * current state and flags, so the guide follows whatever the last action changed.
 */
using Rewired;
using Define;
using UnityEngine;

/// <summary>
/// インベントリUIコントローラー
/// </summary>
public class InventoryUIController : AbstractItemSlotUIController
{
    /// <summary>
    /// Created in Initialize; InputButtonDownCallback does nothing at all while it is null.
    /// </summary>
    private InventoryUIPartController mInventoryWindow;     // インベントリウィンドウ

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg"></param>
    public override void Initialize(UIArgument arg)
    {
        // The base controller is initialized before the window part is created and attached to it.
        base.Initialize(arg);

        mInventoryWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.Inventory, transform) as InventoryUIPartController;
        AttachUIParts(mInventoryWindow);
        RegisterActionTargetUIPart(mInventoryWindow);        // カーソルが入ったら設定されるパーツ

        // Refreshing the guide on mouse enter keeps the shown buttons in step when the cursor, not
        // a button press, moves into the window.
        mInventoryWindow.OnMouseEnterAction = UpdateButtonGrid; ;

        if (mInventoryWindow != null)
        {
            mInventoryWindow.Initialize(true);
        }

        // Builds the first guide so the right actions are shown before any input arrives.
        UpdateButtonGrid();
    }

    /// <summary>
    /// ボタン入力コールバック
    /// </summary>
    /// <param name="buttons"></param>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        // Without a window there is nothing to act on, so even the base input handling is skipped.
        if (mInventoryWindow == null) return;
        base.InputButtonDownCallback(buttons);

        // One button serves two purposes, and drop takes priority over sort; if neither is
        // possible, the press falls through to the guide refresh at the end.
        if (buttons.Has(SORT_OR_DROP_BUTTON))
        {
            // ドロップ可能ならドロップの処理を行う
            if (mInventoryWindow.CanDropItem)
            {
                // The lifted item is passed with DropCurrentItem as the callback, so the drop
                // happens later with the count the player picks.
                SelectDropItemCount(mInventoryWindow.GetLiftItem(), mInventoryWindow.DropCurrentItem);
                return;
            }

            // 整理可能なら整理確認ダイアログ
            else if (mInventoryWindow.CanSortItem)
            {
                string[] buttons_info = new string[]{
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0000),     // "はい"
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0001)      // "いいえ"
                };
                // Yes sorts and closes the dialog, No only closes it; the dialog is opened through
                // UIManager, so sorting runs only when the player answers.
                var arg = new TextDialogUIController.Argument(
                        text: SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1302_0000),          // "持ち物を整理しますか？"
                        button_info_texts: buttons_info,
                        selected_positive_callback: () => { mInventoryWindow.SortItems(); CloseDialog(); },
                        selected_negative_callback: CloseDialog

                    );
                SingletonMonoBehaviour<UIManager>.Instance.Open(UI.TypeEnum.TextDialog, arg);
                return;
            }
        }

        // ○で分割する数量を指定
        else if (buttons.Has(SEND_OR_SPLIT_ITEM_BUTTON))
        {
            if (mInventoryWindow.CanSplitItem)
            {
                // SplitItemCallback receives the chosen count and performs the split.
                SelectSplitItemCount(mInventoryWindow.GetLiftItem(), SplitItemCallback);
            }
        }
        // □でインベントリ表示を閉じる
        else if (buttons.Has(1))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
        }
        // △でインベントリ表示を閉じてメニューを開く
        else if (buttons.Has(2))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Menu);
        }

        // Reached after a split, a close, a menu switch, or a sort/drop press that could do
        // neither.
        UpdateButtonGrid();
    }

    /// <summary>
    /// ボタン入力コールバック
    /// </summary>
    /// <param name="buttons"></param>
    public override void InputButtonCallback(InputButtonModel buttons)
    {
        base.InputButtonCallback(buttons);
        // Held-button events refresh the guide too, not only button-down events.
        UpdateButtonGrid();
    }

    /// <summary>
    /// アイテム分割コールバック
    /// </summary>
    /// <param name="count"></param>
    private void SplitItemCallback(int count)
    {
        // The lifted block is fetched before DropCurrentItem so that its item's Id and Quality can
        // be used to place the split part afterwards.
        ItemBlockUIPartController target_item_block = mInventoryWindow.GetLiftItem();
        if (target_item_block == null) return;

        // 選択中のアイテムを分割する
        mInventoryWindow.DropCurrentItem(count);
        // The split is done in two calls: DropCurrentItem with count, then SetItemToCurrentSlot
        // with the same Id and Quality and that same count.
        mInventoryWindow.SetItemToCurrentSlot(target_item_block.Item.Id, target_item_block.Item.Quality, count);
    }

    /// <summary>
    /// ボタングリッドの更新
    /// </summary>
    private void UpdateButtonGrid()
    {
        // The third flag is fixed to false; the other values come from the window's current state.
        UpdateButtonGrid(
            mInventoryWindow.State,
            mInventoryWindow.CanDropItem,
            false,
            mInventoryWindow.CanSplitItem
        );
    }
}
