/*
 * Sleep command that is always valid, including in the tutorial. Execute returns true with no
 * response, and GetState reports the Sleep state.
 */
using UnityEngine;

/// <summary> 眠るコマンド </summary>
public class CustomActionSleepCommand : AbstractCommand
{
	public CustomActionSleepCommand()
	{
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;

		if (IsValid())
		{
			return true;
		}
		return false;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5040_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Sleep;
	}

	public override bool IsValid()
	{
		return true;
	}

	public override bool IsValidForTutorial()
	{
		return true;
	}
}
