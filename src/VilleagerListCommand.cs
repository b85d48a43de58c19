public class VilleagerListCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            // Opens at once; response stays null.
            UIManager.Instance.Open(Define.UI.TypeEnum.GadgetVillagerList, null);

            return true;
        }

        return false;
    }
}
