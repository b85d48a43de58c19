/*
 * Wraps one event master entry together with its saved completion state and answers whether the
 * event's conditions hold. The Condition bit flags on the master select which checks apply: date
 * and time through CheckSatisfyDateTimeCondition and CompareToDateCondition, NPC and gift through
 * CheckSatisfyNpcCondition, and position through IsCollided. Finish records when and in what
 * weather the event ended, and GetFinishedDurationDayCount measures days since then. The master is
 * not serialized and is refetched by id when first needed.
 */
using UnityEngine;

/*====================================================================
 イベント情報
 =====================================================================*/
[System.Serializable]
public class EventModel : INullableModel
{
    /*========================================================
    メンバ変数
    =========================================================*/
    /// <summary>
    /// ID
    /// </summary>
    [SerializeField]
    int mId;
    
    /// <summary>
    /// テーブルデータ
    /// </summary>
    EventMasterModel mMaster;

    /// <summary>
    /// 完了日
    /// </summary>
    [SerializeField]
    TimeModel mFinishTime;

    /// <summary>
    /// 再生したか
    /// </summary>
    [SerializeField]
    bool mIsReplayed;

    /// <summary>
    /// 終了時の天気
    /// </summary>
    [SerializeField]
    Define.Weather.TypeEnum mFinishWeather;

    /*========================================================
    公開メソッド
    =========================================================*/
    public EventModel( int id )
    {
        mId = id;
        mMaster = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEvent( mId );
    }

