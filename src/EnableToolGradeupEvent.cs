/// <summary>
/// Marks the CROP_HANDY gadget as used by the user, the same on the skipped path.
/// </summary>
public class EnableToolGradeupEvent : IScheduledEvent {
	public EnableToolGradeupEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseGadget((int)Define.Item.ID.CROP_HANDY);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
