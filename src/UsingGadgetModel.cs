/*
 * Records which gadget item is in use and the time it started, and is serialized with the user
 * data. The time limit is looked up again from the item id on every read.
 */
using System;

[Serializable]
public class UsingGadgetModel : INullableModel
{
    [UnityEngine.SerializeField]    int      mItemId;
    [UnityEngine.SerializeField]    TimeModel       mUsedTime;

    public UsingGadgetModel(int item_id, TimeModel used_time)
    {
        mItemId = item_id;
        mUsedTime = used_time;
    }

    public int ItemId
    {
        get { return mItemId; }
    }

    public TimeModel UsedTime
    {
        get { return mUsedTime; }
    }

    public int TimeLimit
    {
        get { return Define.Item.GetTimeLimit(ItemId); }
    }

    public bool HasTimeLimit
    {
        // False exactly when the limit lookup yields -1.
        get { return (TimeLimit != -1); }
    }

    public bool CanSwitch
    {
        get { return false; }
    }

    public bool IsNull()
    {
        return false;
    }

    public void CleanupNullModel()
    {
        // mUsedTime must be non-null here.
        mUsedTime.CleanupNullModel();
    }
}
