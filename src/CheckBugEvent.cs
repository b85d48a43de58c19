/// <summary> 虫の発生チェック </summary>
public class CheckBugEvent : IScheduledEvent
{
    private BugGroupController mBugGroupController = null;
    private int mHour = 0;

    public CheckBugEvent(BugGroupController bug, int hour)
	{
		mBugGroupController = bug;
        // The scheduled hour is stored here and later handed to CheckAllBugs, rather than the
        // current clock hour.
        mHour = hour;
	}

	public void Execute()
	{
		// With no controller the check is skipped, but the event stays registered because it is
		// permanent.
		if(mBugGroupController == null)
        {
            return;
        }
        //消えるか、初めて出現するかチェックする
        mBugGroupController.CheckAllBugs(mHour, SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather());
	}

	public void ExecuteWhenSkipped()
	{
		Execute();
	}

	public bool IsPermanent()
	{
		return true;
	}
}
