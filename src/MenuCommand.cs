/// <summary>
/// Opens the Menu UI directly through UIManager and returns true every time, leaving the response
/// null.
/// </summary>
public class MenuCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        UIManager.Instance.Open(Define.UI.TypeEnum.Menu, null);
        
        return true;
    }

    public override int GetButton()
    {
        return 2;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.UI;
    }
}
