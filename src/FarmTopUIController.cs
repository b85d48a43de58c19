/*
 * Assembles a screen from up to seven parts (clock, button grid, item select, weather, area name,
 * event log and status grid) and forwards update calls to them. While the user's finished-event
 * data reports the tutorial, the clock and weather parts are not created, so their forwarding
 * methods do nothing. Quick-slot scroll buttons raise ScrolledQuickSlotCallback on a successful
 * scroll, and CheckMapMovementCommands raises it without scrolling. Status entries are created on
 * demand under the status grid. Each is returned as a timer delegate plus a scheduled event.
 */
using System;

public class FarmTopUIController : UIController
{
    private CurrentTimeUIPartController mCurrentTime;

    private ButtonGridUIPartController mButtonGrid;

    private ItemSelectUIPartController mItemSelect;

    private WeatherUIPartController mWeather;

    private AreaNameUIPartController mAreaName;

    private EventLogUIPartController mEventLog;

    private StatusGridUIPartController mStatusGrid;

    public event Action ScrolledQuickSlotCallback;

    /// <summary>
    /// Gates only ShowAreaText and HideAreaText; UpdateAreaText and ExitAreaText ignore it.
    /// </summary>
    private bool mCanShowAreaText = true;

    public override void Initialize(UIArgument arg)
    {
        // Checked only in Initialize: parts skipped here are not created by any later call in this
        // class.
        if (!SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial())
        {
            mCurrentTime = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.CurrentTime, base.transform) as CurrentTimeUIPartController;
            mWeather = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Weather, base.transform) as WeatherUIPartController;
        }

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
        mItemSelect = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ItemSelect, base.transform) as ItemSelectUIPartController;
        mAreaName = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.AreaName, base.transform) as AreaNameUIPartController;
        mEventLog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EventLog, base.transform) as EventLogUIPartController;
        mStatusGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.StatusGrid, base.transform) as StatusGridUIPartController;

        AttachUIParts(mCurrentTime);
        AttachUIParts(mButtonGrid);
        AttachUIParts(mItemSelect);
        AttachUIParts(mWeather);
        AttachUIParts(mAreaName);
        AttachUIParts(mEventLog);
        AttachUIParts(mStatusGrid);

        if (mCurrentTime != null)
        {
            mCurrentTime.Initialize();
        }

        if (mButtonGrid != null)
        {
            mButtonGrid.Initialize();
        }

        if (mItemSelect != null)
        {
            mItemSelect.Initialize();
        }

        if (mWeather != null)
        {
            // Seeded with the user's current season, weather, hour and minute; OpeningCallback
            // then pushes the same values again with the immediate flag.
            mWeather.Initialize(SingletonMonoBehaviour<UserManager>.Instance.User.Time.OriginalSeason,
                                SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather(),
                                SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour,
                                SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute);
        }

        if (mAreaName != null)
        {
            mAreaName.Initialize();
        }

        if (mEventLog != null)
        {
            mEventLog.Initialize();
        }

        if (mStatusGrid != null)
        {
            mStatusGrid.Initialize();
        }
    }

    protected override void OpeningCallback()
    {
        // Passes true for should_immediate; every other call in this class uses the default false.
        UpdateWeather(true);
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (mItemSelect == null)
        {
            return;
        }

        // アイテムスロット変更
        if (buttons.Has(3))
        {
            // Each scroll direction is checked separately, and the event fires only when the
            // scroll call returns true.
            if (mItemSelect.ScrollBack())
            {
                if (ScrolledQuickSlotCallback != null)
                {
                    ScrolledQuickSlotCallback();
                }
            }
        }

        if (buttons.Has(4))
        {
            if (mItemSelect.ScrollFront())
            {
                if (ScrolledQuickSlotCallback != null)
                {
                    ScrolledQuickSlotCallback();
                }
            }
        }
    }

    public void CheckMapMovementCommands()
    {
        // Raises the same event as a successful quick-slot scroll, without scrolling; nothing
        // happens if no handler is subscribed.
        if (ScrolledQuickSlotCallback != null)
        {
            ScrolledQuickSlotCallback();
        }
    }

    public void SetCommands(ICommand[] commands)
    {
        if (mButtonGrid == null)
        {
            return;
        }

        // Null hides the grid and returns; otherwise the grid is shown before the new commands are
        // applied.
        if (commands == null)
        {
            SystemUtility.Deactivate(mButtonGrid);

            return;
        }

        SystemUtility.Activate(mButtonGrid);

        mButtonGrid.SetCommands(commands);
    }

    public void SetButtonInformations(string[] info_texts, int[] buttons)
    {
        if (mButtonGrid == null)
        {
            return;
        }

        // Null info_texts hides the grid, and buttons is not read in that case.
        if (info_texts == null)
        {
            SystemUtility.Deactivate(mButtonGrid);

            return;
        }

        SystemUtility.Activate(mButtonGrid);

        mButtonGrid.SetButtonInformations(info_texts, buttons);
    }

    public void UpdateCurrentTime()
    {
        if (mCurrentTime != null)
        {
            mCurrentTime.UpdateText();
        }
    }

    /// <summary>
    /// 明示的に呼ばないと経過時刻の記録が残ったまま、表示はリセットされる
    /// </summary>
    public void UpdateWeather(bool should_immediate = false)
    {
        if (mWeather != null)
        {
            // should_immediate is passed through unchanged.
            mWeather.UpdateWeather(SingletonMonoBehaviour<UserManager>.Instance.User.Time.OriginalSeason,
                                   SingletonMonoBehaviour<UserManager>.Instance.User.GetCurrentOriginalWeather(),
                                   SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour,
                                   SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute,
                                   should_immediate);
        }
    }

    public void UpdateQuickSlotForcibly()
    {
        if (mItemSelect != null)
        {
            mItemSelect.UpdateForcibly();
        }
    }

    /// <summary>
    /// 場所更新
    /// </summary>
    public void UpdateAreaText()
    {
        if (mAreaName != null)
        {
            mAreaName.UpdateText();
        }
    }

    /// <summary>
    /// 場所強制終了
    /// </summary>
    public void ExitAreaText()
    {
        if (mAreaName != null)
        {
            mAreaName.AnimationForcedTermination();
        }
    }

    public void ShowAreaText(int map_text_id, bool is_open_forever = false)
    {
        // While disabled through SetCanShowAreaText, calls are dropped rather than queued, so a
        // text requested meanwhile does not appear once showing is re-enabled.
        if (!mCanShowAreaText)
        {
            return;
        }

        if (mAreaName != null)
        {
            mAreaName.ShowText(map_text_id, is_open_forever);
        }
    }

    public void HideAreaText()
    {
        if (!mCanShowAreaText)
        {
            return;
        }

        if (mAreaName != null)
        {
            mAreaName.CrossFadeAnimationExit();
        }
    }

    /// <summary>
    /// Only changes the flag; an area text already on screen is not touched.
    /// </summary>
    public void SetCanShowAreaText(bool can_show)
    {
        mCanShowAreaText = can_show;
    }

    public void AddLogRequest(string text, int item_id = -1)
    {
        // Null or empty text is dropped before reaching the log; the character and other-icon
        // variants below follow the same rule.
        if (mEventLog != null && !string.IsNullOrEmpty(text))
        {
            mEventLog.AddLogRequest(text, item_id);
        }
    }

    public void AddCharacterLogRequest(string text, int sprite_id)
    {
        if (mEventLog != null && !string.IsNullOrEmpty(text))
        {
            mEventLog.AddCharacterLogRequest(text, sprite_id);
        }
    }

    public void AddOtherIconLogRequest(string text, int sprite_id)
    {
        if (mEventLog != null && !string.IsNullOrEmpty(text))
        {
            mEventLog.AddOtherIconLogRequest(text, sprite_id);
        }
    }

    public void HideLog()
    {
        if (mEventLog != null)
        {
            mEventLog.HideAllLog();
        }
    }

    public void SetEnableLog(bool value)
    {
        if (mEventLog != null)
        {
            mEventLog.SetEnableUpdate(value);
        }
    }

    public Action AddStatus(int end_hour, int end_minute, int item_id, DailyScheduler scheduler, out IScheduledEvent scheduled_event)
    {
        scheduled_event = null;

        // mStatusGrid must exist from Initialize; the new entry is parented to its
        // ParentTransform.
        StatusInfoUIPartController statusInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.StatusInfo, mStatusGrid.ParentTransform) as StatusInfoUIPartController;
        if (statusInfo == null)
        {
            // On a failed create or cast, both the return value and scheduled_event are null, so
            // callers must check before use.
            return null;
        }

        // The scheduled event is bound to this entry and the given scheduler. The entry is then
        // initialized with its end time and item and added to the grid.
        scheduled_event = new DisableStatusInfoEvent(statusInfo, scheduler);
        statusInfo.Initalize(end_hour, end_minute, item_id);
        mStatusGrid.AddStatus(statusInfo);

        // The returned Action is bound to this entry's UpdateTimer, so invoking it later updates
        // only this entry.
        return statusInfo.UpdateTimer;
    }

    public void RemoveStatusUI()
    {
        mStatusGrid.RemoveAll();
    }

    public void UpdateItemSelectButtonSprites()
    {
        // mItemSelect must already exist from Initialize; this call is made directly on it.
        mItemSelect.UpdateButtonSprites();
    }
}
