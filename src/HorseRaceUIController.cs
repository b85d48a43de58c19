/// <summary>
/// Holds the horse race mini-game HUD and its result screen, driven by calls from game code.
/// Initialize creates the timer, countdown, minimap, main button grid and ranking parts. It also
/// creates a result part with a new-record badge and a separate result button grid, both hidden at
/// first. During the race the caller uses StartMiniGame, then UpdateTimer, SetRank and
/// SetButtonInfomations. HideMiniGameUI, SetupResult and OpenResultButtonGrid then switch to the
/// result view. StopTimer freezes the timer display while the minimap keeps moving.
/// </summary>
public class HorseRaceUIController : UIController
{
	/// <summary>
	/// 順位を表すテキストのIDを格納した配列.
	/// </summary>
	private static readonly int[] RANK_UNIT_TEXT_ID = new int[]
	{
		Define.Text.UI.ID_1404_0000,
		Define.Text.UI.ID_1404_0001,
		Define.Text.UI.ID_1404_0002
	};

	/// <summary>
	/// ミニゲームのタイマーを管理するUIPartControllerクラス.
	/// </summary>
	private TimerUIPartController mTimerUIPartController;

	/// <summary>
	/// ミニゲームのカウントダウンを管理するUIPartControllerクラス.
	/// </summary>
	private CountDownUIPartController mCountDownUIPartController;

	/// <summary>
	/// 馬の現在地を表示するUIPartControllerクラス.
	/// </summary>
	private HorseRaceMinimapUIPartController mMinimapUIPartController;

	/// <summary>
	/// ボタン情報を表示するUIPartControllerクラス.
	/// </summary>
	private ButtonGridUIPartController mMainButtonGrid;

	/// <summary>
	/// 順位情報を表示するUIPartControllerクラス.
	/// </summary>
	private BugRaceRangeUIPartController mRankingUIPartController;

	/// <summary>
	/// When true, UpdateTimer leaves the timer display unchanged but still updates the minimap
	/// indicators.
	/// </summary>
	private bool mStopTimer;

	private ResultTypeAUIPartController mResultUIPartController;
	private NewRecordUIPartController mNewRecordUIPartController;

	private ButtonGridUIPartController mResultButtonGrid;

	public bool StopTimer { set { mStopTimer = value; } }

	public class Argument : UIArgument
	{
		public Argument(HorseRaceHorseController[] horse_controllers, float course_length)
		{
			HorseControllers = horse_controllers;
			CourseLength = course_length;
		}

		public HorseRaceHorseController[] HorseControllers { get; private set; }

		public float CourseLength { get; private set; }
	}

