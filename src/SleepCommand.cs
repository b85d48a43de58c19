/// <summary>
/// Sleep command for the farm. It is valid only outside the tutorial, and it can run only when it
/// is not late and the place allows a nap. A place allows a nap when the player is not touching a
/// door, the current map is outdoors, and no carnival is blocking that map. A carnival does not
/// block when there is none, when it is on another map, when its NameId is -1, or when it is an
/// exception event. Late means the hour MIDNIGHT + MAX_HOURS - 1 at or past
/// FarmSleepState.BORDER_LINE_MINUTES, or any hour from MIDNIGHT through MORNING - 1.
/// GetWarningMessage returns the late-time text only when the place check passes.
/// </summary>
public class SleepCommand : AbstractCommand
{
    private FarmPlayerController mPlayerController;

    public SleepCommand(FarmPlayerController player)
    {
        mPlayerController = player;
    }

    public override int GetButton()
    {
        return 19;
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Sleep;
    }

    public override string GetWarningMessage()
    {
        if (!CanNapPlace())
        {
            return MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0049);
        }
        else if (IsLateTime())
        {
            return MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0050);
        }

        return MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0049);
    }

    public override bool CanExecute()
    {
        return (!IsLateTime() && CanNapPlace());
    }

    public override bool IsValid()
    {
        return !UserManager.Instance.User.FinishedEvent.IsTutorial();
    }

    private bool IsLateTime()
    {
        return (UserManager.Instance.User.Time.Hour == Define.Time.MIDNIGHT + Define.Time.MAX_HOURS - 1 && UserManager.Instance.User.Time.Minute >= FarmSleepState.BORDER_LINE_MINUTES)
                || TimeUtility.IsHourWithinRange(UserManager.Instance.User.Time.Hour, Define.Time.MIDNIGHT, Define.Time.MORNING - 1);
    }

    private bool CanNapPlace()
    {
        return !mPlayerController.IsCollidedDoor
                && UserManager.Instance.User.CurrentMap.IsOutdoor
            && (UserManager.Instance.User.Farm.HoldCarnivalData == null
                || UserManager.Instance.User.Farm.HoldCarnivalData.MapId != UserManager.Instance.User.CurrentMapId
                || UserManager.Instance.User.Farm.HoldCarnivalData.NameId == -1
                || Define.Event.IsExceptionEvent(UserManager.Instance.User.Farm.HoldCarnivalData.Id));
    }
}
