/*
 * Holds one NPC AI behaviour row and decides whether it may run under the current game state. The
 * constructor copies a CharacterAiElement and packs the per-day, per-season and per-weather flags
 * into bool arrays indexed by the cast enum values; it also turns up to three event ids into a
 * required-state map. IsValid then tests energy, hunger, calendar, weather, time of day and
 * finished events in turn and stops at the first failure. Throughout, -1 in a bound or event id
 * means that condition is not used.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAIMasterModel : IMasterModel
{
	private readonly int mId;
	private readonly int mPriority;
	private readonly Define.Character.Npc.AI.TypeEnum mType;
	private readonly int mWeight;
	private readonly int mDuration;
	private readonly int mEnergyVariation;
	private readonly int mHungerVariation;
	private readonly int mDestinationHookId;
	private readonly int mDestinationMapId1;
	private readonly int mDestinationMapId2;
	/// <summary>
	/// Energy and hunger bounds are inclusive, and each side is skipped on its own when it is -1,
	/// so a row can set only a minimum or only a maximum.
	/// </summary>
	private readonly int mMinEnergy;
	private readonly int mMaxEnergy;
	private readonly int mMinHunger;
	private readonly int mMaxHunger;
	/// <summary>
	/// A time bound applies only when both its hour and its minute are set; if either one is -1,
	/// that end of the window is open.
	/// </summary>
	private readonly int mFromHour;
	private readonly int mFromMinute;
	private readonly int mToHour;
	private readonly int mToMinute;

	/// <summary>
	/// These arrays are read by casting the enum to int, so their element order must follow each
	/// enum's order: Sunday first for days, Spring first for seasons, then Sunny, Cloudy, Rainy,
	/// Shower for weather.
	/// </summary>
	private readonly bool[] mDayOfWeekConditions;
	private readonly bool[] mSeasonConditions;
	private readonly bool[] mWeatherConditions;

	/// <summary>
	/// Maps an event id to whether that event must be finished (true) or must still be unfinished
	/// (false).
	/// </summary>
	private readonly Dictionary<int, bool> mEventConditions = new Dictionary<int, bool>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterAIMasterModel ( CharacterAiData.CharacterAiElement element )
	{
		mId = element.mAIId;
		mPriority = element.mPriority;
		mType = (Define.Character.Npc.AI.TypeEnum)element.mAIType;
		mWeight = element.mWeight;
		mDuration = element.mDuration;
		mEnergyVariation = element.mEnergyVariation;
		mHungerVariation = element.mHungerVariation;
		mDestinationHookId = element.mDestinationHookId;
		mDestinationMapId1 = element.mDestinationMapId1;
		mDestinationMapId2 = element.mDestinationMapId2;
		mMinEnergy = element.mMinEnergy;
		mMaxEnergy = element.mMaxEnergy;
		mMinHunger = element.mMinHunger;
		mMaxHunger = element.mMaxHunger;
		mFromHour = element.mFromHour;
		mFromMinute = element.mFromMinute;
		mToHour = element.mToHour;
		mToMinute = element.mToMinute;

		// Array literal order sets the index each day is looked up by in IsValid.
		mDayOfWeekConditions = new bool[] {
			element.mIsSunday, element.mIsMonday, element.mIsTuesday, element.mIsWednesday, element.mIsThursday, element.mIsFriday, element.mIsSaturday
		};
		mSeasonConditions = new bool[] {
			element.mIsSpring, element.mIsSummer, element.mIsAutumn, element.mIsWinter
		};
		mWeatherConditions = new bool[] {
			element.mIsSunny, element.mIsCloudy, element.mIsRainy, element.mIsShower
		};

		// Event ids of -1 are left out. Dictionary.Add throws if two of the three slots hold the
		// same id.
		if ( element.mEventId1 != -1 )
		{
			mEventConditions.Add(element.mEventId1, element.mIsClearedEvent1);
		}
		if ( element.mEventId2 != -1 )
		{
			mEventConditions.Add(element.mEventId2, element.mIsClearedEvent2);
		}
		if ( element.mEventId3 != -1 )
		{
			mEventConditions.Add(element.mEventId3, element.mIsClearedEvent3);
		}
	}
	/// <summary>
	/// データID取得
	/// </summary>
	public int Id { get { return mId; } }
	/// <summary>
	/// 優先度取得
	/// </summary>
	public int Priority { get { return mPriority; } }
	/// <summary>
	/// タイプ取得
	/// </summary>
	public Define.Character.Npc.AI.TypeEnum Type { get { return mType; } }
	/// <summary>
	/// 重み取得
	/// </summary>
	public int Weight { get { return mWeight; } }
	/// <summary>
	/// 期間取得
	/// </summary>
	public int Duration { get { return mDuration; } }
	/// <summary>
	/// 体力変動値
	/// </summary>
	public int EnergyVariation { get { return mEnergyVariation; } }
	/// <summary>
	/// 空腹度変動値
	/// </summary>
	public int HungerVariation { get { return mHungerVariation; } }
	/// <summary>
	/// 到着先フック取得
	/// </summary>
	public int DestinationHookId { get { return mDestinationHookId; } }
	/// <summary>
	/// 到着先マップ1取得
	/// </summary>
	public int DestinationMapId1 { get { return mDestinationMapId1; } }
	/// <summary>
	/// 到着先マップ2取得
	/// </summary>
	public int DestinationMapId2 { get { return mDestinationMapId2; } }
	/// <summary>
	/// AIの条件を満たしているかチェック
	/// </summary>
	public bool IsValid ( int energy, int hunger, Define.Time.SeasonEnum season, Define.Time.DayOfWeek day_of_week, int hour, int minute, Define.Weather.TypeEnum weather, int[] finished_events )
	{
		// With min 20, max -1 and energy 15, this line returns false; with energy 25 both energy
		// checks pass.
		if ( mMinEnergy != -1 && energy < mMinEnergy ) { return false; }
		if ( mMaxEnergy != -1 && energy > mMaxEnergy ) { return false; }
		if ( mMinHunger != -1 && hunger < mMinHunger ) { return false; }
		if ( mMaxHunger != -1 && hunger > mMaxHunger ) { return false; }
		// Disaster weather is rejected here, before the weather array is indexed, so no row can
		// run in it.
		if ( weather == Define.Weather.TypeEnum.Disaster ) { return false; }
		// Season, day and weather must each have their flag set; a row with every season flag
		// false can never pass.
		if ( mSeasonConditions[(int)season] == false ) { return false; }
		if ( mDayOfWeekConditions[(int)day_of_week] == false ) { return false; }
		if ( mWeatherConditions[(int)weather] == false ) { return false; }

		int now_time = TimeUtility.ConvertTimeToElapsedMinutes(hour, minute);
		// Both ends of the time window are inclusive. The current time and each bound are first
		// converted by TimeUtility.ConvertTimeToElapsedMinutes and then compared.
		if ( mFromHour != -1 && mFromMinute != -1 )
		{
			int from_time = TimeUtility.ConvertTimeToElapsedMinutes(mFromHour, mFromMinute);
			if ( now_time < from_time ) { return false; }
		}
		if ( mToHour != -1 && mToMinute != -1 )
		{
			int to_time = TimeUtility.ConvertTimeToElapsedMinutes(mToHour, mToMinute);
			if ( now_time > to_time ) { return false; }
		}
		// When finished_events is null, all event conditions are skipped and the row can still
		// pass. The array goes into a HashSet so that each lookup does not scan it.
		if ( mEventConditions.Count > 0 && finished_events != null )
		{
			HashSet<int> set = new HashSet<int>(finished_events);
			foreach ( var kv in mEventConditions )
			{
				// Fails when an event's finished state differs from the stored flag. For example,
				// {5: true, 9: false} passes with finished [5] but fails with [5, 9] or with [].
				if ( set.Contains(kv.Key) != kv.Value ) { return false; }
			}
		}
		// Reached only after every configured condition has held.
		return true;
	}
}
