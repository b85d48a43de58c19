/*
 * One day cell of the calendar. SetInfo only stores the day, weekday, today, the in-month flag and
 * the carnival; the visuals are drawn by the private SetDay, which runs from OnEnable. Data stored
 * while the object is already active therefore appears only on its next enable. Pointer down and
 * pointer enter call the actions set by the menu, and SetCarnivalText opens a dialog for the
 * stored carnival.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// カレンダーメニューの日付枠制御
/// </summary>
public class CalenderFrameUIPartController : UIPartController, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Animator mAnimator = null;          // アニメーター
    [SerializeField]
    private Text mTextDay = null;               // 日付テキスト
    [SerializeField]
    private Image mImageEvent = null;           // イベントがあったら表示する画像
    [SerializeField]
    private GameObject mObjectNullCursor = null;    // カーソルを移動する場所

    // データ
    private int mDay = 0;                                   // 日にち
    /// <summary>
    /// default here is the enum's zero value until SetInfo runs.
    /// </summary>
    private Define.Time.DayOfWeek mDayOfWeek = default(Define.Time.DayOfWeek);  // 曜日
    private int mNowDay = 0;                                // 今日の日にち
    /// <summary>
    /// False for grid cells outside the month; SetDay then plays the empty-day state.
    /// </summary>
    private bool mIsDay = false;                            // カレンダーメニューの日であるか
    private CarnivalMasterModel mCarnivalModel = null;      // お祭り情報

    // アニメーションの名前の変数
    private static readonly string THE_DAY_ANIMATION_HASH = "UI_Menu_CalendarFrame_01_02";      // 選択できる日
    /// <summary>
    /// These are state names passed to Animator.Play, not hashes.
    /// </summary>
    private static readonly string SATURDAY_ANIMATION_HASH = "UI_Menu_CalendarFrame_01_03";     // 土曜の表示
    private static readonly string SUNDAY_ANIMATION_HASH = "UI_Menu_CalendarFrame_01_04";       // 日曜の表示
    private static readonly string EMPTY_ANIMATION_HASH = "UI_Menu_CalendarFrame_01_05";        // 空の日の表示

    /// <summary>
    /// クリックイベント
    /// </summary>
    public Action OnClickAction { get; set; }

    /// <summary>
    /// 当たり判定イベント
    /// </summary>
    public Action OnEnterAction { get; set; }

    /// <summary>
    /// Only stores the values; nothing is redrawn until OnEnable.
    /// </summary>
    public void SetInfo(int day, Define.Time.DayOfWeek day_of_week, int now_day, bool is_day, CarnivalMasterModel carnival_model)
    {
        mDay = day;
        mDayOfWeek = day_of_week;
        mNowDay = now_day;
        mIsDay = is_day;
        mCarnivalModel = carnival_model;
    }

    /// <summary>
    /// カーソルの設定
    /// </summary>
    public void SetCursor(Transform cursor)
    {
        if(cursor == null)
        {
            return;
        }

        // Passing false keeps the cursor's local position, rotation and scale, so it sits at the
        // anchor's own position.
        cursor.SetParent(mObjectNullCursor.transform, false);
    }

    /// <summary>
    /// カルンニバルのテキスト設定
    /// </summary>
    public void SetCarnivalText()
    {
        // Days without a carnival open nothing.
        if(mCarnivalModel == null)
        {
            return;
        }

        // A single dialog button, whose callback pops the dialog off UIManager.
        string[] buttons = new string[]
        {
            MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004),
        };

        CalenderDialogController.Argument argument = new CalenderDialogController.
                                                        Argument(mCarnivalModel.CalenderIconId,
                                                        MasterManager.Instance.TextMaster.GetText(mCarnivalModel.NameId),
                                                        MasterManager.Instance.TextMaster.GetText(mCarnivalModel.InfoTextId),
                                                        buttons,
                                                        () => { SingletonMonoBehaviour<UIManager>.Instance.Pop(); });

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.CalenderDialog, argument);
    }

    /// <summary>
    /// クリックイベント
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        // Reports the mouse input as handled before running the click action set by the menu.
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        if(OnClickAction != null)
        {
            OnClickAction.Invoke();
        }
    }

    /// <summary>
    /// ポインタの当たり判定
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Enter events are ignored unless InputManager reports that the mouse moved.
        if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved)
        {
            return;
        }

        if(OnEnterAction != null)
        {
            OnEnterAction.Invoke();
        }
    }

    /// <summary>
    /// 日付表示
    /// </summary>
    /// <param name="day">日付</param>
    /// <param name="day_of_week">曜日</param>
    /// <param name="now_day">今日</param>
    /// <param name="is_day">日付あるか</param>
    private void SetDay(int day, Define.Time.DayOfWeek day_of_week, int now_day, bool is_day)
    {
        // 土曜、日曜の表記
        switch (day_of_week)
        {
            // Later Play calls in this method replace earlier ones: the empty state wins over
            // today, and today wins over the weekend look. Weekdays other than Saturday and Sunday
            // play nothing here.
            case Define.Time.DayOfWeek.Sunday:  // 日曜
                mAnimator.Play(SUNDAY_ANIMATION_HASH);
                break;
            case Define.Time.DayOfWeek.Saturday://　土曜
                mAnimator.Play(SATURDAY_ANIMATION_HASH);
                break;
        }

        // 今日なら
        if (day == now_day)
        {
            // Matches on the day number alone; out-of-month cells are then overridden by the empty
            // state below.
            mAnimator.Play(THE_DAY_ANIMATION_HASH);
        }

        // この日でないなら
        if (!is_day)
        {
            mAnimator.Play(EMPTY_ANIMATION_HASH);
        }

        mTextDay.text = day.ToString();

        if(mCarnivalModel != null)
        {
            // With a carnival the image object is switched on, but a sprite is loaded from the
            // animal atlas only when NameId is zero or more.
            mImageEvent.gameObject.SetActive(true);

            if (mCarnivalModel.NameId >= 0)
            {
                AtlasFactory.Instance.LoadSprite(
                Define.Sprite.ANIMAL_ATLAS_ID,
                mCarnivalModel.CalenderIconId,
                (sprite) =>
                {
                    SystemUtility.Activate(mImageEvent);
                    mImageEvent.sprite = sprite;
                });
            }           
        }
        else
        {
            SystemUtility.Deactivate(mImageEvent);
        }
    }

    private void OnEnable()
    {
        // Redraws from the stored fields each time the frame becomes active.
        SetDay(mDay, mDayOfWeek, mNowDay, mIsDay);
    }
}
