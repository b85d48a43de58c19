/*
 * Opens the chest UI on the user's shipping box so its contents can be viewed. The command is
 * always valid, moves the farm into the UI state and returns no response.
 */
using UnityEngine;

public class ShippingCommand : AbstractCommand
{
	//========================================

	public ShippingCommand ()
	{
	}
	//========================================

	public override bool Execute (out ResponseModel response)
	{
		response = null;

		SingletonMonoBehaviour<UIManager>.Instance.Open
		(
			Define.UI.TypeEnum.Chest,
			new ChestUIController.Argument1
			(
				SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox,
				true
			)
		);
		// Reports success as soon as the UI is opened, whatever happens inside it.
		return true;
	}
	//========================================

	public override string GetCommandName ()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5039_0002);
	}
	//========================================

	public override int GetButton ()
	{
		return 40;
	}
	//========================================

	public override Define.Scene.Farm.StateEnum GetState ()
	{
		return Define.Scene.Farm.StateEnum.UI;
	}
	//========================================

	public override bool IsValid ()
	{
		return true;
	}
}
