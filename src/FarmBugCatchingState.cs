/*
 * Plays the sequence for catching a bug with a held item. BeginCallback pauses the scheduler,
 * executes the command, takes the BugController from it and disables UI input. It records the
 * catch at once, before any animation: a bug item is created and added to the inventory, and the
 * farm's bug data is updated. Update then runs a chain of phases in which each animation or window
 * callback sets the next phase and Wait idles in between: the catch swing, the bug held up for
 * show, a narration window, then putting the bag away. CompletedCallback removes the bug and
 * returns to the Free state.
 */
using UnityEngine;

public class FarmBugCatchingState : IFarmState
{
	private enum Phase
	{
		/// <summary>
		/// Idle phase: Update does nothing here, and callbacks started by the other phases move the
		/// state on.
		/// </summary>
		Wait = 0,
		Begin = 1,
		Catch = 2,
		Show = 3,
		Message = 4,
		End = 5
	}

	private DailyScheduler mScheduler;

	private FarmCameraController mCameraController;

	private FarmPlayerController mPlayerController;

	private BugGroupController mBugGroupController;

	private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

	/// <summary>
	/// Item held during the catch; -1 means none. Show resets it to -1 after hiding the item, so
	/// CompletedCallback hides it only if that phase never ran.
	/// </summary>
	private int mActivateItemId = -1;

	/// <summary>
	/// Bag item node on the player, where the caught bug is parented for display.
	/// </summary>
	private Transform mPlayerShowPositionNode;

	private BugController mBugController;

	private ItemModel mBugItem;

	/// <summary>
	/// Seconds since the catch animation started; used to time hiding the bug.
	/// </summary>
	private float mTime;

	private Phase mPhase;

