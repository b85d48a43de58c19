/*
 * Records, for each item id, the best quality and largest size seen within one picture book type.
 * Two GetItemInfoUpdate overloads merge items in; they only ever raise stored values and only add
 * new entries for items whose master has quality. The code reads the dictionary. Unity's
 * serialization callbacks copy it out to three parallel lists before saving and rebuild it from
 * them after loading.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class PicturebookModel : INullableModel,ISerializationCallbackReceiver
{
    public class PicturebookInfo
    {
        public int MaxQuality;
        public float MaxSize;
    }

    [SerializeField] private Define.UI.PictureBook.PictureBookTypeEnum mType;
    /// <summary>
    /// Unity does not serialize Dictionary fields, so the three lists below carry its contents
    /// through serialization.
    /// </summary>
    [SerializeField] private Dictionary<int, PicturebookInfo> mPicturebookInfoDic = new Dictionary<int, PicturebookInfo>();

    /// <summary>
    /// Parallel lists: position i in each one describes the same item. OnBeforeSerialize rebuilds
    /// them from the dictionary.
    /// </summary>
    [SerializeField] private List<int> mItemIdList = new List<int>();
    [SerializeField] private List<int> mMaxQualityList = new List<int>();
    [SerializeField] private List<float> mMaxSizeList = new List<float>();


    public PicturebookModel(Define.UI.PictureBook.PictureBookTypeEnum type)
    {
        this.mType = type;
    }

    public Define.UI.PictureBook.PictureBookTypeEnum Type
    {
        get
        {
            return this.mType;
        }
    }

    public Dictionary<int,PicturebookInfo> PicturebookInfoDic
    {
        get
        {
            return this.mPicturebookInfoDic;
        }
    }

    public List<int> ItemIdList
    {
        get
        {
            return this.mItemIdList;
        }
    }

    public List<int> MaxQualityList
    {
        get
        {
            return this.mMaxQualityList;
        }
    }

    public List<float> MaxSizeList
    {
        get
        {
            return this.mMaxSizeList;
        }
    }

       

    /// <summary>
    /// Null for an item that was never recorded.
    /// </summary>
    public PicturebookInfo GetPicturebookInfo(int item_id)
    {
        if (this.mPicturebookInfoDic.ContainsKey(item_id))
        {
            return this.mPicturebookInfoDic[item_id];
        }
        return null;
    }

    public bool IsNull()
    {
        return false;
    }

    public void CleanupNullModel()
    {
        // Clears only the dictionary; the lists are rebuilt from it at the next serialization.
        this.mPicturebookInfoDic.Clear();
    }

    public void OnBeforeSerialize()
    {
        this.mItemIdList.Clear();
        this.mMaxQualityList.Clear();
        this.mMaxSizeList.Clear();
        foreach (KeyValuePair<int,PicturebookInfo> pair in this.mPicturebookInfoDic)
        {
            mItemIdList.Add(pair.Key);
            mMaxQualityList.Add(pair.Value.MaxQuality);
            mMaxSizeList.Add(pair.Value.MaxSize);
        }
    }

    public void OnAfterDeserialize()
    {
        this.mPicturebookInfoDic = new Dictionary<int, PicturebookInfo>();
        // Pairs entries by position up to the shortest list, so extra values in a longer list are
        // dropped. A repeated item id makes Dictionary.Add throw.
        for(int i = 0; i != Mathf.Min(mItemIdList.Count, mMaxQualityList.Count,mMaxSizeList.Count); i++)
        {
            PicturebookInfo info =new PicturebookInfo();
            info.MaxQuality = mMaxQualityList[i];
            info.MaxSize = mMaxSizeList[i];
            mPicturebookInfoDic.Add(mItemIdList[i],info);
        }
    }

    /// <summary>
    /// Existing entries keep the larger quality, and the larger size only in Bug and Fish books;
    /// since &amp;&amp; binds tighter than ||, both halves need a larger size. For example, stored
    /// quality 2 and size 10 in a Fish book, met by an item of quality 3 and size 12, become 3 and
    /// 12. Existing entries are updated without the HasQuality check.
    /// </summary>
    public void GetItemInfoUpdate(ItemModel item)
    {
        if (this.mPicturebookInfoDic.ContainsKey(item.Master.Id))
        {
            if(this.mPicturebookInfoDic[item.Master.Id].MaxQuality < item.Quality)
            {
                this.mPicturebookInfoDic[item.Master.Id].MaxQuality = item.Quality;
            }

            if (this.mPicturebookInfoDic[item.Master.Id].MaxSize < item.Size && this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Bug||
                this.mPicturebookInfoDic[item.Master.Id].MaxSize < item.Size && this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Fish)
            {
                this.mPicturebookInfoDic[item.Master.Id].MaxSize = item.Size;
            }

            
        }
        else
        {
            if (item.Master.HasQuality == false)
            {
                return;
            }

            PicturebookInfo info = new PicturebookInfo();
            info.MaxQuality = item.Quality;

            // Other book types leave MaxSize at 0.
            if (this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Bug||
                this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Fish)
            {
                info.MaxSize = item.Size;
            }

            this.mPicturebookInfoDic.Add(item.Master.Id, info);
            
        }
    }

    /// <summary>
    /// Same merge, by item id; the ItemModel is built only to read HasQuality for a new entry. With
    /// the default size of 0, a call never raises a stored size, and a new Bug or Fish entry starts
    /// at 0.
    /// </summary>
    public void GetItemInfoUpdate(int item_id,int quality,float size = 0f)
    {
        if (this.mPicturebookInfoDic.ContainsKey(item_id))
        {
            if (this.mPicturebookInfoDic[item_id].MaxQuality < quality)
            {
                this.mPicturebookInfoDic[item_id].MaxQuality = quality;
            }

            if (this.mPicturebookInfoDic[item_id].MaxSize < size && this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Bug ||
                this.mPicturebookInfoDic[item_id].MaxSize < size && this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Fish)
            {
                this.mPicturebookInfoDic[item_id].MaxSize = size;
            }
        }
        else
        {
            ItemModel item = new ItemModel(item_id);
            if (item.Master.HasQuality == false)
            {
                return;
            }
            PicturebookInfo info = new PicturebookInfo();
            info.MaxQuality = quality;

            if (this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Bug ||
                this.Type == Define.UI.PictureBook.PictureBookTypeEnum.Fish)
            {
                info.MaxSize = size;
            }

            this.mPicturebookInfoDic.Add(item_id, info);
        }
    }
}
