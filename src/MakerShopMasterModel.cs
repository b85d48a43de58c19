/// <summary>
/// Holds one maker shop row copied unchanged from its raw struct: a building id, a price and five
/// material slots, with the row's own Id kept apart from BuildingId. As in the furniture shop row,
/// each requirement is split into MaterialItemIdN and MaterialNumN with the same N, and callers
/// must pair them by that number. The model neither skips unused slots nor checks the counts, so
/// any sentinel for an empty slot passes through. Every field is readonly and each property returns
/// it directly.
/// </summary>
public class MakerShopMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mBuildingId;
    private readonly int mPrice;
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

    public MakerShopMasterModel(CMakerShopData.SMakerShopData maker_shop)
    {
        mId = maker_shop.mId;
        mBuildingId = maker_shop.mBuildingId;
        mPrice = maker_shop.mPrice;
        mMaterialItemId1 = maker_shop.mMaterialItemId1;
        mMaterialItemId2 = maker_shop.mMaterialItemId2;
        mMaterialItemId3 = maker_shop.mMaterialItemId3;
        mMaterialItemId4 = maker_shop.mMaterialItemId4;
        mMaterialItemId5 = maker_shop.mMaterialItemId5;
        mMaterialNum1 = maker_shop.mMaterialNum1;
        mMaterialNum2 = maker_shop.mMaterialNum2;
        mMaterialNum3 = maker_shop.mMaterialNum3;
        mMaterialNum4 = maker_shop.mMaterialNum4;
        mMaterialNum5 = maker_shop.mMaterialNum5;
    }

    public int Id => mId;

    public int BuildingId => mBuildingId;

    public int Price => mPrice;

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
}
