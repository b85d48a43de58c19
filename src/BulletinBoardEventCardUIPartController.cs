/*
 * Fills one bulletin-board card from a carnival master record. It sorts the record into minigame,
 * contest or other, and that class picks both the text colour and the base icon from two parallel
 * arrays. It then loads the event icon and writes the name, the date with its weekday, the time
 * range and the place. The weekday is worked out from the user's current in-game day and weekday.
 * Sprites are assigned inside AtlasFactory callbacks, so the card's images are set only when those
 * callbacks run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 掲示板専用のお知らせ表示用のUIセルコントローラー
/// </summary>
public class BulletinBoardEventCardUIPartController : UIPartController
{
    /// <summary>
    /// お祭りの開催種別
    /// </summary>
    enum CarnivalTypeEnum
    {
        /// <summary>
        /// The enum values are used as indexes into ICON_BASE_ID_ARRAY and TEXT_COLOR_ARRAY, so the
        /// order here must match the order of the entries in both arrays.
        /// </summary>
        Minigame,
        Contest,
        Other,

        /// <summary>
        /// Length only marks the count of types and has no entry in either array.
        /// </summary>
        Length,
    }

    [SerializeField]
    private Image mIconBase = null;                        // お知らせ土台アイコン

    [SerializeField]
    private Image mEventIcon = null;                       // イベントマークアイコン

    [SerializeField]
    private Text mEventText = null;                       // イベント名

    [SerializeField]
    private Text mDateText = null;                        // イベント日付

    [SerializeField]
    private Text mTimeText = null;                        // イベント時間

    [SerializeField]
    private Text mPlaceText = null;                        // 開催場所

    /// <summary>
    /// お知らせ土台アイコンの画像IDリスト
    /// </summary>
    public static readonly int[] ICON_BASE_ID_ARRAY = new int[]
    {
        201200030,  // ミニゲーム
        201200010,  // コンテスト
        201200020,  // その他
    };

    /// <summary>
    /// テキストカラーリスト
    /// </summary>
    public static readonly Color[] TEXT_COLOR_ARRAY = new Color[]
    {
        // ミニゲーム
        new Color (0.2470588f, 0.4784314f, 0.08627451f),

        // コンテスト
        new Color (0.6196079f, 0.1647059f, 0)         ,

        // その他
        new Color(0.3960784f, 0.3215686f, 0.02745098f),
    };

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(CarnivalMasterModel carnival_model)
    {
        // 開催種別
        CarnivalTypeEnum carnival_type = Define.Carnival.IsMiniGame(carnival_model.Type) ? CarnivalTypeEnum.Minigame :
                                         Define.Carnival.IsContest(carnival_model.Type) ? CarnivalTypeEnum.Contest : CarnivalTypeEnum.Other;

        // テキストカラー
        mEventText.color = TEXT_COLOR_ARRAY[(int)carnival_type];
        // All four texts share the type's colour, so the whole card reads in a single colour.
        mDateText.color = TEXT_COLOR_ARRAY[(int)carnival_type];
        mTimeText.color = TEXT_COLOR_ARRAY[(int)carnival_type];
        mPlaceText.color = TEXT_COLOR_ARRAY[(int)carnival_type];

        // カード土台アイコン
        int icon_base_id = ICON_BASE_ID_ARRAY[(int)carnival_type];
        // The base image gets its new sprite only when this callback runs; the event icon below
        // works the same way.
        AtlasFactory.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, icon_base_id, (sprite) =>
        {
            mIconBase.sprite = sprite;
        });

        // イベントアイコン
        AtlasFactory.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, carnival_model.IconId, (sprite) =>
        {
            mEventIcon.sprite = sprite;
        });

        // イベント名 
        mEventText.text = MasterManager.Instance.TextMaster.GetText(carnival_model.NameId);

        // 開催時期
        UserModel uesr = UserManager.Instance.User;

        // どれだけ先の日付であるか
        int after_date = carnival_model.Day - uesr.Time.Day;

        // 曜日
        int day_of_week = (int)uesr.Time.DayOfWeek + after_date;
        // C# % keeps the sign of the dividend, so a negative offset is first raised by whole
        // weeks. For example, weekday value 2 with an event 10 days earlier gives -8, then -1,
        // then 6.
        for (; day_of_week < 0; day_of_week += 7) ;
        // Later dates wrap the same way: weekday value 2 plus 12 days gives 14, and 14 % 7 is 0.
        day_of_week %= 7;
        // Weekday names must be consecutive text ids starting at ID_0000_0009, in the same order
        // as the weekday values.
        int day_of_week_text_id = Define.Text.Common.ID_0000_0009 + day_of_week;

        // The day number and the weekday name are passed as the first and second format arguments.
        string date_str = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1721_0000), carnival_model.Day,
                                         MasterManager.Instance.TextMaster.GetText(day_of_week_text_id));

        mDateText.text = date_str;

        // The range is shown only when both times exist. If either one is null, a fixed text from
        // ID_1721_0002 is shown instead.
        if (carnival_model.StartTime != null && carnival_model.EndTime != null)
        {
            TimeModel start_time = carnival_model.StartTime;
            TimeModel end_time = carnival_model.EndTime;
            string time_str = string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1721_0001), start_time.Hour, start_time.Minute,
                                            end_time.Hour, end_time.Minute);
            mTimeText.text = time_str;
        }
        else
        {
            mTimeText.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1721_0002);             
        }

        // 場所
        mPlaceText.text = null;
        // Thanksgiving-type carnivals keep the place text null, as set just above. Every other
        // type looks up its map by MapId and shows that map's name.
        if (!Define.Carnival.IsThanksGiving(carnival_model.Type))
        {
            MapMasterModel map = MasterManager.Instance.MapMaster.GetMap(carnival_model.MapId);
            mPlaceText.text = TextUtility.GetMapName(map.MapNameId);
        }
    }
}
