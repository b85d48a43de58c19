/*
 * Shows a countdown to an end time next to an item sprite. Initialize loads the item's sprite,
 * stores the end time (shifted past midnight when needed), starts the normal animation and draws
 * the first value. The owner must then call UpdateTimer to redraw the countdown from the user's
 * current clock, and EndTimer removes the object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステータス情報UIのUIパーツクラス
/// </summary>
public class StatusInfoUIPartController : UIPartController
{
    // 定数
    private readonly static int NORMAL_STATE_ANIMATION = Animator.StringToHash("UI_StateInfo_01_01");
    private readonly static int NEAR_END_STATE_ANIMATION = Animator.StringToHash("UI_StateInfo_01_02");
    private readonly static int HOUR_OVER_MINUTES = 60;      // 1時間の分
    /// <summary>
    /// Minute threshold for the warning: the near-end animation starts once the remaining hour is 0
    /// and the remaining minutes are at or below this value.
    /// </summary>
    private readonly static int NEAR_END_ANIMATION_START = 30;      // 半時間前

    // シリアライズ変数
    [SerializeField]
    private Text mText;
    [SerializeField]
    private Image mImage;
    [SerializeField]
    private Animator mAnimator;

    // メンバ変数
    private int mEndHour = 0;
    private int mEndMinute = 0;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="end_hour">終了時間</param>
    public void Initalize(int end_hour, int end_minute, int item_id)
    {
        // 画像変更
        ItemMasterModel item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_master.AtlasId, item_master.Id, (sprite) => mImage.sprite = sprite);

        // 時間更新
        mEndHour = (end_hour <= Define.Time.MORNING) ? end_hour + Define.Time.MAX_HOURS : end_hour;
        mEndMinute = end_minute;

        // アニメーション
        mAnimator.Play(NORMAL_STATE_ANIMATION);

        // タイマー更新
        UpdateTimer();
    }

    /// <summary>
    /// 時間の更新
    /// </summary>
    public void UpdateTimer()
    {
        // When the stored end hour was shifted and the clock has already passed midnight, the
        // current hour is shifted by MAX_HOURS as well, so both hours are on the same scale before
        // subtracting.
        int hour = (mEndHour >= Define.Time.MAX_HOURS) &&
                        (SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour < Define.Time.MORNING) ?
                        mEndHour - (Define.Time.MAX_HOURS + SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour) :
                        mEndHour - SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour;
        int minute = mEndMinute - SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
        // A negative minute difference borrows an hour: an end minute of 05 against a current
        // minute of 50 gives -45, which becomes 15 with one hour taken off.
        if (minute < 0)
        {
            hour -= 1;
            minute += HOUR_OVER_MINUTES;
        }
        mText.text = hour.ToString("00") + ":" + minute.ToString("00");

        // 終了間近の警告アニメーション
        if (hour == 0 && minute <= NEAR_END_ANIMATION_START)
        {
            mAnimator.Play(NEAR_END_STATE_ANIMATION);
        }
    }

    /// <summary>
    /// 終了時
    /// </summary>
    public void EndTimer()
    {
        Destroy(gameObject);
    }
}
