/*
 * Runs one day's schedule of IScheduledEvent objects, keyed by elapsed minutes of the day, as a
 * ScheduleTimer moves the user's clock forward. The timer calls ExecuteEvent as time passes. Skip
 * and SkipToNextDay move the timer with SkippedCallback, which fires events strictly between the
 * old and new times as skipped, and then the events at the new time run. At the day boundary,
 * events that are not permanent are removed, and the rest carry over to the next day. Events that
 * share a minute run in registration order, and ChangedTimeCallback fires before each current-time
 * run.
 */
using System;
using System.Collections.Generic;

/// <summary> その日ごとのスケジュールを管理するクラス </summary>
public class DailyScheduler
{
	private ScheduleTimer mTimer;
	private Dictionary<int, List<IScheduledEvent>> mScheduledEvents = new Dictionary<int, List<IScheduledEvent>>();
	/// <summary>
	/// Set in the constructor and cleared on the first Update, so the start-of-day check runs only
	/// once.
	/// </summary>
	private bool mShouldCheckBeginning;

	/// <summary> コンストラクタ </summary>
	public DailyScheduler()
	{
		// ExecuteEvent is handed to the timer as its callback, so every tick the timer reports
		// goes through the same path as a skip, with ChangedTimeCallback first.
		mTimer = new ScheduleTimer( SingletonMonoBehaviour<UserManager>.Instance.User.Time, ExecuteEvent, !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial() );
		mShouldCheckBeginning = true;
	}

	// 時間が変化したとき
	public event Action ChangedTimeCallback;
	// 1日が終わったとき
	public event Action FinishedDayCallback;

	/// <summary> 更新 </summary>
	public void Update()
	{
		if( mShouldCheckBeginning )
		{
			// On the first Update, events at the current minute fire as skipped only if the clock
			// is still in its default state. The flag is cleared either way.
			if( SingletonMonoBehaviour<UserManager>.Instance.User.Time.IsDefault() )
			{
				ExecuteEvent( true );
			}
			mShouldCheckBeginning = false;
		}
		mTimer.Update();
	}

	/// <summary> イベント登録 </summary>
	/// <param name="hour">起こる時間(何時)</param>
	/// <param name="minute">起こる時間(何分)</param>
	/// <param name="scheduled_event">登録するイベント</param>
	public void RegisterEvent( int hour, int minute, IScheduledEvent scheduled_event )
	{
		if( scheduled_event == null )
		{
			return;
		}

		// Events for the same hour and minute share one list, kept in registration order. A null
		// event is ignored.
		int key = TimeUtility.ConvertTimeToElapsedMinutes( hour, minute );
		List<IScheduledEvent> events = mScheduledEvents.GetValue<int, List<IScheduledEvent>>( key, null );
		if( events == null )
		{
			events = new List<IScheduledEvent>();
			events.Add( scheduled_event );
			mScheduledEvents.Add( key, events );
		}
		else
		{
			events.Add( scheduled_event );
			mScheduledEvents[key] = events;
		}
	}

	/// <summary> 時間をスキップする </summary>
	/// <param name="hour">スキップする時間(何時)</param>
	/// <param name="minute">スキップする時間(何分)</param>
	public void Skip( int hour, int minute )
	{
		// SkippedCallback covers the minutes strictly between the old and new times, and this call
		// then covers the new minute itself, so each event in that range fires exactly once.
		mTimer.Skip( hour, minute, SkippedCallback );
		ExecuteEvent( true );
	}

	/// <summary> 翌日まで時間をスキップする </summary>
	public void SkipToNextDay()
	{
		// 時間をスキップ
		mTimer.Skip( Define.Time.MORNING - 1, Define.Time.MAX_MINUTES - 1, SkippedCallback );

		// 処理されていない分のイベント実行
		int elapsedMinutes = TimeUtility.ConvertTimeToElapsedMinutes( Define.Time.MORNING - 1, Define.Time.MAX_MINUTES - 1 );
		ExecuteScheduledEvent( elapsedMinutes, true );

		// 古いイベント消去し、翌日へ時間遷移(時刻はリセットされないので0:00に)
		ClearScheduledEvents();
		// Non-permanent events are removed before the timer rolls over, so only permanent ones are
		// left to fire at 0:00 of the new day.
		mTimer.SkipToNextDay();

		// 翌日の天気をfix
		SingletonMonoBehaviour<UserManager>.Instance.User.FixTomorrowWeathers();

		// 翌日通知コールバック
		if( FinishedDayCallback != null )
		{
			// Listeners hear of the new day after tomorrow's weather is fixed and before the 0:00
			// events run.
			FinishedDayCallback();
		}

		// 今日の0:00から始まるイベントの発火
		ExecuteEvent( true );
	}

