/// <summary>
/// Execute returns a single response that opens the EventList UI with a default argument, with no
/// narration, whenever the inherited IsValid allows it.
/// </summary>
public class MemoirsRestoreCommand : AbstractCommand
{
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        if (IsValid())
        {
            response = new ResponseModel(Define.UI.TypeEnum.EventList, new EventListUIController.Argument());

            return true;
        }

        return false;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }
}
