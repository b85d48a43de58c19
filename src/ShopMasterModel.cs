/*
 * Gives one common read-only shape to rows from eight shop tables, with one constructor per record
 * type. Callers can then treat every shop entry alike through the same six properties. Each
 * constructor copies the id, item and price, and sets to -1 the fields its source does not supply.
 */
using UnityEngine;



public class ShopMasterModel : IMasterModel
{
    public ShopMasterModel( CChickenShopData.SChickenShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        // The chicken, cattle-and-sheep, korobokkur and fishing-tackle records supply no season,
        // so their Season is -1 rather than the field default of 0.
        mSeason = -1 ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CCattleAndSheepShopData.SCattleAndSheepShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = -1 ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CKorobokkurShopData.SKorobokkurShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = -1 ;
        mDLCIndex = -1 ;
        // The korobokkur record is the only one that supplies an event id; every other constructor
        // sets EventId to -1.
        mEventId = data.mEventId ;
    }

    public ShopMasterModel( CMaterialShopData.SMaterialShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = data.mSeason ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CMineralShopData.SMineralShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = data.mSeason ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CRestaurantShopData.SRestaurantShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = data.mSeason ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CVarietyShopData.SVarietyShopData data )
    {
        // The variety record names its id mVarietyId, and it is the only record that supplies a
        // DLC index.
        mId = data.mVarietyId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = data.mSeason ;
        mDLCIndex = data.mDLCIndex ;
        mEventId = -1 ;
    }

    public ShopMasterModel( CFishingTackleShopData.SFishingTackleShopData data )
    {
        mId = data.mId ;
        mItemId = data.mItemId ;
        mPrice = data.mPrice ;
        mSeason = -1 ;
        mDLCIndex = -1 ;
        mEventId = -1 ;
    }



    public int Id { get { return mId ; } }
    public int ItemId { get { return mItemId ; } }
    public int Price { get { return mPrice ; } }
    public int Season { get { return mSeason ; } }
    public int DLCIndex { get { return mDLCIndex ; } }
    public int EventId { get { return mEventId ; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0 ;
    private readonly int mItemId = 0 ;
    private readonly int mPrice = 0 ;
    /// <summary>
    /// These defaults are never seen, because every constructor assigns all six fields.
    /// </summary>
    private readonly int mSeason = 0 ;
    private readonly int mDLCIndex = -1 ;
    private readonly int mEventId = -1 ;
}
