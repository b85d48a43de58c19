/// <summary>
/// Wraps one furniture category record: its Id comes from the record's mFURNITURE_CATEGORY field,
/// and it keeps a name text id.
/// </summary>
public class FurnitureCategoryMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mNameId;

    public FurnitureCategoryMasterModel(CFurnitureCategoryData.SFurnitureCategoryData furniture_type)
    {
        mId = furniture_type.mFURNITURE_CATEGORY;
        mNameId = furniture_type.mNameId;
    }

    public int Id => mId;

    public int NameId => mNameId;
}
