/*
 * Holds one map's master-data row as read-only values, all copied once in the constructor from a
 * CMapData.SMapData record. GetCameraEffectId is the only logic. It checks the weather before the
 * time of day: shower or disaster weather gives the shower effect and rain gives the rainy effect.
 * Only in other weather does the hour choose between the night effect and the day effect.
 */
using UnityEngine;



public class MapMasterModel : IMasterModel
{
    public MapMasterModel( CMapData.SMapData map )
    {
        mId = map.mMapId;
        mAreaId = map.mAreaId;
        mMapNameId = map.mMapNameId;
        mLayoutFloorId = map.mLayoutFloorId;
        mMineId = map.mMineId;
        mLowerMapId = map.mLowerMapId;
        mUpperMapId = map.mUpperMapId;
        mIsOutdoor = map.mIsOutdoor;
        mIsOutdoorFurniture = map.mIsOutdoorFurniture;
        mHasGround = map.mHasGround;
        mHasSeason = map.mHasSeason;
        mIsPermanent = map.mIsPermanent;
        mDayCameraEffectId = map.mDayCameraEffectId;
        mNightCameraEffectId = map.mNightCameraEffectId;
        mRainyCameraEffectId = map.mRainyCameraEffectId;
        mShowerCameraEffectId = map.mShowerCameraEffectId;
    }



    public int Id { get { return mId; } }

    public int AreaId { get { return mAreaId; } }

    public int MapNameId { get { return mMapNameId; } }

    public int LayoutFloorId { get { return mLayoutFloorId; } }

    public int MineId { get { return mMineId; } }

    public int LowerMapId { get { return mLowerMapId; } }

    public int UpperMapId { get { return mUpperMapId; } }

    public bool IsOutdoor { get { return mIsOutdoor; } }

    public bool IsOutdoorFurniture { get { return mIsOutdoorFurniture; } }

    public bool HasGround { get { return mHasGround; } }

    public bool HasSeason { get { return mHasSeason; } }

    public bool IsPermanent { get { return mIsPermanent; } }

    /// <summary>
    /// Weather outranks the clock. For example, Rainy at any hour returns mRainyCameraEffectId
    /// without calling TimeUtility. Any weather other than rainy, shower or disaster falls through
    /// to the night and late-night test.
    /// </summary>
    public int GetCameraEffectId( Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, int hour, int minute )
    {
        // Disaster has no field of its own and reuses the shower effect.
        if( weather == Define.Weather.TypeEnum.Shower || weather == Define.Weather.TypeEnum.Disaster )
        {
            return mShowerCameraEffectId;
        }
        if( weather == Define.Weather.TypeEnum.Rainy )
        {
            return mRainyCameraEffectId;
        }

        // The night and late-night ranges both map to the one night effect. The boundaries that
        // TimeUtility applies for the given season decide where the day effect stops.
        if( TimeUtility.IsNight( season, hour, minute ) || TimeUtility.IsLateNight( season, hour, minute ) )
        {
            return mNightCameraEffectId;
        }

        return mDayCameraEffectId;
    }



    private readonly int mId = 0;

    private readonly int mAreaId = 0;

    private readonly int mMapNameId = 0;

    private readonly int mLayoutFloorId = 0;

    private readonly int mMineId = 0;

    private readonly int mLowerMapId = 0;

    private readonly int mUpperMapId = 0;

    private readonly bool mIsOutdoor = false;

    private readonly bool mIsOutdoorFurniture = false;

    private readonly bool mHasGround = false;

    private readonly bool mHasSeason = false;

    private readonly bool mIsPermanent = false;

    /// <summary>
    /// The four camera effect ids default to 0, but the constructor assigns every one of them.
    /// </summary>
    private readonly int mDayCameraEffectId = 0;

    private readonly int mNightCameraEffectId = 0;

    private readonly int mRainyCameraEffectId = 0;

    private readonly int mShowerCameraEffectId = 0;
}
