/// <summary>
/// Converts game clock times into minute offsets counted from Define.Time.MORNING, weather slot
/// indexes and named time-of-day zones. Hours before MORNING wrap to the end of the day. Each zone
/// check goes through IsIncludedTimeZone, which compares those offsets against per-season begin and
/// end tables. ConvertTimeToTimeZoneType tries the zones in a fixed order and returns the first
/// match, so where zones overlap the earlier one wins.
/// </summary>
public static class TimeUtility
{
	public static int ConvertTimeToElapsedMinutes(int hour, int minute)
	{
		// A time just before MORNING gives a negative offset. For example, one minute early yields
		// -1, which wraps to CALC_DAY_MINUTES - 1, the end of the day.
		int result = (hour - Define.Time.MORNING) * Define.Time.CALC_HOUR_MINUTES + minute;
		if (result < 0)
		{
			result += Define.Time.CALC_DAY_MINUTES;
		}
		return result;
	}

	public static int ConvertTimeToWeatherIndex(int hour)
	{
		// Early hours are pushed past the end of the day so the index keeps counting upward. An
		// hour of MORNING + 2 * WEATHER_INTERVAL yields 2.
		if (hour < Define.Time.MORNING)
		{
			hour += Define.Time.MAX_HOURS;
		}
		return (hour - Define.Time.MORNING) / Define.Weather.WEATHER_INTERVAL;
	}

	public static Define.Time.Zone.TypeEnum ConvertTimeToTimeZoneType(Define.Time.SeasonEnum season, int hour, int minute)
	{
		if (IsSunrise(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Sunrise;
		}
		if (IsMorning(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Morning;
		}
		if (IsNoon(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Noon;
		}
		if (IsEvening(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Evening;
		}
		if (IsSunset(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Sunset;
		}
		if (IsNight(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.Night;
		}
		if (IsLateNight(season, hour, minute))
		{
			return Define.Time.Zone.TypeEnum.LateNight;
		}
		// Returned when no season table covers the given time.
		return Define.Time.Zone.TypeEnum.None;
	}

	public static bool IsSunrise(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Sunrise.GetBeginHours(season), Define.Time.Zone.Sunrise.GetBeginMinutes(season), Define.Time.Zone.Sunrise.GetEndHours(season), Define.Time.Zone.Sunrise.GetEndMinutes(season));
	}

	public static bool IsMorning(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Morning.GetBeginHours(season), Define.Time.Zone.Morning.GetBeginMinutes(season), Define.Time.Zone.Morning.GetEndHours(season), Define.Time.Zone.Morning.GetEndMinutes(season));
	}

	public static bool IsNoon(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Noon.GetBeginHours(season), Define.Time.Zone.Noon.GetBeginMinutes(season), Define.Time.Zone.Noon.GetEndHours(season), Define.Time.Zone.Noon.GetEndMinutes(season));
	}

	public static bool IsEvening(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Evening.GetBeginHours(season), Define.Time.Zone.Evening.GetBeginMinutes(season), Define.Time.Zone.Evening.GetEndHours(season), Define.Time.Zone.Evening.GetEndMinutes(season));
	}

	public static bool IsSunset(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Sunset.GetBeginHours(season), Define.Time.Zone.Sunset.GetBeginMinutes(season), Define.Time.Zone.Sunset.GetEndHours(season), Define.Time.Zone.Sunset.GetEndMinutes(season));
	}

	public static bool IsNight(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.Night.GetBeginHours(season), Define.Time.Zone.Night.GetBeginMinutes(season), Define.Time.Zone.Night.GetEndHours(season), Define.Time.Zone.Night.GetEndMinutes(season));
	}

	public static bool IsLateNight(Define.Time.SeasonEnum season, int hour, int minute)
	{
		return IsIncludedTimeZone(hour, minute, Define.Time.Zone.LateNight.GetBeginHours(season), Define.Time.Zone.LateNight.GetBeginMinutes(season), Define.Time.Zone.LateNight.GetEndHours(season), Define.Time.Zone.LateNight.GetEndMinutes(season));
	}

	public static bool IsHourWithinRange(int hour, int start_hour, int end_hour)
	{
		// A bound of -1 means it is unset, and then no hour counts as in range.
		if (start_hour == -1 || end_hour == -1)
		{
			return false;
		}
		// Both differences are measured forward from end_hour and folded into 1..MAX_HOURS, so
		// start_hour..end_hour stays inclusive even when it wraps past the top of the clock. hour
		// == end_hour folds to MAX_HOURS and always passes. When start equals end, only that hour
		// matches.
		int num = hour - end_hour;
		if (num <= 0)
		{
			num += Define.Time.MAX_HOURS;
		}
		int num2 = start_hour - end_hour;
		if (num2 <= 0)
		{
			num2 += Define.Time.MAX_HOURS;
		}
		return num >= num2;
	}

	/// <summary>
	/// Index i across the four parallel arrays gives one inclusive interval of the zone. The other
	/// arrays must be at least as long as begin_hours. An empty table matches nothing. An interval
	/// must not span the MORNING wrap point, because its end offset would then fall below its begin
	/// offset.
	/// </summary>
	private static bool IsIncludedTimeZone(int hour, int minute, int[] begin_hours, int[] begin_minutes, int[] end_hours, int[] end_minutes)
	{
		for (int i = 0; i < begin_hours.Length; i++)
		{
			int num = ConvertTimeToElapsedMinutes(hour, minute);
			int num2 = ConvertTimeToElapsedMinutes(begin_hours[i], begin_minutes[i]);
			int num3 = ConvertTimeToElapsedMinutes(end_hours[i], end_minutes[i]);
			if (num >= num2 && num <= num3)
			{
				return true;
			}
		}
		return false;
	}
}
