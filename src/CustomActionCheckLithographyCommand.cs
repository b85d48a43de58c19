/*
 * Lets the player check lithographies until the end-lithography event is finished. With all of
 * them collected, Execute queues that event and moves to the lithography scene; otherwise it
 * answers with a narration line.
 */
using UnityEngine;

/// <summary> リトグラフをチェックするコマンド </summary>
public class CustomActionCheckLithographyCommand : AbstractCommand
{
	public CustomActionCheckLithographyCommand()
	{
	}

	public override bool Execute(out ResponseModel response)
	{
		// The completion path returns false with a null response after requesting the scene
		// change. The other path returns true with the narration response.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.IsGotAllLithographies())
		{
			response = null;

			SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(Define.Event.END_LITHOGRAPHY_EVENT_ID);
			SingletonMonoBehaviour<SceneManager>.Instance.GoToLithography(Define.System.Save.SlotEnum.None);

			return false;
		}
		else
		{
			response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0039), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
		}

		return true;
	}

	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5064_0000);
	}

	public override int GetButton()
	{
		return 12;
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.CustomAction;
	}

	public override bool IsValid()
	{
		return !SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Event.END_LITHOGRAPHY_EVENT_ID);
	}
}