    public EventModel( EventMasterModel model )
    {
        // When model is null the id stays 0, so IsNull reports true.
        mMaster = model;
        if( mMaster != null )
        {
            mId = mMaster.Id;
        }
    }

    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get{ return mId; }
    }

    /// <summary>
    /// マスタ情報
    /// </summary>
    public EventMasterModel Master
    {
        get
        {
            if( mMaster == null )
            {
                mMaster = SingletonMonoBehaviour<MasterManager>.Instance.EventMaster.GetEvent( mId );
            }
            return mMaster;
        }
    }

    /// <summary>
    /// 名前
    /// </summary>
    public string Title
    {
        get{ return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Master.TitleId ); } 
    }

    public string HaveItemName
    {
        get
        {
            // A HaveItemId of -1 means no held item and yields null instead of a name.
            return (Master.HaveItemId == -1 ) ? null : SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(
                SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Master.HaveItemId).NameId);
        }
    }
    /// <summary>
    /// 完了時刻
    /// </summary>
    public TimeModel FinishTime
    {
        get{ return mFinishTime; }
    }

    /// <summary>
    /// 再生済みか
    /// </summary>
    public bool IsReplayed
    {
        get { return mIsReplayed; }
        set { mIsReplayed = value; }
    }

    /// <summary>
    /// 終了時の天気
    /// </summary>
    public Define.Weather.TypeEnum FinishWeather
    {
        get { return mFinishWeather; }
    }

    /*========================================================
    現在のステータスからイベント達成したかを判断する
    =========================================================*/
    /// <summary>
    /// NULLか
    /// </summary>
    public bool IsNull()
    {
        return Id <= 0;
    }

    /// <summary>
    /// 完全生成したらIsNull()がfalseを返すようにしたい時に使用
    /// 編集直後に呼んでください
    /// </summary>
    public void CleanupNullModel()
    {
        // nop
    }

    /// <summary>
    /// 日時の条件を満たしているか
    /// </summary>
    public bool CheckSatisfyDateTimeCondition( TimeModel current_time )
    {
        // Both results default to 0, the boundary-day value, so without a date flag the time
        // checks below apply on every day.
        int startDay = 0;
        int endDay = 0;
        bool checkEnd = false;

        // 開始日時
        if( ( Master.Condition & Define.Event.ConditionEnum.StartDate ) == Define.Event.ConditionEnum.StartDate )
        {
            startDay = CompareToDateCondition( current_time, Master.StartDate );
            if( startDay == -1 )
            {
                return false;
            }
        }

        // 終了日時
        if( ( Master.Condition & Define.Event.ConditionEnum.EndDate ) == Define.Event.ConditionEnum.EndDate )
        {
            endDay = CompareToDateCondition( current_time, Master.EndDate );
            if( endDay == 1 )
            {
                return false;
            }
            // Remembers that an end date was set, for the end-day check further down.
            checkEnd = true;
        }

        // Start time is enforced only on the start day itself, or on every day when the master
        // marks its times as daily.
        if( startDay == 0 || Master.IsDailyTime )
        {
            if( ( Master.Condition & Define.Event.ConditionEnum.StartTime ) == Define.Event.ConditionEnum.StartTime )
            {
                if( Master.StartTime.GetDiffTimeMinutes( current_time ) < 0 )
                {
                    return false;
                }
            }
        }

        if( endDay == 0 || Master.IsDailyTime )
        {
            if( ( Master.Condition & Define.Event.ConditionEnum.EndTime ) == Define.Event.ConditionEnum.EndTime )
            {
                // A difference of zero or more rejects here, while the start check above rejects
                // only below zero.
                if( Master.EndTime.GetDiffTimeMinutes( current_time ) >= 0 )
                {
                    return false;
                }
            }
            else if( checkEnd && endDay == 0 )
            {
                // With an end date but no end time, the end day itself is excluded, so the event
                // runs only until the day before.
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// NPCの条件を満たしているか
    /// </summary>
    public bool CheckSatisfyNpcCondition( int npc_id, int present_item_id = -1 )
    {
        if( ( Master.Condition & Define.Event.ConditionEnum.Npc ) == Define.Event.ConditionEnum.Npc )
        {
            if( Master.NpcId != npc_id )
            {
                return false;
            }

            // A present_item_id of -1 means nothing was given; for example, a master present id of
            // -1 with a gift of 5 fails, and a master id of 5 accepts only 5.
            if( Master.NpcPresentItemId == -1 && present_item_id != -1 )
            {
                // 贈り物ではないのにプレゼントをあげた
                return false;
            }

            if( Master.NpcPresentItemId != -1 && Master.NpcPresentItemId != present_item_id )
            {
                // 違うものをあげた
                return false;
            }
        }
        // Events without the Npc flag accept any NPC and any gift.
        return true;
    }

    /// <summary>
    /// 当たっているか
    /// </summary>
    public bool IsCollided( Vector3 pos )
    {
        if( ( Master.Condition & Define.Event.ConditionEnum.Position ) != Define.Event.ConditionEnum.Position )
        {
            return false;
        }

        // Comparing the squared length against 4 accepts positions within 2 units of the master
        // position.
        return ( ( pos - Master.Position ).sqrMagnitude <= 4.0f ); // 四捨五入している分、少し大目に判定する
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void Finish( TimeModel time, Define.Weather.TypeEnum weather )
    {
        if( mFinishTime == null )
        {
            // Only the first finish time is kept, built as a new TimeModel from time rather than
            // the caller's instance; the weather is overwritten on every call.
            mFinishTime = new TimeModel( time );
        }
        mFinishWeather = weather;
    }
    /// <summary>
    /// 終了してからの経過日数取得
    /// </summary>
    public int GetFinishedDurationDayCount( TimeModel time )
    {
        if( mFinishTime == null )
        {
            // -1 marks an event that has never finished.
            return -1;
        }
        
        // Integer division drops partial days; with CALC_DAY_MINUTES of 1440, 2000 minutes count
        // as 1 day.
        return mFinishTime.GetDiffDateMinutes( time ) / Define.Time.CALC_DAY_MINUTES;
    }
    
    /*========================================================
    プライベート
    =========================================================*/
    /// <summary>
    /// 日付の比較
    /// </summary>
    private int CompareToDateCondition( TimeModel current_time, TimeModel condition_time )
    {
        // NOTE:同じ条件を持っている方とだけ比較するため、条件だけを抜き出して整形する
        TimeModel targetTime = new TimeModel(
                condition_time.Year <= 0 ? 0 : current_time.Year,
                condition_time.OriginalSeason == Define.Time.SeasonEnum.Length ? Define.Time.SeasonEnum.Length : current_time.OriginalSeason,
                condition_time.Day <= 0 ? 0 : current_time.Day,
                condition_time.DayOfWeek == Define.Time.DayOfWeek.Length ? Define.Time.DayOfWeek.Length : current_time.DayOfWeek,
                0,
                0 );
        // Unset condition fields (a year or day of 0 or less, a season or weekday of Length) get
        // the condition's own value in the target, and hour and minute are 0, so the minute totals
        // differ only through the date fields the condition sets.
        int days = targetTime.ConvertDateTimeToMinutes().CompareTo( condition_time.ConvertDateTimeToMinutes() );
        if( days == 0 && condition_time.DayOfWeek != Define.Time.DayOfWeek.Length )
        {
            // When the dates tie and the condition names a weekday, the weekday order decides
            // instead.
            days = current_time.DayOfWeek.CompareTo( condition_time.DayOfWeek );
        }
        return days;
    }
}
