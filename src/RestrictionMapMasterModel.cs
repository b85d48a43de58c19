/*
 * Holds one entry restriction for a map: the weekdays it applies on, an optional hour range, a
 * tutorial flag and a text id. The constructor folds an end hour past the day's length back into
 * range and records that the window crosses midnight. IsAllowEnter uses these values to decide
 * whether entry is allowed.
 */
using UnityEngine;



public class RestrictionMapMasterModel : IMasterModel
{
    public RestrictionMapMasterModel( CRestrictionMapData.SRestrictionMapData data )
    {
        mId = data.mId;
        mMapId = data.mMapId;

        // Slots run from Sunday at 0 to Saturday at 6, so the int value of TimeModel.DayOfWeek
        // must follow the same order.
        mIsWeeks = new bool[ 7 ];
        mIsWeeks[ 0 ] = data.mIsSunday;
        mIsWeeks[ 1 ] = data.mIsMonday;
        mIsWeeks[ 2 ] = data.mIsTuesday;
        mIsWeeks[ 3 ] = data.mIsWednesday;
        mIsWeeks[ 4 ] = data.mIsThursday;
        mIsWeeks[ 5 ] = data.mIsFriday;
        mIsWeeks[ 6 ] = data.mIsSaturday;

        mStartTime = data.mStartTime;
        mEndTime   = data.mEndTime;
        mIsOverDay = false;

        // An end hour of -1 means there is no end. An end of MAX_HOURS + 2 becomes 2, and
        // mIsOverDay is set.
        if( mEndTime > -1 )
        {
            if( mEndTime >= Define.Time.MAX_HOURS )
            {
                mIsOverDay = true;
                mEndTime -= Define.Time.MAX_HOURS;
            }
            else if( mEndTime < 0 )
            {
                mEndTime = Define.Time.MAX_HOURS + mEndTime;
            }
        }

        mIsTutorial = data.mIsTutorial;
        mTextId = data.mTextId;
    }



    public int Id { get { return mId; } }
    public int MapId { get { return mMapId; } }
    public bool[] IsWeeks { get { return mIsWeeks; } }
    public int StartTime { get { return mStartTime; } }
    public int EndTime { get { return mEndTime; } }
    public bool IsTutorial { get { return mIsTutorial; } }
    public int TextId { get { return mTextId; } }



    public bool IsSetDateTime( TimeModel now_time )
    {
        int time_index = ( int )now_time.DayOfWeek;

        // In a window that crosses midnight, hours from MIDNIGHT up to MORNING - 1 count as the
        // previous day. For example, early Monday is checked against Sunday's flag, and early
        // Sunday wraps to Saturday at index 6.
        if( mIsOverDay && TimeUtility.IsHourWithinRange( now_time.Hour, Define.Time.MIDNIGHT, Define.Time.MORNING - 1 ) )
        {
            time_index -= 1;
            if( time_index < 0 )
            {
                time_index = 6;
            }
        }

        return mIsWeeks[time_index];
    }



    /// <summary>
    /// Returns false to block entry. Tutorial rows depend only on is_tutorial. On an unflagged
    /// weekday, entry is allowed. If both times are -1, entry is blocked all day. If both times are
    /// set, entry is blocked outside that hour range. If only one time is set, entry is allowed.
    /// </summary>
    public bool IsAllowEnter( TimeModel now_time, bool is_tutorial )
    {
        if( mIsTutorial )
        {
            if( is_tutorial )
            {
                return false;
            }
            return true;
        }

        if( !IsSetDateTime( now_time ) )
        {
            return true;
        }

        if( mStartTime == -1 && mEndTime == -1 )
        {
            return false;
        }

        if( mStartTime > -1 && mEndTime > -1 && !TimeUtility.IsHourWithinRange( now_time.Hour, mStartTime, mEndTime ) )
        {
            return false;
        }

        return true;
    }



    private readonly int mId = 0;

    private readonly int mMapId = 0;

    private readonly bool[] mIsWeeks;

    private readonly int mStartTime = 0;

    private readonly int mEndTime = 0;

    private bool mIsOverDay = false;

    private readonly bool mIsTutorial = false;

    private readonly int mTextId = -1;
}
