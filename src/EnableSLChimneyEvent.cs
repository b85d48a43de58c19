/// <summary>
/// Makes ID_SL_CHIMNEY the user's tool gadget, the same whether run or skipped.
/// </summary>
public class EnableSLChimneyEvent : IScheduledEvent {
	public EnableSLChimneyEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseToolGadget(Define.Item.ID_SL_CHIMNEY);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
