/// <summary>
/// Holds one furniture shop row copied unchanged from its raw struct: a furniture id, a price, a
/// DLC index and five material slots. Each material is split across two parallel fields,
/// MaterialItemIdN and MaterialNumN with the same N, so a caller reading a requirement must pair
/// them by that number. Nothing here gathers them into a list, skips unused slots or checks that
/// counts are positive, so whatever value the data uses for an empty slot comes through as it is.
/// Every field is readonly and each property returns its field.
/// </summary>
public class FurnitureShopMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mFurnitureId;
    private readonly int mMaterialItemId1;
    private readonly int mMaterialItemId2;
    private readonly int mMaterialItemId3;
    private readonly int mMaterialItemId4;
    private readonly int mMaterialItemId5;
    private readonly int mMaterialNum1;
    private readonly int mMaterialNum2;
    private readonly int mMaterialNum3;
    private readonly int mMaterialNum4;
    private readonly int mMaterialNum5;
    private readonly int mPrice;
    private readonly int mDLCIndex;

    public FurnitureShopMasterModel(CFurnitureShopData.SFurnitureShopData furniture_shop)
    {
        mId = furniture_shop.mId;
        mFurnitureId = furniture_shop.mFurnitureId;
        mMaterialItemId1 = furniture_shop.mMaterialItemId1;
        mMaterialItemId2 = furniture_shop.mMaterialItemId2;
        mMaterialItemId3 = furniture_shop.mMaterialItemId3;
        mMaterialItemId4 = furniture_shop.mMaterialItemId4;
        mMaterialItemId5 = furniture_shop.mMaterialItemId5;
        mMaterialNum1 = furniture_shop.mMaterialNum1;
        mMaterialNum2 = furniture_shop.mMaterialNum2;
        mMaterialNum3 = furniture_shop.mMaterialNum3;
        mMaterialNum4 = furniture_shop.mMaterialNum4;
        mMaterialNum5 = furniture_shop.mMaterialNum5;
        mPrice = furniture_shop.mPrice;
        mDLCIndex = furniture_shop.mDLCIndex;
    }

    public int Id => mId;

    public int FurnitureId => mFurnitureId;

    public int MaterialItemId1 => mMaterialItemId1;

    public int MaterialItemId2 => mMaterialItemId2;

    public int MaterialItemId3 => mMaterialItemId3;

    public int MaterialItemId4 => mMaterialItemId4;

    public int MaterialItemId5 => mMaterialItemId5;

    public int MaterialNum1 => mMaterialNum1;

    public int MaterialNum2 => mMaterialNum2;

    public int MaterialNum3 => mMaterialNum3;

    public int MaterialNum4 => mMaterialNum4;

    public int MaterialNum5 => mMaterialNum5;

    public int Price => mPrice;

    public int DLCIndex => mDLCIndex;
}
