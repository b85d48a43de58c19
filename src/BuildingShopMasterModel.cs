/*
 * Holds one building shop entry: the building it sells, its price, and five material slots stored
 * as paired item id and count fields. The constructor copies each value from a
 * CBuildingShopData.SBuildingShopData record into readonly fields, which the properties expose
 * unchanged.
 */
using UnityEngine;

/*
 * 建物ショップのマスターモデル.
 */
public class BuildingShopMasterModel : IMasterModel {
    private readonly int mId;
    private readonly int mBuildingId;
    /// <summary>
    /// Price is an int, and no range is checked here.
    /// </summary>
    private readonly int mPrice;
    /// <summary>
    /// Slots are paired by number, so MaterialItemId1 goes with MaterialNum1 and so on through 5.
    /// There is no array, so a caller that needs every material must read all five pairs one by
    /// one.
    /// </summary>
    private readonly int mMaterialItemId1;
    private readonly int mMaterialItemId2;
    private readonly int mMaterialItemId3;
    private readonly int mMaterialItemId4;
    private readonly int mMaterialItemId5;
    /// <summary>
    /// Counts are stored as given; how an unused slot is marked is left to the data and to the
    /// callers.
    /// </summary>
    private readonly int mMaterialNum1;
    private readonly int mMaterialNum2;
    private readonly int mMaterialNum3;
    private readonly int mMaterialNum4;
    private readonly int mMaterialNum5;

    public BuildingShopMasterModel( CBuildingShopData.SBuildingShopData building_shop ) {
        mId             = building_shop.mId;
        mBuildingId     = building_shop.mBuildingId;
        mPrice          = building_shop.mPrice;
        mMaterialItemId1 = building_shop.mMaterialItemId1;
        mMaterialItemId2 = building_shop.mMaterialItemId2;
        mMaterialItemId3 = building_shop.mMaterialItemId3;
        mMaterialItemId4 = building_shop.mMaterialItemId4;
        mMaterialItemId5 = building_shop.mMaterialItemId5;
        mMaterialNum1 = building_shop.mMaterialNum1;
        mMaterialNum2 = building_shop.mMaterialNum2;
        mMaterialNum3 = building_shop.mMaterialNum3;
        mMaterialNum4 = building_shop.mMaterialNum4;
        mMaterialNum5 = building_shop.mMaterialNum5;
    }

    public int Id {
        get{ return mId; }
    }

    public int BuildingId {
        get{ return mBuildingId; }
    }

    public int Price {
        get{ return mPrice; }
    }

    public int MaterialItemId1 {
        get{ return mMaterialItemId1; }
    }

    public int MaterialItemId2 {
        get{ return mMaterialItemId2; }
    }

    public int MaterialItemId3 {
        get{ return mMaterialItemId3; }
    }

    public int MaterialItemId4 {
        get{ return mMaterialItemId4; }
    }

    public int MaterialItemId5 {
        get{ return mMaterialItemId5; }
    }

    public int MaterialNum1 {
        get{ return mMaterialNum1; }
    }

    public int MaterialNum2 {
        get{ return mMaterialNum2; }
    }

    public int MaterialNum3 {
        get{ return mMaterialNum3; }
    }

    public int MaterialNum4 {
        get{ return mMaterialNum4; }
    }

    public int MaterialNum5 {
        get{ return mMaterialNum5; }
    }
}
