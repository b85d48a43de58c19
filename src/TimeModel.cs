using System;
using UnityEngine;

/// <summary>
/// In-game date and clock: year, season, day of the season (1 to MAX_DAYS - 1), day of the week,
/// hour, minute and the seconds toward the next minute.
/// The calendar date (Day, DayOfWeek, OriginalSeason, Year) changes at 0:00, while the game day
/// runs from MORNING to 5:59 of the next calendar day; Season is the season of that game day.
/// A date part may hold a wildcard (year or day 0, SeasonEnum.Length, DayOfWeek.Length) when the
/// model is a condition from the master data.
/// </summary>
[Serializable]
public class TimeModel : INullableModel
{
    //========================================
    // 定数
    //========================================
    /// <summary>
    /// A new game starts on the first day of the first year's spring, at the start of the game day.
    /// </summary>
    private static readonly int DEFAULT_YEAR = 1;
    private static readonly Define.Time.SeasonEnum DEFAULT_SEASON = Define.Time.SeasonEnum.Spring;
    private static readonly int DEFAULT_DAY = 1;
    /// <summary>
    /// The first day of the game is the first day of the week, as the calendar lays weeks out from
    /// Sunday.
    /// </summary>
    private static readonly Define.Time.DayOfWeek DEFAULT_DAY_OF_WEEK = Define.Time.DayOfWeek.Sunday;
    private static readonly int DEFAULT_HOUR = Define.Time.MORNING;
    private static readonly int DEFAULT_MINUTE = 0;

    //========================================
    // 変数
    //========================================
    [SerializeField] private int mYear;
    [SerializeField] private Define.Time.SeasonEnum mSeason;
    [SerializeField] private int mDay;
    [SerializeField] private Define.Time.DayOfWeek mDayOfWeek;
    [SerializeField] private int mHour;
    [SerializeField] private int mMinute;
    [SerializeField] private float mSecond;

    //========================================
    // コンストラクタ
    //========================================
    /// <summary>
    /// The start of a new game.
    /// </summary>
    public TimeModel()
        : this(DEFAULT_YEAR, DEFAULT_SEASON, DEFAULT_DAY, DEFAULT_DAY_OF_WEEK, DEFAULT_HOUR, DEFAULT_MINUTE)
    {
    }

    /// <summary>
    /// A copy, seconds included.
    /// </summary>
    public TimeModel(TimeModel src)
    {
        mYear = src.mYear;
        mSeason = src.mSeason;
        mDay = src.mDay;
        mDayOfWeek = src.mDayOfWeek;
        mHour = src.mHour;
        mMinute = src.mMinute;
        mSecond = src.mSecond;
    }

    /// <summary>
    /// A time of day; the date is the first day of the game.
    /// </summary>
    public TimeModel(int hour, int minute)
        : this(DEFAULT_YEAR, DEFAULT_SEASON, DEFAULT_DAY, DEFAULT_DAY_OF_WEEK, hour, minute)
    {
    }

    /// <summary>
    /// A date at 0:00.
    /// </summary>
    public TimeModel(int year, Define.Time.SeasonEnum season, int day, Define.Time.DayOfWeek day_of_week)
        : this(year, season, day, day_of_week, 0, 0)
    {
    }

    /// <summary>
    /// The values are kept as given, so wildcard date parts stay as they are.
    /// </summary>
    public TimeModel(int year, Define.Time.SeasonEnum season, int day, Define.Time.DayOfWeek day_of_week, int hour, int minute)
    {
        mYear = year;
        mSeason = season;
        mDay = day;
        mDayOfWeek = day_of_week;
        mHour = hour;
        mMinute = minute;
        mSecond = 0.0f;
    }

    //========================================
    // プロパティ
    //========================================
    public int Year
    {
        get { return mYear; }
    }

    /// <summary>
    /// Season of the game day. Between 0:00 and MORNING on the first day of a season the calendar
    /// has moved on but the game day still belongs to the last day of the previous season, so the
    /// world (maps, weather, colour tone, shops) keeps that season until the morning.
    /// </summary>
    public Define.Time.SeasonEnum Season
    {
        get
        {
            if (mHour < Define.Time.MORNING && mDay == 1 && IsValidSeason(mSeason))
            {
                return PreviousSeason(mSeason);
            }
            return mSeason;
        }
    }

    /// <summary>
    /// Season of the calendar date, shown with Day in texts and used for dated lookups.
    /// </summary>
    public Define.Time.SeasonEnum OriginalSeason
    {
        get { return mSeason; }
    }

    public int Day
    {
        get { return mDay; }
    }

    public Define.Time.DayOfWeek DayOfWeek
    {
        get { return mDayOfWeek; }
    }

    public int Hour
    {
        get { return mHour; }
    }

    public int Minute
    {
        get { return mMinute; }
    }

    /// <summary>
    /// Seconds gathered toward the next minute; the schedule timer adds frame time and resets it.
    /// </summary>
    public float Second
    {
        get { return mSecond; }
        set { mSecond = value; }
    }

    //========================================
    // INullableModel
    //========================================
    /// <summary>
    /// A time that was not set comes back from a save as a new TimeModel, the start of a new game;
    /// a condition time may also hold neither year nor day.
    /// </summary>
    public bool IsNull()
    {
        return IsDefault() || (mYear <= 0 && mDay <= 0);
    }

    public void CleanupNullModel()
    {
        // nop: a time holds no nested models.
    }

