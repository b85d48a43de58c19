/// <summary>
/// Holds one fish record copied unchanged from the raw fish data struct. The constructor does no
/// validation, defaulting or conversion, so the season, time window, weather and other codes keep
/// whatever values and sentinels the data uses. Every field is readonly and each property only
/// returns its field, so the model cannot change after construction.
/// </summary>
public class FishMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mItemId;
    private readonly bool mIsRandomQuality;
    private readonly int mQuality;
    private readonly int mSeason;
    private readonly int mStartTime;
    private readonly int mEndTime;
    private readonly int mWeather;
    private readonly int mPickPattern;
    private readonly int mSilhouetteId;
    private readonly int mBiteTime;

    public FishMasterModel(CFishData.SFishData fish)
    {
        mId = fish.mId;
        mItemId = fish.mItemId;
        mIsRandomQuality = fish.mIsRandomQuality;
        mQuality = fish.mQuality;
        mSeason = fish.mSeason;
        mStartTime = fish.mStartTime;
        mEndTime = fish.mEndTime;
        mWeather = fish.mWeather;
        mPickPattern = fish.mPickPattern;
        mSilhouetteId = fish.mSilhouetteId;
        mBiteTime = fish.mBiteTime;
    }

    public int Id => mId;

    public int ItemId => mItemId;

    public bool IsRandomQuality => mIsRandomQuality;

    public int Quality => mQuality;

    public int Season => mSeason;

    public int StartTime => mStartTime;

    public int EndTime => mEndTime;

    public int Weather => mWeather;

    public int PickPattern => mPickPattern;

    public int SilhouetteId => mSilhouetteId;

    public int BiteTime => mBiteTime;
}
