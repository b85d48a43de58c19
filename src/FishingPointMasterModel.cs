/// <summary>
/// Holds one row linking a fishing point to a fish, copied unchanged from the raw data struct. The
/// row's own Id is kept apart from PointId and FishId. The five weights, the maximum count, and the
/// season, time and weather values pass through without validation or normalisation; nothing here
/// sums the weights or chooses among them. Every field is readonly.
/// </summary>
public class FishingPointMasterModel : IMasterModel
{
    private readonly int mId;
    private readonly int mPointId;
    private readonly int mFishId;
    private readonly int mMaxCount;
    private readonly int mSeason;
    private readonly int mStartTime;
    private readonly int mEndTime;
    private readonly int mWeather;
    private readonly int mWeight1;
    private readonly int mWeight2;
    private readonly int mWeight3;
    private readonly int mWeight4;
    private readonly int mWeight5;

    public FishingPointMasterModel(CFishingPoint.SFishingPoint fishing_point)
    {
        mId = fishing_point.mId;
        mPointId = fishing_point.mPointId;
        mFishId = fishing_point.mFishId;
        mMaxCount = fishing_point.mMaxCount;
        mSeason = fishing_point.mSeason;
        mStartTime = fishing_point.mStartTime;
        mEndTime = fishing_point.mEndTime;
        mWeather = fishing_point.mWeather;
        mWeight1 = fishing_point.mWeight1;
        mWeight2 = fishing_point.mWeight2;
        mWeight3 = fishing_point.mWeight3;
        mWeight4 = fishing_point.mWeight4;
        mWeight5 = fishing_point.mWeight5;
    }

    public int Id => mId;

    public int PointId => mPointId;

    public int FishId => mFishId;

    public int MaxCount => mMaxCount;

    public int Season => mSeason;

    public int StartTime => mStartTime;

    public int EndTime => mEndTime;

    public int Weather => mWeather;

    public int Weight1 => mWeight1;

    public int Weight2 => mWeight2;

    public int Weight3 => mWeight3;

    public int Weight4 => mWeight4;

    public int Weight5 => mWeight5;
}
