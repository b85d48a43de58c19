/// <summary>
/// Opens the Chest UI directly on the user's refrigerator storage with the flag set to true.
/// IsValid returns true, so Execute always returns true and leaves the response null.
/// </summary>
public class RefrigeratorCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            UIManager.Instance.Open(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(UserManager.Instance.User.Refrigerator, true));

            return true;
        }

        return false;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5048_0000);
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
