/*
 * Base for item-slot screens that adds a button grid part and item-count dialogs to UIController.
 * Initialize makes BAG_SUBMIT_BUTTON the submit button, then creates, attaches and initializes the
 * grid. UpdateButtonGrid rebuilds the grid's labels and button ids from the list state and three
 * ability flags. SelectDropItemCount and SelectSplitItemCount open SelectItemCountDialog through
 * UIManager. CloseDialog pops that dialog when it is confirmed or cancelled.
 */
using System.Collections.Generic;

/// <summary>
/// バッグやしまうシステムなどのアイテムスロットを扱う画面の基底クラス
/// </summary>
public abstract class AbstractItemSlotUIController : UIController {

    #region フィールド
    /// <summary> アイテムボタンとしまうボタンを提供するUIパーツ </summary>
    private ButtonGridUIPartController mButtonGrid;
    #endregion


    #region publicメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(UIArgument arg) {
        // With this set, the base input handler treats button 20 as submit instead of
        // SUBMIT_BUTTON (7), so on these screens the plain submit id no longer triggers the target
        // part's SubmitAction.
        mOverrideSubmitButton = BAG_SUBMIT_BUTTON;

        // ButtonGridパーツを生成する
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        // The 'as' cast above yields null if the factory returns some other part type;
        // AttachUIParts ignores null and the check below skips Initialize, so a failed creation
        // leaves the screen without a grid instead of failing here.
        AttachUIParts(mButtonGrid);

        if (null != mButtonGrid) {
            mButtonGrid.Initialize();
        }
    }

    #endregion

    #region protectedメソッド
    /// <summary>
    /// メッセージ付き個数選択ダイアログを開く
    /// </summary>
    protected void SelectDropItemCount(ItemBlockUIPartController drop_item_block, System.Action<int> success_callback) {
        // A null block opens no dialog, and success_callback is never called.
        if (null == drop_item_block) {
            return;
        }

        // The dialog gets the block's item, the values 1 and the item's Count, two texts and the
        // true flag; on confirm the caller's callback receives the chosen count before the dialog
        // is popped, while cancelling only pops it.
        SelectItemCountDialogUIController.Argument dialog_arg = new SelectItemCountDialogUIController.Argument(
                        drop_item_block.Item,
                        1, drop_item_block.Item.Count,
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1301_0000), true,
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1301_0001),
                        delegate (int count) {
                            if(null != success_callback) { success_callback(count); }
                            CloseDialog();
                        },
                        CloseDialog
                        );
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.SelectItemCountDialog, dialog_arg);
    }

    /// <summary>
    /// Same flow as SelectDropItemCount, but the upper value is Count - 1, so a stack of 5 passes 4
    /// and a stack of 1 passes 0; the flag is false and no second text is given.
    /// </summary>
    protected void SelectSplitItemCount(ItemBlockUIPartController split_item_block, System.Action<int> success_callback) {
        if (null == split_item_block) {
            return;
        }

        SelectItemCountDialogUIController.Argument dialog = new SelectItemCountDialogUIController.Argument(
                        split_item_block.Item,
                        1, split_item_block.Item.Count - 1,
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1310_0000), false, //減少する場所が無いので減少有効なし
                        null,
                        delegate (int count) {
                            if (null != success_callback) { success_callback(count); }
                            CloseDialog();
                        },
                        CloseDialog
                        );
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.SelectItemCountDialog, dialog);
    }

    /// <summary>
    /// ダイアログを閉じる
    /// </summary>
    protected void CloseDialog() {
        // The count dialogs use this both as their cancel action and after the success callback,
        // so every way of ending them goes through a single UIManager Pop.
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    /// <summary>
    /// ボタングリッドのボタン構成を更新する
    /// </summary>
    protected void UpdateButtonGrid(ItemListController.StateEnum state, bool can_drop, bool can_send, bool can_split) {
        // The two lists are built in step: every case and every flag below adds one label and one
        // button id together, so index i of texts belongs with index i of buttons.
        List<string> texts = null;
        List<int> buttons = null;

        // Default offers cancel and button 21; SelectItem puts confirm on button 20 in front of
        // those; CanSwap and CanPut offer only confirm and cancel.
        switch (state) {
            case ItemListController.StateEnum.Default:
                texts = new List<string>() {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004), //を整理
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0020), //を選択
                };
                buttons = new List<int>() {
                    UIController.CANCEL_BUTTON,
                    SORT_OR_DROP_BUTTON
                };
                break;

            case ItemListController.StateEnum.SelectItem:
                texts = new List<string>() {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0021), //で決定
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004), //を整理
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0020), //を選択
                };
                buttons = new List<int>() {
                    BAG_SUBMIT_BUTTON,
                    UIController.CANCEL_BUTTON,
                    SORT_OR_DROP_BUTTON
                };
                break;

            case ItemListController.StateEnum.CanSwap:
                texts = new List<string>() {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0028), //で入れ替え
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003), //をやめる
                };
                buttons = new List<int>() {
                    BAG_SUBMIT_BUTTON,
                    UIController.CANCEL_BUTTON,
                };
                break;

            case ItemListController.StateEnum.CanPut:
                texts = new List<string>() {
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0022), //で移動
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003), //をやめる
                };
                buttons = new List<int>() {
                    BAG_SUBMIT_BUTTON,
                    UIController.CANCEL_BUTTON,
                };
                break;
        }

        // ドロップ可能
        if (true == can_drop) {
            // Optional actions are appended after the state's fixed buttons in drop, send, split
            // order; in Default and SelectItem a drop adds a second entry for button 21, which the
            // sort label already uses.
            texts.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0023)); //を捨てる
            buttons.Add(SORT_OR_DROP_BUTTON);
        }

        // 送信可能
        if (true == can_send) {
            texts.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1104_0000)); //を送る
            buttons.Add(SEND_OR_SPLIT_ITEM_BUTTON);
        }

        // 分離可能
        if (true == can_split) {
            // Send and split share button 22, so with both flags true the grid receives two labels
            // for the same id.
            texts.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1104_0001)); //を分ける
            buttons.Add(SEND_OR_SPLIT_ITEM_BUTTON);
        }

        // The grid receives the finished layout as parallel arrays in a single call.
        mButtonGrid.SetButtonInformations(texts.ToArray(), buttons.ToArray());
    }

    protected void SetButtonGrid(string[] texts, int[] buttons) {
        // Passes caller-built arrays straight to the grid, skipping the state table in
        // UpdateButtonGrid, so the caller must keep labels and ids paired by index.
        mButtonGrid.SetButtonInformations(texts, buttons);
    }

    #endregion
    #region フィールド

    #region 定数
    /// <summary>
    /// Button ids tested through InputButtonModel.Has; 20 replaces the base submit id in
    /// Initialize, while 21 and 22 each serve two actions told apart only by the labels shown.
    /// </summary>
    protected static readonly int SORT_OR_DROP_BUTTON   = 21;
    protected static readonly int SEND_OR_SPLIT_ITEM_BUTTON   = 22;
    protected static readonly int BAG_SUBMIT_BUTTON = 20;
    #endregion

    #endregion
}
