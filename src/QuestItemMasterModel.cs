/*
 * Holds one row of a quest item table as read-only values: the table it belongs to, the item, its
 * Weight and its RewardCount. Id is copied from mQuestItemId. No value is checked or converted.
 */
using UnityEngine;



public class QuestItemMasterModel : IMasterModel
{
    public QuestItemMasterModel( CQuestItemData.SQuestItemData quest_item )
    {
        mId           = quest_item.mQuestItemId ;
        mTableId      = quest_item.mTableId ;
        mItemId       = quest_item.mItemId ;
        mWeight       = quest_item.mWeight ;
        mRewardCount  = quest_item.mRewardCount ;
    }



    public int Id { get { return mId ; } }
    public int TableId { get { return mTableId ; } }
    public int ItemId { get { return mItemId ; } }
    public int Weight { get { return mWeight ; } }
    public int RewardCount { get { return mRewardCount ; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0 ;
    private readonly int mTableId = 0 ;
    private readonly int mItemId = 0 ;
    private readonly int mWeight = 0 ;
    private readonly int mRewardCount = 0 ;
}
