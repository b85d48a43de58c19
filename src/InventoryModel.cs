/*
 * Adds two things to the slot container: a ring of quick slots that the player cycles through to
 * choose the item in hand, and a level that scales the slot count. The constructor subscribes
 * UpdateQuickSlots to the base change event, so each successful add or reduce made through the
 * base rebuilds the ring from the non-empty slots. SetLevel and SortSlots rebuild the ring
 * directly. The ring holds the same ItemModel references as Slots, repeated to reach a minimum
 * length, and after a rebuild the held item is found again with IsSame.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventoryModel : ItemSlotModel
{
    [SerializeField]
    private ItemModel[] mQuickSlots;

    [SerializeField]
    private int mQuickSlotIndex;

    [SerializeField]
    private int mLevel = 1;

    public InventoryModel(int level = 1)
    {
        mLevel = level;
        mSlots = new ItemModel[Define.Item.INVENTORY_LENGTH * mLevel];
        mOnChangeItemSlotsCallback += UpdateQuickSlots;
        UpdateQuickSlots();
    }

    public ItemModel[] QuickSlots { get { return mQuickSlots; } }
    public int QuickSlotIndex { get { return mQuickSlotIndex; } }
    public int Level { get { return mLevel; } }

    public override void CleanupNullModel()
    {
        base.CleanupNullModel();

        for (int i = 0; i < mQuickSlots.Length; i++)
        {
            if (mQuickSlots[i] == null)
            {
                continue;
            }

            mQuickSlots[i].CleanupNullModel();
            if (mQuickSlots[i].IsNull())
            {
                mQuickSlots[i] = null;
            }
        }
    }

    public void UpdateQuickSlots()
    {
        // The held item is kept before the ring is replaced, so the same stack can stay in hand
        // afterwards.
        ItemModel item_in_hand = (mQuickSlots != null && mQuickSlots.Length > 0) ? mQuickSlots[mQuickSlotIndex] : null;

        List<ItemModel> slots_list = new List<ItemModel>();
        for (int i = 0; i < Slots.Length; i++)
        {
            if (Slots[i] != null)
            {
                slots_list.Add(Slots[i]);
            }
        }

        if (slots_list.Count == 0)
        {
            mQuickSlots = new ItemModel[Define.Item.MIN_QUICK_SLOT_LENGTH];
            mQuickSlotIndex = 0;
            return;
        }
        else
        {
            // Doubling repeats the items in order until the minimum is reached. For example, items
            // A and B with a minimum of 5 become A,B,A,B and then A,B,A,B,A,B,A,B, eight entries.
            while (slots_list.Count < Define.Item.MIN_QUICK_SLOT_LENGTH)
            {
                slots_list.AddRange(slots_list);
            }
        }

        mQuickSlots = slots_list.ToArray();

        if (item_in_hand != null)
        {
            // IsSame also compares Count and Guid, so only an unchanged stack is found again. If
            // nothing matches, the hand goes back to index 0.
            int index = System.Array.FindIndex(mQuickSlots, item=> item.IsSame(item_in_hand));
            if (index > 0)
            {
                mQuickSlotIndex = index;
            }
            else
            {
                mQuickSlotIndex = 0;
            }
        }

        if (mQuickSlotIndex >= mQuickSlots.Length)
        {
            mQuickSlotIndex = 0;
        }
    }

    public ItemModel GetItemInHand()
    {
        return mQuickSlots.Length == 0 ? null : mQuickSlots[mQuickSlotIndex];
    }

    public int GetItemIdInHand()
    {
        return (mQuickSlots.Length > 0 && mQuickSlots[mQuickSlotIndex] != null) ? mQuickSlots[mQuickSlotIndex].Id : 0;
    }

    public string GetItemNameInHand()
    {
        return (mQuickSlots.Length > 0 && mQuickSlots[mQuickSlotIndex] != null) ? mQuickSlots[mQuickSlotIndex].Name : string.Empty;
    }

    public void IncrementQuickSlotIndex()
    {
        mQuickSlotIndex++;
        if (mQuickSlotIndex >= mQuickSlots.Length)
        {
            mQuickSlotIndex = 0;
        }
    }

    public void DecrementQuickSlotIndex()
    {
        mQuickSlotIndex--;
        if (mQuickSlotIndex < 0)
        {
            mQuickSlotIndex = mQuickSlots.Length - 1;
        }
    }

    public bool TryReduceItemInHand(int count)
    {
        // Looks for the backing slot of the held item, because the quick-slot entry may be only
        // one of several repeats of that stack.
        int index = System.Array.FindIndex(mSlots, item => item != null && mQuickSlots[mQuickSlotIndex] != null && item.IsSame(mQuickSlots[mQuickSlotIndex]));
        if (index == -1)
        {
            return false;
        }
        if (mSlots[index] == null || mSlots[index].Count < count)
        {
            return false;
        }

        // These entries are gathered before the subtraction because IsSame compares Count, so
        // copies of the stack still match the slot's old count. Each of them is then given the new
        // count.
        ItemModel[] appropriate_items = mQuickSlots.Where(item => item != null && item.IsSame(mSlots[index])).ToArray();
        mSlots[index].Count -= count;
        foreach (var item in appropriate_items)
        {
            item.Count = mSlots[index].Count;
        }

        if (mSlots[index].Count == 0)
        {
            mSlots[index] = null;
        }

        for (int i = 0; i < mQuickSlots.Length; i++)
        {
            if (mQuickSlots[i] == null)
            {
                continue;
            }

            if (mQuickSlots[i].Count == 0)
            {
                mQuickSlots[i] = null;
            }
        }

        return true;
    }

    public void SetLevel(int level)
    {
        // Levels outside the range are ignored. When the level goes down, slots past the new
        // length are dropped, since ChangeSlotNum keeps only the leading slots.
        if (level < 1 || Define.Item.MAX_INVENTORY_LEVEL < level)
        {
            return;
        }

        mLevel = level;
        ChangeSlotNum(Define.Item.INVENTORY_LENGTH * mLevel);

        UpdateQuickSlots();
    }

    public void SortSlots()
    {
        // Sorting puts null slots at the end and places matching stacks next to each other.
        // MergeSameItems needs this order because it stops at the first null.
        Array.Sort(mSlots, ItemModel.GetSortMethod(Define.Item.SortTypeEnum.ID));

        MergeSameItems(ref mSlots);

        UpdateQuickSlots();
    }
}
