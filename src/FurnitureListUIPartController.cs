/*
 * Shows craft shop items in a scrolling table with a keyboard or mouse cursor. The table recycles
 * a limited set of row objects: CreateItemCallback collects them and UpdateItemCallback binds a
 * data index to one. mCursorIndex is a data index into mShopItemList, and the row holding the
 * cursor is mCursorIndex modulo the row count. Every cursor move goes through MoveCursor, which
 * scrolls the table when needed and reports the selected item through OnSetItemExplainCallback.
 * Submit either opens a shortage dialog or raises OnSelectedItemCallback, and Cancel sets IsClose
 * and pops the UI.
 */
using System;
using System.Collections.Generic;

public class FurnitureListUIPartController : UIPartController
{
    [UnityEngine.SerializeField]
    private UITableViewController mUITableViewController;

    private List<CraftShopItemDataModel> mShopItemList;

    private List<CraftListItemController> mCraftListItemControllerList;

    private CursorUIPartController mCursor;

    private int mCursorIndex;

    private CraftListItemController mCurrentCraftListItemController;

    [UnityEngine.SerializeField]
    private Define.Sound.SEEnum mChangeTabSE;

    public event Action<string, int, int> OnSetItemExplainCallback;

    public event Action<CraftShopItemDataModel> OnSelectedItemCallback;

    public Define.Sound.SEEnum ChangeTabSE
    {
        get
        {
            return mChangeTabSE;
        }
    }

    public CraftShopItemDataModel CurrentItem
    {
        get
        {
            // Indexes by data position, so with an empty item list this throws.
            return mShopItemList[mCursorIndex];
        }
    }

    public bool IsClose
    {
        get;
        private set;
    }

