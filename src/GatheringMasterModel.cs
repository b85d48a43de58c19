/// <summary>
/// Holds one gathering record copied unchanged from its raw struct, with Id taken from
/// mGatheringId. Rarity, season and the various ids are stored without checks. Every field is
/// readonly and each property returns its field.
/// </summary>
public class GatheringMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mRarity;
    private readonly int mSeason;
    private readonly int mAtlasId;
    private readonly int mSpriteId;
    private readonly int mItemId;
    private readonly int mNameId;

    public GatheringMasterModel(CGatheringData.SGatheringData gathering)
    {
        mId = gathering.mGatheringId;
        mRarity = gathering.mRarity;
        mSeason = gathering.mSeason;
        mAtlasId = gathering.mAtlasId;
        mSpriteId = gathering.mSpriteId;
        mItemId = gathering.mItemId;
        mNameId = gathering.mNameId;
    }

    public int Id => mId;

    public int Rarity => mRarity;

    public int Season => mSeason;

    public int AtlasId => mAtlasId;

    public int SpriteId => mSpriteId;

    public int ItemId => mItemId;

    public int NameId => mNameId;
}