	/// <summary> 時間きざみを一時停止 </summary>
	public void Pause()
	{
		mTimer.Pause();
	}

	/// <summary> 時間きざみを再開 </summary>
	public void Resume()
	{
		mTimer.Resume();
	}

	/// <summary> 時間きざみを強制再開 </summary>
	public void ResumeForcibly()
	{
		mTimer.ResumeForcibly();
	}

	/// <summary> 現在の時間で起こすイベントを実行する </summary>
	private void ExecuteEvent()
	{
		ExecuteEvent( false );
	}
	private void ExecuteEvent( bool is_skipped )
	{
		// ChangedTimeCallback fires on every call, normal or skipped, even when no event is
		// registered for this minute.
		if( ChangedTimeCallback != null )
		{
			ChangedTimeCallback();
		}

		int elapsedMinutes = TimeUtility.ConvertTimeToElapsedMinutes( SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute );
		ExecuteScheduledEvent( elapsedMinutes, is_skipped );
	}

	/// <summary> スキップされた時のコールバック </summary>
	private void SkippedCallback( int prev_hour, int prev_minute, int hour, int minute )
	{
		int[] keys = mScheduledEvents.KeyToArray<int, List<IScheduledEvent>>();
		// Sorting lets the loop stop at the first key at or past the target. For example, with
		// keys {360, 420, 540, 600}, prev = 360 and new = 540, only 420 runs here, since 360 is
		// taken as already fired and 540 runs in the caller.
		Array.Sort( keys );

		int prevElapsedMinutes = TimeUtility.ConvertTimeToElapsedMinutes( prev_hour, prev_minute );
		int elapsedMinutes = TimeUtility.ConvertTimeToElapsedMinutes( hour, minute );
		for( int i = 0; i < keys.Length; i++ )
		{
			if( keys[i] > prevElapsedMinutes && keys[i] < elapsedMinutes )
			{
				ExecuteScheduledEvent( keys[i], true );
			}

			if( keys[i] >= elapsedMinutes )
			{
				break;
			}
		}
	}

	/// <summary> 指定した時間(何分後)のイベントを実行する </summary>
	private void ExecuteScheduledEvent( int elapsed_minutes, bool is_skipped )
	{
		List<IScheduledEvent> events = mScheduledEvents.GetValue<int, List<IScheduledEvent>>( elapsed_minutes, null );
		if( events == null )
		{
			return;
		}

		// Count is re-read on every pass, so events added to this same minute while the loop runs
		// also run in this pass.
		for( int i = 0; i < events.Count; i++ )
		{
			if( events[i] == null )
			{
				continue;
			}

			if( is_skipped )
			{
				events[i].ExecuteWhenSkipped();
			}
			else
			{
				events[i].Execute();
			}
		}
	}

	/// <summary> IScheduledEventがnull、またはIsPermanentがfalseのイベントを消去する </summary>
	private void ClearScheduledEvents()
	{
		int[] keys = mScheduledEvents.KeyToArray<int, List<IScheduledEvent>>();
		for( int i = 0; i < keys.Length; i++ )
		{
			List<IScheduledEvent> events = mScheduledEvents.GetValue<int, List<IScheduledEvent>>( keys[i], null );
			if( events == null )
			{
				continue;
			}

			// Null and non-permanent events are dropped, and a minute whose list becomes empty is
			// removed altogether.
			events.RemoveAll( CheckRemovable );
			if( events.Count == 0 )
			{
				mScheduledEvents.Remove( keys[i] );
			}
		}
	}
	private bool CheckRemovable( IScheduledEvent scheduled_event )
	{
		return ( scheduled_event == null || !scheduled_event.IsPermanent() );
	}
}
