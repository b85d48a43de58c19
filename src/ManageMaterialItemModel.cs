/// <summary>
/// Removes one kind of material, given by item id and quality, from several slot containers
/// together. It takes from the container at PrioritySlotIndex first, then from the rest in array
/// order. ReduceMaterial drains each container with ReduceItemAsMuchAsPossible and returns the
/// amount still missing. TryReduceMaterial wraps this in a transaction on every container and
/// commits only when nothing is missing; otherwise it rolls every container back.
/// CheckReduceMaterial always rolls back, which makes it a dry run. An item id of 0 means no
/// material is selected.
/// </summary>
public class ManageMaterialItemModel
{
    private ItemSlotModel[] mItemSlots;
    private int mPrioritySlotIndex;
    private int mItemId;
    private int mItemQuality;

    public ManageMaterialItemModel(ItemSlotModel[] item_slots)
    {
        mItemSlots = item_slots;
    }

    public int PrioritySlotIndex { get { return mPrioritySlotIndex; } }
    public int ItemId { get { return mItemId; } }
    public int ItemQuality { get { return mItemQuality; } }
    public bool IsNull { get { return mItemId == 0; } }

    public void SetNull()
    {
        mItemId = 0;
        mItemQuality = 0;
        mPrioritySlotIndex = 0;
    }

    public void SetItem(int item_id, int quality, int priority_slot_index = 0)
    {
        mItemId = item_id;
        mItemQuality = quality;
        mPrioritySlotIndex = priority_slot_index;
    }

    public bool TryReduceMaterial(int reduce_num)
    {
        for (int i = 0; i < mItemSlots.Length; i++)
        {
            mItemSlots[i].BeginTransaction();
        }

        reduce_num = ReduceMaterial(reduce_num);
        if (reduce_num > 0)
        {
            for (int i = 0; i < mItemSlots.Length; i++)
            {
                mItemSlots[i].RollBack();
            }

            return false;
        }

        for (int i = 0; i < mItemSlots.Length; i++)
        {
            mItemSlots[i].Commit();
        }

        return true;
    }

    public bool CheckReduceMaterial(int reduce_num)
    {
        for (int i = 0; i < mItemSlots.Length; i++)
        {
            mItemSlots[i].BeginTransaction();
        }

        reduce_num = ReduceMaterial(reduce_num);

        for (int i = 0; i < mItemSlots.Length; i++)
        {
            mItemSlots[i].RollBack();
        }

        return reduce_num == 0;
    }

    private int ReduceMaterial(int reduce_num)
    {
        // The priority container goes first, and the loop skips it so it is not drained twice. A
        // quality of -1 matches any quality.
        reduce_num -= mItemSlots[mPrioritySlotIndex].ReduceItemAsMuchAsPossible(mItemId, mItemQuality, reduce_num);
        for (int index = 0; (reduce_num > 0) && (index < mItemSlots.Length); index++)
        {
            if (index == mPrioritySlotIndex)
            {
                continue;
            }

            reduce_num -= mItemSlots[index].ReduceItemAsMuchAsPossible(mItemId, mItemQuality, reduce_num);
        }

        return reduce_num;
    }
}
