/*
 * Waits for the beehive to switch into honey-collecting mode, then refreshes the player's command
 * list so the change shows at once. Each run asks BeehiveController to make the switch. When it
 * succeeds, the commands of every object the player currently collides with go through a
 * ValidCommandSelector and on to the farm top UI. After that, or when there is no hive controller,
 * IsPermanent turns false, so DailyScheduler drops the event at its next end-of-day clearing.
 */
using System.Collections.Generic;

/// <summary> 蜂の巣イベント </summary>
public class BeehiveEvent : IScheduledEvent
{
	FarmPlayerController mFarmPlayerController;
	FarmTopUIController mFarmTopUIController;
	BeehiveController mBeehiveController;

	ValidCommandSelector mCommandSelector;

	bool mIsPermanent;

	/// <summary> コンストラクタ </summary>
	public BeehiveEvent( FarmPlayerController player_controller, FarmTopUIController ui_controller, BeehiveController beehive_controller )
	{
		mFarmPlayerController = player_controller;
		mFarmTopUIController = ui_controller;
		mBeehiveController = beehive_controller;

		mCommandSelector = new ValidCommandSelector( false );

		mIsPermanent = true;
	}

	/// <inheritdoc/>
	public void Execute()
	{
		// With no hive controller the event cannot succeed, so it marks itself non-permanent and
		// stops repeating on later days.
		if( mBeehiveController == null )
		{
			mIsPermanent = false;
			return;
		}

		// While this returns false, mIsPermanent stays true and the event fires again at the same
		// time each day.
		if( mBeehiveController.TryChangeCollectHoneyMode() )
		{
			ICommandHolderObject[] objs = mFarmPlayerController.CollisionDetector.CollidedObjects( true );
			List<ICommand> commands = new List<ICommand>();
			// Objects with a null Commands array are skipped, so a null or empty collision result
			// gives an empty list to the selector.
			if( objs != null )
			{
				for( int i = 0; i < objs.Length; i++ )
				{
					if( objs[i].Commands != null )
					{
						commands.AddRange( objs[i].Commands );
					}
				}
			}

			ICommand[] validCommands = mCommandSelector.SelectValidCommands( commands.ToArray() );
			mFarmTopUIController.SetCommands( validCommands );
			mIsPermanent = false;
		}
	}

	/// <inheritdoc/>
	public void ExecuteWhenSkipped()
	{
		Execute();
	}

	/// <inheritdoc/>
	public bool IsPermanent()
	{
		return mIsPermanent;
	}
}
