/*
 * Holds one restaurant shop entry as read-only values copied from a CRestaurantShopData record:
 * item, price, season and weight. ShopMasterModel can also be built from this record type, but it
 * drops the weight and sets its DLC index and event id to -1.
 */
using UnityEngine;



public class RestaurantShopMasterModel : IMasterModel
{
    public RestaurantShopMasterModel( CRestaurantShopData.SRestaurantShopData restaurant_shop )
    {
        mId       = restaurant_shop.mId ;
        mItemId   = restaurant_shop.mItemId ;
        mPrice    = restaurant_shop.mPrice ;
        mSeason   = restaurant_shop.mSeason ;
        mWeight   = restaurant_shop.mWeight ;
    }



    public int Id { get { return mId; } }

    public int ItemId { get { return mItemId; } }

    public int Price { get { return mPrice; } }
    
    public int Season { get { return mSeason; } }

    public int Weight { get { return mWeight; } }



    // 初期化時点で設定済みのフィールド
    private readonly int mId = 0;

    private readonly int mItemId = 0;

    private readonly int mPrice = 0;

    private readonly int mSeason = 0;

    private readonly int mWeight = 0;
}