	public FarmBugCatchingState(DailyScheduler scheduler, FarmCameraController camera, FarmPlayerController player, BugGroupController bug, System.Action<Define.Scene.Farm.StateEnum> callback)
	{
		mScheduler = scheduler;
		mCameraController = camera;
		mPlayerController = player;
		mBugGroupController = bug;
		mChangeStateCallback = callback;
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
	{
		// Paused here and resumed in EndCallback.
		mScheduler.Pause();
		if (collided_obj == null || stacked_command == null || mPlayerController == null)
		{
			if (mChangeStateCallback != null)
			{
				mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			}
			return;
		}
		ResponseModel response = null;
		if (!stacked_command.Execute(out response))
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		// The bug comes only from a BugCatchingCommand.
		BugCatchingCommand bugCatchingCommand = stacked_command as BugCatchingCommand;
		if (bugCatchingCommand != null)
		{
			mBugController = bugCatchingCommand.BugController;
		}
		if (mBugController == null)
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		mBugController.Stay();
		mPlayerShowPositionNode = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Bag_Item_loc);
		ActionModel[] actions = bugCatchingCommand.GetActions();
		if (actions != null && actions.Length > 0)
		{
			mActivateItemId = actions[0].ItemId;
		}
		// Input stays disabled through the animations; Message re-enables it for the window,
		// closing the window disables it again, and EndCallback restores it.
		SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
		mBugItem = CreateBugItem();
		// Picture book and achievement updates happen only when the inventory accepts the item;
		// the bug's point and data on the farm are updated either way.
		if (mBugItem != null && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(mBugItem.Id, mBugItem.Quality, mBugItem.Count))
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.BugPicturebookModel.GetItemInfoUpdate(mBugItem);
			SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckBugCatch();
		}
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateBugPoint(mBugController.BugModel.Id, SingletonMonoBehaviour<UserManager>.Instance.User.Time);
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UpdateBugData(mBugController.BugModel);
		mPhase = Phase.Begin;
	}

	public void Update()
	{
		switch (mPhase)
		{
		case Phase.Wait:
			break;
		case Phase.Begin:
			if (mActivateItemId != -1)
			{
				mPlayerController.UnitController.ActivateItem(mActivateItemId);
			}
			// When the Catch animation completes it moves to Show; meanwhile the Catch phase
			// counts time.
			mPlayerController.PlayAction(Define.Action.Id.Catch, delegate
			{
				mPhase = Phase.Show;
			});
			mTime = 0f;
			mPhase = Phase.Catch;
			break;
		case Phase.Catch:
			mTime += Time.deltaTime;
			// After 0.3 seconds the bug is hidden and caught, so it vanishes partway through the
			// swing before it is shown again in the player's hand.
			if (mTime >= 0.3f)
			{
				SystemUtility.Deactivate(mBugController);
				mBugController.Catch();
				mPhase = Phase.Wait;
			}
			break;
		case Phase.Show:
		{
			if (mActivateItemId != -1)
			{
				mPlayerController.UnitController.DeactivateItem(mActivateItemId);
				mActivateItemId = -1;
			}
			// The look target takes the player's own height, so the player turns only about the
			// vertical axis to face the camera.
			Vector3 vector = Camera.main.transform.position;
			vector.y = mPlayerController.transform.position.y;
			mPlayerController.transform.LookAt(vector);
			mBugController.UnitController.DeactivateShadow();
			// Parenting with worldPositionStays false plus a zeroed local pose puts the bug
			// exactly on the bag item node.
			mBugController.transform.SetParent(mPlayerShowPositionNode, false);
			mBugController.transform.localPosition = Vector3.zero;
			mBugController.transform.localRotation = Quaternion.identity;
			SystemUtility.Activate(mBugController);
			mBugController.UnitController.PlayAction(Define.Action.Id.Get, Define.Action.TRANSITION_DURATION);
			mCameraController.ZoomInForcibly();
			mPlayerController.PlayAction(Define.Action.Id.ShowStart, delegate
			{
				mPlayerController.PlayAction(Define.Action.Id.ShowIdle);
				mPhase = Phase.Message;
			});
			// The show sound uses the fishing show-action id and starts 0.45 seconds later.
			DelaySoundPlayer.PlayOneShotSE(Define.Sound.GetShowActionSoundId(Define.Sound.ShowActionSETypeEnum.Fishing), 0.45f);
			mPhase = Phase.Wait;
			break;
		}
		case Phase.Message:
		{
			SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
			// The window text combines the bug item's name and a size string and is anchored to
			// the player's Top_Fix node; closing it zooms the camera back out.
			TalkWindowUIController.Argument argument = new TalkWindowUIController.Argument(null, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0016), mBugItem.Name, TextUtility.GetSizeString(mBugItem.Id, mBugItem.Size)), 0, Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.Center, mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix), delegate
			{
				mCameraController.ZoomOutForcibly();
				SingletonMonoBehaviour<UIManager>.Instance.Pop();
				SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
				mPhase = Phase.End;
			});
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, argument);
			mPhase = Phase.Wait;
			break;
		}
		case Phase.End:
			mPlayerController.PlayAction(Define.Action.Id.BagIn, delegate
			{
				CompletedCallback();
			});
			mPhase = Phase.Wait;
			break;
		}
	}

	public void LateUpdate()
	{
	}

	public void EndCallback()
	{
		mScheduler.Resume();
		SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
	}

	public void InputButtonDownCallback(InputButtonModel buttons)
	{
	}

	public void InputButtonCallback(InputButtonModel buttons)
	{
	}

	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}

	public void InputAnalogStickLCallback(Vector2 state)
	{
	}

	public void InputAnalogStickLReleaseCallback()
	{
	}

	public void InputAnalogStickRCallback(Vector2 state)
	{
	}

	public void InputAnalogStickRReleaseCallback()
	{
	}

	/// <summary>
	/// Builds a one-count item from the bug data. Quality is drawn by lottery from the default
	/// random-quality rates when IsRandomQuality is set, otherwise it is taken from the data; a
	/// quality of -1 uses the constructor without quality.
	/// </summary>
	private ItemModel CreateBugItem()
	{
		ItemModel result = null;
		int num;
		if (mBugController.BugModel.BugData.IsRandomQuality)
		{
			num = SystemUtility.GetLotteryIndex(Define.Item.RANDOM_QUALITY_DEFAULT_RATES);
		}
		else
		{
			num = mBugController.BugModel.BugData.Quality;
		}
		if (num == -1)
		{
			result = new ItemModel(mBugController.BugModel.BugData.ItemId, 1);
		}
		else
		{
			result = new ItemModel(mBugController.BugModel.BugData.ItemId, num, 1);
		}
		return result;
	}

	private void CompletedCallback()
	{
		if (mActivateItemId != -1)
		{
			mPlayerController.UnitController.DeactivateItem(mActivateItemId);
		}
		if (mBugController != null)
		{
			mBugGroupController.RemoveBug(mBugController);
		}
		// Clears collision hits and the FarmTop button information before handing control back to
		// Free.
		mPlayerController.CollisionDetector.Clear();
		mPlayerController.PlayAction(Define.Action.Id.Idle);
		(SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController).SetButtonInformations(null, null);
		if (mChangeStateCallback != null)
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
		}
	}
}
