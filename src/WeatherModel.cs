/*
 * Keeps today's and tomorrow's weather as arrays of WEATHER_COUNT slots, indexed by
 * TimeUtility.ConvertTimeToWeatherIndex, plus whether the previous day had rain or a disaster.
 * Today's reads go through TodayWeathers, so ForceChangeWeather overrides them until
 * ClearForceChangeWeather. FixTomorrowWeathers always works on the stored arrays: it shifts
 * tomorrow into today and fills a new tomorrow from the farm master's table for the season and
 * day. GetWeather and GetNextWeather report Disaster as Cloudy; the Original variants return it
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class WeatherModel : INullableModel {
  [SerializeField]
  private Define.Weather.TypeEnum[] mTodayWeathers = new Define.Weather.TypeEnum[Define.Weather.WEATHER_COUNT];
  [SerializeField]
  private Define.Weather.TypeEnum[] mTomorrowWeathers = new Define.Weather.TypeEnum[Define.Weather.WEATHER_COUNT];
  [SerializeField]
  private bool mIsRainedYesterday = false;
  [SerializeField]
  private bool mIsOccurredDisaster = false;

  /// <summary>
  /// Has no SerializeField, so a forced weather is not saved with the model and lasts only while
  /// this instance lives.
  /// </summary>
  private Define.Weather.TypeEnum[] mForceChangeWeathers = null;

  public WeatherModel() {
  }

  private Define.Weather.TypeEnum[] TodayWeathers {
    get { return (mForceChangeWeathers == null ? mTodayWeathers : mForceChangeWeathers); }
  }

  private Define.Weather.TypeEnum[] TomorrowWeathers {
    get { return mTomorrowWeathers; }
  }

  public bool IsRainedYesterday {
    get { return mIsRainedYesterday; }
  }

  public bool IsOccurredDisaster {
    get { return mIsOccurredDisaster; }
  }

  public bool IsNull() {
    return false;
  }

  public void CleanupNullModel() {
  }

  public Define.Weather.TypeEnum GetWeather(int hour, bool is_tomorrow) {
    Define.Weather.TypeEnum weather = GetOriginalWeather(hour, is_tomorrow);
    // Callers see Disaster as Cloudy; e.g. on a full disaster day this returns Cloudy at every
    // hour.
    return (weather != Define.Weather.TypeEnum.Disaster) ? weather : Define.Weather.TypeEnum.Cloudy;
  }

  public Define.Weather.TypeEnum GetOriginalWeather(int hour, bool is_tomorrow = false) {
    // 指定した時刻における天気を取得する
    if (is_tomorrow) {
      return TomorrowWeathers[TimeUtility.ConvertTimeToWeatherIndex(hour)];
    }
    return TodayWeathers[TimeUtility.ConvertTimeToWeatherIndex(hour)];
  }

  public Define.Weather.TypeEnum GetNextWeather(int hour) {
    Define.Weather.TypeEnum weather = GetNextOriginalWeather(hour);
    return (weather != Define.Weather.TypeEnum.Disaster) ? weather : Define.Weather.TypeEnum.Cloudy;
  }

  /// <summary>
  /// Past the day's last slot, the next weather wraps to tomorrow's slot 0, which a forced weather
  /// never affects.
  /// </summary>
  public Define.Weather.TypeEnum GetNextOriginalWeather(int hour) {
    int idx = TimeUtility.ConvertTimeToWeatherIndex(hour) + 1;
    if (idx >= Define.Weather.WEATHER_COUNT) {
      // 明日の最初の天気
      return TomorrowWeathers[0];
    }
    return TodayWeathers[idx];
  }

  /// <summary>
  /// Scans today's slots from 0 up to and including the slot for hour, so rain earlier in the day
  /// counts. Disaster counts as rain here, and a forced weather is what gets scanned.
  /// </summary>
  public bool IsRainedBy(int hour) {
    // 今日の天気を取得する
    for (int i = 0; i <= TimeUtility.ConvertTimeToWeatherIndex(hour); ++i) {
      if (TodayWeathers[i] == Define.Weather.TypeEnum.Rainy ||
          TodayWeathers[i] == Define.Weather.TypeEnum.Shower ||
          TodayWeathers[i] == Define.Weather.TypeEnum.Disaster) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Today's stored weather, not a forced one, sets the two flags. Both are cleared first, so they
  /// reflect only the day being dropped: any Rainy or Shower slot sets mIsRainedYesterday and any
  /// Disaster slot sets mIsOccurredDisaster.
  /// </summary>
  public void FixTomorrowWeathers(Define.Time.SeasonEnum season, int day, bool is_carnival) {
    // 今日と明日の天気を入れ替える
    mIsRainedYesterday = false;
    mIsOccurredDisaster = false;
    for (int i = 0; i < Define.Weather.WEATHER_COUNT; ++i) {
      if (mTodayWeathers[i] == Define.Weather.TypeEnum.Rainy ||
          mTodayWeathers[i] == Define.Weather.TypeEnum.Shower) {
        mIsRainedYesterday = true;
      } else if (mTodayWeathers[i] == Define.Weather.TypeEnum.Disaster) {
        mIsOccurredDisaster = true;
      }
      // The copy comes after the check in the same loop, so each slot is inspected before it is
      // overwritten.
      mTodayWeathers[i] = mTomorrowWeathers[i];
    }

    // カーニバルの場合は天気予想が存在しないので全部晴れ
    if (is_carnival) {
      for (int i = 0; i < Define.Weather.WEATHER_COUNT; ++i) {
        mTomorrowWeathers[i] = Define.Weather.TypeEnum.Sunny;
      }
      return;
    }

    // 日付に応じた出現確率から天気を決める
    WeatherMasterModel weather_master =
        SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetWeatherTable(season, day);
    // 前日の最後の天気から今日の最初の天気を決める
    Define.Weather.TypeEnum last_weather = mTodayWeathers[mTodayWeathers.Length - 1];

    // 今日の天気が災害だった場合は次の日が晴れ
    if (last_weather == Define.Weather.TypeEnum.Disaster) {
      // When the new today ends in Disaster, tomorrow's chain is seeded from Sunny and the
      // disaster roll is skipped.
      last_weather = Define.Weather.TypeEnum.Sunny;
    } else if (weather_master.ToDisaster > 0) {
      // 災害に切り替わる判定
      if (UnityEngine.Random.Range(0, 100) < weather_master.ToDisaster) {
        // 一日中災害にする
        for (int i = 0; i < Define.Weather.WEATHER_COUNT; ++i) {
          // Reached when Random.Range(0, 100), an int from 0 to 99, falls below ToDisaster; e.g.
          // ToDisaster 15 gives a 15-in-100 chance. The whole day becomes Disaster and the hourly
          // chain is skipped.
          mTomorrowWeathers[i] = Define.Weather.TypeEnum.Disaster;
        }
        return;
      }
    }

    // 1時間単位の天気遷移
    for (int i = 0; i < Define.Weather.WEATHER_COUNT; ++i) {
      // Each slot is drawn from the one before it through GetByProbability. Slot 0 comes from
      // today's last weather (Sunny after a disaster), and slot i from tomorrow's slot i - 1.
      Define.Weather.TypeEnum current_weather = (i == 0) ? last_weather : mTomorrowWeathers[i - 1];
      mTomorrowWeathers[i] = weather_master.GetByProbability(current_weather);
    }
  }

  /// <summary>
  /// Overwrites every tomorrow slot and leaves the flags alone. The new weather reaches today only
  /// after the next FixTomorrowWeathers.
  /// </summary>
  public void RewriteTomorrowWeathers(Define.Weather.TypeEnum weather) {
    // 明日の天気を指定した天気で書き換える
    for (int i = 0; i < Define.Weather.WEATHER_COUNT; ++i) {
      mTomorrowWeathers[i] = weather;
    }
  }

  public void ForceChangeWeather(Define.Weather.TypeEnum weather) {
    // 指定した天気で上書きする
    mForceChangeWeathers = new Define.Weather.TypeEnum[mTodayWeathers.Length];
    for (int i = 0; i < mForceChangeWeathers.Length; ++i) {
      mForceChangeWeathers[i] = weather;
    }
  }

  public void ClearForceChangeWeather() {
    // 上書きをやめる
    mForceChangeWeathers = null;
  }
}
