/// <summary>
/// Action-state command whose execution only invokes the constructor's callback, when one was
/// given, and always reports success with no response. Its name comes from the text master and its
/// button is a fixed number.
/// </summary>
public class TutorialTalkCommand : AbstractCommand {

	private System.Action mExecuteCallback;

	public TutorialTalkCommand(
		System.Action execute_callback
	) {
		mExecuteCallback = execute_callback;
	}

	public override bool Execute(out ResponseModel response) {
		response = null;
		if(mExecuteCallback != null) {
			mExecuteCallback();
		}
		return true;
	}
	
	public override string GetCommandName() {
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5013_0000);
	}
	
	public override int GetButton() {
		return 37;
	}
	
	public override Define.Scene.Farm.StateEnum GetState() {
		return Define.Scene.Farm.StateEnum.Action;
	}
}
