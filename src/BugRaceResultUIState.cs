/// <summary>
/// Result-screen state for the bug race. On entry it offers the play state's DeltaTime as a
/// possible new record and fills ranked name and time arrays for the result UI. It also disables
/// input and plays a sound. Update waits END_STAY_TIME before input and the button grid come back.
/// After that, button 8 fades out all music and leaves for a queued event or the farm.
/// </summary>
public class BugRaceResultUIState : IMiniGameState
{
	private BugRaceUIController mUIController;

	private BugRacePlayerController mPlayerController;

	private BugRaceEnemyController[] mEnemyControllers;

	private BugRacePlayState mPlayState;

	private bool mIsFadeStart;

	private float mDeltaTime;

	public BugRaceResultUIState(BugRacePlayerController player, BugRacePlayState play_state, BugRaceEnemyController[] enemys)
	{
		mPlayerController = player;
		mPlayState = play_state;
		mEnemyControllers = enemys;
	}

	public void BeginCallback()
	{
		mUIController = (SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.BugRaceUI) as BugRaceUIController);
		mIsFadeStart = false;
		mDeltaTime = 0f;
		// The returned flag tells the result UI whether the player's time was taken as a new
		// record.
		bool value = SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TryBugRaceNewRecord(mPlayState.DeltaTime);
		string[] array = new string[4];
		float[] array2 = new float[4];
		// Slots are indexed by Ranking, so the racer ranked 0 fills slot 0 and the racer ranked 3
		// fills the last slot.
		array[mPlayerController.Ranking] = mPlayerController.Name;
		array2[mPlayerController.Ranking] = mPlayState.DeltaTime;
		int i = 0;
		for (int num = mEnemyControllers.Length; i < num; i++)
		{
			array[mEnemyControllers[i].Ranking] = mEnemyControllers[i].Name;
			// Each enemy's time is computed by GetGoalTime from the player's finish time.
			array2[mEnemyControllers[i].Ranking] = mEnemyControllers[i].GetGoalTime(mPlayState.DeltaTime);
		}
		mUIController.SetupResult(array, array2, mPlayerController.Ranking, value);
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(9000900);
	}

	public void Update()
	{
		mDeltaTime += UnityEngine.Time.deltaTime;
		// Once END_STAY_TIME has passed, input is enabled and the grid opened on this frame and
		// every later one.
		if (!(mDeltaTime < Define.MiniGameCommon.END_STAY_TIME))
		{
			SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
			mUIController.OpenButtonGrid();
		}
	}

	public void EndCallback()
	{
	}

	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// mIsFadeStart lets only the first press of button 8 start the exit.
		if (!buttons.Has(8) || mIsFadeStart)
		{
			return;
		}
		mIsFadeStart = true;
		int[] playingBgmKeys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
		int i = 0;
		for (int num = playingBgmKeys.Length; i < num; i++)
		{
			// Fade uses the same END_STAY_TIME, and each track is destroyed once it has faded
			// out.
			SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(playingBgmKeys[i], Define.MiniGameCommon.END_STAY_TIME, should_destroy: true);
		}
		// When a carnival is held and its EndEventId is not -1, the player's ranking is registered
		// and the end event is force-queued. The queued event then makes the check below go to the
		// event scene.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null && SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId != -1)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit(-1, mPlayerController.Ranking);
			SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId);
		}
		if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
			return;
		}
		SingletonMonoBehaviour<UserManager>.Instance.User.ResetPlayerInitialPosition();
		SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm();
	}

	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}

	public void InputAnalogStickLCallback(UnityEngine.Vector2 state)
	{
	}

	public void InputAnalogStickLReleaseCallback()
	{
	}
}
