/// <summary>
/// Builds a chain of responses that always succeeds, because IsValid returns true. The chain starts
/// with a narration spoken under the player's id. Six follow-up responses are attached after it in
/// a fixed order. The first four open the PictureBookList UI for the bug, fish, crop and cooking
/// picture book models. The fifth opens the GalleryList UI with no argument. The last is an
/// empty-text response under the player's id. Each of the six carries its own label text from the
/// master. The command reports the CustomAction state and button code 12.
/// </summary>
public class PictureBookCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            response = new ResponseModel(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0023), UserManager.Instance.User.Player.Id);
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.PictureBookList, new PictureBookUIController.Argument(UserManager.Instance.User.BugPicturebookModel), MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0000)));
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.PictureBookList, new PictureBookUIController.Argument(UserManager.Instance.User.FishPicturebookModel), MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0001)));
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.PictureBookList, new PictureBookUIController.Argument(UserManager.Instance.User.CropPicturebookModel), MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0002)));
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.PictureBookList, new PictureBookUIController.Argument(UserManager.Instance.User.CookingPicturebookModel), MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0003)));
            response.AddNextResponse(new ResponseModel(Define.UI.TypeEnum.GalleryList, null, MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0004)));
            response.AddNextResponse(new ResponseModel(string.Empty, UserManager.Instance.User.Player.Id, MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027)));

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
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5065_0000);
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
