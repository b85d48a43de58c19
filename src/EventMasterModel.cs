/*
 * Turns one raw event record into a read-only model whose Condition bit set records which start
 * conditions the event has. The constructor checks each optional group of raw fields and treats -1
 * or an empty string as absent. For each group that is present, it ORs a flag into mCondition and
 * fills the matching fields. Comma-separated id:value lists are parsed into dictionaries, or into
 * an id array plus a summed total. Fields of an absent group keep their initial values (-1, zero
 * or null). Nothing changes after construction, and the properties only return the fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMasterModel : IMasterModel
{
    private readonly int mId = -1;

    private readonly int mTitleId = -1;
    private readonly bool mIsUnManaged;
    private readonly bool mIsRecollection;

    private readonly int mGroupId = -1;
    /// <summary>
    /// Starts as None and gains one ConditionEnum bit for each optional condition group the
    /// constructor finds in the record.
    /// </summary>
    private readonly Define.Event.ConditionEnum mCondition = Define.Event.ConditionEnum.None;
    private readonly Define.Event.TypeEnum mEventType;
    private readonly int mPriority;

    private readonly int mMapId = -1;
    private readonly Vector3 mPosition = Vector3.zero;
    /// <summary>
    /// Maps an event id to its required finished state, parsed from the record's text list; null
    /// when that text is null or empty.
    /// </summary>
    private readonly Dictionary<int, bool> mFinishedEventCondition;
    private readonly int mIntervalDayCount = -1;
    private readonly TimeModel mStartDate;
    private readonly TimeModel mStartTime;
    private readonly TimeModel mEndDate;
    private readonly TimeModel mEndTime;
    private readonly bool mIsDailyTime;
    private readonly Define.Weather.TypeEnum mWeather;
    private readonly bool mIsDontStartOnRainy;

    private readonly int mNpcId = -1;
    private readonly Dictionary<int, int> mNpcLikabilityCondition;
    /// <summary>
    /// Ids and one summed value from the total-likability list; the array has one slot per comma
    /// entry, and a slot whose entry failed to parse stays 0.
    /// </summary>
    private readonly int[] mNpcTotalLikabilityConditionIds;
    private readonly int mNpcTotalLikabilityConditionValue = -1;
    private readonly int mNpcPresentItemId = -1;
    private readonly int mHaveItemId = -1;
    private readonly Dictionary<int, int> mPetLikabilityCondition;

    /// <summary>
    /// Filled only when the record gives every part; no Condition flag marks them.
    /// </summary>
    private readonly TimeModel mAfterEventDate;
    private readonly TimeModel mAfterEventTime;

    public EventMasterModel(CEventData.SEventData data)
    {
        mId = data.mId;
        mTitleId = data.mTitleId;
        mIsUnManaged = data.mIsUnManaged;
        mIsRecollection = data.mIsRecollection;

        mGroupId = data.mGroupId;
        mEventType = (Define.Event.TypeEnum) data.mEventType;
        mPriority = data.mPriority;

        mCondition = Define.Event.ConditionEnum.None;
        // A map id below 0 means no map condition, and MapId then stays -1.
        if (data.mMapId > -1)
        {
            mCondition |= Define.Event.ConditionEnum.Map;
            mMapId = data.mMapId;
        }

        if (!string.IsNullOrEmpty(data.mFinishedEventCondition))
        {
            mCondition |= Define.Event.ConditionEnum.EventFinished;
            mFinishedEventCondition = new Dictionary<int, bool>();
            // Each comma entry must be exactly id:bool. An entry of another shape, with an empty
            // or non-numeric id, or with a value bool.TryParse rejects is skipped silently, so the
            // EventFinished flag can be set with an empty dictionary. Example: "12:true, 15:false"
            // gives {12: true, 15: false}.
            var values = data.mFinishedEventCondition.Split(',');
            for (var i = 0; i < values.Length; i += 1)
            {
                var keyValues = values[i].Split(':');
                if (keyValues.Length != 2)
                {
                    continue;
                }

                var key = keyValues[0].Trim();
                if (string.IsNullOrEmpty(key))
                {
                    continue;
                }

                if (!int.TryParse(key, out var eventId))
                {
                    continue;
                }

                if (!bool.TryParse(keyValues[1].Trim().ToLower(), out var value))
                {
                    continue;
                }

                // Add throws on a repeated event id, so the list must not name the same event
                // twice.
                mFinishedEventCondition.Add(eventId, value);
            }
        }

        // Copied as it is with no flag, as are IsDailyTime, IsDontStartOnRainy and HaveItemId
        // below.
        mIntervalDayCount = data.mIntervalDayCount;
        // Position uses its own boolean switch rather than a -1 sentinel.
        if (data.mIsPosition)
        {
            mCondition |= Define.Event.ConditionEnum.Position;
            mPosition = new Vector3(data.mPositionX, data.mPositionY, data.mPositionZ);
        }

        // Any one present part enables the StartDate condition. Missing parts get fixed fallbacks:
        // year and day become 0, season the SeasonEnum value 0x04, and weekday the DayOfWeek value
        // 0x07. Example: only season 2 given yields (0, 2, 0, 0x07).
        if (data.mStartDate_Year > -1 ||
            data.mStartDate_Season > -1 ||
            data.mStartDate_Day > -1 ||
            data.mStartDate_Week > -1)
        {
            mCondition |= Define.Event.ConditionEnum.StartDate;
            var year = data.mStartDate_Year == -1 ? 0 : data.mStartDate_Year;
            var season = (Define.Time.SeasonEnum) (data.mStartDate_Season == -1 ? 0x04 : data.mStartDate_Season);
            var day = data.mStartDate_Day == -1 ? 0 : data.mStartDate_Day;
            var week = (Define.Time.DayOfWeek) (data.mStartDate_Week == -1 ? 0x07 : data.mStartDate_Week);
            mStartDate = new TimeModel(year, season, day, week);
        }

        // Unlike the date, a time needs both hour and minutes; if either is -1, the StartTime
        // condition is dropped entirely.
        if (data.mStartTime_Hour > -1 && data.mStartTime_Minutes > -1)
        {
            mCondition |= Define.Event.ConditionEnum.StartTime;
            mStartTime = new TimeModel(data.mStartTime_Hour, data.mStartTime_Minutes);
        }

        // Same any-part rule and fallbacks as the start date.
        if (data.mEndDate_Year > -1 ||
            data.mEndDate_Season > -1 ||
            data.mEndDate_Day > -1 ||
            data.mEndDate_Week > -1)
        {
            mCondition |= Define.Event.ConditionEnum.EndDate;
            var year = data.mEndDate_Year == -1 ? 0 : data.mEndDate_Year;
            var season = (Define.Time.SeasonEnum) (data.mEndDate_Season == -1 ? 0x04 : data.mEndDate_Season);
            var day = data.mEndDate_Day == -1 ? 0 : data.mEndDate_Day;
            var week = (Define.Time.DayOfWeek) (data.mEndDate_Week == -1 ? 0x07 : data.mEndDate_Week);
            mEndDate = new TimeModel(year, season, day, week);
        }

        // Needs both parts, as StartTime does.
        if (data.mEndTime_Hour > -1 && data.mEndTime_Minutes > -1)
        {
            mCondition |= Define.Event.ConditionEnum.EndTime;
            mEndTime = new TimeModel(data.mEndTime_Hour, data.mEndTime_Minutes);
        }

        mIsDailyTime = data.mIsDailyTime;

        // Without this flag mWeather keeps the enum's default value of zero, so a zero Weather
        // means nothing on its own.
        if (data.mWeather > -1)
        {
            mCondition |= Define.Event.ConditionEnum.Weather;
            mWeather = (Define.Weather.TypeEnum) data.mWeather;
        }

        mIsDontStartOnRainy = data.mIsDontStartOnRainy;

        // The present item id is read only when an NPC is given; without one, NpcPresentItemId
        // stays -1 whatever the record holds.
        if (data.mNpcId > -1)
        {
            mCondition |= Define.Event.ConditionEnum.Npc;
            mNpcId = data.mNpcId;
            mNpcPresentItemId = data.mNpcPresentItemId;
        }

        // Same id:value parsing as the finished-event list, but with an int value; bad entries are
        // skipped, and a repeated npc id makes Add throw.
        if (!string.IsNullOrEmpty(data.mNpcLikabilityCondition))
        {
            mCondition |= Define.Event.ConditionEnum.NpcLikability;
            mNpcLikabilityCondition = new Dictionary<int, int>();
            var values = data.mNpcLikabilityCondition.Split(',');
            for (var i = 0; i < values.Length; i += 1)
            {
                var keyValues = values[i].Split(':');
                if (keyValues.Length != 2)
                {
                    continue;
                }

                if (!int.TryParse(keyValues[0].Trim(), out var npcId))
                {
                    continue;
                }

                if (!int.TryParse(keyValues[1].Trim(), out var value))
                {
                    continue;
                }

                mNpcLikabilityCondition.Add(npcId, value);
            }
        }

        // Unlike the per-NPC list, this keeps only the ids and one summed target value.
        if (!string.IsNullOrEmpty(data.mNpcTotalLikabilityCondition))
        {
            mCondition |= Define.Event.ConditionEnum.NpcTotalLikability;
            var values = data.mNpcTotalLikabilityCondition.Split(',');
            // Sized by entry count before parsing, so a skipped entry leaves 0 in its slot.
            // Example: "3:100,x,5:200" gives ids [3, 0, 5] and value 300.
            mNpcTotalLikabilityConditionIds = new int[values.Length];
            // Reset from the -1 default so that the sum starts at zero.
            mNpcTotalLikabilityConditionValue = 0;
            for (var i = 0; i < values.Length; i += 1)
            {
                var keyValues = values[i].Split(':');
                if (keyValues.Length != 2)
                {
                    continue;
                }

                if (!int.TryParse(keyValues[0].Trim(), out var npcId))
                {
                    continue;
                }

                if (!int.TryParse(keyValues[1].Trim(), out var value))
                {
                    continue;
                }

                mNpcTotalLikabilityConditionIds[i] = npcId;
                mNpcTotalLikabilityConditionValue += value;
            }
        }

        mHaveItemId = data.mHaveItemId;
        // Parsed exactly like the NPC likability list, but keyed by pet id.
        if (!string.IsNullOrEmpty(data.mPetLikabilityCondition))
        {
            mCondition |= Define.Event.ConditionEnum.PetLikability;
            mPetLikabilityCondition = new Dictionary<int, int>();
            var values = data.mPetLikabilityCondition.Split(',');
            for (var i = 0; i < values.Length; i += 1)
            {
                var keyValues = values[i].Split(':');
                if (keyValues.Length != 2)
                {
                    continue;
                }

                if (!int.TryParse(keyValues[0].Trim(), out var petId))
                {
                    continue;
                }

                if (!int.TryParse(keyValues[1].Trim(), out var value))
                {
                    continue;
                }

                mPetLikabilityCondition.Add(petId, value);
            }
        }

        // All three parts are required, and no Condition flag is set; the weekday is fixed to
        // DayOfWeek.Length.
        if (data.mAfterEventDate_Year > -1 &&
            data.mAfterEventDate_Season > -1 &&
            data.mAfterEventDate_Day > -1)
        {
            var year = data.mAfterEventDate_Year;
            var season = (Define.Time.SeasonEnum) data.mAfterEventDate_Season;
            var day = data.mAfterEventDate_Day;
            mAfterEventDate = new TimeModel(year, season, day, Define.Time.DayOfWeek.Length);
        }

        // Needs both hour and minutes, and also sets no flag.
        if (data.mAfterEventTime_Hour > -1 && data.mAfterEventTime_Minutes > -1)
        {
            mAfterEventTime = new TimeModel(data.mAfterEventTime_Hour, data.mAfterEventTime_Minutes);
        }
    }

    public int Id => mId;

    public int TitleId => mTitleId;

    public bool IsUnManaged => mIsUnManaged;

    public bool IsRecollection => mIsRecollection;

    public int GroupId => mGroupId;

    public Define.Event.ConditionEnum Condition => mCondition;

    public Define.Event.TypeEnum EventType => mEventType;

    public int Priority => mPriority;

    public int MapId => mMapId;

    public Vector3 Position => mPosition;

    /// <summary>
    /// The dictionary and array properties hand out the stored instances, so a caller that modifies
    /// them changes this model.
    /// </summary>
    public Dictionary<int, bool> FinishedEventCondition => mFinishedEventCondition;

    public int IntervalDayCount => mIntervalDayCount;

    public TimeModel StartDate => mStartDate;

    public TimeModel StartTime => mStartTime;

    public TimeModel EndDate => mEndDate;

    public TimeModel EndTime => mEndTime;

    public bool IsDailyTime => mIsDailyTime;

    public Define.Weather.TypeEnum Weather => mWeather;

    public bool IsDontStartOnRainy => mIsDontStartOnRainy;

    public int NpcId => mNpcId;

    public Dictionary<int, int> NpcLikabilityCondition => mNpcLikabilityCondition;

    public int[] NpcTotalLikabilityConditionIds => mNpcTotalLikabilityConditionIds;

    public int NpcTotalLikabilityConditionValue => mNpcTotalLikabilityConditionValue;

    public int NpcPresentItemId => mNpcPresentItemId;

    public int HaveItemId => mHaveItemId;

    public Dictionary<int, int> PetLikabilityCondition => mPetLikabilityCondition;

    public TimeModel AfterEventDate => mAfterEventDate;

    public TimeModel AfterEventTime => mAfterEventTime;
}
