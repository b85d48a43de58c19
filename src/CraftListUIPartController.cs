/*
 * Runs a scrollable craft shop list in which a table view recycles a small pool of row objects. A
 * single cursor index into the full item array is mapped onto those rows. Initialize must run
 * first: it creates the cursor, hooks the table's create, update and scroll callbacks, and places
 * the cursor. Key moves, pointer hover and scrolling all go through MoveCursor, which keeps the
 * cursor inside the visible rows and reports the item's description and counts through
 * OnSetItemExplainCallback. Submit shows a warning dialog for missing money, missing materials or
 * a full inventory, and otherwise raises OnSelectedItemCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftListUIPartController : UIPartController
{
	[SerializeField]
	private UITableViewController mUITableViewController;

	private CraftShopItemDataModel[] mShopItemDatas;
	/// <summary>
	/// Holds only the rows the table has created, which can be fewer than the items. A row's
	/// position is the cursor index modulo this count.
	/// </summary>
	private List<CraftListItemController> mCraftListItemControllerList;
	private CursorUIPartController mCursor;
	/// <summary>
	/// Indexes mShopItemDatas, not the row list.
	/// </summary>
	private int mCursorIndex;
	private CraftListItemController mCurrentCraftListItemController;

	public event Action<string, int, int> OnSetItemExplainCallback;
	public event Action<CraftShopItemDataModel> OnSelectedItemCallback;

	public CraftShopItemDataModel CurrentItem
	{
		get
		{
			return mShopItemDatas[mCursorIndex];
		}
	}

	public bool IsClose { get; private set; }

	public void Initialize(CraftShopItemDataModel[] item_datas)
	{
		mShopItemDatas = item_datas;
		mCraftListItemControllerList = new List<CraftListItemController>();
		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
		mCursor.ToNomal();

		mUITableViewController.Initialize();
		mUITableViewController.OnScrollEvent = OnUITableScrollAction;
		mUITableViewController.Setup(CreateItemCallback, UpdateItemCallback);
		mUITableViewController.SetData(mShopItemDatas.Length);
		UpdateCursor();

		IsSubmitSeOff = true;
		IsClose = false;
	}

	public void RefreshShopItems()
	{
		for (int i = 0; i < mCraftListItemControllerList.Count; ++i)
		{
			mCraftListItemControllerList[i].Refresh();
		}

		UpdateItemExplain();
	}

	public override void MoveUpAction()
	{
		// Without looping, the first item is a hard stop and the up sound is muted. Otherwise the
		// sound is muted only when MoveCursor refuses because the table is still moving.
		if (!mUITableViewController.IsResetLoop() && mCursorIndex == 0)
		{
			mIsCursorUpSeOff = true;
		}
		else
		{
			mIsCursorUpSeOff = !MoveCursor(-1);
		}
	}

	public override void MoveDownAction()
	{
		if (!mUITableViewController.IsResetLoop() && mCursorIndex == mShopItemDatas.Length - 1)
		{
			mIsCursorDownSeOff = true;
		}
		else
		{
			mIsCursorDownSeOff = !MoveCursor(1);
		}
	}

	public override void SubmitAction()
	{
		string[] texts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };

		// The checks run in priority order: missing money first, then missing materials, then a
		// full inventory. Each blocking case opens a one-button dialog that pops itself on confirm
		// and has no submit sound.
		if (mCurrentCraftListItemController.IsShortageMoney)
		{
			TextDialogUIController.Argument arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024),
				texts,
				null,
				() => { SingletonMonoBehaviour<UIManager>.Instance.Pop(); });

			TextDialogUIController ui = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg) as TextDialogUIController;
			ui.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
		}
		else if (mCurrentCraftListItemController.IsShortageMaterials)
		{
			TextDialogUIController.Argument arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0025),
				texts,
				null,
				() => { SingletonMonoBehaviour<UIManager>.Instance.Pop(); });

			TextDialogUIController ui = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg) as TextDialogUIController;
			ui.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
		}
		else if (mShopItemDatas[mCursorIndex].IsNeedToEmptyInventory && IsFullInventory(mShopItemDatas[mCursorIndex]))
		{
			TextDialogUIController.Argument arg = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0026),
				texts,
				null,
				() => { SingletonMonoBehaviour<UIManager>.Instance.Pop(); });

			TextDialogUIController ui = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, arg) as TextDialogUIController;
			ui.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
		}
		else
		{
			if (OnSelectedItemCallback != null)
			{
				OnSelectedItemCallback(mShopItemDatas[mCursorIndex]);
			}
		}
	}

	public override void CancelAction()
	{
		IsClose = true;
		SingletonMonoBehaviour<UIManager>.Instance.Pop();
	}

	private void CreateItemCallback(int index, GameObject obj)
	{
		mCraftListItemControllerList.Add(obj.GetComponent<CraftListItemController>());
	}

	private void UpdateItemCallback(int index, GameObject obj)
	{
		CraftListItemController ui = obj.GetComponent<CraftListItemController>();

		if (ui != null)
		{
			ui.SetItem(mShopItemDatas[index]);
			ui.OnClickAction = SubmitAction;
			// The closure captures this row's data index, so hovering moves the cursor there. The
			// cursor sound plays only when the index actually changes.
			ui.OnEnterAction = () =>
			{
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
	/// Returns false without moving while the table is moving, unless is_force is set. An increment
	/// of 0 only re-places the cursor and refreshes the explanation.
	/// </summary>
	private bool MoveCursor(int increment, bool is_force = false)
	{
		if (!is_force && mUITableViewController.IsMoving())
		{
			return false;
		}

		mCursorIndex += increment;

		// スクロールで背景外に行かないように調整
		int near_index = mUITableViewController.GetNearIndex();

		// Moving up above the first visible row scrolls back. Moving down to the pool's
		// second-to-last row scrolls forward. For example, with 6 rows and a near index of 3,
		// reaching index 7 triggers ScrollFront. Both scroll calls receive mCursorIndex by ref and
		// may change it.
		if (increment < 0 && mCursorIndex - near_index < 0)
		{
			mUITableViewController.ScrollBack(ref mCursorIndex);
		}
		else if (increment > 0 && mCursorIndex >= mCraftListItemControllerList.Count - 2 + near_index)
		{
			mUITableViewController.ScrollFront(ref mCursorIndex);
		}

		// 設定アイテムがない場合ループさせる
		if (mUITableViewController.IsResetLoop())
		{
			if (mCursorIndex < 0)
			{
				mCursorIndex = mShopItemDatas.Length - 1;
			}

			if (mCursorIndex >= mShopItemDatas.Length)
			{
				mCursorIndex = 0;
			}
		}

		// カーソル移動
		int tmp_index = mCursorIndex % mCraftListItemControllerList.Count;
		mCurrentCraftListItemController = mCraftListItemControllerList[tmp_index];
		mCurrentCraftListItemController.SetCursor(mCursor.transform);
		UpdateItemExplain();

		return true;
	}

	private void UpdateItemExplain()
	{
		CraftShopItemDataModel item = mShopItemDatas[mCursorIndex];

		if (item == null)
		{
			return;
		}

		// -1 means the count does not apply. Only multiple-craft items report their inventory and
		// storage amounts.
		int currentInInventory = -1;
		int inStorage = -1;
		if (item.ItemType == Define.UI.Shop.CraftShopItemTypeEnum.MultipleCraft)
		{
			currentInInventory = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(item.ItemId);
			inStorage = SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(item.ItemId);
		}
		
		if(OnSetItemExplainCallback != null)
		{
			OnSetItemExplainCallback(item.Description, currentInInventory, inStorage);
		}
	}

	/// <summary>
	/// インベントリが最大かどうか
	/// </summary>
	/// <returns><c>true</c> if this instance is full inventory; otherwise, <c>false</c>.</returns>
	private bool IsFullInventory(CraftShopItemDataModel shop_item)
	{
		// A full inventory blocks the craft unless some material's inventory count exactly equals
		// the amount required. If no materials are listed, a full inventory always blocks.
		if (!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull())
		{
			return false;
		}

		if (shop_item.MaterialItems != null)
		{
			for (int i = 0; i < shop_item.MaterialItems.Length; ++i)
			{
				int count = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount(shop_item.MaterialItems[i].Id);

				if (count == shop_item.MaterialItems[i].Count)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Clamps the cursor into the visible window from near to near + ViewCount - 1. For example, a
	/// near index of 4 and a ViewCount of 5 move index 2 to 4 and index 10 to 8. The move is forced
	/// so that MoveCursor does not refuse while the table is moving.
	/// </summary>
	private void OnUITableScrollAction()
	{
		int near_idx = mUITableViewController.GetNearIndex();
		int far_idx = near_idx + mUITableViewController.ViewCount;
		int cursorIdx = mCursorIndex;

		if (mCursorIndex < near_idx)
		{
			cursorIdx = near_idx;
		}
		else if (mCursorIndex >= far_idx)
		{
			cursorIdx = far_idx - 1;
		}

		if (cursorIdx != mCursorIndex)
		{
			mCursorIndex = cursorIdx;
			MoveCursor(0, true);
		}
	}
}
