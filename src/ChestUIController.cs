/*
 * Drives a two-pane screen where a storage window (a chest or other storage) and the player's
 * inventory window sit side by side, and items are moved, swapped, split, dropped or sorted
 * between them. Initialize picks the mode from the argument type. Argument2 gives a select-only
 * mode that only browses and reports picks through a callback, while Argument1 or no argument
 * edits a StorageModel. mIsShowInventory records which pane is active, and the input handlers read
 * it to choose the window they act on. The Switch methods flip it together with the pane
 * positions, the lifted item and the action target, and most handlers end by refreshing the button
 * guide through UpdateButtonGrid.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// チェストのUI制御.
/// </summary>
public class ChestUIController : AbstractItemSlotUIController, IPointerDownHandler
{
    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument1 : UIArgument
    {
        /// <summary>
        /// can_open_menu defaults to true, so callers that pass only a storage allow the menu
        /// button.
        /// </summary>
        public Argument1(StorageModel storage, bool can_open_menu = true)
        {
            Storage = storage;
            CanOpenMenu = can_open_menu;
        }

        public StorageModel Storage { get; private set; }

        public bool CanOpenMenu { get; private set; }
    }

    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument2 : UIArgument
    {
        /// <summary>
        /// Passing this type to Initialize puts the controller in select-only mode, and
        /// select_item_callback is handed unchanged to both windows.
        /// </summary>
        public Argument2(Define.Storage.TypeEnum storage_type, ItemModel[] storage_items, ItemModel[] inventory_items, Action<ItemModel, bool> select_item_callback)
        {
            StorageType = storage_type;
            StorageItems = storage_items;
            InventoryItems = inventory_items;
            SelectItemCallback = select_item_callback;
        }

        public Define.Storage.TypeEnum StorageType { get; private set; }

        public ItemModel[] StorageItems { get; private set; }

        public ItemModel[] InventoryItems { get; private set; }

        public Action<ItemModel, bool> SelectItemCallback { get; private set; }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        // The chest part is created before the mode branch because both branches initialize it.
        base.Initialize(arg);

        // パートの読み込み
        mChestWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Chest, this.transform) as ChestUIPartController;
        this.AttachUIParts(mChestWindow);

        // 最初はチェストを操作
        mIsShowInventory = false;

        // 選択式の場合
        Argument2 cast_arg = arg as Argument2;
        // An Argument2 selects select-only mode: mStorage stays null, so the Storage case of
        // GetStorage yields null, and InputButtonDownCallback returns before any editing action.
        if (cast_arg != null)
        {
            mStorage = null;
            mIsSelectOnly = true;

            // インベントリの初期化
            mInventoryWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Inventory, this.transform) as InventoryUIPartController;
            this.AttachUIParts(mInventoryWindow);
            // Callbacks are wired only when the factory result casts to the expected part type; if
            // either window stays null, InputButtonDownCallback ignores all input.
            if (null != mInventoryWindow)
            {
                mInventoryWindow.OnMouseEnterAction = this.UpdateButtonGrid;
                mInventoryWindow.Initialize(mIsShowInventory, cast_arg.InventoryItems, cast_arg.SelectItemCallback);
            }

            // チェストの初期化
            if (null != mChestWindow)
            {
                mChestWindow.OnMouseEnterAction = this.UpdateButtonGrid;
                mChestWindow.Initialize(cast_arg.StorageType, cast_arg.StorageItems, cast_arg.SelectItemCallback, () =>
                {
                    // The closure reads mChestWindow when it runs, not when it is created.
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangeTabSE);
                });
            }
        }
        else
        {
            mIsSelectOnly = false;

            // UIの設定を取得
            Argument1 cast_arg1 = arg as Argument1;
            // Without an Argument1 (no argument or another type), the user's own chest is edited
            // and the menu stays allowed.
            mStorage = (cast_arg1 == null) ? SingletonMonoBehaviour<UserManager>.Instance.User.Chest : cast_arg1.Storage;
            mCanOpenMenu = (cast_arg1 == null) ? true : cast_arg1.CanOpenMenu;

            // 表示制限カテゴリ
            int[] restrict_categories = Define.Storage.GetRestrictShiftItemCategories(mStorage.Type);

            // インベントリの初期化
            mInventoryWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Inventory, this.transform) as InventoryUIPartController;
            this.AttachUIParts(mInventoryWindow);
            if (null != mInventoryWindow)
            {
                mInventoryWindow.OnMouseEnterAction = this.UpdateButtonGrid;
                // The third argument tells the inventory whether the target is a shipping box, and
                // OnSwapItems is given to both windows as their swap handler.
                mInventoryWindow.Initialize(mIsShowInventory, restrict_categories, mStorage.Type == Define.Storage.TypeEnum.ShippingBox, this.OnSwapItems);
            }

            // チェストの初期化
            if (null != mChestWindow)
            {
                mChestWindow.OnMouseEnterAction = this.UpdateButtonGrid;
                mChestWindow.Initialize(mStorage, true, restrict_categories, this.OnSwapItems, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangeTabSE);
                });
            }
        }

        // 初期状態でアクションを受け付けるようにする
        this.RegisterActionTargetUIPart(mChestWindow);
        // The chest pane starts active, so it is registered as the action target and the guide is
        // drawn for its state.
        this.UpdateButtonGrid();
    }

    /// <summary>
    /// 入力デバイスのボタンが押されている間のコールバック.
    /// </summary>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        // Input is ignored until both parts exist.
        if (null == mChestWindow || null == mInventoryWindow)
        {
            return;
        }

        // ここの順番で処理する
        base.InputButtonDownCallback(buttons);
        // Exit is checked after base processing, so a press that makes either window exit performs
        // nothing else in this call.
        if (mChestWindow.IsExit || mInventoryWindow.IsExit)
        {
            return;
        }

        // タブスクロール
        if (buttons.Has(TAB_SCROLL_BACKWARD_BUTTON))
        {
            // Tab scrolling applies only to the chest pane; with the inventory active the press
            // does nothing.
            if (!mIsShowInventory)
            {
                mChestWindow.ScrollBackwardTab();
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangeTabSE);
            }
        }
        else if (buttons.Has(TAB_SCROLL_FORWARD_BUTTON))
        {
            if (!mIsShowInventory)
            {
                mChestWindow.ScrollForwardTab();
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangeTabSE);
            }
        }

        // 視点スクロール
        if (buttons.Has(WINDOW_MOVE_BACKWARD_BUTTON))
        {
            if (mIsShowInventory)
            {
                SwitchToChestWindow();
            }
        }
        else if (buttons.Has(WINDOW_MOVE_FORWARD_BUTTON))
        {
            // Same steps as SwitchToInventoryWindow: the chest's lifted item is passed into the
            // inventory's Shift, so the held item moves with the active pane.
            if (!mIsShowInventory)
            {
                mIsShowInventory = true;

                //ChestWindowのLiftItemとInventoryWindowのLiftItemを交換しながらポジションを移動する
                mInventoryWindow.Shift(true, mChestWindow.GetLiftItem());
                mChestWindow.Shift(false);

                // インベントリ側をアクションを受け付けるようにする
                RegisterActionTargetUIPart(mInventoryWindow);

                //SE再生
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangePageSE);
            }
        }

        // 選択系はリターンする
        if (mIsSelectOnly)
        {
            // Select-only mode stops after tab and pane switching, so sort, drop, send, split and
            // menu are never reached there.
            return;
        }

        // アイテム整頓 or アイテム破棄
        if (buttons.Has(SORT_OR_DROP_BUTTON))
        {
            // Sort/drop, send/split and menu form one else-if chain, so at most one of them runs
            // per call; within the active pane, dropping a lifted item takes precedence over
            // sorting.
            if (mIsShowInventory)
            {
                if (mInventoryWindow.CanDropItem)
                {
                    // SelectDropItemCount is given the lifted block and DropItemCallback, which
                    // later receives the chosen count.
                    this.SelectDropItemCount(mInventoryWindow.GetLiftItem(), this.DropItemCallback);
                }
                else if (mInventoryWindow.CanSortItem)
                {
                    string[] choice_texts = new string[] {
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
                    };

                    // The inventory sort dialog has two choices: the first sorts and closes, and
                    // the second only closes.
                    TextDialogUIController.Argument arg = new TextDialogUIController.Argument(
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1302_0000),
                        choice_texts,
                        () =>
                        {
                            mInventoryWindow.SortItems();
                            this.CloseDialog();
                        },
                        () =>
                        {
                            this.CloseDialog();
                        });
                    SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg);
                }
            }
            else
            {
                if (mChestWindow.CanDropItem)
                {
                    this.SelectDropItemCount(mChestWindow.GetLiftItem(), this.DropItemCallback);
                }
                else if (mChestWindow.CanSortItem)
                {
                    string[] choice_texts = new string[] {
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1101_0000),
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
                    };

                    // The chest dialog has three choices: the first sorts by ID, the second only
                    // closes, and the third sorts by ID with the extra flag set to true.
                    TextDialogUIController.Argument arg = new TextDialogUIController.Argument(
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1302_0000),
                        choice_texts,
                        () =>
                        {
                            mChestWindow.SortItems(Define.Item.SortTypeEnum.ID);
                            this.CloseDialog();
                        },
                        () =>
                        {
                            this.CloseDialog();
                        },
                        () =>
                        {
                            mChestWindow.SortItems(Define.Item.SortTypeEnum.ID, true);
                            this.CloseDialog();
                        });
                    SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg);
                }
            }
        }

        // アイテムを送る or アイテムを分ける
        else if (buttons.Has(SEND_OR_SPLIT_ITEM_BUTTON))
        {
            // 送る系
            if (mIsShowInventory)
            {
                // Splitting a lifted stack takes priority over sending the current item; sending
                // also needs the chest to be able to receive.
                if (mInventoryWindow.CanSplitItem)
                {
                    this.SelectSplitItemCount(mInventoryWindow.GetLiftItem(), this.SplitItemCallback);
                }
                else if (mInventoryWindow.CanSendItem && mChestWindow.CanReceiveItem)
                {
                    // The receiving window takes CurrentItem before SendItem runs on the sending
                    // window.
                    mChestWindow.ReceiveItem(mInventoryWindow.CurrentItem);
                    mInventoryWindow.SendItem();
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mInventoryWindow.SendItemSE);
                }
            }
            else
            {
                if (mChestWindow.CanSplitItem)
                {
                    // In a shipping box only sellable items can be split, so an unsellable lifted
                    // item makes the press do nothing, matching the guide computed in
                    // UpdateButtonGrid.
                    if (mChestWindow.StorageType == Define.Storage.TypeEnum.ShippingBox)
                    {
                        // 出荷箱は売却できるもののみ、分割可能
                        if (mChestWindow.GetLiftItem().Item.Master.CanSell)
                        {
                            this.SelectSplitItemCount(mChestWindow.GetLiftItem(), this.SplitItemCallback);
                        }
                    }
                    else
                    {
                        this.SelectSplitItemCount(mChestWindow.GetLiftItem(), this.SplitItemCallback);
                    }
                }
                else if (mChestWindow.CanSendItem && mInventoryWindow.CanReceiveItem)
                {
                    mInventoryWindow.ReceiveItem(mChestWindow.CurrentItem);
                    mChestWindow.SendItem();
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mInventoryWindow.SendItemSE);
                }
            }
        }

        // メニュー
        else if (buttons.Has(2))
        {
            // When the menu is disallowed, the press is ignored.
            if (mCanOpenMenu)
            {
                // 画面遷移が発生するので、消しておく
                SingletonMonoBehaviour<UIManager>.Instance.Pop();
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Menu);
            }
        }
    }

    /// <summary>
    /// 指定のオブジェクトのポインターが押された時に呼ばれる.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
            {
                // HandledMouseInput is called for every left click, whether or not the arrow was
                // hit.
                SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

                // 矢印アイコンでウィンドウを切り替える
                if (eventData.pointerCurrentRaycast.gameObject == mChestWindow.ArrowIconObject)
                {
                    // The arrow toggles panes: it returns to the chest when the inventory is
                    // active and moves to the inventory otherwise.
                    if (mIsShowInventory)
                    {
                        SwitchToChestWindow();
                    }
                    else
                    {
                        SwitchToInventoryWindow();
                    }
                }
                break;
            }
            case PointerEventData.InputButton.Right:
            {
                // 右クリックはキャンセルボタンとして扱う
                SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
                SingletonMonoBehaviour<InputManager>.Instance.ForceInputButtonDown(8);
                break;
            }
        }
    }

    /// <summary>
    /// 入力デバイスのボタンが押された瞬間のコールバック.
    /// </summary>
    public override void InputButtonCallback(InputButtonModel buttons)
    {
        // ここの順番で処理する
        base.InputButtonCallback(buttons);

        // ボタンを立てる
        this.UpdateButtonGrid();
    }

    /// <summary>
    /// アイテムのスワップ.
    /// </summary>
    private void OnSwapItems(ItemBlockUIPartController item_block1, ItemBlockUIPartController item_block2)
    {
        // アイテムのスワップ
        bool is_equip = false;
        // Within one container the model swaps the two slot indices directly; a StoringType other
        // than Inventory or Storage changes nothing.
        if (item_block1.StoringType == item_block2.StoringType)
        {
            if (item_block1.StoringType == ItemBlockUIPartController.StoringTypeEnum.Inventory)
            {
                // The inventory swapped here is the user's from UserManager.
                SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.SwapItem(item_block2.SlotIndex, item_block1.SlotIndex);
            }
            else if (item_block1.StoringType == ItemBlockUIPartController.StoringTypeEnum.Storage)
            {
                mStorage.SwapItem(item_block2.SlotIndex, item_block1.SlotIndex);
            }
        }
        else
        {
            // アイテムの格納先を取得
            ItemSlotModel src_slot = this.GetStorage(item_block1.StoringType);
            // Across containers block1 is the source and block2 the destination; GetStorage maps
            // Inventory to the user's inventory and Storage to mStorage.
            ItemSlotModel dst_slot = this.GetStorage(item_block2.StoringType);

            // アイテム配置先に配置できないようならアイテムをスワップしない
            ItemModel src_item = item_block1.Item;
            ItemModel dst_item = item_block2.Item;
            // SwapItem reports whether the destination accepted the item. Example: dragging stack
            // X from inventory slot 3 onto chest slot 5 holding Y puts X into chest slot 5 and, if
            // accepted, Y into inventory slot 3, with is_equip taken from block2.
            if (dst_slot.SwapItem(item_block2.SlotIndex, src_item))
            {
                src_slot.SwapItem(item_block1.SlotIndex, dst_item);
                is_equip = item_block2.IsEquip;
            }
            else
            {
                // On rejection the source slot is rewritten with its own item, except that a stack
                // whose Count is 0 is written back as null, leaving the slot empty.
                if (src_item.Count == 0)
                {
                    src_item = null;
                }
                src_slot.SwapItem(item_block1.SlotIndex, src_item);
            }
        }

        // インベントリを強制更新
        mInventoryWindow.ForceUpdateItems();

        // アイテムブロック表示を更新
        mChestWindow.UpdateItemBlock(item_block1, is_equip);
        // Each window is asked to update both blocks, and only block1 receives the equip flag.
        mInventoryWindow.UpdateItemBlock(item_block1, is_equip);
        mChestWindow.UpdateItemBlock(item_block2, false);
        mInventoryWindow.UpdateItemBlock(item_block2, false);
    }

    /// <summary>
    /// アイテムを捨てるかの確認ダイアログ.
    /// </summary>
    private void DropItemCallback(int count)
    {
        // The lifted block is read from the active pane; with nothing lifted, nothing is dropped.
        ItemBlockUIPartController lift_item = (mIsShowInventory) ? mInventoryWindow.GetLiftItem() : mChestWindow.GetLiftItem();
        if (null == lift_item)
        {
            return;
        }

        // StoringType names the container the block came from, which can differ from the active
        // pane: the owning window drops count, and when the other pane is active the block is
        // handed to it through SetLiftItem.
        switch (lift_item.StoringType)
        {
            case ItemBlockUIPartController.StoringTypeEnum.Inventory:
            {
                // 捨てる
                mInventoryWindow.DropCurrentItem(count);

                // 移動先がチェストの場合はLiftしているアイテムを渡す
                if (!mIsShowInventory)
                {
                    mChestWindow.SetLiftItem(lift_item);
                }
                break;
            }
            case ItemBlockUIPartController.StoringTypeEnum.Storage:
            {
                // 捨てる
                mChestWindow.DropCurrentItem(count);

                // 移動先がインベントリの場合はLiftしているアイテムを渡す
                if (mIsShowInventory)
                {
                    mInventoryWindow.SetLiftItem(lift_item);
                }
                break;
            }
        }
    }

    /// <summary>
    /// アイテムを分けるかの確認ダイアログ.
    /// </summary>
    private void SplitItemCallback(int count)
    {
        // Same lookup and branch as DropItemCallback, followed by placing a new stack in the
        // active pane.
        ItemBlockUIPartController lift_item = (mIsShowInventory) ? mInventoryWindow.GetLiftItem() : mChestWindow.GetLiftItem();
        if (null == lift_item)
        {
            return;
        }

        // スロットイン用に必要な情報を先に取得しておく
        int itemId = lift_item.Item.Id;
        // Id and Quality are read before DropCurrentItem runs on the owning window, then passed
        // with count to SetItemToCurrentSlot; for example, splitting 4 from a quality-2 stack
        // calls SetItemToCurrentSlot(id, 2, 4) on the active pane.
        int itemQuality = lift_item.Item.Quality;

        switch (lift_item.StoringType)
        {
            case ItemBlockUIPartController.StoringTypeEnum.Inventory:
            {
                // 捨てる
                mInventoryWindow.DropCurrentItem(count);

                // 移動先がチェストの場合はLiftしているアイテムを渡す
                if (!mIsShowInventory)
                {
                    mChestWindow.SetLiftItem(lift_item);
                }
                break;
            }
            case ItemBlockUIPartController.StoringTypeEnum.Storage:
            {
                // 捨てる
                mChestWindow.DropCurrentItem(count);

                // 移動先がインベントリの場合はLiftしているアイテムを渡す
                if (mIsShowInventory)
                {
                    mInventoryWindow.SetLiftItem(lift_item);
                }
                break;
            }
            default:
                // An unknown StoringType returns here, so no new stack is created.
                return;
        }

        // 最後に種類と品質と個数を渡して新しくインスタンスを生成してもらう
        if (mIsShowInventory)
        {
            mInventoryWindow.SetItemToCurrentSlot(itemId, itemQuality, count);
        }
        else
        {
            mChestWindow.SetItemToCurrentSlot(itemId, itemQuality, count);
        }
    }

    /// <summary>
    /// 格納オブジェクトの取得.
    /// </summary>
    private ItemSlotModel GetStorage(ItemBlockUIPartController.StoringTypeEnum storage_type)
    {
        // Any other storing type yields null; in select-only mode the Storage case also yields
        // null because mStorage is null.
        switch (storage_type)
        {
            case ItemBlockUIPartController.StoringTypeEnum.Inventory:
                return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory;
            case ItemBlockUIPartController.StoringTypeEnum.Storage:
                return mStorage;
            default:
                return null;
        }
    }

    /// <summary>
    /// ガイド表示を更新.
    /// </summary>
    private void UpdateButtonGrid()
    {
        // The guide follows the state of the active pane only.
        ItemListController.StateEnum state = (mIsShowInventory) ? mInventoryWindow.State : mChestWindow.State;

        // エラー表示を更新
        mChestWindow.CheckEmptySlot();
        // Both windows refresh their empty-slot display on every guide update.
        mInventoryWindow.CheckEmptySlot();

        // Select-only mode shows cancel alone in the Default state and submit plus cancel in
        // SelectItem; other states leave the guide unchanged.
        if(mIsSelectOnly)
        {
            switch(state)
            {
                case ItemListController.StateEnum.Default:
                    this.SetButtonGrid(new string[]
                    {
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
                    }, new int[]
                    {
                        CANCEL_BUTTON,
                    });
                    break;
                case ItemListController.StateEnum.SelectItem:
                    this.SetButtonGrid(new string[]
                    {
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0021),
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
                    }, new int[]
                    {
                        SUBMIT_BUTTON,
                        CANCEL_BUTTON,
                    });
                    break;
            }
        }
        else
        {
            // ボタン設定
            bool can_send_item = (mIsShowInventory) ? mInventoryWindow.CanSendItem && mChestWindow.CanReceiveItem : mChestWindow.CanSendItem && mInventoryWindow.CanReceiveItem;
            // can_send_item mirrors the send branch of InputButtonDownCallback (the active pane
            // sends, the other receives), while can_split_item reads only the active pane.
            bool can_split_item = (mIsShowInventory) ? mInventoryWindow.CanSplitItem : mChestWindow.CanSplitItem;

            // 出荷箱は売却できるもののみ、分割可能
            ItemBlockUIPartController lift_item = mChestWindow.GetLiftItem();
            // The shipping-box rule uses the chest window's lifted item whichever pane is active,
            // and it can only turn can_split_item off.
            if (mChestWindow.StorageType == Define.Storage.TypeEnum.ShippingBox && lift_item != null && can_split_item)
            {
                can_split_item = lift_item.Item.Master.CanSell;
            }
            // The four-argument overload receives the active pane's state and drop flag plus the
            // two computed flags.
            this.UpdateButtonGrid(state, mIsShowInventory ? mInventoryWindow.CanDropItem : mChestWindow.CanDropItem, can_send_item, can_split_item);
        }
    }

    /// <summary>
    /// チェストに切り替える.
    /// </summary>
    private void SwitchToChestWindow()
    {
        // The inventory's lifted item is passed into the chest's Shift so the held item moves with
        // the active pane, and the chest then becomes the action target.
        mIsShowInventory = false;
        mChestWindow.Shift(true, mInventoryWindow.GetLiftItem());
        mInventoryWindow.Shift(false);
        RegisterActionTargetUIPart(mChestWindow);

        //SE再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangePageSE);
    }

    /// <summary>
    /// インベントリに切り替える.
    /// </summary>
    private void SwitchToInventoryWindow()
    {
        // Mirror of SwitchToChestWindow; the page sound comes from the chest window in both
        // directions.
        mIsShowInventory = true;

        //ChestWindowのLiftItemとInventoryWindowのLiftItemを交換しながらポジションを移動する
        mInventoryWindow.Shift(true, mChestWindow.GetLiftItem());
        mChestWindow.Shift(false);

        // インベントリ側をアクションを受け付けるようにする
        RegisterActionTargetUIPart(mInventoryWindow);

        //SE再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChestWindow.ChangePageSE);
    }

    // -------------------------------------------------
    // Static

    /// <summary>
    /// タブ前スクロールボタン.
    /// </summary>
    private static readonly int TAB_SCROLL_BACKWARD_BUTTON = 3;

    /// <summary>
    /// タブ後ろスクロールボタン.
    /// </summary>
    private static readonly int TAB_SCROLL_FORWARD_BUTTON = 4;

    /// <summary>
    /// ウィンドウ移動前スクロールボタン.
    /// </summary>
    private static readonly int WINDOW_MOVE_BACKWARD_BUTTON = 5;

    /// <summary>
    /// ウィンドウ移動後スクロールボタン.
    /// </summary>
    private static readonly int WINDOW_MOVE_FORWARD_BUTTON = 6;

    // -------------------------------------------------
    // Private

    private ChestUIPartController mChestWindow;
    private InventoryUIPartController mInventoryWindow;
    /// <summary>
    /// Null in select-only mode; otherwise the storage edited by swaps and passed to the chest
    /// window.
    /// </summary>
    private StorageModel mStorage;
    /// <summary>
    /// True while the inventory pane is active, false at start.
    /// </summary>
    private bool mIsShowInventory;
    /// <summary>
    /// Set only in Initialize, from the argument type.
    /// </summary>
    private bool mIsSelectOnly;
    /// <summary>
    /// Stays true unless an Argument1 passes false.
    /// </summary>
    private bool mCanOpenMenu = true;
}
