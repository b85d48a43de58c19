/*
 * Shown at a door's action point as the counterpart of its state: the command counts as valid only
 * while the door cannot open, and executable only while it can. It carries a warning narration
 * text and defines no Execute of its own here.
 */
using UnityEngine;

public class DoorCommand : AbstractCommand
{
	private AbstractDoorObjectController mDoorController;

	//========================================

	public DoorCommand (AbstractDoorObjectController controller)
	{
		mDoorController=controller;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5051_0000);
	}
	//========================================

	public override int GetButton ()
	{
		return Define.UI.INPUT_B;
	}
	//========================================

	public override string GetWarningMessage ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0025);
	}
	//========================================

	public override bool IsValid ()
	{
		// IsValid is the negation of CanOpen, so it is true exactly when CanExecute is false.
		return !mDoorController.CanOpen;
	}
	//========================================

	public override bool CanExecute ()
	{
		return mDoorController.CanOpen;
	}
}
