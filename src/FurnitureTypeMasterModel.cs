/// <summary>
/// Wraps one furniture type record: its Id comes from the mFURNITURE_TYPE field, and it keeps the
/// name text id.
/// </summary>
public class FurnitureTypeMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mNameId;

    public FurnitureTypeMasterModel(CFurnitureTypeData.SFurnitureTypeData furniture_type)
    {
        mId = furniture_type.mFURNITURE_TYPE;
        mNameId = furniture_type.mNameId;
    }

    public int Id => mId;

    public int NameId => mNameId;
}
