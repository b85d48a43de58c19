/// <summary>
/// Scheduled event that sets up the farm's variety shop goods anchors for the user's current
/// season; a skip runs it the same way.
/// </summary>
public class SetupGoodsAnchorsEvent : IScheduledEvent {
	public void Execute() {
		var time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetupVarietyShopGoodsAnchors(time.Season);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return true;
	}
}
