/*
 * Each frame, picks tone entries for the current season and for the current and next weather from
 * serialized nested lists, samples their gradients and curves at the time of day, and publishes
 * the results as interleaved lists along with a transition rate taken from an interpolation curve.
 * Other components read ColorList, RateBlendList and TransitionRate, and they see this frame's
 * values only when they read after this Update, for example in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 色調調整コントローラー
/// </summary>
public class ColorToneController : MonoBehaviour
{
    /// <summary>
    /// トーンデータリストまで含めた構造体
    /// </summary>
    [System.Serializable]
    private class WeatherList
    {
        public List<ToneDataList> mListWeather = new List<ToneDataList>();
    }

    /// <summary>
    /// トーンデータのリストの構造体.
    /// </summary>
    [System.Serializable]
    private class ToneDataList
    {
        public List<ToneData> mList = new List<ToneData>();
    }

    /// <summary>
    /// トーンデータの構造体
    /// </summary>
    [System.Serializable]
    private class ToneData
    {
        public Gradient mGradient;
        public AnimationCurve mCurve;
    }
    /// <summary>
    /// 補間の際に使う係数のカーブ.
    /// </summary>
    [SerializeField]
    private AnimationCurve mInterpolationCurve;

    /// <summary>
    /// トランジション係数.
    /// </summary>
    private float mTransitionRate = 0;

    /// <summary>
    /// Gradientのリスト.
    /// </summary>
    [SerializeField]
    private List<WeatherList> mListSeason = new List<WeatherList>();

    /// <summary>
    /// 現在の色リスト.
    /// </summary>
    private List<Color> mListColor = new List<Color>();

    /// <summary>
    /// 現在のブレンド率リスト.
    /// </summary>
    private List<float> mListBlendRate = new List<float>();

    public float TransitionRate { get { return mTransitionRate; } }
    public List<Color> ColorList { get { return mListColor; } }
    public List<float> RateBlendList { get { return mListBlendRate; } }

    /// <summary>
    /// 更新処理.
    /// </summary>
    private void Update()
    {
        if (mInterpolationCurve == null) { return; }
        if (mListSeason == null) { return; }
        // Requires at least four seasons and at least four weather entries in the first season;
        // weather values of 4 or more are replaced with Sunny below.
        if (mListSeason.Count < 4) { return; }
        if (mListSeason[0].mListWeather.Count < 4) { return; }

        TimeModel user_time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        Define.Time.SeasonEnum season = user_time.Season;
        Define.Weather.TypeEnum current_weather = SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentWeather();
        Define.Weather.TypeEnum next_weather    = SingletonMonoBehaviour<UserManager>.Instance.User.GetNextWeather();

        if ((int)current_weather >= 4) { current_weather = Define.Weather.TypeEnum.Sunny; }
        if ((int)next_weather >= 4) { next_weather = Define.Weather.TypeEnum.Sunny; }

        float sec_t = (user_time.Minute + user_time.Second) / Define.Time.MAX_MINUTES;
        float time = (user_time.Hour + sec_t) / Define.Time.MAX_HOURS;

        int hour = user_time.Hour;
        if (hour < Define.Time.MORNING)
        {
            // Hours earlier than MORNING get MAX_HOURS added, so the modulo below works on an hour
            // count that keeps rising past midnight instead of restarting at zero.
            hour += Define.Time.MAX_HOURS;
        }

        // 天気が切り替わるタイミングを基準として、0.0～1.0の値に変換する
        float weather_time = (hour % Define.Weather.WEATHER_INTERVAL) / (float)Define.Weather.WEATHER_INTERVAL;
        // Example: with an interval of 6, hour 8 gives 8 % 6 / 6 ≈ 0.33 before the sec_t share is
        // added.
        weather_time += sec_t / Define.Weather.WEATHER_INTERVAL;

        // The curve maps the position inside the weather interval to the weight readers give the
        // next weather's color.
        mTransitionRate = mInterpolationCurve.Evaluate(weather_time);

        // Both lists are rebuilt from empty on each full pass; when Update returns early above,
        // they keep the previous frame's contents.
        mListColor.Clear();
        mListBlendRate.Clear();
        // The count comes from the current weather's list, and the next weather's list is read at
        // the same indices, so that list must hold at least as many entries.
        int num = mListSeason[(int)season].mListWeather[(int)current_weather].mList.Count;
        for (int i = 0; i < num; i++)
        {
            var tone_data = mListSeason[(int)season].mListWeather[(int)current_weather].mList[i];
            var next_tone_data = mListSeason[(int)season].mListWeather[(int)next_weather].mList[i];

            // Entries are appended in pairs, so ColorList is [current0, next0, current1, next1,
            // ...], and RateBlendList follows the same layout.
            mListColor.Add(tone_data.mGradient.Evaluate(time));                 // 時間を基準とした現在の色
            mListColor.Add(next_tone_data.mGradient.Evaluate(time));            // 時間を基準とした現在の次の色

            mListBlendRate.Add(tone_data.mCurve.Evaluate(time));                // 時間を基準とした現在の色のブレンド率
            mListBlendRate.Add(next_tone_data.mCurve.Evaluate(time));           // 時間を基準とした現在の次の色のブレンド率
        }
    }
}
