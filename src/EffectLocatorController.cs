/*
 * Plays one placed effect only when the configured weather, seasons and time-of-day windows match,
 * and shows it only while its parent object is active in the hierarchy. The constructor asks
 * EffectFactory for the effect through a callback. Once the effect arrives, CheckPlayEffect
 * decides whether it should run and CheckParentActive shows or hides it to match the parent. The
 * two methods share mIsPlay, mIsPlayTime and mIsActiveOld, which CheckPlayEffect sets so that a
 * later CheckParentActive call can reveal or hide an effect already playing. Until the effect
 * exists, both methods return without acting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectLocatorController
{
	/// <summary>
	/// Elapsed-minute thresholds for CheckPlayTimeZone. EARLY_MORNING picks which entry of the zone
	/// time arrays is read, and WINTER_EARLY_MORNING splits the winter case. START_DAY and END_DAY
	/// are the bounds a wrapping window is cut to.
	/// </summary>
	private static readonly int EARLY_MORNING = TimeUtility.ConvertTimeToElapsedMinutes(4, 0);
	private static readonly int WINTER_EARLY_MORNING = TimeUtility.ConvertTimeToElapsedMinutes(7, 0);
	private static readonly int END_DAY_ELAPSED_MINUTES = TimeUtility.ConvertTimeToElapsedMinutes(5, 59);
	private static readonly int START_DAY_ELAPSED_MINUTES = 0;
	/// <summary>
	/// Each value declared in the bit enums, ANDed one at a time with a placement's mask.
	/// </summary>
	private static readonly int[] WEATHER_BITS = Enum.GetValues(typeof(Define.Weather.BitEnum)) as int[];
	private static readonly int[] SEASON_BITS = Enum.GetValues(typeof(Define.Time.SeasonBitEnum)) as int[];

	private EffectController mEffectController = null;
	/// <summary>
	/// Begin times of these zones open the two play windows. The PrewarmOff window starts without
	/// prewarm when it is reached after creation, and the PrewarmOn window always starts with
	/// prewarm. mEndHour's begin time closes both windows.
	/// </summary>
	private Define.Time.Zone.TypeEnum mPlayHourPrewarmOff;
	private Define.Time.Zone.TypeEnum mPlayHourPrewarmOn;
	private Define.Time.Zone.TypeEnum mEndHour;
	private Define.Weather.BitEnum mWeather;
	private Define.Time.SeasonBitEnum mSeason;
	/// <summary>
	/// Resident effects skip the time windows and play whenever weather and season match.
	/// </summary>
	private bool mIsResident;
	/// <summary>
	/// mIsPlay means the effect is playing and visible. mIsPlayTime means it is inside its play
	/// condition, possibly hidden, which is what lets CheckParentActive act. mIsActiveOld is the
	/// parent activity last acted on.
	/// </summary>
	private bool mIsPlay;
	private bool mIsPlayTime = false;
	private bool mIsActiveOld = false;
	private GameObject mParent = null;
	/// <summary>
	/// The transform is held in fields because the factory callback that applies it may run after
	/// the constructor returns.
	/// </summary>
	private Vector3 mTempPos = Vector3.zero;
	private Quaternion mTempRot = Quaternion.identity;

	public EffectLocatorController(int id, Define.Time.Zone.TypeEnum play_hour_on, Define.Time.Zone.TypeEnum play_hour_off, Define.Time.Zone.TypeEnum end_hour, Define.Weather.BitEnum weather, Define.Time.SeasonBitEnum season, bool is_resident, Vector3 pos, Quaternion rot, GameObject obj)
	{
		mPlayHourPrewarmOff = play_hour_off;
		mPlayHourPrewarmOn = play_hour_on;
		mEndHour = end_hour;
		mWeather = weather;
		mSeason = season;
		mIsResident = is_resident;
		mIsPlay = false;
		mTempPos = pos;
		mTempRot = rot;

		mParent = obj;

		// エフェクトデータの作成
		SingletonMonoBehaviour<EffectFactory>.Instance.Create(id, (effect) =>
		{
			// A null effect leaves mEffectController null. CheckPlayEffect then returns at its
			// first check, and mIsPlayTime never becomes true for CheckParentActive.
			if (effect == null)
			{
				return;
			}

			mEffectController = effect;
			// The effect is stopped first so the checks start from a known state. Passing true
			// makes an effect created inside its no-prewarm window start with prewarm on.
			mEffectController.Stop(false);

			//位置を指定
			mEffectController.SetPosition(mTempPos);
			mEffectController.SetRotation(mTempRot);

			CheckPlayEffect(true);
			CheckParentActive();
		}
		, false);
	}

	public EffectController EffectController
	{
		get { return mEffectController; }
	}


	/// <summary>
	/// The constructor passes true for is_immediatelyce. With false, an effect entering its
	/// PrewarmOff window starts fresh; with true, it starts prewarmed. Only an effect not already
	/// playing is started, so repeated calls inside a window leave it running.
	/// </summary>
	public void CheckPlayEffect(bool is_immediatelyce)
	{
		if (mEffectController == null || mParent == null)
		{
			return;
		}

		bool is_play_prewarm_on;
		bool is_play_prewarm_off;
		// A weather or season mismatch stops the effect even when it is resident.
		if (!IsMachCurrentWeather(mWeather) || !IsMachCurrentSeason(mSeason))
		{
			mEffectController.Stop(false);
			mIsPlayTime = mIsPlay = false;
			return;
		}
		else if (mIsResident)
		{
			// With an active parent, the effect is started prewarmed once. With an inactive
			// parent, it plays hidden with mIsActiveOld false, so CheckParentActive reveals it the
			// first time the parent becomes active.
			if (mParent.activeInHierarchy)
			{
				if (!mIsPlay)
				{
					mEffectController.SetPrewarm(true);
					mEffectController.Play(true);
					mIsPlayTime = mIsPlay = true;
					mIsActiveOld = false;
				}
			}
			else
			{
				mEffectController.Play(true);
				mEffectController.Invisible();
				mIsPlay = false;
				mIsPlayTime = true;
				mIsActiveOld = false;
			}

			return;
		}
		else
		{
			CheckPlayTimeZone(out is_play_prewarm_on, out is_play_prewarm_off);
			// && binds tighter than ||, so this branch means inside either window while the parent
			// is inactive. The effect then runs hidden until CheckParentActive shows it.
			if (is_play_prewarm_off && !mParent.activeInHierarchy || is_play_prewarm_on && !mParent.activeInHierarchy)
			{
				mEffectController.Play(true);
				mEffectController.Invisible();
				mIsPlayTime = true;
				mIsPlay = false;
				mIsActiveOld = false;
			}
			else
			{
				// This branch is reached with an active parent, or with neither window open.
				// Setting mIsActiveOld to true stops CheckParentActive from re-showing an effect
				// just started here. Leaving both windows stops the effect.
				mIsActiveOld = true;
				if (is_play_prewarm_off && !is_immediatelyce && !mIsPlay)
				{
					mEffectController.SetPrewarm(false);
					mEffectController.Play(true);
					mIsPlayTime = mIsPlay = true;
				}
				else if (is_play_prewarm_off && is_immediatelyce && !mIsPlay)
				{
					mEffectController.SetPrewarm(true);
					mEffectController.Play(true);
					mIsPlayTime = mIsPlay = true;
				}
				else if (is_play_prewarm_on && !mIsPlay)
				{
					mEffectController.SetPrewarm(true);
					mEffectController.Play(true);
					mIsPlayTime = mIsPlay = true;
				}
				else if (!is_play_prewarm_off && !is_play_prewarm_on)
				{
					mEffectController.Stop(false);
					mIsPlayTime = mIsPlay = false;
				}
			}
		}
		
	}

	/// <summary>
	/// Acts only when activeInHierarchy differs from mIsActiveOld. Becoming active turns prewarm on
	/// before Visible. Becoming inactive hides the effect without calling Stop.
	/// </summary>
	public void CheckParentActive()
	{
		if (!mIsPlayTime || mParent == null)
		{
			return;
		}

		var is_active = mParent.activeInHierarchy;
		if (is_active != mIsActiveOld)
		{
			if (is_active)
			{
				mEffectController.SetPrewarm(true);
				mEffectController.Visible();
				mIsPlay = true;
			}
			else
			{
				mEffectController.Invisible();
				mIsPlay = false;
			}
			mIsActiveOld = is_active;
		}
	}

	/// <summary>
	/// A play zone outside the seven listed keeps its single zero entry and sets its is_all_day
	/// flag, which keeps that window's flag false. An unmatched mEndHour leaves the end at the
	/// conversion of hour 0, minute 0.
	/// </summary>
	private void CheckPlayTimeZone(out bool is_play_prewarm_on, out bool is_play_prewarm_off)
	{
		is_play_prewarm_off = false;
		is_play_prewarm_on = false;

		// One-entry fallback arrays, so the [0] and Length - 1 reads below stay in range when a
		// switch matches no zone.
		var play_begin_hours = new int[1];
		var play_begin_minutes = new int[1];
		var play_begin_hours_prewarm_off = new int[1];
		var play_begin_minutes_prewarm_off = new int[1];
		var play_end_hours = new int[1];
		var play_end_minutes = new int[1];
		bool is_all_day_prewarm_off = false;
		bool is_all_day_prewarm_on = false;


		var season = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season;
		switch (mPlayHourPrewarmOff)
		{
			case Define.Time.Zone.TypeEnum.Sunrise:
				play_begin_hours_prewarm_off = Define.Time.Zone.Sunrise.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Sunrise.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Morning:
				play_begin_hours_prewarm_off = Define.Time.Zone.Morning.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Morning.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Noon:
				play_begin_hours_prewarm_off = Define.Time.Zone.Noon.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Noon.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Evening:
				play_begin_hours_prewarm_off = Define.Time.Zone.Evening.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Evening.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Sunset:
				play_begin_hours_prewarm_off = Define.Time.Zone.Sunset.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Sunset.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Night:
				play_begin_hours_prewarm_off = Define.Time.Zone.Night.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.Night.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.LateNight:
				play_begin_hours_prewarm_off = Define.Time.Zone.LateNight.GetBeginHours(season);
				play_begin_minutes_prewarm_off = Define.Time.Zone.LateNight.GetBeginMinutes(season);
				break;
			default:
				is_all_day_prewarm_off = true;
				break;
		}
		switch (mPlayHourPrewarmOn)
		{
			case Define.Time.Zone.TypeEnum.Sunrise:
				play_begin_hours = Define.Time.Zone.Sunrise.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Sunrise.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Morning:
				play_begin_hours = Define.Time.Zone.Morning.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Morning.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Noon:
				play_begin_hours = Define.Time.Zone.Noon.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Noon.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Evening:
				play_begin_hours = Define.Time.Zone.Evening.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Evening.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Sunset:
				play_begin_hours = Define.Time.Zone.Sunset.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Sunset.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Night:
				play_begin_hours = Define.Time.Zone.Night.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.Night.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.LateNight:
				play_begin_hours = Define.Time.Zone.LateNight.GetBeginHours(season);
				play_begin_minutes = Define.Time.Zone.LateNight.GetBeginMinutes(season);
				break;
			default:
				is_all_day_prewarm_on = true;
				break;
		}
		switch (mEndHour)
		{
			case Define.Time.Zone.TypeEnum.Sunrise:
				play_end_hours = Define.Time.Zone.Sunrise.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Sunrise.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Morning:
				play_end_hours = Define.Time.Zone.Morning.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Morning.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Noon:
				play_end_hours = Define.Time.Zone.Noon.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Noon.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Evening:
				play_end_hours = Define.Time.Zone.Evening.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Evening.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Sunset:
				play_end_hours = Define.Time.Zone.Sunset.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Sunset.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.Night:
				play_end_hours = Define.Time.Zone.Night.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.Night.GetBeginMinutes(season);
				break;
			case Define.Time.Zone.TypeEnum.LateNight:
				play_end_hours = Define.Time.Zone.LateNight.GetBeginHours(season);
				play_end_minutes = Define.Time.Zone.LateNight.GetBeginMinutes(season);
				break;
		}

		int current_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute);
		int play_begin_elapsed_minutes_prewarm_off;
		int play_begin_elapsed_minutes;
		int play_end_elapsed_minutes;
		var is_early_morning = false;
		// At or after EARLY_MORNING the first entry of each array is used; before it, the last
		// entry. is_early_morning marks the first-entry branch.
		if (current_elapsed_minutes >= EARLY_MORNING)
		{
			play_begin_elapsed_minutes_prewarm_off = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours_prewarm_off[0], play_begin_minutes_prewarm_off[0]);
			play_begin_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours[0], play_begin_minutes[0]);
			play_end_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_end_hours[0], play_end_minutes[0]);
			is_early_morning = true;
		}
		else
		{
			play_begin_elapsed_minutes_prewarm_off = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours_prewarm_off[play_begin_hours_prewarm_off.Length - 1], play_begin_minutes_prewarm_off[play_begin_minutes_prewarm_off.Length - 1]);
			play_begin_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours[play_begin_hours.Length - 1], play_begin_minutes[play_begin_minutes.Length - 1]);
			play_end_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_end_hours[play_end_hours.Length - 1], play_end_minutes[play_end_minutes.Length - 1]);
		}

		// A window whose begin is not before its end wraps. Example: begin 900 and end 300 with
		// current past EARLY_MORNING moves the end to END_DAY, giving [900, END_DAY). On the other
		// branch the begin moves to START_DAY, giving [START_DAY, 300). Both checks share
		// play_end_elapsed_minutes, so the first adjustment also changes the second comparison.
		if (play_begin_elapsed_minutes_prewarm_off >= play_end_elapsed_minutes && !is_all_day_prewarm_off)
		{
			if (is_early_morning)
			{
				play_end_elapsed_minutes = END_DAY_ELAPSED_MINUTES;
			}
			else
			{
				play_begin_elapsed_minutes_prewarm_off = START_DAY_ELAPSED_MINUTES;
			}
		}
		if (play_begin_elapsed_minutes >= play_end_elapsed_minutes && !is_all_day_prewarm_on)
		{
			if (is_early_morning)
			{
				play_end_elapsed_minutes = END_DAY_ELAPSED_MINUTES;
			}
			else
			{
				play_begin_elapsed_minutes = START_DAY_ELAPSED_MINUTES;
			}
		}

		// In winter, with mEndHour cast to 0, this block replaces all the values computed above.
		// Up to and including WINTER_EARLY_MORNING, both windows run from START_DAY to the first
		// end entry. After that, they run from the last begin entries to END_DAY.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season == Define.Time.SeasonEnum.Winter &&
			(int)mEndHour == 0)
		{
			if (current_elapsed_minutes <= WINTER_EARLY_MORNING)
			{
				play_begin_elapsed_minutes_prewarm_off = START_DAY_ELAPSED_MINUTES;
				play_begin_elapsed_minutes = START_DAY_ELAPSED_MINUTES;
				play_end_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_end_hours[0], play_end_minutes[0]);
			}
			else
			{
				play_begin_elapsed_minutes_prewarm_off = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours_prewarm_off[play_begin_hours_prewarm_off.Length - 1], play_begin_minutes_prewarm_off[play_begin_minutes_prewarm_off.Length - 1]);
				play_begin_elapsed_minutes = TimeUtility.ConvertTimeToElapsedMinutes(play_begin_hours[play_begin_hours.Length - 1], play_begin_minutes[play_begin_minutes.Length - 1]);
				play_end_elapsed_minutes = END_DAY_ELAPSED_MINUTES;
			}
		}

		// プレハブを配置したタイミングを考慮して再生を開始する処理

		if (play_begin_elapsed_minutes_prewarm_off <= current_elapsed_minutes &&
			play_end_elapsed_minutes > current_elapsed_minutes && !is_all_day_prewarm_off)
		{
			// Windows are half-open: a current time equal to begin is inside, and one equal to end
			// is outside.
			is_play_prewarm_off = true;
		}
		if (play_begin_elapsed_minutes <= current_elapsed_minutes &&
			play_end_elapsed_minutes > current_elapsed_minutes && !is_all_day_prewarm_on)
		{
			is_play_prewarm_on = true;
		}
	}

	/// <summary>
	/// Returns true when the user's current original weather is among the types whose bits are set
	/// in bit. A zero mask matches nothing.
	/// </summary>
	private bool IsMachCurrentWeather(Define.Weather.BitEnum bit)
	{
		List<Define.Weather.TypeEnum> weather_list = new List<Define.Weather.TypeEnum>();
		foreach (int id in WEATHER_BITS)
		{
			// A result that matches none of the five cases adds nothing to the list.
			var match = (int)bit & id;
			if (match != 0)
			{
				switch ((Define.Weather.BitEnum)match)
				{
					case Define.Weather.BitEnum.Sunny:
						weather_list.Add(Define.Weather.TypeEnum.Sunny);
						break;
					case Define.Weather.BitEnum.Cloudy:
						weather_list.Add(Define.Weather.TypeEnum.Cloudy);
						break;
					case Define.Weather.BitEnum.Rainy:
						weather_list.Add(Define.Weather.TypeEnum.Rainy);
						break;
					case Define.Weather.BitEnum.Shower:
						weather_list.Add(Define.Weather.TypeEnum.Shower);
						break;
					case Define.Weather.BitEnum.Disaster:
						weather_list.Add(Define.Weather.TypeEnum.Disaster);
						break;
				}
			}
		}

		for (var i = 0; i < weather_list.Count; ++i)
		{
			if (weather_list[i] == SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The same mask test, checked against User.Time.Season over the four seasons.
	/// </summary>
	private bool IsMachCurrentSeason(Define.Time.SeasonBitEnum bit)
	{
		List<Define.Time.SeasonEnum> season_list = new List<Define.Time.SeasonEnum>();
		foreach (int id in SEASON_BITS)
		{
			var match = (int)bit & id;
			if (match != 0)
			{
				switch ((Define.Time.SeasonBitEnum)match)
				{
					case Define.Time.SeasonBitEnum.Spring:
						season_list.Add(Define.Time.SeasonEnum.Spring);
						break;
					case Define.Time.SeasonBitEnum.Summer:
						season_list.Add(Define.Time.SeasonEnum.Summer);
						break;
					case Define.Time.SeasonBitEnum.Autumn:
						season_list.Add(Define.Time.SeasonEnum.Autumn);
						break;
					case Define.Time.SeasonBitEnum.Winter:
						season_list.Add(Define.Time.SeasonEnum.Winter);
						break;
				}
			}
		}

		for (var i = 0; i < season_list.Count; ++i)
		{
			if (season_list[i] == SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season)
			{
				return true;
			}
		}

		return false;
	}
}
