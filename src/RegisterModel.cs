/*
 * Keeps the shop's money records. Expenditure is stored as totals per year and season in a
 * dictionary, and income as entries per year, season and item id in a list. Unity cannot serialize
 * the dictionary, so OnBeforeSerialize copies it into two parallel lists and OnAfterDeserialize
 * rebuilds it from them. Adding to an existing record sums into it under a cap.
 * MergePrevYearWithFirstYear folds the records of earlier years into year 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 店での売上/出費
/// </summary>
[Serializable]
public class RegisterModel : INullableModel, ISerializationCallbackReceiver
{
    /// <summary>
    /// Both collections start empty, so the add methods can run before any load.
    /// </summary>
    public RegisterModel()
    {
        mDictionaryTotalExpendditure =
            new Dictionary<MultiKeyTotalExpendditure, int>();

        mListRegister =
            new List<ValueInfoDesc>();
    }

    /// <summary>
    /// This is the live store of expenditure totals; on load it is rebuilt from the two lists
    /// below.
    /// </summary>
    [SerializeField]
    Dictionary<MultiKeyTotalExpendditure, int> mDictionaryTotalExpendditure = null;

    [SerializeField] List<ValueInfoDesc> mListRegister = null;

    /// <summary>
    /// These are parallel lists: key i pairs with value i, and they exist only for saving the
    /// dictionary.
    /// </summary>
    [SerializeField] List<int> mTotalExpendditureList = new List<int>();
    [SerializeField] List<MultiKeyTotalExpendditure> mMultiKeyTotalExpendditureList = new List<MultiKeyTotalExpendditure>();

    public Dictionary<MultiKeyTotalExpendditure, int> DictionaryTotalExpendditure { get { return mDictionaryTotalExpendditure; } }
    public List<ValueInfoDesc> ListRegister { get { return mListRegister; } }

    [Serializable]
    public struct ValueInfoDesc
    {
        public int
            mYears; //西暦
        public Define.Time.SeasonEnum
            mSeason; //季節
        public Define.UI.PictureBook.PictureBookTypeEnum
            mType; //Defineに記載
        public int
            mItemId; //料理 - 作物 - 料理レシピ - 素材 - 道具
        public int
            mItemNum; //個数(基本1)
        public int
            mValue; //金額(売り上げ/出費)

        /// <summary>
        /// Runs after a sum; it caps the value at MAX_MONEY and the count at
        /// MAX_STACK_FOR_REGISTER.
        /// </summary>
        public void CorrectExcess()
        {
            mValue = Mathf.Min(mValue, Define.Character.Player.MAX_MONEY);
            mItemNum = Mathf.Min(mItemNum, Define.Item.MAX_STACK_FOR_REGISTER);
        }
    }

    //辞書型のキー（シリアライズ化出来ないので独自型を作成）
    [Serializable]
    public struct MultiKeyTotalExpendditure
    {
        public int mYears;
        public Define.Time.SeasonEnum mSeason;
    }

    /// <summary>
    /// 空オブジェクト判定
    /// </summary>
    public bool IsNull()
    {
        //常にnullではないため-falseにしています
        return false;
    }

    public void CleanupNullModel()
    {
    }

    /// <summary>
    /// Saveする時に自動で呼び出される
    /// </summary>
    public void OnBeforeSerialize()
    {
        // Both lists are cleared first so that repeated saves don't append the same pairs again.
        mMultiKeyTotalExpendditureList.Clear();
        mTotalExpendditureList.Clear();

        foreach (KeyValuePair<MultiKeyTotalExpendditure, int> pair in mDictionaryTotalExpendditure)
        {
            mMultiKeyTotalExpendditureList.Add(pair.Key);
            mTotalExpendditureList.Add(pair.Value);
        }
    }

    /// <summary>
    /// Loadする時に自動で呼び出される
    /// </summary>
    public void OnAfterDeserialize()
    {
        mDictionaryTotalExpendditure =
            new Dictionary<MultiKeyTotalExpendditure, int>();

        // The loop stops at the shorter list, so an unmatched key or value is dropped.
        for (int i = 0; i != Mathf.Min(mMultiKeyTotalExpendditureList.Count, mTotalExpendditureList.Count); i++)
        {
            MultiKeyTotalExpendditure tKey = new MultiKeyTotalExpendditure();
            tKey.mSeason = mMultiKeyTotalExpendditureList[i].mSeason;
            tKey.mYears = mMultiKeyTotalExpendditureList[i].mYears;

            mDictionaryTotalExpendditure.Add(tKey, mTotalExpendditureList[i]);
        }

    }

    public void AddExpendditure(int money, TimeModel now_time)
    {
        AddExpenditure(now_time.Year, now_time.Season, money);
    }

    public void AddItem(ItemModel item, TimeModel now_time)
    {
        // The recorded value is selling price times count: a price of 120 and 3 items record 360.
        AddIncome(now_time.Year, now_time.OriginalSeason, item.Id, item.Count, item.SellingPrice * item.Count);
    }

    public void MergePrevYearWithFirstYear(int year)
    {
        // Expenditure and income are merged separately; each folds the years from year - 1 down to
        // 2 into year 1.
        MergePrevYearExpenditureWithFirstYear(year);
        MergePrevYearIncomeWithFirstYear(year);
    }

    private void MergePrevYearExpenditureWithFirstYear(int year)
    {
        //１年目になるまで遡る
        while (year > 2)
        {
            // Example with year 4: the loop handles 3 and then 2 and stops, leaving year 1 and
            // year 4 as they are.
            year--;

            //記録が無い場合は飛ばす
            KeyValuePair<MultiKeyTotalExpendditure, int>[] time_info =
                mDictionaryTotalExpendditure.Where(value => value.Key.mYears == year).ToArray();
            // The year's entries are copied out before removal so they can be added again under
            // year 1.
            if (time_info.Length == 0) continue;

            //辞書から先年の記録を全て削除
            for (int i = 0; i < 4; i++)
            {
                // Removes the keys for seasons 0 to 3 of that year.
                MultiKeyTotalExpendditure tKey = new MultiKeyTotalExpendditure();
                tKey.mYears = year;
                tKey.mSeason = (Define.Time.SeasonEnum)i;

                mDictionaryTotalExpendditure.Remove(tKey);
            }

            //１年目の日に記録し直し
            for (int i = 0; i < time_info.Length; i++)
            {
                // Adding again under year 1 sums with the existing year-1 total and applies the
                // cap: 500 plus 200 in spring gives 700.
                AddExpenditure(1, time_info[i].Key.mSeason, time_info[i].Value);
            }
        }
    }

    private void MergePrevYearIncomeWithFirstYear(int year)
    {
        //１年目になるまで遡る
        while (year > 2)
        {
            year--;

            //記録が無い場合は飛ばす
            ValueInfoDesc[] time_info =
                mListRegister.Where(value => value.mYears == year).ToArray();
            if (time_info.Length == 0) continue;

            //リストから先年の記録を全て削除
            mListRegister.RemoveAll(value => value.mYears == year);

            //１年目の日に記録し直し
            for (int i = 0; i < time_info.Length; i++)
            {
                // AddIncome merges into year 1's entry with the same season and item, adding count
                // and value.
                AddIncome(1, time_info[i].mSeason, time_info[i].mItemId, time_info[i].mItemNum, time_info[i].mValue);
            }
        }
    }
    void AddExpenditure(int year, Define.Time.SeasonEnum season, int expenditure)
    {
        MultiKeyTotalExpendditure tKey = new MultiKeyTotalExpendditure();
        tKey.mYears = year;
        tKey.mSeason = season;

        // An existing total is increased and capped at MAX_MONEY_FOR_REGISTER; a new one is capped
        // on its own.
        if (mDictionaryTotalExpendditure.ContainsKey(tKey) == true)
        {
            mDictionaryTotalExpendditure[tKey] =
                Mathf.Min
                (
                    SystemUtility.GetValue(mDictionaryTotalExpendditure, tKey, 0)
                        + expenditure //既に入っている総売り上げ/出費で初期化して足す
                    , Define.Character.Player.MAX_MONEY_FOR_REGISTER
                );
        }
        else
        {
            expenditure = Mathf.Min(expenditure, Define.Character.Player.MAX_MONEY_FOR_REGISTER);
            mDictionaryTotalExpendditure.Add(tKey, expenditure);
        }
    }

    void AddIncome(int year, Define.Time.SeasonEnum season, int item_id, int item_count, int item_amount)
    {
        ValueInfoDesc tInfoDesc = new ValueInfoDesc();

        // A linear search for the entry with the same year, season and item id.
        for (int i = 0; i < mListRegister.Count; i++)
        {

            if (mListRegister[i].mYears != year) continue;
            if (mListRegister[i].mSeason != season) continue;
            if (mListRegister[i].mItemId != item_id) continue;

            tInfoDesc = mListRegister[i];
            tInfoDesc.mItemNum += item_count;
            tInfoDesc.mValue += item_amount;
            tInfoDesc.CorrectExcess();

            // The list indexer returns a copy of the struct, so the changed copy must be written
            // back.
            mListRegister[i] = tInfoDesc;

            return;

        }

        //存在していない場合は新規登録
        tInfoDesc.mYears = year;
        // With no match, tInfoDesc still holds the default value and becomes the new entry.
        tInfoDesc.mSeason = season;
        tInfoDesc.mItemId = item_id;
        tInfoDesc.mItemNum = item_count;
        tInfoDesc.mValue = item_amount;
        tInfoDesc.CorrectExcess();

        mListRegister.Add(tInfoDesc);
    }
}
