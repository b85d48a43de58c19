/*
 * Holds one building's master data: parent id and level, sprite, name and description text ids,
 * construction days, and whether it has seasons or is permanent. The constructor copies each value
 * from a CBuildingData.SBuildingData record, and the properties return them unchanged.
 */
using UnityEngine;

/*
 * 建物のマスターモデル.
 */
public class BuildingMasterModel : IMasterModel {
    private readonly int mId;
    /// <summary>
    /// ParentId and Level are stored as given; nothing here checks that the parent exists.
    /// </summary>
    private readonly int mParentId;
    private readonly int mLevel;
    private readonly int mSpriteId;
    private readonly int mNameId;
    private readonly int mDescriptionId;
    private readonly int mConstructionDay;
    private readonly bool mHasSeason;
    private readonly bool mIsPermanent;

    public BuildingMasterModel( CBuildingData.SBuildingData building ) {
        mId                 = building.mId;
        mParentId           = building.mParentId;
        mLevel              = building.mLevel;
        mSpriteId           = building.mSpriteId;
        mNameId             = building.mNameId;
        // The record spells this field mDescriptionID with a capital D, unlike this model's
        // mDescriptionId.
        mDescriptionId      = building.mDescriptionID;
        mConstructionDay    = building.mConstructionDay;
        mHasSeason          = building.mHasSeason;
        mIsPermanent        = building.mIsPermanent;
    }

    public int Id {
        get{ return mId; }
    }

    public int ParentId {
        get{ return mParentId; }
    }

    public int Level {
        get{ return mLevel; }
    }

    public int SpriteId {
        get{ return mSpriteId; }
    }

    public int NameId {
        get{ return mNameId; }
    }

    public int DescriptionId {
        get{ return mDescriptionId; }
    }

    public int ConstructionDay {
        get{ return mConstructionDay; }
    }

    public bool HasSeason {
        get{ return mHasSeason; }
    }

    public bool IsPermanent {
        get{ return mIsPermanent; }
    }
}
