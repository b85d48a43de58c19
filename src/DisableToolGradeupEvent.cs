/// <summary>
/// Removes the CROP_HANDY gadget from the user's gadgets in use, the same when skipped.
/// </summary>
public class DisableToolGradeupEvent : IScheduledEvent {
	public DisableToolGradeupEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingGadget((int)Define.Item.ID.CROP_HANDY);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