    public void Initialize(List<CraftShopItemDataModel> item_list)
    {
        mShopItemList = item_list;
        mCraftListItemControllerList = new List<CraftListItemController>();
        mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, base.transform) as CursorUIPartController;
        mCursor.ToNomal();
        mCursorIndex = 0;
        // An empty list hides the cursor, and the move, submit and explain paths return early for
        // it.
        if (mShopItemList.Count == 0)
        {
            mCursor.gameObject.SetActive(false);
        }
        mUITableViewController.Initialize();
        mUITableViewController.OnScrollEvent = OnUITableScrollAction;
        // Setup registers the row callbacks before SetData gives the item count and starting index
        // 0; UpdateCursor then places the cursor on the rows collected by CreateItemCallback.
        mUITableViewController.Setup(CreateItemCallback, UpdateItemCallback);
        mUITableViewController.SetData(mShopItemList.Count, 0);
        UpdateCursor();
        IsSubmitSeOff = true;
        IsClose = false;
    }

    public void RefreshShopItems()
    {
        for (int i = 0; i < mCraftListItemControllerList.Count; i++)
        {
            mCraftListItemControllerList[i].Refresh();
        }
        UpdateItemExplain();
    }

    public override void MoveUpAction()
    {
        // At the first item of a non-looping table, up does nothing and mutes the cursor sound;
        // otherwise the sound is muted only when MoveCursor refuses, for example while the table
        // is still moving.
        if (!mUITableViewController.IsResetLoop() && mCursorIndex == 0)
        {
            mIsCursorUpSeOff = true;
            return;
        }
        mIsCursorUpSeOff = !MoveCursor(-1);
    }

    public override void MoveDownAction()
    {
        // Same rule at the last item for moving down.
        if (!mUITableViewController.IsResetLoop() && mCursorIndex == mShopItemList.Count - 1)
        {
            mIsCursorDownSeOff = true;
            return;
        }
        mIsCursorDownSeOff = !MoveCursor(1);
    }

    public override void SubmitAction()
    {
        if (mShopItemList.Count == 0)
        {
            return;
        }
        string[] key_list = new string[]
        {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
        };
        // Money shortage is checked before material shortage, and only an item with neither
        // reaches OnSelectedItemCallback. Each dialog has one button, taken from common text,
        // which pops the dialog; its submit sound is turned off.
        if (mCurrentCraftListItemController.IsShortageMoney)
        {
            TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024), key_list, null, delegate
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, null);
            TextDialogUIController textDialogUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
            textDialogUIController.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
        }
        else if (mCurrentCraftListItemController.IsShortageMaterials)
        {
            TextDialogUIController.Argument argument2 = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0025), key_list, null, delegate
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, null);
            TextDialogUIController textDialogUIController2 = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument2) as TextDialogUIController;
            textDialogUIController2.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
        }
        else if (OnSelectedItemCallback != null)
        {
            OnSelectedItemCallback(mShopItemList[mCursorIndex]);
        }
    }

    public override void CancelAction()
    {
        IsClose = true;
        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
    }

    private void CreateItemCallback(int index, UnityEngine.GameObject obj)
    {
        mCraftListItemControllerList.Add(obj.GetComponent<CraftListItemController>());
    }

    private void UpdateItemCallback(int index, UnityEngine.GameObject obj)
    {
        CraftListItemController component = obj.GetComponent<CraftListItemController>();
        if (component != null)
        {
            component.SetItem(mShopItemList[index]);
            // A click submits the item under the cursor. That is normally this row, because
            // hovering runs OnEnterAction first.
            component.OnClickAction = SubmitAction;
            component.OnEnterAction = delegate
            {
                // The cursor sound plays only when hovering actually changes the selected index.
                if (mCursorIndex != index)
                {
                    PlayCursorSound();
                }
                mCursorIndex = index;
                UpdateCursor();
            };
        }
    }

    private void UpdateCursor()
    {
        MoveCursor(0);
    }

    /// <summary>
    /// Returns false without moving when the table is scrolling (unless is_force) or the list is
    /// empty. Moving above the first visible index (nearIndex) or reaching the last row slot calls
    /// ScrollBack or ScrollFront, which may adjust mCursorIndex by ref. Example: 5 rows, nearIndex
    /// 3, cursor 6 plus 1 gives 7, and 7 &gt;= 5 - 1 + 3 scrolls forward. When the table needs no
    /// scroll, the index wraps, so -1 becomes the last row and the row count becomes 0. The row is
    /// then index modulo row count, so cursor 7 with 5 rows uses row 2.
    /// </summary>
    private bool MoveCursor(int increment, bool is_force = false)
    {
        if (!is_force && mUITableViewController.IsMoving())
        {
            return false;
        }
        if (mShopItemList.Count == 0)
        {
            return false;
        }
        mCursorIndex += increment;
        int nearIndex = mUITableViewController.GetNearIndex();
        if (increment < 0 && mCursorIndex - nearIndex < 0)
        {
            mUITableViewController.ScrollBack(ref mCursorIndex, true, true, null);
        }
        else if (increment > 0 && mCursorIndex >= mCraftListItemControllerList.Count - 1 + nearIndex)
        {
            mUITableViewController.ScrollFront(ref mCursorIndex, true, true, null);
        }
        if (!mUITableViewController.IsNeedScroll())
        {
            if (mCursorIndex < 0)
            {
                mCursorIndex = mCraftListItemControllerList.Count - 1;
            }
            if (mCursorIndex >= mCraftListItemControllerList.Count)
            {
                mCursorIndex = 0;
            }
        }
        int index = mCursorIndex % mCraftListItemControllerList.Count;
        mCurrentCraftListItemController = mCraftListItemControllerList[index];
        mCurrentCraftListItemController.SetCursor(mCursor.transform);
        UpdateItemExplain();
        return true;
    }

    private void UpdateItemExplain()
    {
        if (mShopItemList.Count == 0)
        {
            return;
        }
        CraftShopItemDataModel craftShopItemDataModel = mShopItemList[mCursorIndex];
        if (craftShopItemDataModel == null)
        {
            return;
        }
        // Counts stay -1 unless the item is a MultipleCraft, in which case the callback gets the
        // owned count in the inventory and in storage.
        int arg = -1;
        int arg2 = -1;
        if (craftShopItemDataModel.ItemType == Define.UI.Shop.CraftShopItemTypeEnum.MultipleCraft)
        {
            arg = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(craftShopItemDataModel.ItemId, -1);
            arg2 = SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(craftShopItemDataModel.ItemId, -1, false);
        }
        if (OnSetItemExplainCallback != null)
        {
            OnSetItemExplainCallback(craftShopItemDataModel.Description, arg, arg2);
        }
    }

    /// <summary>
    /// Clamps the cursor into the visible window from nearIndex to nearIndex + ViewCount - 1.
    /// Example: nearIndex 4 and ViewCount 6 give 4 to 9, so cursor 2 becomes 4 and 12 becomes 9.
    /// The move is forced because the table is moving during a scroll.
    /// </summary>
    private void OnUITableScrollAction()
    {
        int nearIndex = mUITableViewController.GetNearIndex();
        int num = nearIndex + mUITableViewController.ViewCount;
        int num2 = mCursorIndex;
        if (mCursorIndex < nearIndex)
        {
            num2 = nearIndex;
        }
        else if (mCursorIndex >= num)
        {
            num2 = num - 1;
        }
        if (num2 != mCursorIndex)
        {
            mCursorIndex = num2;
            MoveCursor(0, true);
        }
    }

    public bool IsMoving()
    {
        return mUITableViewController.IsMoving();
    }
}