	public override void Initialize(UIArgument arg)
	{
		// Initialize expects a HorseRaceUIController.Argument, because args is read for the
		// minimap below without a null check.
		Argument args = arg as Argument;

		mTimerUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MiniGameTime, base.transform) as TimerUIPartController;
		mCountDownUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MiniGameCountDown, base.transform) as CountDownUIPartController;
		mMinimapUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.HorseRacingMinimap, base.transform) as HorseRaceMinimapUIPartController;
		mMainButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
		mRankingUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.BugRaceRange, base.transform) as BugRaceRangeUIPartController;

		AttachUIParts(mCountDownUIPartController);
		AttachUIParts(mTimerUIPartController);
		AttachUIParts(mMinimapUIPartController);
		AttachUIParts(mMainButtonGrid);
		AttachUIParts(mRankingUIPartController);

		if (mTimerUIPartController != null)
		{
			// isBestRecord is false when no record is saved (0.0) or in practice mode. For
			// example, a saved 42.5 outside practice mode gives true.
			bool isBestRecord = !(SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.HorseRaceRecord == 0.0f || SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode);
			mTimerUIPartController.Initialize(Define.MiniGameCommon.MiniGameEnum.HorseRace, isBestRecord);
			mTimerUIPartController.BugRaceAnimation();
			// The timer starts from zero and shows the saved best record next to it.
			mTimerUIPartController.UpdateTimer(0f);
			mTimerUIPartController.SetBestRecord(SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.HorseRaceRecord);
		}

		mCountDownUIPartController.Initialize();
		mCountDownUIPartController.StopAnimation();

		mMinimapUIPartController.Initialize(args.HorseControllers, args.CourseLength);

		mMainButtonGrid.Initialize();
		mRankingUIPartController.SetupForHorseRace();

		mStopTimer = false;

		mResultUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ResultTypeA, base.transform) as ResultTypeAUIPartController;
		AttachUIParts(mResultUIPartController);
		if (mResultUIPartController != null)
		{
			mResultUIPartController.Initialize(3);
			// The badge starts under the slot for index 0; SetupResult moves it to the player's
			// slot.
			mNewRecordUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.NewRecord, mResultUIPartController.GetNewRecordTransform(0)) as NewRecordUIPartController;
			AttachUIParts(mNewRecordUIPartController);
			SystemUtility.Deactivate(mResultUIPartController);
		}

		mResultButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, base.transform) as ButtonGridUIPartController;
		if (mResultButtonGrid != null)
		{
			string[] infoTexts = new string[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };
			int[] buttons = new int[] { 8 };
			mResultButtonGrid.Initialize();
			mResultButtonGrid.SetButtonInformations(infoTexts, buttons);
			// Stays hidden until OpenResultButtonGrid is called.
			mResultButtonGrid.Hide();
		}
	}

	public void UpdateIndicator()
	{
	}

	public void StartMiniGame()
	{
		mCountDownUIPartController.MoveAnimation();
		mCountDownUIPartController.StartMiniGame();
	}

	public void EndMiniGame()
	{
		mCountDownUIPartController.EndMiniGame(false);
	}

	public bool IsCountDownEnd()
	{
		return mCountDownUIPartController.IsCountDownEnd();
	}
	
	public void UpdateTimer(float time)
	{
		if (mTimerUIPartController != null && !mStopTimer)
		{
			mTimerUIPartController.UpdateTimer(time);
		}
		if (mMinimapUIPartController != null)
		{
			mMinimapUIPartController.UpdateIndicator();
		}
	}

	public void SetButtonInfomations(string[] info_texts, int[] buttons)
	{
		if (mMainButtonGrid == null)
		{
			return;
		}

		// Null texts or buttons hide the grid instead of updating it; otherwise the grid is shown
		// again and filled.
		if (info_texts == null || buttons == null)
		{
			SystemUtility.Deactivate(mMainButtonGrid);
			return;
		}

		SystemUtility.Activate(mMainButtonGrid);
		mMainButtonGrid.SetButtonInformations(info_texts, buttons);
	}

	/// <summary>
	/// Same rules as the overload above, except each entry takes an array of buttons.
	/// </summary>
	public void SetButtonInfomations(string[] info_texts, int[][] buttons)
	{
		if (mMainButtonGrid == null)
		{
			return;
		}

		if(info_texts == null || buttons == null)
		{
			SystemUtility.Deactivate(mMainButtonGrid);
			return;
		}

		SystemUtility.Activate(mMainButtonGrid);
		mMainButtonGrid.SetButtonInformations(info_texts, buttons);
	}

	public void SetRank(int rank)
	{
		// rank is zero-based: rank 0 shows 1 with the text of RANK_UNIT_TEXT_ID[0]. Only ranks 0
		// to 2 have a text id.
		mRankingUIPartController.SetRankForHorseRace(rank + 1, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(RANK_UNIT_TEXT_ID[rank]));
	}

	public void SetupResult(int player_rank, string[] name, float[] time_second, bool is_new_record)
	{
		if (mResultUIPartController != null)
		{
			SystemUtility.Activate(mResultUIPartController);
			// player_rank goes unchanged both to the result part and to the badge slot lookup
			// below.
			mResultUIPartController.Setup(name, time_second, player_rank);
		}

		if (is_new_record)
		{
			SystemUtility.Activate(mNewRecordUIPartController);
			// worldPositionStays is false, so the badge keeps its local offset inside the new
			// slot.
			mNewRecordUIPartController.transform.SetParent(mResultUIPartController.GetNewRecordTransform(player_rank), false);
		}
		else
		{
			SystemUtility.Deactivate(mNewRecordUIPartController);
		}
	}

	public void OpenResultButtonGrid()
	{
		if (mResultButtonGrid != null)
		{
			mResultButtonGrid.Show();
		}
	}

	public void HideMiniGameUI()
	{
		// Hides only the race HUD parts; the countdown part is left as it is.
		SystemUtility.Deactivate(mTimerUIPartController);
		SystemUtility.Deactivate(mMainButtonGrid);
		SystemUtility.Deactivate(mMinimapUIPartController);
		SystemUtility.Deactivate(mRankingUIPartController);
	}

	public void SetupIndicatorIcon()
	{
		mMinimapUIPartController.SetupIndicatorIcon();
	}
}
