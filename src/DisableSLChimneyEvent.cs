/// <summary>
/// Clears the user's tool gadget, the same on both the normal and the skipped path.
/// </summary>
public class DisableSLChimneyEvent : IScheduledEvent {
	public DisableSLChimneyEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget();
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
