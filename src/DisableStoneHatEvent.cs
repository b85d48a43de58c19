/// <summary>
/// Clears the user's tool gadget in Execute; the skipped path does the same.
/// </summary>
public class DisableStoneHatEvent : IScheduledEvent {
	public DisableStoneHatEvent() {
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
