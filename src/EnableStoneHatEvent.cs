/// <summary>
/// Makes ID_STONE_HAT the user's tool gadget; skipping runs the same Execute.
/// </summary>
public class EnableStoneHatEvent : IScheduledEvent {
	public EnableStoneHatEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseToolGadget(Define.Item.ID_STONE_HAT);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
