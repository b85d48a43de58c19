/// <summary>
/// A menu command whose IsValid always returns true, so Execute always succeeds. Execute builds a
/// narration spoken under the player's id and chains a response after it that opens the EventList
/// UI with a default argument. It reports the CustomAction state and fixed button code 12.
/// </summary>
public class MemoirsCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0029), UserManager.Instance.User.Player.Id);
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.EventList, new EventListUIController.Argument()));
            
            return true;
        }

        return false;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5054_0000);
    }

    public override int GetButton()
    {
        return 12;
    }

    public override bool CanExecute()
    {
        return true;
    }

    public override bool IsValid()
    {
        return true;
    }
}
