/*
 * Holds an array of item stacks, each capped at Define.Item.MAX_STACK, and provides adding,
 * removing, merging, swapping and lookups over it. Adds and reduces run twice: first on a deep
 * copy from CopySlots, to check that the whole amount fits or is present, and then on the real
 * array. A request that fails therefore changes nothing, and mOnChangeItemSlotsCallback is raised
 * only after a real change. BeginTransaction, Commit and RollBack keep a snapshot copy, so several
 * partial reductions can be undone together. Empty slots are null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public abstract class ItemSlotModel : INullableModel
{
    [SerializeField]
    protected ItemModel[] mSlots;

    private ItemModel[] mTemporarySlots;

    protected ItemSlotModel()
    {
    }

    public ItemModel[] Slots { get { return mSlots; } }
    /// <summary>
    /// Raised after successful TryAddItem, TryReduceItem and ReduceSlotItem calls. Swaps, merges,
    /// rollbacks and ReduceItemAsMuchAsPossible do not raise it.
    /// </summary>
    protected event System.Action mOnChangeItemSlotsCallback;

    public bool IsNull()
    {
        return false;
    }

    public virtual void CleanupNullModel()
    {
        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] == null)
            {
                continue;
            }

            mSlots[i].CleanupNullModel();
            if (mSlots[i].IsNull())
            {
                mSlots[i] = null;
            }
        }
    }

    public bool CanAddItem(int item_id, int quality = 1, int count = 1)
    {
        // Runs the add on a copy, so the real slots stay untouched. usable_count has no effect on
        // whether the items fit.
        return TryAddItemRecursively(CopySlots(), item_id, quality, count);
    }

    public virtual bool TryAddItem(int item_id, int quality = 1, int count = 1, int usable_count = -1)
    {
        if (!CanAddItem(item_id, quality, count))
        {
            return false;
        }

        // The return value is ignored because the same algorithm has just succeeded on a copy with
        // the same contents.
        TryAddItemRecursively(mSlots, item_id, quality, count, usable_count);
        mOnChangeItemSlotsCallback?.Invoke();

        return true;
    }

    public bool CanReduceItem(int item_id, int quality, int count)
    {
        return TryReduceItemRecursively(CopySlots(), item_id, quality, count);
    }

    public virtual bool TryReduceItem(int item_id, int quality, int count)
    {
        if (!CanReduceItem(item_id, quality, count))
        {
            return false;
        }

        TryReduceItemRecursively(mSlots, item_id, quality, count);
        mOnChangeItemSlotsCallback?.Invoke();

        return true;
    }

    /// <summary>
    /// Takes from this one slot only. If the slot holds fewer than count, the call fails instead of
    /// taking part of the request.
    /// </summary>
    public bool ReduceSlotItem(int index, int count)
    {
        if (index < 0 || index >= mSlots.Length)
        {
            return false;
        }

        ItemModel item = mSlots[index];
        if (item == null || item.Count < count)
        {
            return false;
        }

        item.Count -= count;
        if (item.Count == 0)
        {
            mSlots[index] = null;
        }

        mOnChangeItemSlotsCallback?.Invoke();

        return true;
    }

    public void SwapItem(int index1, int index2)
    {
        ItemModel item1 = mSlots[index1], item2 = mSlots[index2];

        // First merges the stack at index1 into the stack at index2. For example, with 10 and 95
        // of one item and a MAX_STACK of 99, 4 move over, leaving 6 and 99; the swap then puts the
        // 99 at index1. A stack that is fully absorbed becomes an empty slot.
        if (TryMergeItem(item2, item1) && item1.Count == 0)
        {
            item1 = null;
        }

        mSlots[index1] = item2;
        mSlots[index2] = item1;
    }

    public bool SwapItem(int index, ItemModel item)
    {
        var tmp_item = mSlots[index];

        // A compatible stack already in the slot takes as much of item as fits and stays in place.
        // Returning false tells the caller that item was not placed, and item keeps any remainder,
        // which may be 0.
        if (TryMergeItem(tmp_item, item))
        {
            mSlots[index] = tmp_item;
            return false;
        }
        else if (item != null && item.Count > Define.Item.MAX_STACK)
        {
            if (mSlots[index] == null)
            {
                mSlots[index] = new ItemModel(item.Id, item.Quality, Define.Item.MAX_STACK, -1);
                item.Count -= Define.Item.MAX_STACK;
            }

            return false;
        }

        mSlots[index] = item;
        return true;
    }

    public ItemModel GetSlotItem(int index)
    {
        return mSlots[index];
    }

    public ItemModel[] GetItems(int item_id)
    {
        List<ItemModel> appropriate_items = new List<ItemModel>();

        for (int i = 0; i < mSlots.Length; i++)
        {
            // Stacks with a count of zero are skipped even though they still fill a slot.
            if (mSlots[i] != null && mSlots[i].Id == item_id && mSlots[i].Count > 0)
            {
                appropriate_items.Add(mSlots[i]);
            }
        }

        return appropriate_items.ToArray();
    }

    public ItemModel[] GetItemsFromCategory(int[] category_ids)
    {
        List<ItemModel> appropriate_items = new List<ItemModel>();

        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] != null && mSlots[i].Count > 0 && System.Array.IndexOf(category_ids, Define.Item.GetCategoryId(mSlots[i].Id)) != -1)
            {
                appropriate_items.Add(mSlots[i]);
            }
        }

        appropriate_items.Sort(delegate (ItemModel x, ItemModel y)
        {
            var id_comp = x.Id.CompareTo(y.Id);
            if (id_comp == 0)
            {
                id_comp = x.Quality.CompareTo(y.Quality);
            }

            return id_comp;
        });

        return appropriate_items.ToArray();
    }

    public int GetItemCount(int item_id, int quality = -1)
    {
        int count = 0;

        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] != null && mSlots[i].Id == item_id)
            {
                if (quality == -1 || mSlots[i].Quality == quality)
                {
                    count += mSlots[i].Count;
                }
            }
        }

        return count;
    }

    public bool IsFull()
    {
        return Array.IndexOf(mSlots, null) == -1;
    }

    public int ReduceItemAsMuchAsPossible(int item_id, int quality, int count)
    {
        int reduced_item_count = 0;

        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] != null && mSlots[i].Id == item_id)
            {
                // Items without quality match any requested quality, and -1 matches every quality.
                // Stacks are drained in slot order: for example, stacks of 3 and 10 with count 5
                // empty the first, take 2 from the second and return 5.
                if (!mSlots[i].Master.HasQuality || quality == -1 || mSlots[i].Quality == quality)
                {
                    if (mSlots[i].Count < count)
                    {
                        reduced_item_count += mSlots[i].Count;

                        count -= mSlots[i].Count;
                        mSlots[i] = null;
                    }
                    else
                    {
                        reduced_item_count += count;

                        mSlots[i].Count -= count;
                        count -= count;
                        if (mSlots[i].Count == 0)
                        {
                            mSlots[i] = null;
                        }
                    }

                    if (count <= 0)
                    {
                        break;
                    }
                }
            }
        }

        return reduced_item_count;
    }

    public void BeginTransaction()
    {
        // A second call while a snapshot exists keeps the first snapshot, so transactions do not
        // nest.
        if (mTemporarySlots != null)
        {
            return;
        }

        mTemporarySlots = CopySlots();
    }

    public void Commit()
    {
        mTemporarySlots = null;
    }

    public void RollBack()
    {
        if (mTemporarySlots == null)
        {
            return;
        }

        // Puts back the snapshot, which holds copies with new Guids. References to the former
        // stacks that are held elsewhere no longer point into the slots.
        mSlots = mTemporarySlots;
        mTemporarySlots = null;
    }

    public bool Contains(int item_id)
    {
        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] != null && mSlots[i].Id == item_id)
            {
                return true;
            }
        }

        return false;
    }

    public void RestoreItemCount()
    {
        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] == null)
            {
                continue;
            }

            if (mSlots[i].Count == 0)
            {
                mSlots[i].Count = 1;
            }
        }
    }

    protected void ChangeSlotNum(int num)
    {
        var old_slots = mSlots;
        mSlots = new ItemModel[num];
        if (old_slots != null)
        {
            // Keeps the leading slots up to the new length. Growing adds empty slots at the end,
            // and shrinking drops the tail.
            Array.Copy(old_slots, mSlots, Mathf.Min(old_slots.Length, num));
        }
    }

    protected ItemModel[] CopySlots()
    {
        ItemModel[] slots = new ItemModel[mSlots.Length];
        for (int i = 0; i < mSlots.Length; i++)
        {
            if (mSlots[i] != null)
            {
                slots[i] = new ItemModel(mSlots[i]);
            }
        }

        return slots;
    }

    protected bool TryAddItemRecursively(ItemModel[] slots, int item_id, int quality, int count, int usable_count = -1)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] != null && slots[i].Id == item_id)
            {
                if (!slots[i].Master.HasQuality || slots[i].Quality == quality)
                {
                    if (slots[i].Count < Define.Item.MAX_STACK)
                    {
                        if (slots[i].Count + count > Define.Item.MAX_STACK)
                        {
                            // Tops the stack up and recurses with the rest. For example, with a
                            // MAX_STACK of 99, adding 30 to a stack of 90 fills it to 99 and
                            // recurses with 21, which goes to another stack or an empty slot.
                            count -= Define.Item.MAX_STACK - slots[i].Count;
                            slots[i].Count = Define.Item.MAX_STACK;
                            return TryAddItemRecursively(slots, item_id, quality, count);
                        }
                        else
                        {
                            slots[i].Count += count;
                            return true;
                        }
                    }
                }
            }
        }

        // No stack had room, so the remainder opens the first empty slot. If there is none, the
        // add fails, possibly after part of it was applied, which is why callers run it on a copy
        // first.
        int vacant_pos_index = Array.IndexOf(slots, null);

        if (vacant_pos_index < 0)
        {
            return false;
        }
        else if (count > Define.Item.MAX_STACK)
        {
            count -= Define.Item.MAX_STACK;
            slots[vacant_pos_index] = new ItemModel(item_id, quality, Define.Item.MAX_STACK, usable_count);
            return TryAddItemRecursively(slots, item_id, quality, count);
        }
        else
        {
            slots[vacant_pos_index] = new ItemModel(item_id, quality, count, usable_count);
            return true;
        }
    }

    protected bool TryReduceItemRecursively(ItemModel[] slots, int item_id, int quality, int count)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] != null && slots[i].Id == item_id)
            {
                if (!slots[i].Master.HasQuality || slots[i].Quality == quality)
                {
                    // Empties the first matching stack and recurses when that stack holds fewer
                    // than needed. For example, stacks of 5 and 10 with count 8 leave an empty
                    // slot and a stack of 7. Unlike ReduceItemAsMuchAsPossible, a quality of -1 is
                    // not a wildcard here.
                    if (slots[i].Count < count)
                    {
                        count -= slots[i].Count;

                        slots[i] = null;

                        return TryReduceItemRecursively(slots, item_id, quality, count);
                    }
                    else
                    {
                        slots[i].Count -= count;
                        if (slots[i].Count == 0)
                        {
                            slots[i] = null;
                        }

                        return true;
                    }
                }
            }
        }

        return false;
    }

    protected void MergeSameItems(ref ItemModel[] items)
    {
        for (int i = 1; i < items.Length; i++)
        {
            // Stops at the first empty slot, so the array must be sorted with empty slots at the
            // end, as SortSlots does.
            if (items[i] == null) break;

            while (items[i - 1].Master.Id == items[i].Master.Id && (!items[i].Master.HasQuality || (items[i - 1].Quality == items[i].Quality)))
            {
                MergeItem(ref items[i - 1], ref items[i]);

                // The earlier stack filled up while the later one still has items, so the loop
                // moves on to the next pair.
                if (items[i] != null) break;

                if (i + 1 >= items.Length || items[i + 1] == null) return;

                // The later stack was emptied, so the tail shifts left by one over it and the last
                // slot becomes empty. The while loop then compares the new neighbour at i.
                Array.Copy(items, i + 1, items, i, items.Length - i - 1);
                items[items.Length - 1] = null;
            }
        }
    }

    protected void MergeItem(ref ItemModel item1, ref ItemModel item2)
    {
        if (item1.Count < Define.Item.MAX_STACK)
        {
            int spare = Define.Item.MAX_STACK - item1.Count;
            int merge_num = Mathf.Min(spare, item2.Count);

            item1.Count += merge_num;
            item2.Count -= merge_num;

            if (item2.Count <= 0)
            {
                item2 = null;
            }
        }
    }

    protected bool TryMergeItem(ItemModel item1, ItemModel item2)
    {
        if (item1 == null || item2 == null || item1.Id != item2.Id || (item1.Master.HasQuality && (item1.Quality != item2.Quality)))
        {
            return false;
        }

        // Returns true whenever the stacks are compatible, even when item1 is already full and
        // nothing moves.
        int merge_num = Mathf.Min(item2.Count, Define.Item.MAX_STACK - item1.Count);
        item1.Count += merge_num;
        item2.Count -= merge_num;

        return true;
    }
}
