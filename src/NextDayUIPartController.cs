/*
 * Plays the next-day transition. Initialize writes both dates and the sleep time; Update then
 * advances a clock from the sleep time to the wake-up time at 360 minutes per second and plays the
 * date switch animation once at midnight. On reaching the target it waits before firing the end
 * callback. A separate fade animator stays disabled until StartFadeOut, and its callback fires
 * once when its current state reaches the end.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 次の日に進む演出を管理するコントローラです。
/// </summary>
public class NextDayUIPartController : UIPartController
{
    /// <summary>
    /// 終了する際の遅延時間[s]
    /// </summary>
    private const float END_DELAY_TIME = 0.5f;

    /// <summary>
    /// 最小時間[s]
    /// </summary>
    private const float WAIT_MIN_TIME = 2f;

    /// <summary>
    /// 1秒あたりに進める時間
    /// </summary>
    private const int ADVANCE_MINUTE_PER_SECOND = 360;

    /// <summary>
    /// スイッチのアニメーションのハッシュ
    /// </summary>
    private static readonly int SWITCH_ANIMATION_HASH = Animator.StringToHash("UI_NextDay_01_01");

    /// <summary>
    /// 入場アニメーションのハッシュ
    /// </summary>
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_NextDay_01_02");

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator mAnimator;

    /// <summary>
    /// フェードアニメータ
    /// </summary>
    [SerializeField]
    private Animator mFadeAnimator;

    /// <summary>
    /// 日付テキスト:1日目
    /// </summary>
    [SerializeField]
    private Text mDate1Text;

    /// <summary>
    /// 日付テキスト:2日目
    /// </summary>
    [SerializeField]
    private Text mDate2Text;

    /// <summary>
    /// 時刻のテキスト
    /// </summary>
    [SerializeField]
    private Text mTimeText;

    /// <summary>
    /// 天気ルート
    /// </summary>
    [SerializeField]
    private Transform mWeatherRoot;

    /// <summary>
    /// 時刻テキストフォーマット
    /// </summary>
    private string mTimeTextFormat;

    /// <summary>
    /// 開き終わったらコールバック
    /// </summary>
    private System.Action mOpenedCallback;

    /// <summary>
    /// 終了コールバック
    /// </summary>
    private System.Action mEndCallback;

    /// <summary>
    /// 日付を進める処理を行うかどうか
    /// </summary>
    private bool mIsAnimateDate;

    /// <summary>
    /// 今の時間
    /// </summary>
    private TimeModel mCurrentTime;

    /// <summary>
    /// 目標の時間
    /// </summary>
    private TimeModel mTargetTime;

    /// <summary>
    /// 待機用タイマー
    /// </summary>
    private WaitTimer mWaitTimer;

    /// <summary>
    /// フェードアウト完了時のコールバック
    /// </summary>
    private System.Action mFadeOutedCallback;

    /// <summary>
    /// 経過時間
    /// </summary>
    private float mTime;

    /// <summary>
    /// 天気のルート
    /// </summary>
    public Transform WeatherRoot { get { return mWeatherRoot; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="today_year">今日の年</param>
    /// <param name="today_season">今日の季節</param>
    /// <param name="today_day">今日の日</param>
    /// <param name="today_week">今日の曜日</param>
    /// <param name="tomorrow_year">明日の年</param>
    /// <param name="tomorrow_season">明日の季節</param>
    /// <param name="tomorrow_day">明日の日</param>
    /// <param name="tomorrow_week">明日の曜日</param>
    /// <param name="sleep_hour">寝る時の時間</param>
    /// <param name="sleep_minute">寝る時の分</param>
    /// <param name="wakeup_hour">起きる時の時間</param>
    /// <param name="wakeup_minute">起きる時の分</param>
    /// <param name="opened_callback">開き終わったらコールバック</param>
    /// <param name="end_callback">終了コールバック</param>
    public void Initialize(int today_year, Define.Time.SeasonEnum today_season, int today_day, Define.Time.DayOfWeek today_week,
        int tomorrow_year, Define.Time.SeasonEnum tomorrow_season, int tomorrow_day, Define.Time.DayOfWeek tomorrow_week,
        int sleep_hour, int sleep_minute, int wakeup_hour, int wakeup_minute,
        System.Action opened_callback, System.Action end_callback
    )
    {
        string date_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0004);
        mTimeTextFormat = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0005);
        // One format string from the text master takes the season text, the day and the weekday
        // text for both dates; the year is not shown.
        mDate1Text.text = string.Format(date_text, TextUtility.SeasonToText(today_season), today_day, TextUtility.DayOfWeekToText(today_week));
        mDate2Text.text = string.Format(date_text, TextUtility.SeasonToText(tomorrow_season), tomorrow_day, TextUtility.DayOfWeekToText(tomorrow_week));
        mTimeText.text = string.Format(mTimeTextFormat, sleep_hour, sleep_minute);

        mOpenedCallback = opened_callback;
        mEndCallback = end_callback;

        mCurrentTime = new TimeModel(today_year, today_season, today_day, today_week, sleep_hour, sleep_minute);
        mTargetTime = new TimeModel(tomorrow_year, tomorrow_season, tomorrow_day, tomorrow_week, wakeup_hour, wakeup_minute);

        // The switch animation is armed only when GetDiffDateMinutes reports a positive gap
        // between the two times.
        mIsAnimateDate = (mCurrentTime.GetDiffDateMinutes(mTargetTime) > 0);

        mTime = 0f;
        // Disabled so the fade does not play until StartFadeOut enables it.
        mFadeAnimator.enabled = false;
    }

    /// <summary>
    /// 開き始めた時のコールバック
    /// </summary>
    public override void OpeningCallback()
    {
        mAnimator.Play(ENTER_ANIMATION_HASH);
    }

    /// <summary>
    /// 開き終わった時のコールバック
    /// </summary>
    public override void OpenedCallback()
    {
        if (mOpenedCallback != null)
        {
            mOpenedCallback();
        }
    }

    /// <summary>
    /// フェードアウトを開始する。
    /// </summary>
    public void StartFadeOut(System.Action callback)
    {
        // Enabling the animator starts the fade; Update watches it and fires the callback.
        mFadeAnimator.enabled = true;
        mFadeOutedCallback = callback;
    }

    /// <summary>
    /// 終了コールバック
    /// </summary>
    private void EndCallback()
    {
        // Cleared before the end callback so the finished timer is no longer updated.
        mWaitTimer = null;

        if (mEndCallback != null)
        {
            mEndCallback();
        }
    }

    // :============================================================

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if (mFadeAnimator.enabled)
        {
            // The fade callback fires once when the fade has finished.
            if (mFadeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f && mFadeOutedCallback != null)
            {
                // Cleared before the call so it runs only once, even though normalizedTime stays
                // at or above 1 on later frames.
                System.Action fade_outed_callback = mFadeOutedCallback;
                mFadeOutedCallback = null;
                fade_outed_callback();
            }
        }

        if (mWaitTimer != null)
        {
            mWaitTimer.Update();
        }

        // This is null before Initialize and after the target is reached, which stops the clock
        // and leaves only the fade check and the timer running.
        if (mCurrentTime == null)
        {
            return;
        }

        mTime += Time.deltaTime;

        // 1秒あたりに進める時間から1フレームに進める時間に変換
        int add_minute = Mathf.RoundToInt(ADVANCE_MINUTE_PER_SECOND / (1f / Time.deltaTime));

        // 時間を進める
        mCurrentTime.AdvanceMinutes(add_minute);

        // 日付が変わったタイミングで、切り替えアニメーションを再生
        if (mIsAnimateDate && mCurrentTime.Hour == 0)
        {
            // Cleared so the switch plays only on the first frame where the hour reads 0.
            mIsAnimateDate = false;
            mAnimator.Play(SWITCH_ANIMATION_HASH, 0, 0f);
        }

        // 目標の日付と時刻に到達したら
        if (mCurrentTime.GetDiffDateTimeMinutes(mTargetTime) <= 0)
        {
            // Steps can overshoot the target, so the exact target time is shown rather than the
            // advanced clock.
            mTimeText.text = string.Format(mTimeTextFormat, mTargetTime.Hour, mTargetTime.Minute);

            mCurrentTime = null;

            mWaitTimer = new WaitTimer();
            // The wait tops the run up to at least 2 seconds and then adds 0.5. If the target is
            // reached at 1.2 s, it waits 0.5 + 0.8 = 1.3 s; if reached at 3 s, it waits 0.5 s.
            mWaitTimer.Start(END_DELAY_TIME + Mathf.Max(0f, WAIT_MIN_TIME - mTime), EndCallback);

        }
        else
        {
            mTimeText.text = string.Format(mTimeTextFormat, mCurrentTime.Hour, mCurrentTime.Minute);
        }
    }
}
