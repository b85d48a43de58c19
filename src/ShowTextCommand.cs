/// <summary>
/// Shows the master text whose id was last passed to SetTextId, spoken under the player's id.
/// mTextId starts at -1, so SetTextId should be called before Execute. Execute builds the response
/// without consulting IsValid.
/// </summary>
public class ShowTextCommand : AbstractCommand
{
    private int mTextId = -1;

    public void SetTextId(int text_id)
    {
        mTextId = text_id;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(mTextId), UserManager.Instance.User.Player.Id);

        return true;
    }

    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5023_0000);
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
        return true;
    }
}
