/*
 * Holds an area's background music and ambient sound ids and picks one by weather, season and time
 * of day. The constructor packs the record's four per-season ids into arrays ordered spring,
 * summer, autumn, winter. GetBgmId and GetSEId index these arrays with the season cast to int. Bad
 * weather takes precedence over the hour; otherwise TimeUtility's night and late-night checks
 * choose between the night and day tables.
 */
using UnityEngine;

public class AreaMasterModel : IMasterModel {
    private readonly int mId;
    private readonly int mNameId;
    /// <summary>
    /// Each array has exactly four entries indexed by (int)season, so the array order must match
    /// SeasonEnum's numbering; any season value outside 0 to 3 throws IndexOutOfRangeException.
    /// </summary>
    private readonly int[] mDayBgmIds;
    private readonly int[] mNightBgmIds;
    private readonly int[] mBadWeatherBgmIds;
    private readonly int[] mDaySEIds;
    private readonly int[] mNightSEIds;
    private readonly int[] mBadWeatherSEIds;
    private readonly int[] mShowerSEIds;
    private readonly int[] mDisasterSEIds;

    public AreaMasterModel(CAreaData.SAreaData area) {
        mId = area.mId;
        mNameId = area.mNameId;
        mDayBgmIds = new int[4] { area.mSpringDayBgmId, area.mSummerDayBgmId, area.mAutumnDayBgmId, area.mWinterDayBgmId };
        mNightBgmIds = new int[4] { area.mSpringNightBgmId, area.mSummerNightBgmId, area.mAutumnNightBgmId, area.mWinterNightBgmId };
        mBadWeatherBgmIds = new int[4] { area.mSpringBadWeatherBgmId, area.mSummerBadWeatherBgmId, area.mAutumnBadWeatherBgmId, area.mWinterBadWeatherBgmId };
        mDaySEIds = new int[4] { area.mSpringDaySEId, area.mSummerDaySEId, area.mAutumnDaySEId, area.mWinterDaySEId };
        mNightSEIds = new int[4] { area.mSpringNightSEId, area.mSummerNightSEId, area.mAutumnNightSEId, area.mWinterNightSEId };
        mBadWeatherSEIds = new int[4] { area.mSpringBadWeatherSEId, area.mSummerBadWeatherSEId, area.mAutumnBadWeatherSEId, area.mWinterBadWeatherSEId };
        // The shower table is filled from the record's Skal fields and the disaster table from its
        // Typhoon fields.
        mShowerSEIds = new int[4] { area.mSpringSkalWeatherSeId, area.mSummerSkalWeatherSeId, area.mAutumnSkalWeatherSeId, area.mWinterSkalWeatherSeId };
        mDisasterSEIds = new int[4] { area.mSpringTyphoonWeatherSeId, area.mSummerTyphoonWeatherSeId, area.mAutumnTyphoonWeatherSeId, area.mWinterTyphoonWeatherSeId };
    }

    public int Id {
        get { return mId; }
    }

    public int NameId {
        get { return mNameId; }
    }

    // 背景音IDを返す.
    public int GetBgmId(Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, int hour, int minute) {
        switch (weather) {
            // 雨.
            case Define.Weather.TypeEnum.Rainy:
            // スコール.
            case Define.Weather.TypeEnum.Shower:
            // 大雨.
            case Define.Weather.TypeEnum.Disaster:
                // Rainy, Shower and Disaster all share the bad-weather music at any hour; for
                // example, Shower in summer returns mBadWeatherBgmIds[(int)Summer].
                return mBadWeatherBgmIds[(int)season];
            default:
                break;
        }

        // Any other weather reaches this check; night or late night selects the night table, and
        // every other time selects the day table.
        if (TimeUtility.IsNight(season, hour, minute) == true || TimeUtility.IsLateNight(season, hour, minute) == true) {
            return mNightBgmIds[(int)season];

        }
        return mDayBgmIds[(int)season];
    }

    // 環境音を返す.
    public int GetSEId(Define.Weather.TypeEnum weather, Define.Time.SeasonEnum season, int hour, int minute) {
        switch (weather) {
            // 雨.
            case Define.Weather.TypeEnum.Rainy:
                // Unlike the music, each bad-weather kind has its own ambient sound table.
                return mBadWeatherSEIds[(int)season];
            // スコール.
            case Define.Weather.TypeEnum.Shower:
                return mShowerSEIds[(int)season];
            // 大雨.
            case Define.Weather.TypeEnum.Disaster:
                return mDisasterSEIds[(int)season];
            default:
                break;
        }

        if (TimeUtility.IsNight(season, hour, minute) == true || TimeUtility.IsLateNight(season, hour, minute) == true) {
            return mNightSEIds[(int)season];
        }
        return mDaySEIds[(int)season];
    }
}
