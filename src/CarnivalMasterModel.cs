/*
 * Holds one carnival's master data: text, icon, map and event ids, its type, and a fixed season,
 * day, start time and end time. The constructor casts the record's ints to the Define enums. It
 * builds a TimeModel only for an hour that is not -1, so StartTime and EndTime can be null. An end
 * hour below Define.Time.MORNING is stored after the day's hours by adding Define.Time.MAX_HOURS.
 */
using UnityEngine;

/*
 * カーニバルのマスターモデル.
 */
public class CarnivalMasterModel : IMasterModel {
    /// <summary>
    /// The -1 and BugFight initial values are replaced by the constructor on every path; only the
    /// two TimeModel fields can stay unset.
    /// </summary>
    private readonly int mId = -1;
    private readonly int mNameId = -1;
    private readonly int mInfoTextId = -1;
    private readonly Define.Carnival.TypeEnum mType = Define.Carnival.TypeEnum.BugFight;
    private readonly int mIconId = -1;
    private readonly int mCalenderIconId = -1;
    private readonly int mMapId = -1;
    private readonly int mBeginEventId = -1;
    private readonly int mEndEventId = -1;
    // カレンダーで情報の取得.

    // 季節固定(季節).
    private readonly Define.Time.SeasonEnum mSeason = Define.Time.SeasonEnum.None;
    // 日付固定(日).
    private readonly int mDay = -1;
    // 時刻固定(開始).
    private readonly TimeModel mStartTime;
    // 時刻固定(終了).
    private readonly TimeModel mEndTime;

    // コンストラクタ
    public CarnivalMasterModel( CCarnivalData.SCarnivalData data ) {
        mId = data.mId;
        mNameId = data.mNameId;
        mInfoTextId = data.mInfoTextId;
        // The cast does not check that the int names a defined TypeEnum member, so any int is
        // accepted; the same holds for the season cast below.
        mType = (Define.Carnival.TypeEnum)data.mType;
        mIconId = data.mIconId;
        mCalenderIconId = data.mCalenderIconId;
        mMapId = data.mMapId;
        mBeginEventId = data.mBeginEventId;
        mEndEventId = data.mEndEventId;
        mSeason = (Define.Time.SeasonEnum)data.mSeason;
        mDay = data.mDay;
        // A start hour of -1 leaves mStartTime null, and the start minute is then ignored.
        if( data.mStartHour != -1) {
            mStartTime = new TimeModel( data.mStartHour, data.mStartMin );
        }
        if( data.mEndHour != -1) {
            // 13-24まで -1 されてるのでその修正.
            if( data.mEndHour < Define.Time.MORNING) {
                data.mEndHour += Define.Time.MAX_HOURS;
            }
            mEndTime = new TimeModel( data.mEndHour, data.mEndMin );
        }
    }

    // mIdのアクセサ.
    public int Id {
        get { return mId; }
    }

    // mNameIdのアクセサ.
    public int NameId {
        get { return mNameId; }
    }


    // mInfoTextIdのアクセサ.
    public int InfoTextId {
        get { return mInfoTextId; }
    }

    // カーニバルタイプのアクセサ.
    public Define.Carnival.TypeEnum Type {
        get { return mType; }
    }

    // mIconIdのアクセサ.
    public int IconId {
        get { return mIconId; }
    }


    // カレンダーアイコンIDのアクセサ.
    public int CalenderIconId {
        get { return mCalenderIconId; }
    }

    // mMapIdのアクセサ.
    public int MapId {
        get { return mMapId; }
    }


    // mBeginEventIdのアクセサ.
    public int BeginEventId {
        get { return mBeginEventId; }
    }

    // mEndEventIdのアクセサ.
    public int EndEventId {
        get { return mEndEventId; }
    }

    // 開催季節.
    public Define.Time.SeasonEnum Season {
        get { return mSeason; }
    }

    // 開催日.
    public int Day {
        get { return mDay; }
    }

    // 開始時間
    public TimeModel StartTime {
        get { return mStartTime; }
    }

    // 終了時間
    public TimeModel EndTime {
        get { return mEndTime; }
    }
}
