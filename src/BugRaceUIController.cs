/*
 * Builds the bug-race mini-game screen out of parts made by the factory, then gives the game logic
 * short methods that each pass a call on to one part. Initialize creates every part under this
 * transform and attaches it. It puts the parts used during play in a hide list and initializes
 * each part. The result, new-record and button-grid parts start deactivated. Most public methods
 * skip the call when their part is null, so a part the factory did not produce makes those calls
 * do nothing. At the end, SetupResult swaps the play parts for the result part, and OpenButtonGrid
 * reveals the grid.
 */
using System.Collections.Generic;
using Define;

public class BugRaceUIController : UIController
{
    /// <summary>
    /// Parts that HideMiniGameUI hides together when results are shown; filled once in Initialize
    /// and may hold null entries, which are skipped at hide time.
    /// </summary>
    List<UIPartController> mHideUIList = new List<UIPartController>();

    private TimerUIPartController mTimerUIPartController = null;

    private CountDownUIPartController mCountDownUIPartController = null;

    private BugRaceRangeUIPartController mBugRaceRangeUIPartController = null;

    private BugRaceButtonUIPartController mBugRaceButtonUIPartController = null;

    private BugRaceRankingUIPartController mBugRaceRankingUIPartController = null;

    private BugRaceTurboUIPartController mTurboUIPartController = null;


    private ResultTypeAUIPartController mResultUIPartController = null;
    private NewRecordUIPartController mNewRecordUIPartController = null;

    private ButtonGridUIPartController mButtonGrid = null;

