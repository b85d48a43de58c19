/// <summary> 森の日イベントの状態更新 </summary>
public class CheckCarnivalEvent : IScheduledEvent
{
	private DailyScheduler mScheduler;
	private NpcGroupController mNpcGroupController;

	/// <summary> コンストラクタ </summary>
	public CheckCarnivalEvent( DailyScheduler scheduler, NpcGroupController npc )
	{
		mScheduler = scheduler;
		mNpcGroupController = npc;
	}

	/// <inheritdoc/>
	public void Execute()
	{
		// 午前中は処理しない
		TimeModel currentTimeModel = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		// Before the MORNING hour nothing happens: no hold data changes and no events are
		// registered.
		if( currentTimeModel.Hour < Define.Time.MORNING )
		{
			return;
		}

		// 祭り情報呼び出し
		CarnivalMasterModel carnivalData = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetCarnivalData( currentTimeModel.OriginalSeason, currentTimeModel.Day );
		// The carnival is looked up by original season and day, and null means there is no
		// carnival today.
		if( carnivalData == null )
		{
			return;
		}

		// 終了時間を過ぎている場合は保持情報を消去して終了します
		if( carnivalData.EndTime != null && currentTimeModel.GetDiffTimeMinutes( carnivalData.EndTime ) <= 0 )
		{
			// Held data is cleared only when it belongs to this same carnival, and held data for a
			// different carnival is left alone.
			if( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null &&
				SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Id == carnivalData.Id )
			{
				SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetHoldCarnival( null );
			}
			return;
		}

		// 保持情報が無ければ新規作成
		if( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData == null ||
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Id != carnivalData.Id )
		{
			// Held data is replaced whenever it is missing or has a different Id, so it always
			// refers to today's carnival from here on.
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetHoldCarnival( carnivalData );
		}

		// イベントの登録
		BeginCarnivalEvent beginEvent = new BeginCarnivalEvent( mNpcGroupController, carnivalData );
		// A null StartTime counts as already started, so the begin event runs immediately instead
		// of being scheduled.
		if( carnivalData.StartTime == null || currentTimeModel.GetDiffTimeMinutes( carnivalData.StartTime ) <= 0 )
		{
			// 開始の時間を過ぎているので起動させる
			beginEvent.Execute();
		}
		else
		{
			// 起動前なので、イベント登録を行う
			mScheduler.RegisterEvent( carnivalData.StartTime.Hour, carnivalData.StartTime.Minute, beginEvent );
		}

		// The end event is always registered. A null EndTime schedules it at 0:00, which the
		// scheduler fires after SkipToNextDay clears the day, as long as the end event is
		// permanent.
		EndCarnivalEvent endEvent = new EndCarnivalEvent( mNpcGroupController, carnivalData );
		if( carnivalData.EndTime == null )
		{
			// 24時終了
			mScheduler.RegisterEvent( 0, 0, endEvent );
		}
		else
		{
			// 指定時刻終了
			mScheduler.RegisterEvent( carnivalData.EndTime.Hour, carnivalData.EndTime.Minute, endEvent );
		}
	}

	/// <inheritdoc/>
	public void ExecuteWhenSkipped()
	{
		// Skipped time runs the same full check, so carnival state catches up after a skip.
		Execute();
	}

	/// <inheritdoc/>
	public bool IsPermanent()
	{
		return true;
	}
}