    /// <summary>
    /// True while the time is still the start of a new game (seconds are not compared).
    /// </summary>
    public bool IsDefault()
    {
        return mYear == DEFAULT_YEAR
            && mSeason == DEFAULT_SEASON
            && mDay == DEFAULT_DAY
            && mDayOfWeek == DEFAULT_DAY_OF_WEEK
            && mHour == DEFAULT_HOUR
            && mMinute == DEFAULT_MINUTE;
    }

    //========================================
    // 時間を進める
    //========================================
    public void AdvanceMinute()
    {
        AdvanceMinutes(1);
    }

    /// <summary>
    /// Moves the clock forward, rolling the hour, the date, the season and the year over as needed.
    /// </summary>
    public void AdvanceMinutes(int minutes)
    {
        if (minutes <= 0)
        {
            return;
        }

        int total = mMinute + minutes;
        mMinute = total % Define.Time.MAX_MINUTES;
        AdvanceHours(total / Define.Time.MAX_MINUTES);
    }

    public void AdvanceHours(int hours)
    {
        if (hours <= 0)
        {
            return;
        }

        int total = mHour + hours;
        mHour = total % Define.Time.MAX_HOURS;
        AdvanceDays(total / Define.Time.MAX_HOURS);
    }

    /// <summary>
    /// Moves the date forward; the time of day stays. A season has MAX_DAYS - 1 days and a year
    /// four seasons; the year stops at MAX_YEARS.
    /// </summary>
    public void AdvanceDays(int days)
    {
        for (int i = 0; i < days; ++i)
        {
            if (IsValidDayOfWeek(mDayOfWeek))
            {
                mDayOfWeek = (Define.Time.DayOfWeek)(((int)mDayOfWeek + 1) % (int)Define.Time.DayOfWeek.Length);
            }

            ++mDay;
            if (mDay < Define.Time.MAX_DAYS)
            {
                continue;
            }

            mDay = 1;
            if (!IsValidSeason(mSeason))
            {
                continue;
            }

            mSeason = (Define.Time.SeasonEnum)((int)mSeason + 1);
            if (mSeason >= Define.Time.SeasonEnum.Length)
            {
                mSeason = Define.Time.SeasonEnum.Spring;
                mYear = Mathf.Min(mYear + 1, Define.Time.MAX_YEARS);
            }
        }
    }

    /// <summary>
    /// Moves to the start (MORNING) of the next game day. Before MORNING that is the same calendar
    /// date.
    /// </summary>
    public void SkipToNextDay()
    {
        int elapsed = TimeUtility.ConvertTimeToElapsedMinutes(mHour, mMinute);
        AdvanceMinutes(Define.Time.CALC_DAY_MINUTES - elapsed);
    }

    /// <summary>
    /// Moves forward to hour:minute within the current game day. Returns false, and leaves the time
    /// as it is, when that time is not later in the game day than now.
    /// </summary>
    public bool TrySkip(int hour, int minute)
    {
        int now = TimeUtility.ConvertTimeToElapsedMinutes(mHour, mMinute);
        int target = TimeUtility.ConvertTimeToElapsedMinutes(hour, minute);
        if (target <= now)
        {
            return false;
        }

        AdvanceMinutes(target - now);
        return true;
    }

    //========================================
    // 比較
    //========================================
    /// <summary>
    /// Minutes from this date to the other's, counting whole days only (the time of day is left
    /// out). Positive when the other date is later.
    /// </summary>
    public int GetDiffDateMinutes(TimeModel other)
    {
        return other.ConvertDateToMinutes() - ConvertDateToMinutes();
    }

    /// <summary>
    /// Minutes from this date and time to the other's. Positive when the other is later.
    /// </summary>
    public int GetDiffDateTimeMinutes(TimeModel other)
    {
        return other.ConvertDateTimeToMinutes() - ConvertDateTimeToMinutes();
    }

    /// <summary>
    /// Minutes from this time of day to the other's, ignoring the date and counted within the game
    /// day (from MORNING), so 1:00 is later than 23:00. Positive when the other is later.
    /// </summary>
    public int GetDiffTimeMinutes(TimeModel other)
    {
        return TimeUtility.ConvertTimeToElapsedMinutes(other.mHour, other.mMinute) - TimeUtility.ConvertTimeToElapsedMinutes(mHour, mMinute);
    }

    /// <summary>
    /// Minutes from the start of the first year to this date and time, by the calendar date.
    /// </summary>
    public int ConvertDateTimeToMinutes()
    {
        return ConvertDateToMinutes() + mHour * Define.Time.CALC_HOUR_MINUTES + mMinute;
    }

    //========================================
    // private
    //========================================
    private int ConvertDateToMinutes()
    {
        return (mYear - 1) * Define.Time.CALC_YEAR_MINUTES
            + (int)mSeason * Define.Time.CALC_SEASON_MINUTES
            + (mDay - 1) * Define.Time.CALC_DAY_MINUTES;
    }

    private static bool IsValidSeason(Define.Time.SeasonEnum season)
    {
        return season >= Define.Time.SeasonEnum.Spring && season < Define.Time.SeasonEnum.Length;
    }

    private static bool IsValidDayOfWeek(Define.Time.DayOfWeek day_of_week)
    {
        return day_of_week >= Define.Time.DayOfWeek.Sunday && day_of_week < Define.Time.DayOfWeek.Length;
    }

    private static Define.Time.SeasonEnum PreviousSeason(Define.Time.SeasonEnum season)
    {
        int previous = (int)season - 1;
        if (previous < 0)
        {
            previous = (int)Define.Time.SeasonEnum.Length - 1;
        }
        return (Define.Time.SeasonEnum)previous;
    }
}
