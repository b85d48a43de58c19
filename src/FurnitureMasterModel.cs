/// <summary>
/// Holds one furniture record copied unchanged from its raw struct, with Id taken from mFurnitureId
/// rather than an mId field. SizeX and SizeZ are kept as separate ints, and ItemId and Category
/// refer to other records. No value is checked or converted, and every field is readonly.
/// </summary>
public class FurnitureMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mType;
    private readonly int mSizeX;
    private readonly int mSizeZ;
    private readonly int mGimmickType;
    private readonly int mEffectId;
    private readonly int mItemId;
    private readonly int mCategory;

    public FurnitureMasterModel(CFurnitureData.SFurnitureData furniture)
    {
        mId = furniture.mFurnitureId;
        mType = furniture.mType;
        mSizeX = furniture.mSizeX;
        mSizeZ = furniture.mSizeZ;
        mGimmickType = furniture.mGimmickType;
        mEffectId = furniture.mEffectId;
        mItemId = furniture.mItemId;
        mCategory = furniture.mCategory;
    }

    public int Id => mId;

    public int Type => mType;

    public int SizeX => mSizeX;

    public int SizeZ => mSizeZ;

    public int GimmickType => mGimmickType;

    public int EffectId => mEffectId;

    public int ItemId => mItemId;

    public int Category => mCategory;
}
