/// <summary>
/// Merges the register's previous-year and first-year records for the current year, the same when
/// skipped.
/// </summary>
public class RegisterMergeEvent : IScheduledEvent {
	public RegisterMergeEvent() {
	}

	public void Execute() {
		// 1年経過した時に、前年記録と1年目記録を結合する。
		SingletonMonoBehaviour<UserManager>.Instance.User.Register.MergePrevYearWithFirstYear(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Year);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
