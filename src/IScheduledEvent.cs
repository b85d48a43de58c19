/// <summary>
/// Something that DailyScheduler runs at a set time of day.
/// </summary>
public interface IScheduledEvent
{
	void Execute();

	/// <summary>
	/// Runs instead of Execute when the set time is passed over by a skip.
	/// </summary>
	void ExecuteWhenSkipped();

	/// <summary>
	/// A permanent event stays registered for the next day; the others are dropped at day's end.
	/// </summary>
	bool IsPermanent();
}
