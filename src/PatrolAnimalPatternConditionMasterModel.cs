/*
 * Holds one time-and-weather condition for a patrol pattern and decides whether it applies at a
 * given hour, minute and weather. The begin and end times are optional: a negative hour or minute
 * on either side removes that bound. Weather is checked against four flags stored in the order
 * sunny, cloudy, rainy, shower.
 */
using UnityEngine;



public class PatrolAnimalPatternConditionMasterModel : IMasterModel
{
    public PatrolAnimalPatternConditionMasterModel( PatrolAnimalData.PatrolPatternConditionDataElement data )
    {
        mId = data.mId;
        mPatternId = data.mPatternId;
        mBeginTimeHour = data.mBeginTimeHour;
        mBeginTimeMinute = data.mBeginTimeMinute;
        mEndTimeHour = data.mEndTimeHour;
        mEndTimeMinute = data.mEndTimeMinute;
        // IsValid indexes this array with the int value of Define.Weather.TypeEnum, so this order
        // must follow that enum's numbering.
        mWeatherConditions = new bool[ 4 ]
        {
            data.mIsSunny,
            data.mIsCloudy,
            data.mIsRainy,
            data.mIsShower
        };
        mIsLoop = data.mIsLoop;
    }



    public int Id { get { return mId; } }

    public int PatternId { get { return mPatternId; } }

    public int BeginTimeHour { get { return mBeginTimeHour; } }

    public int BeginTimeMinute { get { return mBeginTimeMinute; } }

    public int EndTimeHour { get { return mEndTimeHour; } }

    public int EndTimeMinute { get { return mEndTimeMinute; } }

    public bool[] WeatherConditions { get { return mWeatherConditions; } }

    public bool IsLoop { get { return mIsLoop; } }



    /// <summary>
    /// Minutes only matter in the boundary hours: the begin time is inclusive and the end time is
    /// exclusive. For example, with begin 6:30 and end 18:00, both 6:15 and 18:00 are rejected
    /// before TimeUtility.IsHourWithinRange checks the whole-hour range.
    /// </summary>
    public bool IsValid( int hour, int minute, Define.Weather.TypeEnum weather )
    {
        int begin_h, end_h;

        if( mBeginTimeHour >= 0 && mBeginTimeMinute >= 0 )
        {
            if( hour == mBeginTimeHour && minute < mBeginTimeMinute )
            {
                return false;
            }
            begin_h = mBeginTimeHour;
        }
        else
        {
            begin_h = hour;
        }

        if( mEndTimeHour >= 0 && mEndTimeMinute >= 0 )
        {
            if( hour == mEndTimeHour && minute >= mEndTimeMinute )
            {
                return false;
            }
            end_h = mEndTimeHour;
        }
        else
        {
            end_h = hour;
        }

        if( !TimeUtility.IsHourWithinRange( hour, begin_h, end_h ) )
        {
            return false;
        }

        int index = ( int )weather;
        // Only four flags exist, so any weather whose int value is 4 or more fails here.
        if( index >= mWeatherConditions.Length || !mWeatherConditions[index] )
        {
            return false;
        }
        return true;
    }



    private readonly int mId;

    private readonly int mPatternId;

    private readonly int mBeginTimeHour;

    private readonly int mBeginTimeMinute;

    private readonly int mEndTimeHour;

    private readonly int mEndTimeMinute;

    private readonly bool[] mWeatherConditions;

    private readonly bool mIsLoop;
}
