/*
 * Gives an action point a single DoorCommand that is bound to the door whose Awake calls
 * Initialize; each call replaces the earlier commands.
 */
using UnityEngine;

public class CheckDoorController : CustomActionPointController
{
	//========================================

	public CheckDoorController ()
	{
	}
	//========================================

	public void Initialize (AbstractDoorObjectController controller)
	{
		mCommands=new ICommand[]
		{
			new DoorCommand(controller),
		};
	}
}
