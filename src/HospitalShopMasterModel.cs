/// <summary>
/// Holds one hospital shop row copied unchanged from its raw struct: the item for sale, its price,
/// and ids for a daily sale group, a needed item and an event. No value is checked, so any sentinel
/// the data uses passes through as it is.
/// </summary>
public class HospitalShopMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mItemId;
    private readonly int mPrice;
    private readonly int mDailySaleGroupId;
    private readonly int mNeedItemId;
    private readonly int mEndEventId;

    public HospitalShopMasterModel(CHospitalShopData.SHospitalShopData hospital_shop)
    {
        mId = hospital_shop.mId;
        mItemId = hospital_shop.mItemId;
        mPrice = hospital_shop.mPrice;
        mDailySaleGroupId = hospital_shop.mDailySaleGroupId;
        mNeedItemId = hospital_shop.mNeedItemId;
        mEndEventId = hospital_shop.mEndEventId;
    }

    public int Id => mId;

    public int ItemId => mItemId;

    public int Price => mPrice;

    public int DailySaleGroupId => mDailySaleGroupId;

    public int NeedItemId => mNeedItemId;

    public int EndEventId => mEndEventId;
}
