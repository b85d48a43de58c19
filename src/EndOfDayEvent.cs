/*
 * Execute pauses the daily scheduler and empties the player's stamina; the skipped path does
 * neither.
 */
using UnityEngine;

public class EndOfDayEvent : IScheduledEvent {
	public EndOfDayEvent(DailyScheduler scheduler) {
		mScheduler = scheduler;
	}

	public void Execute() {
		mScheduler.Pause();

		// スタミナを尽きたことにしておく（競売場復帰時に全回復するのでマイナスにはしない）
		SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.Empty();
	}
	
	public void ExecuteWhenSkipped() {
	}

	public bool IsPermanent() {
		return true;
	}
	
	private DailyScheduler mScheduler = null;
}
