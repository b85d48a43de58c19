/*
 * Builds the current in-game month as a calendar grid and moves a cursor over it. Initialize reads
 * the user's year, season, day and weekday, then fills the header texts and the season banner. It
 * then steps back from today to find the weekday of day 1. SetDay lays the days into
 * mCalenderFrames from that weekday's column, attaches the season's carnivals to their days, and
 * records mStartIndex, mEndIndex and today as the cursor start. The move actions step the frame
 * index by 1 or 7 and wrap inside the month, while submit and clicks open the selected day's
 * carnival. A month is always treated as 30 days.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カレンダーメニュー UI部品
/// </summary>
public class CalendarMenuUIPartController : MenuContentUIPartController
{
    [SerializeField]
    private GameObject mObjectSpring = null;        // 春表示
    [SerializeField]
    private Text mTextSpringMonth = null;           // 春の月名
    [SerializeField]
    private GameObject mObjectSummer = null;        // 夏表示
    [SerializeField]
    private Text mTextSummerMonth = null;           // 夏の月名
    [SerializeField]
    private GameObject mObjectAutumn = null;        // 秋表示
    [SerializeField]
    private Text mTextAutumnMonth = null;           // 秋の月名
    [SerializeField]
    private GameObject mObjectWinter = null;        // 冬表示
    [SerializeField]
    private Text mTextWinterMonth = null;           // 冬の月名

    [SerializeField]
    private Text mTextYear = null;                  // 年号テキスト
    [SerializeField]
    private GameObject mObjectGridDay = null;       // 日にちグリット
    [SerializeField]
    private Text mTextSunday = null;                // 日曜日
    [SerializeField]
    private Text mTextMonday = null;                // 月曜日
    [SerializeField]
    private Text mTextTuesday = null;               // 火曜日
    [SerializeField]
    private Text mTextWednesay = null;              // 水曜日
    [SerializeField]
    private Text mTextThursday = null;              // 木曜日
    [SerializeField]
    private Text mTextFriday = null;                // 金曜日
    [SerializeField]
    private Text mTextSaturday = null;              // 土曜日
    [SerializeField]
    private CalenderFrameUIPartController[] mCalenderFrames = null; //カレンダー枠
    /// <summary>
    /// Index into mCalenderFrameController. That list is filled in cell order, so it matches
    /// mCalenderFrames index for index.
    /// </summary>
    private int mCursorIndex = 0;                                   // カーソルの番号
    private CursorUIPartController mCursor = null;                  // UI部品

    private List<CalenderFrameUIPartController>mCalenderFrameController = new List<CalenderFrameUIPartController>();

    /// <summary>
    /// -1 until SetDay records the cell of day 1; mEndIndex is then always mStartIndex + 29.
    /// </summary>
    private int mStartIndex = -1;       // 開始の番号
    private int mEndIndex = -1;         // 終了の番号

    /// <summary>
    /// ボタンインフォメーションのボタン情報
    /// </summary>
    public override int[] ButtonInfoButtons
    {
        // Paired by position with the two entries of ButtonInfoTexts.
        get { return new int[] { 7, 8 }; }
    }

    /// <summary>
    /// ボタンインフォメーションのテキスト
    /// </summary>
    public override string[] ButtonInfoTexts
    {
        get
        {
            return new string[] { 
                MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)};
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        // 初期化済みチェック
        if (IsInitialized)
        {
            return;
        }

        // カーソル取得
        mCursor = SingletonMonoBehaviour<UIFactory>.Instance.
                    Create(Define.UI.PartTypeEnum.Cursor, this.transform) as CursorUIPartController;

        Define.Time.SeasonEnum now_season = UserManager.Instance.User.Time.OriginalSeason;          // 今の季節
        int now_year = UserManager.Instance.User.Time.Year;                                         // 今の年
        int now_day = UserManager.Instance.User.Time.Day;                                           // 今日の日付
        Define.Time.DayOfWeek now_day_of_week = UserManager.Instance.User.Time.DayOfWeek;           //今日の曜日
        // Length only holds a placeholder; CheckStartDay overwrites it before it is used.
        Define.Time.DayOfWeek start_day_of_week = Define.Time.DayOfWeek.Length;                     //開始の曜日

        // 年、月
        SetText(now_year);

        // 季節表示
        SetSeason(now_season);

        // 今月の１日の曜日を調べる
        CheckStartDay(now_day, now_day_of_week, ref start_day_of_week);

        // 日にち登録
        SetDay(start_day_of_week, now_day, now_season);

        // 親クラスの実装
        base.Initialize();
    }

    /// <summary>
    /// ボタン上移動時のコード
    /// </summary>
    public override void MoveUpAction()
    {
        // Up moves one row of 7. Above day 1 it jumps down five rows, or four if that passes the
        // last day. For example, with start 3 and end 32, cursor 5 becomes -2, then 33, then 26,
        // staying in the same column.
        mCursorIndex -= 7;

        if (mCursorIndex < mStartIndex)
        {
            mCursorIndex += 35;
            if (mCursorIndex > mEndIndex)
            {
                mCursorIndex -= 7;
            }
        }

        UpdateCursor();
    }

    /// <summary>
    /// ボタン下移動時のコード
    /// </summary>
    public override void MoveDownAction()
    {
        // Down works the same way in reverse. With start 3 and end 32, cursor 30 becomes 37, then
        // 2, then 9, staying in the same column.
        mCursorIndex += 7;

        if (mCursorIndex > mEndIndex)
        {
            mCursorIndex -= 35;
            if (mCursorIndex < mStartIndex)
            {
                mCursorIndex += 7;
            }
        }

        UpdateCursor();
    }

    /// <summary>
    /// ボタン左移動時のコード
    /// </summary>
    public override void MoveLeftAction()
    {
        // Moving left past day 1 wraps to the last day; moving right past the last day wraps to
        // day 1.
        mCursorIndex -= 1;

        if (mCursorIndex < mStartIndex)
        {
            mCursorIndex = mEndIndex;
        }

        UpdateCursor();
    }

    /// <summary>
    /// ボタン右移動時のコード
    /// </summary>
    public override void MoveRightAction()
    {
        mCursorIndex += 1;

        if (mCursorIndex > mEndIndex)
        {
            mCursorIndex = mStartIndex;
        }

        UpdateCursor();
    }

    /// <summary>
    /// 決定時のコード
    /// </summary>
    public override void SubmitAction()
    {
        // The frame opens a dialog only when its day has a carnival.
        mCalenderFrameController[mCursorIndex].SetCarnivalText();
    }

    /// <summary>
    /// カーソルの更新
    /// </summary>
    private void UpdateCursor()
    {
        // The cursor is reparented under the selected frame's anchor and shown; otherwise it is
        // hidden.
        if (mCalenderFrameController != null && 
            mCalenderFrameController[mCursorIndex] != null && mCursor != null)
        {
            SystemUtility.Activate(mCursor);

            mCalenderFrameController[mCursorIndex].SetCursor(mCursor.transform);

            return;
        }

        SystemUtility.Deactivate(mCursor);
    }

    /// <summary>
    /// テキストセッティング
    /// </summary>
    /// <param name="now_year">今の年</param>
    private void SetText(int now_year)
    {
        mTextYear.text = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0000),
                                      now_year.ToString());

        // One month format is shared by all four seasons, with the season name as its argument.
        string month_set_text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0001);
        mTextSpringMonth.text = string.Format(month_set_text, 
                                  MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0005));  //春
        mTextSummerMonth.text = string.Format(month_set_text, 
                                  MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0006)); //夏
        mTextAutumnMonth.text = string.Format(month_set_text, 
                                  MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0007)); //秋
        mTextWinterMonth.text = string.Format(month_set_text, 
                                  MasterManager.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0008)); //冬


        mTextSunday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0002); //日曜日
        mTextMonday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0003); //月曜日
        mTextTuesday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0004);//火曜日
        mTextWednesay.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0005); //水曜日
        mTextThursday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0006);//木曜日
        mTextFriday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0007);  //金曜日
        mTextSaturday.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1600_0008);//土曜日
    }

    /// <summary>
    /// 今年のテキスト付け
    /// </summary>
    /// <param name="year"></param>
    private void SetYear(int year)
    {
        mTextYear.text = year.ToString();
    }

    /// <summary>
    /// 今の季節セット
    /// </summary>
    private void SetSeason(Define.Time.SeasonEnum season)
    {
        // Exactly one season object ends up active. Any other enum value leaves all four objects
        // as they were.
        switch (season)
        {
            case Define.Time.SeasonEnum.Spring:
                SystemUtility.Activate(mObjectSpring);
                SystemUtility.Deactivate(mObjectSummer);
                SystemUtility.Deactivate(mObjectAutumn);
                SystemUtility.Deactivate(mObjectWinter);
                break;
            case Define.Time.SeasonEnum.Summer:
                SystemUtility.Deactivate(mObjectSpring);
                SystemUtility.Activate(mObjectSummer);
                SystemUtility.Deactivate(mObjectAutumn);
                SystemUtility.Deactivate(mObjectWinter);
                break;
            case Define.Time.SeasonEnum.Autumn:
                SystemUtility.Deactivate(mObjectSpring);
                SystemUtility.Deactivate(mObjectSummer);
                SystemUtility.Activate(mObjectAutumn);
                SystemUtility.Deactivate(mObjectWinter);
                break;
            case Define.Time.SeasonEnum.Winter:
                SystemUtility.Deactivate(mObjectSpring);
                SystemUtility.Deactivate(mObjectSummer);
                SystemUtility.Deactivate(mObjectAutumn);
                SystemUtility.Activate(mObjectWinter);
                break;
        }
    }

    /// <summary>
    /// 今月の１日の曜日を調べる、今日の曜日を元に計算している
    /// </summary>
    private void CheckStartDay(int now_day, Define.Time.DayOfWeek now_day_of_week, ref Define.Time.DayOfWeek start_day_of_week)
    {

        // Steps back one weekday for each of the now_day - 1 days before today, wrapping from
        // below zero to Saturday. On day 1 no step is taken, so day 1 has today's weekday.
        start_day_of_week = now_day_of_week;

        for (int i = now_day; i > 1; i--)
        {
            start_day_of_week--;

            if (start_day_of_week < 0)
            {
                start_day_of_week = Define.Time.DayOfWeek.Saturday;
            }
        }
    }

    /// <summary>
    /// 日にちテキスト登録
    /// </summary>
    /// <param name="start_day_of_week">今月の１日の曜日</param>
    private void SetDay(Define.Time.DayOfWeek start_day_of_week, int now_day, Define.Time.SeasonEnum now_season)
    {
        // リスト初期化
        mCalenderFrameController.Clear();

        // 月の日にち
        int month_day = 0;

        // 開始の曜日
        Define.Time.DayOfWeek day_of_week = Define.Time.DayOfWeek.Sunday;

        // 日付がスタートしたか
        bool is_start_setting = false;

        // 日付が終わったか
        bool is_end_setting = false;

        // 開始
        bool start = false;

        // All carnivals are read, then narrowed to the current season, skipping those of type
        // None.
        CarnivalMasterModel[] carnival_datas = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetAllCarnivalData();
        List<CarnivalMasterModel> season_carnival_datas = new List<CarnivalMasterModel>();

        // 日付系統の表示を初期化
        for(int num = 0; num < mCalenderFrames.Length; num++)
        {
            if(mCalenderFrames[num] == null)
            {
                continue;
            }

            // Every frame is hidden first, so cells beyond the rows used this month stay hidden.
            mCalenderFrames[num].Hide();
        }

        //　今季節、かつ　お祭りが登録されているものをリストアップ
        for (int i = 0; i < carnival_datas.Length; i++)
        {
            if(now_season == carnival_datas[i].Season && carnival_datas[i].Type != Define.Carnival.TypeEnum.None)
            {
                season_carnival_datas.Add(carnival_datas[i]);
            }
        }

        // 日付を6行にするので、42
        for (int i = 1; i < 43; i++)
        {
            // イベント
            CarnivalMasterModel carnival = null;

            // 開始日と一緒なら
            if(start == false && start_day_of_week == day_of_week)
            {
                // The first cell whose column matches day 1's weekday starts the counting. For
                // example, day 1 in the fourth column gives mStartIndex 3.
                is_start_setting = true;
                start = true;
                mStartIndex = i - 1;
            }

            // 開始したら
            if (is_start_setting)
            {
                // 月の日にち
                month_day += 1;

                // 季節イベントあるか
                for(int num = 0; num < season_carnival_datas.Count; num++)
                {
                    // Only the first carnival found for a day is attached to it.
                    if(month_day == season_carnival_datas[num].Day)
                    {
                        carnival = season_carnival_datas[num];
                        break;
                    }
                }
            }

            // 月末なら
            if (start && month_day > 30)
            {
                // The cell that would be day 31, and any cells after it, are drawn with is_day
                // false.
                is_start_setting = false;
                is_end_setting = true;
            }

            // 月末が5行目で終わっていれば
            if (is_end_setting && i == 36)
            {
                // Reaching cell 36 this way means the month ended exactly at the end of row 5, so
                // no sixth row is built. For example, mStartIndex 5 puts day 30 in cell 35.
                break;
            }

            // 日付と一緒なら
            if (is_start_setting && month_day == now_day)
            {
                // The cursor starts on today's cell.
                mCursorIndex = i - 1;
            }

            // 曜日のリセット
            if (day_of_week > Define.Time.DayOfWeek.Saturday)
            {
                // Each new row restarts at Sunday.
                day_of_week = Define.Time.DayOfWeek.Sunday;
            }

            // 未表示の枠を探す
            int frame_index = mCalenderFrameController.Count;
            // 範囲内なら
            if(mCalenderFrames[frame_index] != null)
            {
                // 日付セッティング
                mCalenderFrames[frame_index].SetInfo(month_day, day_of_week, now_day, is_start_setting, carnival);
                // 見えるように
                mCalenderFrames[frame_index].Show();
            }

            // 登録する
            mCalenderFrameController.Add(mCalenderFrames[frame_index]);

            // 曜日進める
            day_of_week += 1;

            // 月末以降は
            if (is_end_setting && day_of_week > Define.Time.DayOfWeek.Saturday)
            {
                // Once the month has ended, the loop finishes the current row and stops, so the
                // last row is padded with out-of-month cells.
                break;
            }
        }

        // 限定
        mEndIndex = mStartIndex + 29;

        // Runs after mEndIndex is set; the cursor index already points at today's cell.
        UpdateCursor();

        // ここからフレームの初期化
        for (int i = mStartIndex;i <= mEndIndex;i++)
        {
            // A fresh local for each pass, so each lambda captures its own day's index rather than
            // the shared loop variable.
            int index = i;

            // Only the 30 in-month frames get click and enter handlers here.
            mCalenderFrames[i].OnClickAction = SubmitAction;

            mCalenderFrames[i].OnEnterAction = () =>
            {
                // The cursor sound plays only when the pointer enters a day other than the current
                // one.
                if (mCursorIndex != index)
                {
                    PlayCursorSound();
                }

                mCursorIndex = index;

                UpdateCursor();
            };
        }
    }
}
