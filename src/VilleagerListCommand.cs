/// <summary>
/// Opens the GadgetVillagerList UI directly whenever the inherited IsValid allows it, and leaves
/// the response null either way.
/// </summary>
public class VilleagerListCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            UIManager.Instance.Open(Define.UI.TypeEnum.GadgetVillagerList, null);

            return true;
        }

        return false;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.UI;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5052_0000);
    }

    public override int GetButton()
    {
        return 12;
    }
}
