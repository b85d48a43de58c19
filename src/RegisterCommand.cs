/// <summary>
/// Opens the RegisterUI screen directly with no argument. IsValid returns true, so Execute always
/// succeeds and leaves the response null.
/// </summary>
public class RegisterCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            UIManager.Instance.Open(Define.UI.TypeEnum.RegisterUI, null);

            return true;
        }

        return false;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5069_0000);
    }

    public override int GetButton()
    {
        return 12;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.UI;
    }

    public override bool IsValid()
    {
        return true;
    }
}
