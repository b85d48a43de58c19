/*
 * Holds one quest's master row as read-only values, copied field by field from a
 * CQuestData.SQuestData record. The values are the character who offers the quest, its season, the
 * item table ids for what is requested and what is rewarded, a likability amount, and a text id
 * for each stage of the exchange. No value is checked or converted, and every getter returns its
 * stored field as is.
 */
using UnityEngine;



public class QuestMasterModel : IMasterModel
{
    public QuestMasterModel( CQuestData.SQuestData quest )
    {
        mId                   = quest.mQuestId;
        mCharacterId          = quest.mCharacterId;
        mSeason               = quest.mSeason;
        mRequestItemTableId   = quest.mRequestItemTableId;
        mRewardItemTableId    = quest.mRewardItemTableId;
        // Copied without a range check, so a negative likability value passes through unchanged.
        mAdditionalLikability = quest.mAdditionalLikability;
        // Offer and acceptance each carry two text ids. Refusal, check, reception, unaccepted and
        // complete carry one each.
        mOfferTextId1         = quest.mOfferTextId1;
        mOfferTextId2         = quest.mOfferTextId2;
        mAcceptanceTextId1    = quest.mAcceptanceTextId1;
        mAcceptanceTextId2    = quest.mAcceptanceTextId2;
        mRefusalTextId        = quest.mRefusalTextId;
        mCheckTextId          = quest.mCheckTextId;
        mReceptionTextId      = quest.mReceptionTextId;
        mUnacceptedTextId     = quest.mUnacceptedTextId;
        mCompleteTextId       = quest.mCompleteTextId;
    }



    public int Id { get { return mId ; } }
    public int CharacterId { get { return mCharacterId ; } }
    public int Season { get { return mSeason ; } }
    public int RequestItemTableId { get { return mRequestItemTableId ; } }
    public int RewardItemTableId { get { return mRewardItemTableId ; } }
    public int AdditionalLikability { get { return mAdditionalLikability ; } }
    public int OfferTextId1 { get { return mOfferTextId1 ; } }
    public int OfferTextId2 { get { return mOfferTextId2 ; } }
    public int AcceptanceTextId1 { get { return mAcceptanceTextId1 ; } }
    public int AcceptanceTextId2 { get { return mAcceptanceTextId2 ; } }
    public int RefusalTextId { get { return mRefusalTextId ; } }
    public int CheckTextId { get { return mCheckTextId ; } }
    public int ReceptionTextId { get { return mReceptionTextId ; } }
    public int UnacceptedTextId { get { return mUnacceptedTextId ; } }
    public int CompleteTextId { get { return mCompleteTextId ; } }



    /// <summary>
    /// Every field defaults to 0, but the single constructor assigns each one, so these defaults
    /// are never seen.
    /// </summary>
    private readonly int mId = 0 ;

    private readonly int mCharacterId = 0 ;

    private readonly int mSeason = 0 ;

    private readonly int mRequestItemTableId = 0 ;

    private readonly int mRewardItemTableId = 0 ;

    private readonly int mAdditionalLikability = 0 ;

    private readonly int mOfferTextId1 = 0 ;

    private readonly int mOfferTextId2 = 0 ;

    private readonly int mAcceptanceTextId1 = 0 ;

    private readonly int mAcceptanceTextId2 = 0 ;

    private readonly int mRefusalTextId = 0 ;

    private readonly int mCheckTextId = 0 ;

    private readonly int mReceptionTextId = 0 ;

    private readonly int mUnacceptedTextId = 0 ;

    private readonly int mCompleteTextId = 0 ;
}
