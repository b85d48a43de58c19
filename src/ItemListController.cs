/*
 * Drives a grid inventory view made of item slots in rows of Define.Item.INVENTORY_LENGTH, with a
 * main cursor, a finger cursor that follows it, and a floating lift block that carries a picked-up
 * item between slots. Initialize must run first. SetItems then fills one page of slots, and
 * LiftItemBlock, MoveCursor and DropItemBlock form the pick-up, carry and put-down cycle.
 * OnSwapItemsCallback receives the lift block and the target slot on a drop, and MoveItem then
 * acts on whatever the lift block holds afterwards. mIsSelected and mCursorBackIndex are the
 * shared state: whether something is carried, and which visible slot it came from.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemListController : MonoBehaviour
{
	[SerializeField]
	private Transform mItemListRoot;

	private ItemExplainController mItemExplainController;

	private Transform[] mItemGridRows;
	private Transform[] mItemBlockParents;
	private ItemBlockUIPartController[] mItemBlocks;

	private InventoryCursorUIPartController mCursor;
	private InventoryCursorUIPartController mLiftupCursor;
	private InventoryFingerUIPartController mFingerCursor;
	private ItemBlockUIPartController mLiftItemBlock;

	public event Action<ItemBlockUIPartController, ItemBlockUIPartController> OnSwapItemsCallback;
	public event Action OnMoveCursorCallback;
	public event Action OnMouseEnterToMoveCursorCallback;

	public Action OnItemBlockClickAction
	{
		get;
		set;
	}

	private int mRowCount;
	private int mCursorRowIndex;
	private int mCursorColumnIndex;
	/// <summary>
	/// Index in mItemBlocks of the carried item's origin when that origin is on the page shown; -1
	/// means nothing is carried, or the carried item came from elsewhere.
	/// </summary>
	private int mCursorBackIndex = -1;

	/// <summary>
	/// Allowed category ids; null means no category restriction is applied in GetIsRestrictItem.
	/// </summary>
	private int[] mRestrictItemCategories;

	/// <summary>
	/// Cached restriction result for the slot under the cursor, written when nothing is carried;
	/// LiftItemBlock and SetLiftItem read it to style the lift cursor.
	/// </summary>
	private bool mIsRestrictItem;
	/// <summary>
	/// Set by SetLiftItem; while true, DropItemBlock does nothing and MoveCursor leaves the lift
	/// cursor's look alone.
	/// </summary>
	private bool mIsDisableLiftUpItem;
	private bool mIsSaleableOnly;
	private bool mIsSelected;

	/// <summary>
	/// Row-major flattening: if the row length were 8, row 2 column 3 gives 19, and setting 19
	/// splits back into row 2, column 3.
	/// </summary>
	public int CursorIndex
	{
		get
		{
			return (mCursorRowIndex * Define.Item.INVENTORY_LENGTH) + mCursorColumnIndex;
		}
		private set
		{
			mCursorRowIndex = value / Define.Item.INVENTORY_LENGTH;
			mCursorColumnIndex = value % Define.Item.INVENTORY_LENGTH;
		}
	}

	public ItemModel CursorItem
	{
		get
		{
			return mItemBlocks == null ? null : mItemBlocks[CursorIndex].Item;
		}
	}

	/// <summary>
	/// True only while carrying, with the cursor over an occupied slot whose storage type or slot
	/// index differs from the carried item's origin; hovering the origin gives false.
	/// </summary>
	public bool CanSwapItem
	{
		get
		{
			return mIsSelected && (mItemBlocks[CursorIndex].StoringType != mLiftItemBlock.StoringType || mItemBlocks[CursorIndex].SlotIndex != mLiftItemBlock.SlotIndex)
					? mItemBlocks[CursorIndex].IsSetItem : false;
		}
	}

	public bool IsRestrictItem
	{
		get
		{
			// Reading this also overwrites mIsRestrictItem, which changes how the next
			// LiftItemBlock styles the lift cursor.
			return mIsRestrictItem = GetIsRestrictItem(mItemBlocks[CursorIndex]);
		}
	}

	public bool IsSelected
	{
		get
		{
			return mIsSelected;
		}
	}

	public bool IsExistCursorBackIndex
	{
		get
		{
			return mCursorBackIndex != -1;
		}
	}

	/// <summary>
	/// Must run before any other call because it builds the cursors and lift block that the other
	/// methods use. row_num is capped at MAX_INVENTORY_ROW_COUNT; mItemListRoot needs that many row
	/// children, each holding INVENTORY_LENGTH slot parents.
	/// </summary>
	public void Initialize(ItemExplainController explain, int row_num, int[] restrict_shift_item_categories = null, bool is_saleable_only = false)
	{
		mItemExplainController = explain;
		mRestrictItemCategories = restrict_shift_item_categories;
		mIsSaleableOnly = is_saleable_only;
		// Clearing the events drops subscribers from an earlier Initialize, so repeated setup does
		// not fire handlers twice.
		OnSwapItemsCallback = null;
		OnMoveCursorCallback = null;
		OnMouseEnterToMoveCursorCallback = null;
		mRowCount = Mathf.Min(row_num, Define.Item.MAX_INVENTORY_ROW_COUNT);

		mCursor = UIFactory.Instance.Create(Define.UI.PartTypeEnum.InventoryCursor, transform) as InventoryCursorUIPartController;
		mFingerCursor = UIFactory.Instance.Create(Define.UI.PartTypeEnum.InventoryFinger, transform) as InventoryFingerUIPartController;

		mItemGridRows = new Transform[mItemListRoot.childCount];

		for (int i = 0; i < mItemListRoot.childCount; i++)
		{
			mItemGridRows[i] = mItemListRoot.GetChild(i);

			if (i < mRowCount)
			{
				SystemUtility.Activate(mItemGridRows[i].gameObject);
			}
			else
			{
				SystemUtility.Deactivate(mItemGridRows[i].gameObject);
			}
		}

		// Array.Resize keeps existing entries, so SetupItemBlocks only builds blocks for the null
		// entries added when the row count grows.
		Array.Resize(ref mItemBlockParents, mRowCount * Define.Item.INVENTORY_LENGTH);
		Array.Resize(ref mItemBlocks, mItemBlockParents.Length);

		mLiftItemBlock = UIFactory.Instance.Create(Define.UI.PartTypeEnum.ItemBlock, transform) as ItemBlockUIPartController;
		mLiftItemBlock.Initialize();
		SystemUtility.Deactivate(mLiftItemBlock);

		mLiftupCursor = UIFactory.Instance.Create(Define.UI.PartTypeEnum.InventoryCursor, transform) as InventoryCursorUIPartController;
		SystemUtility.Deactivate(mLiftupCursor);

		SetupItemBlocks();

		mCursorBackIndex = -1;
		mCursorRowIndex = 0;
		mCursorColumnIndex = 0;

		SystemUtility.Activate(mCursor);
		SystemUtility.Activate(mFingerCursor);
		// Comes after SetupItemBlocks because the refresh reparents cursors into
		// mItemBlockParents.
		UpdateCursor();
	}

	/// <summary>
	/// Fills visible slots 0 to items.Length-1, giving them storage slot numbers from start_index
	/// on; items must not be longer than mItemBlocks. With start_index 20, 10 items and a carried
	/// SlotIndex of 23 in the same storage, block 3 is hoisted and mCursorBackIndex becomes 3; if
	/// the carried item is off this page, the back index is cleared and the main cursor hidden.
	/// </summary>
	public void SetItems(ItemBlockUIPartController.StoringTypeEnum storage_type, int start_index, ItemModel[] items, ItemModel equip_item = null)
	{
		bool has_lift_item = false;

		if (mLiftItemBlock.IsSetItem)
		{
			if (storage_type == mLiftItemBlock.StoringType && mLiftItemBlock.SlotIndex >= start_index && mLiftItemBlock.SlotIndex < start_index + items.Length)
			{
				has_lift_item = true;

				SystemUtility.Activate(mCursor);
				mCursor.ToSelect();
			}
			else
			{
				mCursorBackIndex = -1;
				SystemUtility.Deactivate(mCursor);
			}

			if (mFingerCursor.isActiveAndEnabled)
			{
				mFingerCursor.ToSelect();
			}
		}

		bool is_set_equip = equip_item != null;

		for (int i = 0, slot_index = start_index; i < items.Length; i++, slot_index++)
		{
			// A slot is flagged as equipped only when equip_item is given and the slot's item
			// IsSame as it.
			mItemBlocks[i].SetItem(items[i], is_set_equip && items[i] != null && items[i].IsSame(equip_item));
			mItemBlocks[i].SetStoringInfo(storage_type, slot_index);

			if (has_lift_item && slot_index == mLiftItemBlock.SlotIndex)
			{
				mItemBlocks[i].ToHoisted();
				mCursorBackIndex = i;
			}
			else
			{
				SystemUtility.Activate(mItemBlocks[i]);
				mItemBlocks[i].ToNomal();
			}
		}

		if (mItemExplainController != null)
		{
			mItemExplainController.SetItem(mItemBlocks[CursorIndex].Item);
		}

		if (OnMoveCursorCallback != null)
		{
			OnMoveCursorCallback();
		}
	}

	/// <summary>
	/// Takes a carried item from outside this list, or refreshes the current one. A null, empty or
	/// zero-count block ends the carry: the cursor returns to normal, the origin slot is shown
	/// again, and the lift block is cleared and hidden.
	/// </summary>
	public void SetLiftItem(ItemBlockUIPartController item_block, bool is_disable = false)
	{
		// Checked before mIsSelected is recomputed, so the main cursor is hidden only when nothing
		// was carried before this call.
		if (!mIsSelected)
		{
			SystemUtility.Deactivate(mCursor);
		}

		mIsSelected = item_block != null && item_block.IsSetItem && item_block.Item.Count > 0;

		if (mIsSelected)
		{
			// Passing the lift block itself only refreshes its contents and keeps its storage info
			// and back index.
			if (mLiftItemBlock.Equals(item_block))
			{
				mLiftItemBlock.SetItem(item_block.Item, item_block.IsEquip);
			}
			else
			{
				mLiftItemBlock.SetItem(item_block.Item, item_block.IsEquip);
				mLiftItemBlock.SetStoringInfo(item_block.StoringType, item_block.SlotIndex);

				// The new item comes from elsewhere, so a slot hoisted on this page is shown again
				// and its back index is dropped.
				if (mCursorBackIndex != -1)
				{
					SystemUtility.Activate(mItemBlocks[mCursorBackIndex]);
					SystemUtility.Deactivate(mCursor);
					mCursorBackIndex = -1;
				}
			}

			SystemUtility.Activate(mLiftItemBlock);
			mLiftItemBlock.ToLift();

			SystemUtility.Activate(mLiftupCursor);

			mIsDisableLiftUpItem = is_disable;

			if (mIsDisableLiftUpItem)
			{
				mLiftupCursor.ToDisable();
			}
			else if (mIsRestrictItem)
			{
				mLiftupCursor.ToRestrict();
			}
			else
			{
				mLiftupCursor.ToNomal();
			}

			mFingerCursor.ToSelect();
		}
		else
		{
			SystemUtility.Activate(mCursor);
			mCursor.ToNomal();
			mFingerCursor.ToNomal();

			if (mCursorBackIndex != -1)
			{
				SystemUtility.Activate(mItemBlocks[mCursorBackIndex]);
				mCursorBackIndex = -1;
			}

			mLiftItemBlock.Clear();

			SystemUtility.Deactivate(mLiftItemBlock);
			SystemUtility.Deactivate(mLiftupCursor);
		}

		UpdateCursor();
	}
	public ItemBlockUIPartController GetLiftItem()
	{
		return mIsSelected ? mLiftItemBlock : null;
	}

	/// <summary>
	/// Each axis wraps on its own: a value below zero jumps to the last row or column and one past
	/// the end jumps to 0. With 3 rows, v=-1 from row 0 gives row 2, and any larger overshoot snaps
	/// to the far edge rather than wrapping by remainder. Returns whether v or h was non-zero, so
	/// MoveCursor(0, 0) acts as a plain refresh.
	/// </summary>
	public bool MoveCursor(int v, int h)
	{
		int index;
		bool is_update_cursor = false;

		if (v != 0)
		{
			index = mCursorRowIndex + v;

			if (index < 0)
			{
				index = mRowCount - 1;
			}
			else if (index >= mRowCount)
			{
				index = 0;
			}

			mCursorRowIndex = index;

			is_update_cursor = true;
		}

		if (h != 0)
		{
			index = mCursorColumnIndex + h;

			if (index < 0)
			{
				index = Define.Item.INVENTORY_LENGTH - 1;
			}
			else if (index >= Define.Item.INVENTORY_LENGTH)
			{
				index = 0;
			}

			mCursorColumnIndex = index;

			is_update_cursor = true;
		}

		index = CursorIndex;

		if (mIsSelected)
		{
			mLiftupCursor.transform.SetParent(mItemBlockParents[index], false);
			mLiftItemBlock.transform.SetParent(mItemBlockParents[index], false);

			// Restriction is re-checked only for an item carried in from outside this page that is
			// not flagged as disabled.
			if (!mIsDisableLiftUpItem && mCursorBackIndex == -1)
			{
				if (GetIsRestrictItem(mItemBlocks[index]))
				{
					mLiftupCursor.ToDisable();
				}
				else
				{
					mLiftupCursor.ToNomal();
				}
			}
		}
		else
		{
			mCursor.transform.SetParent(mItemBlockParents[index], false);

			mIsRestrictItem = GetIsRestrictItem(mItemBlocks[index]);

			if (!mLiftItemBlock.IsSetItem)
			{
				if (mIsRestrictItem)
				{
					mCursor.ToRestrict();
				}
				else
				{
					mCursor.ToNomal();
				}
			}
		}

		// The finger follows in every state and is moved to last sibling so it draws above the
		// slot content.
		mFingerCursor.transform.SetParent(mItemBlockParents[index], false);
		mFingerCursor.transform.SetAsLastSibling();

		if (mItemExplainController != null)
		{
			mItemExplainController.SetItem(mItemBlocks[index].Item);
		}

		if (OnMoveCursorCallback != null)
		{
			OnMoveCursorCallback();
		}

		return is_update_cursor;
	}

	/// <summary>
	/// OnSwapItemsCallback runs first, and each later step reads the lift block as the callback
	/// left it. If the lift block's storage and slot match the target's, the carry is cancelled.
	/// Otherwise the origin slot (from_index, or -1 if off-page) gets the lift block's item; if the
	/// lift block still holds an item the carry goes on, otherwise it ends.
	/// </summary>
	private void MoveItem(int from_index, int to_index, int se_id_drop, int se_id_exchange)
	{
		if (OnSwapItemsCallback != null)
		{
			OnSwapItemsCallback(mLiftItemBlock, mItemBlocks[to_index]);
		}

		if (mLiftItemBlock.StoringType == mItemBlocks[to_index].StoringType && mLiftItemBlock.SlotIndex == mItemBlocks[to_index].SlotIndex)
		{
			MoveBackCursor();

			SoundManager.Instance.PlayOneShotSE(se_id_drop);

			return;
		}

		if (from_index != -1)
		{
			mItemBlocks[from_index].SetItem(mLiftItemBlock.Item, mLiftItemBlock.IsEquip);
		}

		if (mLiftItemBlock.IsSetItem)
		{
			// No origin slot on this page, so the held item simply stays lifted.
			if (from_index == -1)
			{
				mIsSelected = true;
				mLiftItemBlock.ToLift();
			}
			else
			{
				// LiftItemBlock always lifts from CursorIndex, so the cursor is pointed at the
				// origin, refreshed, and the origin's new item is lifted. The cursor is then set
				// back to the drop target, and DropItemBlock refreshes afterwards.
				CursorIndex = from_index;
				UpdateCursor();
				LiftItemBlock();
				CursorIndex = to_index;
			}

			if (mItemExplainController != null)
			{
				mItemExplainController.SetItem(mLiftItemBlock.Item);
			}

			SoundManager.Instance.PlayOneShotSE(se_id_exchange);
		}
		else
		{
			SystemUtility.Activate(mCursor);
			mCursor.ToNomal();
			mFingerCursor.ToNomal();

			mLiftItemBlock.Clear();

			SystemUtility.Deactivate(mLiftItemBlock);
			SystemUtility.Deactivate(mLiftupCursor);

			mItemBlocks[to_index].ToNomal();

			SoundManager.Instance.PlayOneShotSE(se_id_drop);
		}
	}

	/// <summary>
	/// Cancels any carry and, when an origin slot on this page is recorded, puts the cursor back on
	/// it.
	/// </summary>
	public void MoveBackCursor()
	{
		mIsSelected = false;
		mIsDisableLiftUpItem = false;

		if (mLiftItemBlock != null)
		{
			SystemUtility.Deactivate(mLiftItemBlock);
			mLiftItemBlock.Clear();

			SystemUtility.Deactivate(mLiftupCursor);

			if (mCursorBackIndex != -1)
			{
				SystemUtility.Activate(mItemBlocks[mCursorBackIndex]);
				mItemBlocks[mCursorBackIndex].ToNomal();
			}
		}

		if (mCursorBackIndex != -1)
		{
			CursorIndex = mCursorBackIndex;
			mCursorBackIndex = -1;
		}

		SystemUtility.Activate(mCursor);
		mCursor.ToNomal();
		mFingerCursor.ToNomal();
		UpdateCursor();
	}

	/// <summary>
	/// Does nothing on an empty slot. The lift cursor's style comes from mIsRestrictItem as cached
	/// by the last refresh made while nothing was carried.
	/// </summary>
	public void LiftItemBlock()
	{
		int index = CursorIndex;

		if (!mItemBlocks[index].IsSetItem)
		{
			return;
		}

		mIsSelected = true;

		SystemUtility.Activate(mCursor);
		mCursor.ToSelect();

		mCursorBackIndex = index;
		mItemBlocks[index].ToHoisted();

		mLiftItemBlock.SetItem(mItemBlocks[index].Item, mItemBlocks[index].IsEquip);
		mLiftItemBlock.SetStoringInfo(mItemBlocks[index].StoringType, mItemBlocks[index].SlotIndex);

		mLiftupCursor.transform.SetParent(mItemBlockParents[index], false);
		SystemUtility.Activate(mLiftupCursor);

		if (mIsRestrictItem)
		{
			mLiftupCursor.ToRestrict();
		}
		else
		{
			mLiftupCursor.ToNomal();
		}

		mLiftItemBlock.transform.SetParent(mItemBlockParents[index], false);
		SystemUtility.Activate(mLiftItemBlock);
		mLiftItemBlock.ToLift();

		mFingerCursor.ToSelect();

		// After these three calls the finger is on top, the lifted block is beneath it, and the
		// lift cursor is below that.
		mLiftupCursor.transform.SetAsLastSibling();
		mLiftItemBlock.transform.SetAsLastSibling();
		mFingerCursor.transform.SetAsLastSibling();
	}

	/// <summary>
	/// Refused when the carry is flagged as disabled, or when an item from outside this page would
	/// land on a restricted slot; items lifted on this page skip the restriction check.
	/// </summary>
	public void DropItemBlock(int se_id_drop, int se_id_exchange)
	{
		if (mIsDisableLiftUpItem)
		{
			return;
		}

		if (mCursorBackIndex == -1 && GetIsRestrictItem(mItemBlocks[CursorIndex]))
		{
			return;
		}

		mIsSelected = false;

		if (mCursorBackIndex != -1)
		{
			SystemUtility.Activate(mItemBlocks[mCursorBackIndex]);
		}

		MoveItem(mCursorBackIndex, CursorIndex, se_id_drop, se_id_exchange);

		UpdateCursor();
	}

	public void ActivateAlwaysShowCursor()
	{
		SystemUtility.Activate(mFingerCursor);
	}

	public void DeactiveAllCursor()
	{
		SystemUtility.Deactivate(mCursor);
		SystemUtility.Deactivate(mFingerCursor);
		SystemUtility.Deactivate(mLiftupCursor);
		SystemUtility.Deactivate(mLiftItemBlock);
	}

	public enum StateEnum
	{
		Default,
		SelectItem,
		CanSwap,
		CanPut,
	}

	/// <summary>
	/// While carrying, the result is CanSwap over another occupied slot and CanPut otherwise; while
	/// not carrying, it is SelectItem over an item and Default over an empty slot.
	/// </summary>
	public StateEnum GetState()
	{
		if (mIsSelected)
		{
			return CanSwapItem ? StateEnum.CanSwap : StateEnum.CanPut;
		}
		else
		{
			return CursorItem != null ? StateEnum.SelectItem : StateEnum.Default;
		}
	}

	/// <summary>
	/// Creates blocks only for null entries, so blocks from an earlier Initialize are reused and
	/// just cleared. grid_index moves to the next row after every INVENTORY_LENGTH slots.
	/// </summary>
	private void SetupItemBlocks()
	{
		int grid_index = 0;

		for (int i = 0; i < mItemBlockParents.Length; i++)
		{
			if (mItemBlocks[i] == null)
			{
				// Copied on each pass so each mouse-enter handler reports its own slot and not the
				// final loop value.
				int item_block_index = i;

				mItemBlockParents[i] = mItemGridRows[grid_index].GetChild(i % Define.Item.INVENTORY_LENGTH);

				var mouse_event = mItemBlockParents[i].gameObject.AddComponent<MouseEventController>();
				mouse_event.MouseLeftButtonDownEvent += OnItemBlockMouseLeftButtonDown;
				mouse_event.MouseEnterEvent += () => OnItemBlockMouseEnter(item_block_index);

				mItemBlocks[i] = UIFactory.Instance.Create(Define.UI.PartTypeEnum.ItemBlock, mItemBlockParents[i]) as ItemBlockUIPartController;
				mItemBlocks[i].Initialize();
			}

			mItemBlocks[i].Clear();

			if ((i + 1) % Define.Item.INVENTORY_LENGTH == 0)
			{
				grid_index++;
			}

			if (grid_index >= mRowCount)
			{
				break;
			}
		}
	}

	private void UpdateCursor()
	{
		MoveCursor(0, 0);
	}

	/// <summary>
	/// Empty slots are never restricted. With mIsSaleableOnly set, an unsellable item is
	/// restricted; otherwise, when a category list is given, an item is restricted if its category
	/// id is not in that list.
	/// </summary>
	private bool GetIsRestrictItem(ItemBlockUIPartController item_block)
	{
		if (item_block != null && item_block.IsSetItem)
		{
			if (mIsSaleableOnly && !item_block.Item.Master.CanSell)
			{
				return true;
			}

			if (mRestrictItemCategories != null)
			{
				return Array.IndexOf(mRestrictItemCategories, Define.Item.GetCategoryId(item_block.Item.Id)) == -1;
			}
		}

		return false;
	}

	private void OnItemBlockMouseLeftButtonDown()
	{
		InputManager.Instance.HandledMouseInput();

		if (OnItemBlockClickAction != null)
		{
			OnItemBlockClickAction();
		}
	}

	private void OnItemBlockMouseEnter(int index)
	{
		// Hovering the slot already under the cursor does nothing, so no refresh or callback
		// repeats.
		if (CursorIndex != index)
		{
			CursorIndex = index;
			UpdateCursor();

			if (OnMouseEnterToMoveCursorCallback != null)
			{
				OnMouseEnterToMoveCursorCallback();
			}
		}
	}
}
