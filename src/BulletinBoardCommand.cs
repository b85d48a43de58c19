/*
 * Talk-state command that opens the bulletin board UI with a default argument; IsValid always
 * returns true, so Execute always succeeds, and it shares its label text and button number 12 with
 * LookSignCommand.
 */
using UnityEngine;

public class BulletinBoardCommand : AbstractCommand
{
	public BulletinBoardCommand()
    {
    }

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		if (IsValid())
		{
			response = new ResponseModel(Define.UI.TypeEnum.BulletinBoard, new BulletinBoardUIController.Argument());
			return true;
		}

		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5052_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Talk;
	}

	public override bool IsValid()
	{
		return true;
	}
}
