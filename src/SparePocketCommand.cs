/// <summary>
/// Execute does not check IsValid. It builds a narration and then attaches a fixed sequence of
/// Chest UI entries, all opened with the flag set to false. The sequence is the player's chest,
/// then the refrigerator only if building 120 exists at level 1 or higher, then material storage
/// only if building 129 exists at level 1 or higher, then the shipping box, and finally a closing
/// entry with null text. That gives three to five follow-up responses. IsValid requires the user to
/// possess the spare pocket item, and the command reports button code 14.
/// </summary>
public class SparePocketCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0001), UserManager.Instance.User.Player.Id);
        response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(UserManager.Instance.User.Chest, false), MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0002)));

        var refrigerator = UserManager.Instance.User.Farm.GetBuildingModel(120);
        if (refrigerator != null && refrigerator.Level >= 1)
        {
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(UserManager.Instance.User.Refrigerator, false), MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0003)));
        }

        var materialStorage = UserManager.Instance.User.Farm.GetBuildingModel(129);
        if (materialStorage != null && materialStorage.Level >= 1)
        {
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(UserManager.Instance.User.MaterialStorage, false), MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0004)));
        }

        response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.Chest, new ChestUIController.Argument1(UserManager.Instance.User.ShippingBox, false), MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0005)));
        response.AddNextResponse(new ResponseModel(null, UserManager.Instance.User.Player.Id, MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5067_0006)));

        return true;
    }

    public override int GetButton()
    {
        return 14;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    public override bool IsValid()
    {
        return UserManager.Instance.User.IsPossessItem(Define.Item.ID_SPARE_POCKET);
    }
}
