/*
 * Shows the overnight change from one day to the next. Callers build an Argument with the open and
 * end callbacks, then fill today's and tomorrow's date and weather from TimeModel values, plus the
 * sleep and wake-up times, through its setters before Initialize reads them. Initialize creates
 * the next day part, creates the weather part under its WeatherRoot and initializes that with
 * tomorrow's season, weather and wake-up time. It then initializes the next day part with both
 * dates, the times and the callbacks. StartFadeOut forwards to the next day part.
 */
using System;
using UnityEngine;

public class NextDayUIController : UIController {

    #region パブリック

    #region クラス
    /// <summary>
    /// 次の日になるUIコントローラー引数
    /// </summary>
    public class Argument : UIArgument {

        #region プロパティ

        // 当日情報
        /// <summary>
        /// 今日の年
        /// </summary>
        public int TodaysYear {
            get;
            private set;
        }

        /// <summary>
        /// 今日の季節
        /// </summary>
        public Define.Time.SeasonEnum TodaysSeason {
            get;
            private set;
        }

        /// <summary>
        /// 今日の日付
        /// </summary>
        public int TodaysDay {
            get;
            private set;
        }

        /// <summary>
        /// 今日の曜日
        /// </summary>
        public Define.Time.DayOfWeek TodaysDayOfWeek {
            get;
            private set;
        }

        /// <summary>
        /// 今日の天気
        /// </summary>
        public Define.Weather.TypeEnum TodaysWeather {
            get;
            private set;
        }


        /// <summary>
        /// 翌日の年
        /// </summary>
        public int TomorrowsYear {
            get;
            private set;
        }

        /// <summary>
        /// 翌日の季節
        /// </summary>
        public Define.Time.SeasonEnum TomorrowsSeason {
            get;
            private set;
        }

        /// <summary>
        /// 翌日の日付
        /// </summary>
        public int TomorrowsDay {
            get;
            private set;
        }

        /// <summary>
        /// 翌日の曜日
        /// </summary>
        public Define.Time.DayOfWeek TomorrowsDayOfWeek {
            get;
            private set;
        }

        /// <summary>
        /// 翌日の天気
        /// </summary>
        public Define.Weather.TypeEnum TomorrowsWeather {
            get;
            private set;
        }


        // 時間

        /// <summary>
        /// 就寝時間の時
        /// </summary>
        public int SleepHour {
            get;
            private set;
        }

        /// <summary>
        /// 就寝時間の分
        /// </summary>
        public int SleepMinute {
            get;
            private set;
        }

        /// <summary>
        /// 起床時間の時
        /// </summary>
        public int WakeupHour {
            get;
            private set;
        }

        /// <summary>
        /// 起床時間の分
        /// </summary>
        public int WakeupMinute {
            get;
            private set;
        }


        // コールバック

        /// <summary>
        /// 開いた時の演出が終わったタイミングで実行するコールバック
        /// </summary>
        public Action OpenedCallback {
            get;
            private set;
        }

