/*
 * Clears the farm's held carnival. For a carnival with a type and a map, it also asks the NPC
 * group to change its AIs for the current season, weekday, time, weather and finished events.
 * Execute and ExecuteWhenSkipped differ only in the skip flag passed on to ChangeAIs.
 */
using UnityEngine;

public class EndCarnivalEvent : IScheduledEvent {
	public EndCarnivalEvent(NpcGroupController npc, CarnivalMasterModel data) {
		mNpcGroupController = npc;
		mCarnivalData = data;
	}

	public void Execute() {
		EndCarnival(false);
	}
	
	public void ExecuteWhenSkipped() {
		EndCarnival(true);
	}

	public bool IsPermanent() {
		return false;
	}

	private void EndCarnival(bool when_skipped) {
		// 開催中のカーニバルを終了する
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetHoldCarnival(null);
		// カーニバルによってマップに出現するNPCを変更する
		if (mCarnivalData.Type == Define.Carnival.TypeEnum.None || mCarnivalData.MapId == -1) {
			// A None type or a map id of -1 leaves the NPCs as they are, but the carnival has
			// already been cleared.
			return;
		}

		TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		Define.Weather.TypeEnum weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
		int[] finished_event_list = SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEventList;
		mNpcGroupController.ChangeAIs(
			time.Season,
			time.DayOfWeek,
			time.Hour, time.Minute,
			weather,
			finished_event_list,
			when_skipped,
			true);
	}

	private NpcGroupController mNpcGroupController = null;
	private CarnivalMasterModel mCarnivalData = null;
}
