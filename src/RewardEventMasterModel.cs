/*
 * Holds one reward event entry: a picture book type, an achievement count and an event id, all
 * copied from a CRewardEventData record.
 */
using UnityEngine;



public class RewardEventMasterModel : IMasterModel
{
    public RewardEventMasterModel( CRewardEventData.SRewardEventData data )
    {
        mId = data.mId;

        // A negative type id skips the cast and leaves mItemType at its default,
        // PictureBookTypeEnum.None.
        if( data.mItemTypeId > -1 )
        {
            mItemType = ( Define.UI.PictureBook.PictureBookTypeEnum )data.mItemTypeId;
        }

        mAchievementCount = data.mAchievementCount;

        mEventId = data.mEventId;
    }



    public int Id { get { return mId; } }
    public Define.UI.PictureBook.PictureBookTypeEnum ItemType { get { return mItemType; } }
    public int AchievementCount { get { return mAchievementCount; } }
    public int EventId { get { return mEventId; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = -1;
    private readonly Define.UI.PictureBook.PictureBookTypeEnum mItemType = Define.UI.PictureBook.PictureBookTypeEnum.None;
    private readonly int mAchievementCount = -1;
    private readonly int mEventId = -1;
}