        /// <summary>
        /// 閉じるの演出が終わったタイミングで実行するコールバック
        /// </summary>
        public Action EndCallback {
            get;
            private set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="opened_callback">開いた時の演出が終わったタイミングで実行するコールバック</param>
        /// <param name="end_callback">閉じるの演出が終わったタイミングで実行するコールバック</param>
        public Argument(System.Action opened_callback, System.Action end_callback) {
            // Only the callbacks are set here. Dates and times keep their defaults, 0 and each
            // enum's zero value, unless SetTodaysDate, SetTomorrowsDate and SetTime are called.
            this.OpenedCallback = opened_callback;
            this.EndCallback = end_callback;
        }

        /// <summary>
        /// 今日の日付情報を設定
        /// </summary>
        /// <param name="time">時間</param>
        /// <param name="weather">天気</param>
        public void SetTodaysDate(TimeModel time, Define.Weather.TypeEnum weather){
            // Year, season, day and weekday are copied as values, so later changes to time do not
            // affect the argument.
            this.TodaysYear = time.Year;
            this.TodaysSeason = time.OriginalSeason;
            this.TodaysDay = time.Day;
            this.TodaysDayOfWeek = time.DayOfWeek;
            this.TodaysWeather = weather;
        }

        /// <summary>
        /// 翌日の日付情報を設定
        /// </summary>
        /// <param name="time">時間</param>
        /// <param name="weather">天気</param>
        public void SetTomorrowsDate(TimeModel time, Define.Weather.TypeEnum weather){
            // Tomorrow's season and weather also feed the weather part, unlike today's values.
            this.TomorrowsYear = time.Year;
            this.TomorrowsSeason = time.OriginalSeason;
            this.TomorrowsDay = time.Day;
            this.TomorrowsDayOfWeek = time.DayOfWeek;
            this.TomorrowsWeather = weather;
        }

        /// <summary>
        /// 就寝・起床時間設定
        /// </summary>
        /// <param name="sleep_hour">就寝時間の時</param>
        /// <param name="sleep_min">就寝時間の分</param>
        /// <param name="wakeup_hour">起床時間の時</param>
        /// <param name="wakeup_min">起床時間の分</param>
        public void SetTime(int sleep_hour, int sleep_min, int wakeup_hour, int wakeup_min){
            // Hours and minutes are stored as given, with no range check. Initialize passes the
            // wake-up time to both parts and the sleep time only to the next day part.
            this.SleepHour = sleep_hour;
            this.SleepMinute = sleep_min;
            this.WakeupHour = wakeup_hour;
            this.WakeupMinute = wakeup_min;
        }

        #endregion

    }
    #endregion

    #endregion

    #region プライベート

    /// <summary>
    /// 次の日になるビュー
    /// </summary>
    private NextDayUIPartController mNextDayUIPartController = null;
    
    /// <summary>
    /// 天気ビュー
    /// </summary>
    private WeatherUIPartController mWeatherUIPartController = null;

    #endregion

    #region パブリック

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg">引数</param> 
    public override void Initialize(UIArgument arg) {
        // 引数が取得できなかったら何もしない
        NextDayUIController.Argument args = arg as NextDayUIController.Argument;
        // Without an Argument no parts are created, and StartFadeOut then does nothing.
        if (args == null) {
            return;
        }

        // 日付ビューの生成
        mNextDayUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.NextDay, transform) as NextDayUIPartController;
        // The next day part is created first because the weather part is placed under its
        // WeatherRoot.
        AttachUIParts(mNextDayUIPartController);

        // 天気ビューの生成
        mWeatherUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Weather, mNextDayUIPartController.WeatherRoot) as WeatherUIPartController;
        AttachUIParts(mWeatherUIPartController);
        if (mWeatherUIPartController != null) {
            // The weather part shows tomorrow: its season and weather, with the wake-up time.
            mWeatherUIPartController.Initialize(args.TomorrowsSeason, args.TomorrowsWeather, args.WakeupHour, args.WakeupMinute);
        }

        // 日付ビュー初期化
        if (mNextDayUIPartController != null) {
            // The arguments go in this order: today's date, tomorrow's date, the sleep time, the
            // wake-up time, then the open and end callbacks.
            mNextDayUIPartController.Initialize(
                args.TodaysYear, args.TodaysSeason, args.TodaysDay, args.TodaysDayOfWeek,
                args.TomorrowsYear, args.TomorrowsSeason, args.TomorrowsDay, args.TomorrowsDayOfWeek,
                args.SleepHour, args.SleepMinute, args.WakeupHour, args.WakeupMinute,
                args.OpenedCallback,
                args.EndCallback
            );
        }
    }

    /// <summary>
    /// フェードアウト処理の開始
    /// </summary>
    /// <param name="callback">フェードアウト終了後に呼ばれるコールバック</param>
    public void StartFadeOut(Action callback) {
        if (mNextDayUIPartController != null) {
            // When the part was never created, nothing happens and the callback is not invoked
            // either.
            mNextDayUIPartController.StartFadeOut(callback);
        }
    }

    #endregion
}
