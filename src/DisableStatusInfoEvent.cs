using UnityEngine;

public class DisableStatusInfoEvent : IScheduledEvent {
	public DisableStatusInfoEvent(StatusInfoUIPartController info, DailyScheduler scheduler) {
		mStatusInfo = info;
		mScheduler = scheduler;
	}

	/// <summary>
	/// The timer is ended only when the part exists, but the callback unsubscribe runs whenever a part was given.
	/// </summary>
	public void Execute() {
		if (mStatusInfo != null) {
			mStatusInfo.EndTimer();
		}
		// Without this the scheduler would keep updating the timer after the status ends.
		if ((object)mStatusInfo != null) {
			mScheduler.ChangedTimeCallback -= mStatusInfo.UpdateTimer;
		}
	}
	
	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}

	private StatusInfoUIPartController mStatusInfo = null;
	private DailyScheduler mScheduler = null;
}
