/// <summary> 祭り開催イベント </summary>
public class BeginCarnivalEvent : IScheduledEvent
{
	private CarnivalMasterModel mCarnivalData;
	private NpcGroupController mNpcGroupController;

	/// <summary> コンストラクタ </summary>
	public BeginCarnivalEvent( NpcGroupController npc, CarnivalMasterModel data )
	{
		mNpcGroupController = npc;
		mCarnivalData = data;
	}

	/// <inheritdoc/>
	public void Execute()
	{
		BeginCarnival( false );
	}

	/// <inheritdoc/>
	public void ExecuteWhenSkipped()
	{
		BeginCarnival( true );
	}

	/// <inheritdoc/>
	public bool IsPermanent()
	{
		return false;
	}

	/// <summary> 祭り開催 </summary>
	private void BeginCarnival( bool when_skipped )
	{
		// The carnival begins only from the NotHeld state, so a second run after the state becomes
		// Held changes nothing. A null model or type None also returns with no state change.
		if( mCarnivalData == null || mCarnivalData.Type == Define.Carnival.TypeEnum.None ||
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CarnivalState != Define.Carnival.StateEnum.NotHeld )
		{
			return;
		}

		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetCarnivalState( Define.Carnival.StateEnum.Held );

		// A MapId of -1 still marks the carnival Held but skips NPC AI changes and the opening
		// scene.
		if( mCarnivalData.MapId == -1 )
		{
			return;
		}

		// when_skipped tells the NPC controller whether this start came from a time skip rather
		// than a normal tick.
		mNpcGroupController.ChangeCarnivalAIs( mCarnivalData.MapId, when_skipped );

		// The opening scene is queued only when the player is already on the carnival map and the
		// farm allows it. The state then moves on to AfterBeginEvent, so the scene is not queued
		// twice.
		if( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId == mCarnivalData.MapId
			&& SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsBeginCarnivalEvent() )
		{
			// 祭り開始イベント突入
			SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.BeginEventId );
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetCarnivalState( Define.Carnival.StateEnum.AfterBeginEvent );
		}
	}
}
