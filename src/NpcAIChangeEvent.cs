/// <summary>
/// Changes the NPC group's AIs to match the stored season, weekday, hour and weather at minute 0,
/// together with the user's finished events. The last flag is true when no carnival is held or the
/// held one is ThanksGiving, and false otherwise. The skipped path differs only in passing true as
/// the skip flag.
/// </summary>
public class NpcAIChangeEvent : IScheduledEvent {
	public NpcAIChangeEvent(NpcGroupController npc, Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, Define.Weather.TypeEnum weather) {
		mNpcGroupController = npc;
		mSeason = season;
		mDayOfWeek = day_of_week;
		mHour = hour;
		mWeather = weather;
	}

	public void Execute() {
		// Example: with no carnival held, or during ThanksGiving, enough_tax is true; during any
		// other held carnival it is false.
		bool enough_tax = (!SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsHeldCarnival || (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Type == Define.Carnival.TypeEnum.ThanksGiving));
		// A null NPC group makes this a no-op, but enough_tax is still computed first.
		if (mNpcGroupController != null) {
			mNpcGroupController.ChangeAIs(mSeason, mDayOfWeek, mHour, 0,
				mWeather, SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEventList, false, enough_tax);
		}
	}
	
	public void ExecuteWhenSkipped() {
		bool enough_tax = (!SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsHeldCarnival || (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.Type == Define.Carnival.TypeEnum.ThanksGiving));
		if (mNpcGroupController != null) {
			mNpcGroupController.ChangeAIs(mSeason, mDayOfWeek, mHour, 0,
				mWeather, SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEventList, true, enough_tax);
		}
	}

	public bool IsPermanent() {
		return false;
	}

	private NpcGroupController mNpcGroupController = null;
	private Define.Time.SeasonEnum mSeason = Define.Time.SeasonEnum.Spring;
	private Define.Time.DayOfWeek mDayOfWeek = Define.Time.DayOfWeek.Monday;
	private int mHour = 0;
	private Define.Weather.TypeEnum mWeather = Define.Weather.TypeEnum.Sunny;
}
