/*
 * Represents one stack of an item. Id, count, quality and remaining uses are serialized, while
 * names, prices and master data are looked up lazily from the MasterManager singleton and cached
 * in fields that are not serialized. Each instance gets a new Guid. IsSame treats two instances as
 * the same stack only when id, unique id, count, quality and Guid all agree, so a copy made with
 * the copy constructor never matches its source. Tools are items whose master ToolId is not -1,
 * and Use and ChargeUsableCount change the use counter only for them.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ItemModel : INullableModel, ISerializationCallbackReceiver
{
    [SerializeField]
    private int mId;

    [SerializeField]
    private int mUniqueId;

    [SerializeField]
    private int mCount = 1;

    [SerializeField]
    private int mQuality = 1;

    [SerializeField]
    private int mUsableCount;

    [SerializeField]
    private string mGuid;

    private int mSellingPrice;
    private string mName;
    private string mDescription;
    private ItemMasterModel mMaster;
    private ToolMasterModel mTool;
    private float mSize;

    public ItemModel(int id)
    {
        mId = id;
        // Takes the default object hash of this instance. The copy constructor carries this value
        // over while giving the copy a new Guid.
        mUniqueId = GetHashCode();
        mGuid = System.Guid.NewGuid().ToString();
    }

    public ItemModel(int id, int count)
    {
        mId = id;
        mUniqueId = GetHashCode();
        mCount = count;
        mGuid = System.Guid.NewGuid().ToString();
    }

    public ItemModel(int id, int quality, int count, int usable_count = -1)
    {
        mId = id;
        mUniqueId = GetHashCode();
        mQuality = quality;
        mCount = count;
        mGuid = System.Guid.NewGuid().ToString();
        // A negative usable_count leaves the counter at 0. A tool with a limited MaxUsableCount
        // that is created without a count therefore cannot be used until ChargeUsableCount runs.
        if (usable_count > -1)
        {
            mUsableCount = usable_count;
        }
    }

    public ItemModel(ItemModel src)
    {
        mId = src.Id;
        mUniqueId = src.UniqueId;
        mQuality = src.Quality;
        mCount = src.Count;
        mUsableCount = src.UsableCount;
        mGuid = System.Guid.NewGuid().ToString();
    }

    public int Id { get { return mId; } }
    public int UniqueId { get { return mUniqueId; } }
    public int Count { get { return mCount; } set { mCount = value; } }
    public int Quality { get { return mQuality; } }
    public int UsableCount { get { return mUsableCount; } }
    /// <summary>
    /// Non-tools are always usable. A tool whose MaxUsableCount is -1 has unlimited uses, and any
    /// other tool needs a positive counter.
    /// </summary>
    public bool CanUse { get { return IsTool ? ((Tool.MaxUsableCount != -1) ? (mUsableCount > 0) : true) : true; } }
    public string Guid { get { return mGuid; } }
    public int SellingPrice
    {
        get
        {
            // 0 also means "not yet computed", so an item whose price works out to 0 recomputes it
            // on every read.
            if (mSellingPrice == 0)
            {
                mSellingPrice = CalculateSellingPrice();
            }

            return mSellingPrice;
        }
    }
    public string Name
    {
        get
        {
            if (mName == null)
            {
                mName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Master.NameId);
            }
            return mName;
        }
    }
    public string Description
    {
        get
        {
            if (mDescription == null)
            {
                mDescription = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Master.DescriptionId);
            }
            return mDescription;
        }
    }
    public ItemMasterModel Master
    {
        get
        {
            if (mMaster == null)
            {
                mMaster = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(mId);
            }
            return mMaster;
        }
    }
    public ToolMasterModel Tool
    {
        get
        {
            if (mTool == null)
            {
                mTool = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetTool(Master.ToolId);
            }
            return mTool;
        }
    }
    public bool IsTool { get { return Master.ToolId != -1; } }
    public float Size
    {
        get
        {
            if (mSize == 0 && Master.MaxSize > 0)
            {
                mSize = CalculateSizeFromQuality();
            }
            return mSize;
        }
    }

    public bool IsNull()
    {
        return Id <= 0;
    }

    public void CleanupNullModel()
    {
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        // Data saved without a Guid gets a new one on load, so IsSame has a value to compare.
        if (string.IsNullOrEmpty(mGuid))
        {
            mGuid = System.Guid.NewGuid().ToString();
        }
    }

    public bool IsSame(ItemModel item)
    {
        if (item == null)
        {
            return false;
        }

        if (mId != item.Id)
        {
            return false;
        }

        if (mUniqueId != item.UniqueId)
        {
            return false;
        }

        if (mCount != item.Count)
        {
            return false;
        }

        if (mQuality != item.Quality)
        {
            return false;
        }

        if (mGuid != item.Guid)
        {
            return false;
        }

        return true;
    }

    public void Use()
    {
        if (IsTool)
        {
            // There is no lower bound, so the counter can drop below 0, which CanUse treats as not
            // usable.
            mUsableCount--;
        }
    }

    public void ChargeUsableCount()
    {
        if (IsTool)
        {
            mUsableCount = Tool.MaxUsableCount;
        }
    }

    private float CalculateSizeFromQuality()
    {
        if (Master.MaxSize == 0)
        {
            return 0;
        }

        // Quality scales the size linearly between MinSize and MaxSize. FloorToInt on size*10 then
        // cuts it to one decimal: for example 17.56 becomes 175.6, is floored to 175, and gives
        // 17.5.
        float rate = (Master.MaxSize - Master.MinSize) / Define.Item.MAX_QUALITY;
        float size = Master.MinSize + (mQuality * rate);

        return Mathf.FloorToInt(size * 10) / 10.0f;
    }

    private int CalculateSellingPrice()
    {
        if (Master.HasQuality)
        {
            int price = Master.BaseSellingPrice;
            // The rate is applied once for each quality step above 1, rounding up each time. With
            // a base of 100 and a rate of 1.5, quality 3 gives 150 and then 225.
            for (int i=0; i<mQuality-1; i++)
            {
                price = Mathf.CeilToInt(price * Define.Item.SELLING_PRICE_RATE);
            }

            return price;
        }
        else
        {
            return Master.BaseSellingPrice;
        }
    }

    public static Comparison<ItemModel> GetSortMethod(Define.Item.SortTypeEnum sort_type)
    {
        switch (sort_type)
        {
            case Define.Item.SortTypeEnum.ID:
                return SortIdMethod;
        }

        return null;
    }

    private static int SortIdMethod(ItemModel item1, ItemModel item2)
    {
        // Nulls sort after items. Items are ordered by master id, then by quality ascending, then
        // by count descending, so the fuller of two equal stacks comes first.
        if (item1 == null)
        {
            return 1;
        }
        else if (item2 == null)
        {
            return -1;
        }

        int value = item1.Master.Id.CompareTo(item2.Master.Id);
        if (value == 0)
        {
            value = item1.Quality.CompareTo(item2.Quality);
        }
        if (value == 0)
        {
            value = item1.Count.CompareTo(item2.Count) * -1;
        }

        return value;
    }
}