    public override void Initialize(UIArgument arg)
    {
        // Each part is cast with `as`, so a wrong type or failed creation leaves the field null
        // instead of throwing; later calls guard on that.
        mTimerUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.MiniGameTime, transform) as TimerUIPartController;
        mCountDownUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.MiniGameCountDown, transform) as CountDownUIPartController;
        mBugRaceRangeUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceRange, transform) as BugRaceRangeUIPartController;
        mBugRaceButtonUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceButton, transform) as BugRaceButtonUIPartController;
        mBugRaceRankingUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceRanking, transform) as BugRaceRankingUIPartController;
        mTurboUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceTurbo, transform) as BugRaceTurboUIPartController;

        mResultUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.ResultTypeA, transform) as ResultTypeAUIPartController;
        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        // The new-record badge starts under the result part's rank-0 anchor when a result part
        // exists, otherwise under this controller; SetupResult moves it to the real rank later.
        if (mResultUIPartController != null)
        {
            mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.NewRecord, mResultUIPartController.GetNewRecordTransform(0)) as NewRecordUIPartController;
        }
        else
        {
            mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.NewRecord, transform) as NewRecordUIPartController;
        }

        AttachUIParts(mCountDownUIPartController);

        AttachUIParts(mTimerUIPartController);
        AttachUIParts(mBugRaceRangeUIPartController);
        AttachUIParts(mBugRaceButtonUIPartController);
        AttachUIParts(mBugRaceRankingUIPartController);
        AttachUIParts(mTurboUIPartController);
        AttachUIParts(mButtonGrid);

        AttachUIParts(mResultUIPartController);
        AttachUIParts(mNewRecordUIPartController);

        // Only in-play parts go in the list; the result, new-record and button-grid parts are
        // excluded because they are what stays visible after the race.
        mHideUIList.Add(mTimerUIPartController);
        mHideUIList.Add(mCountDownUIPartController);
        mHideUIList.Add(mBugRaceButtonUIPartController);
        mHideUIList.Add(mBugRaceRangeUIPartController);
        mHideUIList.Add(mBugRaceRankingUIPartController);
        mHideUIList.Add(mTurboUIPartController);

        if (mTimerUIPartController != null)
        {   
             // The best time is shown only when a record exists and this is not practice mode; for
             // example a stored record of 0f gives false even outside practice, though
             // SetBestRecord still receives the value.
             bool show_record = (SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.BugRaceRecord != 0f && !SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode);
            mTimerUIPartController.Initialize(Define.MiniGameCommon.MiniGameEnum.BugRace, show_record);
            mTimerUIPartController.BugRaceAnimation();
            mTimerUIPartController.SetBestRecord(SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.BugRaceRecord);
        }

        if (mCountDownUIPartController != null)
        {
            mCountDownUIPartController.Initialize();
            // The countdown is prepared but held still until StartMiniGame plays its move
            // animation.
            mCountDownUIPartController.StopAnimation();
        }

        if (mBugRaceRankingUIPartController != null)
        {
            mBugRaceRankingUIPartController.Initialize();
        }

        if (mTurboUIPartController != null)
        {
            mTurboUIPartController.Initialize();
        }

        if (mResultUIPartController != null)
        {
            mResultUIPartController.Initialize(4);
            // The result part is set up now but stays hidden until SetupResult activates it.
            SystemUtility.Deactivate(mResultUIPartController);
        }

        if (mNewRecordUIPartController != null)
        {
            SystemUtility.Deactivate(mNewRecordUIPartController);
        }

        if (mButtonGrid != null)
        {
            // One button using the common text entry and id 8; the grid stays deactivated until
            // OpenButtonGrid.
            string[] button_texts = new string[]
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0004)
            };
            int[] button_ids = new int[]
            {
                8
            };
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(button_texts, button_ids);
            SystemUtility.Deactivate(mButtonGrid);
        }
    }

    /// <summary>
    /// Without a countdown part nothing starts; otherwise the move animation is triggered before
    /// the countdown's own start logic.
    /// </summary>
    public void StartMiniGame()
    {
        if (mCountDownUIPartController == null)
        {
            return;
        }
        mCountDownUIPartController.MoveAnimation();
        mCountDownUIPartController.StartMiniGame();
    }

    public void EndMiniGame()
    {
        if(mCountDownUIPartController != null)
        {
            mCountDownUIPartController.EndMiniGame(true);
        }
    }

    public void UpdateTimer(float time)
    {
        if(mTimerUIPartController != null)
        {
            mTimerUIPartController.UpdateTimer(time);
        }
    }

    /// <summary>
    /// Passes the command pattern straight to the button part, which builds its buttons from it.
    /// </summary>
    public void SetCurrentCommand(int pattern)
    {
        if(mBugRaceButtonUIPartController != null)
        {
            mBugRaceButtonUIPartController.ButtonSetup(pattern);
        }
    }

    public void OpenLegCommand()
    {
        if (mBugRaceButtonUIPartController != null)
        {
            mBugRaceButtonUIPartController.AllOpen();
        }
    }

    public void HideLegCommand(int index)
    {
        if(mBugRaceButtonUIPartController != null)
        {
            mBugRaceButtonUIPartController.HideCommand(index);
        }
    }

    /// <summary>
    /// Deactivates the whole button part object, unlike MissHideCommand, which leaves it active and
    /// only asks it to hide its commands.
    /// </summary>
    public void AllHide()
    {
        if(mBugRaceButtonUIPartController != null)
        {
            SystemUtility.Deactivate(mBugRaceButtonUIPartController);
        }
    }

    public void AllOpen()
    {
        if(mBugRaceButtonUIPartController != null)
        {
            SystemUtility.Activate(mBugRaceButtonUIPartController);
        }
    }

    public void MissHideCommand()
    {
        if(mBugRaceButtonUIPartController != null)
        {
            mBugRaceButtonUIPartController.AllHideCommand();
        }
    }

    public void UpdateRange(float range)
    {
        if(mBugRaceRangeUIPartController != null)
        {
            mBugRaceRangeUIPartController.UpdateText(range);
        }
    }

    /// <summary>
    /// Each call creates a fresh status popup that is neither stored nor attached here; true marks
    /// success, and OpenMiss passes false.
    /// </summary>
    public void OpenSuccess()
    {
        BugRaceButtonStatesUIPartController status = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceButtonStatus, transform) as BugRaceButtonStatesUIPartController;
        if (status != null)
        {
            status.Initialize(true);
        }
    }

    public void OpenMiss()
    {
        BugRaceButtonStatesUIPartController status = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceButtonStatus, transform) as BugRaceButtonStatesUIPartController;
        if (status != null)
        {
            status.Initialize(false);
        }
    }

    /// <summary>
    /// Unlike the neighbouring methods this calls the ranking part directly, so it requires
    /// Initialize to have produced that part.
    /// </summary>
    public void SetTalkWindow(int index, Define.BugRace.TalkTypeEnum talk_type)
    {
        mBugRaceRankingUIPartController.SetTalkWindow(index, talk_type);
    }

    public void RankingIconUpdate(int index, int character)
    {
        if(mBugRaceRankingUIPartController != null)
        {
            mBugRaceRankingUIPartController.UpdateIcon(index, character);
        }
    }

    public void HideRanking()
    {
        if (mBugRaceRankingUIPartController != null)
        {
            mBugRaceRankingUIPartController.Hide();
        }
    }

    /// <summary>
    /// The icon is attached before its null check; SetAsFirstSibling moves it to the front of the
    /// child list, so in Unity UI it draws beneath the other parts under this transform.
    /// </summary>
    public void CreateCharacterIcon(Define.BugRace.CharacterEnum character, UnityEngine.Vector3 pos)
    {
        BugRaceCharactorIconUIPartController icon = SingletonMonoBehaviour<UIFactory>.Instance.Create(UI.PartTypeEnum.BugRaceCharacterIcon, transform) as BugRaceCharactorIconUIPartController;
        AttachUIParts(icon);
        if(icon != null)
        {
            icon.Initialize(character, pos);
            icon.transform.SetAsFirstSibling();
        }
    }

    public void UpdateCount()
    {
        if(mTurboUIPartController != null)
        {
            mTurboUIPartController.UpdateCount();
        }
    }

    public void StartTurbo()
    {
        if(mTurboUIPartController != null)
        {
            mTurboUIPartController.StartTurbo();
        }
    }

    public void EndTurbo()
    {
        if(mTurboUIPartController != null)
        {
            mTurboUIPartController.EndTurbo();
        }
    }

    public void ResetTurbo()
    {
        if(mTurboUIPartController != null)
        {
            mTurboUIPartController.ResetTurbo();
        }
    }

    /// <summary>
    /// Requires both the result and new-record parts, since neither is null-checked here. Play UI
    /// is hidden first so the result screen replaces it.
    /// </summary>
    public void SetupResult(string[] names, float[] time_seconds, int current_rank, bool is_new_record)
    {
        HideMiniGameUI();
        SystemUtility.Activate(mResultUIPartController);
        mResultUIPartController.Setup(names, time_seconds, current_rank);

        if (is_new_record)
        {
            SystemUtility.Activate(mNewRecordUIPartController);
            // Assigning parent keeps the world position, so the local position is zeroed to seat
            // the badge exactly on the anchor for that rank, e.g. rank 2 uses
            // GetNewRecordTransform(2).
            mNewRecordUIPartController.transform.parent = mResultUIPartController.GetNewRecordTransform(current_rank);
            mNewRecordUIPartController.transform.localPosition = UnityEngine.Vector3.zero;
        }
        else
        {
            SystemUtility.Deactivate(mNewRecordUIPartController);
        }

    }

    public void OpenButtonGrid()
    {
        if(mButtonGrid != null)
        {
            SystemUtility.Activate(mButtonGrid);
        }
    }

    /// <summary>
    /// Hides every non-null listed part, then also deactivates the button part, which is itself in
    /// the list, so it ends both hidden and inactive.
    /// </summary>
    private void HideMiniGameUI()
    {
        for(int i = 0; i < mHideUIList.Count; i++)
        {
            if(mHideUIList[i] != null)
            {
                mHideUIList[i].Hide();
            }
        }

        SystemUtility.Deactivate(mBugRaceButtonUIPartController);
    }
}
