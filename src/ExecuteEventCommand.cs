/*
 * Starts a one-off event through its ExecuteEventController when that event is still available.
 */
using UnityEngine;

public class ExecuteEventCommand : AbstractCommand
{
	private ExecuteEventController mExecuteEventController;

	//========================================

	public ExecuteEventCommand (ExecuteEventController controller)
	{
		mExecuteEventController=controller;
	}
	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;

		if(IsValid())
		{
			mExecuteEventController.ExecuteEvent();
		}
		// Execute reports false and no response even after it has started the event.
		return false;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0000);
	}
	//========================================

	public override int GetButton ()
	{
		return Define.UI.INPUT_B;
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}
	//========================================

	public override bool IsValid ()
	{
		// With no controller the command is invalid, which also stops Execute from doing anything.
		return (mExecuteEventController!=null && mExecuteEventController.CanExecuteEvent());
	}
}
