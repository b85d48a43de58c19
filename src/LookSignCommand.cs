/// <summary>
/// Shows a sign's texts as a chain of talk responses. Execute turns each id from the sign
/// controller's GetSignIds into a text, attributes it to the player, places it at the controller's
/// window location, and links each response after the previous one. IsValid requires at least one
/// id, and Execute relies on that by indexing the first id directly.
/// </summary>
public class LookSignCommand : AbstractCommand
{
    private ISignController mSignController;

	public LookSignCommand(ISignController sign_controller)
	{
        mSignController = sign_controller;
	}

	public override bool Execute(out ResponseModel response)
	{
		response = null;
		int[] signIds = mSignController.GetSignIds();
		response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(signIds[0]), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
		response.TalkWindowLocationType = mSignController.WindowLocationType;
		ResponseModel nextResponse = response;
		// 2文言めからは作ったResponseの配列に加えていく
		for (int i = 1; i < signIds.Length; i++)
		{
			ResponseModel thirdResponse = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(signIds[i]), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
			thirdResponse.TalkWindowLocationType = mSignController.WindowLocationType;
			nextResponse.AddNextResponse(thirdResponse);
			// Moves to the response just linked, so each text follows the previous one instead of
			// all hanging off the first; two ids give a chain of two.
			nextResponse = nextResponse.NextResponses[0];
		}

		return true;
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
		int[] signIds = mSignController.GetSignIds();
		return mSignController != null && signIds != null && signIds.Length > 0;
	}
}
