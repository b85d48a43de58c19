/*
 * Runs the farm's free-roaming state, in which the player walks around, touches objects and
 * presses buttons that are turned into commands and passed on through the change-state callback.
 * The constructor hooks the player's collision events and the quick-slot scroll event, then builds
 * three fixed command sets that are added to whatever the touched objects offer. BeginCallback
 * resumes NPC, animal and bug groups, refreshes the command UI and range marks, and checks
 * stamina. After that, Update checks stamina, warp points, restricted areas and minute-based
 * events every frame. EndCallback hides the command UI and halts the NPC and animal groups.
 * Between BeginCallback and EndCallback the flag mShouldExecuteCallback lets event-driven
 * refreshes run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FarmFreeState : IFarmState
{
	private FarmPlayerController mPlayerController;
	private FarmCameraController mCameraController;
	private GroundController mGroundController;
	private FloorController mFloorController;
	private NpcGroupController mNpcGroupController;
	private AnimalGroupController mAnimalGroupController;
	private BugGroupController mBugGroupController;
	private Action<WarpPointModel, bool, Action> mPlayerMapMovement;
	private Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback;
	private ValidCommandSelector mCommandSelector;
	private FarmTopUIController mFarmTopUIController;
	/// <summary>
	/// Cleared while a map movement or event transition is under way, so Update returns early. Only
	/// the completion delegate passed to mPlayerMapMovement sets it back to true.
	/// </summary>
	private bool mIsEnableUpdate = true;
	/// <summary>
	/// During minute 0, the frame after the minute change is recorded calls
	/// UpdatedCollisionCallback and sets this flag. The next frame clears it, so the refresh
	/// repeats on every second frame while the minute stays 0.
	/// </summary>
	private bool mIsUpdatedCommand;
	/// <summary>
	/// Set by BeginCallback, unless an event is queued, and cleared by EndCallback. The collision
	/// and quick-slot handlers do nothing while it is false.
	/// </summary>
	private bool mShouldExecuteCallback = true;
	/// <summary>
	/// A single instance is reused by ShowText. Its text id is overwritten before each state
	/// change.
	/// </summary>
	private ShowTextCommand mShowTextCommand = new ShowTextCommand();
	private ICommand[] mItemUseCommands;
	private ICommand[] mNotDisplayCommands;
	private ICommand[] mRingTheBellCommands;
	/// <summary>
	/// Holds the game minute last used for an active-map-event check. Update compares against it to
	/// run that check once per minute change.
	/// </summary>
	private int mLatestCheckEventMinute = -1;
	private Transform mTransform;
	/// <summary>
	/// The last position accepted as the player's place. Update compares against it to detect
	/// movement, and snaps the player back to it after touching a warp or restricted area.
	/// </summary>
	private Vector3 mBeforePosition;

	public FarmFreeState(FarmScheduleRegisterer schedule_registerer, FarmPlayerController player, FarmCameraController camera, GroundController ground, FloorController floor, NpcGroupController npc, AnimalGroupController animal, BugGroupController bug, Transform transform, Action<WarpPointModel, bool, Action> map_movement, Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback, DailyScheduler scheduler)
	{
		mPlayerController = player;
		mCameraController = camera;
		mGroundController = ground;
		mFloorController = floor;
		mNpcGroupController = npc;
		mAnimalGroupController = animal;
		mBugGroupController = bug;
		mPlayerMapMovement = map_movement;
		mChangeStateCallback = callback;
		mTransform = transform;
		// The selector is built with the tutorial flag as it stands when this state is created.
		mCommandSelector = new ValidCommandSelector(SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial());
		// Collision changes recompute the command UI and range marks. Animal raycasts decide,
		// through AnimalRaycastCallback, whether a collided animal counts.
		if (mPlayerController != null)
		{
			mPlayerController.CollisionDetector.UpdatedCollisionCallback += UpdatedCollisionCallback;
		}
		if (mPlayerController != null)
		{
			mPlayerController.CollisionDetector.AnimalRaycastCallback += AnimalRaycastCallback;
		}
		mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (mFarmTopUIController != null)
		{
			mFarmTopUIController.ScrolledQuickSlotCallback += ScrolledQuickSlotCallback;
		}
		// Item-use commands are offered in both the on-screen list and button handling, whatever
		// the player is touching.
		mItemUseCommands = new ICommand[5]
		{
			new ItemEatCommand(),
			new ConsumableGadgetUseCommand(schedule_registerer, scheduler, player),
			new ToolGadgetUseCommand(schedule_registerer, mTransform),
			new RecoveryStaminaCommand(),
			new UnderGroundFishingCommand(mTransform)
		};
		// These commands are left out of the displayed list (is_for_display true) but can still be
		// chosen by a button press.
		mNotDisplayCommands = new ICommand[6]
		{
			new WhistleForDogCommand(mAnimalGroupController, mPlayerController),
			new WhistleForHorseCommand(mAnimalGroupController, mPlayerController),
			new SparePocketCommand(),
			new InventoryCommand(),
			new MenuCommand(),
			new SleepCommand(mPlayerController)
		};
		// Three attract bells, each given its own id pair, bell item id and hook id, plus one lead
		// bell. All four are offered for display and input.
		mRingTheBellCommands = new ICommand[4]
		{
			new RingTheAttractBellCommand(mAnimalGroupController, mPlayerController, new int[2]
			{
				111,
				110
			}, Define.Item.ID_CATTLE_BELL, Define.Animal.GRAZING_CATLE_AND_SHEEP_HOOK_ID),
			new RingTheAttractBellCommand(mAnimalGroupController, mPlayerController, new int[2]
			{
				113,
				112
			}, Define.Item.ID_SHEEP_BELL, Define.Animal.GRAZING_CATLE_AND_SHEEP_HOOK_ID),
			new RingTheAttractBellCommand(mAnimalGroupController, mPlayerController, new int[2]
			{
				115,
				114
			}, Define.Item.ID_HEN_BELL, Define.Animal.GRAZING_HEN_HOOK_ID),
			new RingTheLeadBellCommand(mAnimalGroupController, mPlayerController)
		};
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
	{
		// Active map events are refreshed and the current minute recorded first. If an event is
		// queued, the method returns before enabling callbacks or resuming any group.
		SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
		mLatestCheckEventMinute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
		if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
		{
			return;
		}
		mShouldExecuteCallback = true;
		if (mPlayerController != null)
		{
			ICommandHolderObject[] collided_objs = mPlayerController.CollisionDetector.CollidedObjects(IsExcludeRoadObj());
			// Collided objects are range-marked only when the UI received at least one command and
			// some ground chip has a valid command. Otherwise the ground mark is cleared.
			if (TrySetCommandsAsUI(collided_objs) && CanCollidedObjsCommandExecute(collided_objs))
			{
				if (mGroundController != null)
				{
					mGroundController.UpdateRangeMark(collided_objs, can_execute_in_range: false);
				}
			}
			else if (mGroundController != null)
			{
				mGroundController.UpdateRangeMark();
			}
			if (mFloorController != null)
			{
				mFloorController.UpdateRangeMark(collided_objs);
			}
			mPlayerController.AddAllInventoryItemToUnit();
		}
		if (mNpcGroupController != null)
		{
			mNpcGroupController.Resume();
		}
		if (mAnimalGroupController != null)
		{
			mAnimalGroupController.Resume();
		}
		if (mBugGroupController != null)
		{
			mBugGroupController.Resume();
		}
		if (mFarmTopUIController != null)
		{
			mFarmTopUIController.UpdateQuickSlotForcibly();
		}
		// Empty stamina switches to Overwork unless a RideOff action is playing. A tired action,
		// when given, blocks input until the action finishes, and its text is logged.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty && !mPlayerController.UnitController.IsPlaying(Define.Action.Id.RideOff))
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Overwork, null, null);
		}
		else if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.TryGetTiredActionValue(out var tired_action, out var tired_text_id))
		{
			if (mPlayerController != null)
			{
				SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
				mPlayerController.PlayAction(tired_action, SingletonMonoBehaviour<InputManager>.Instance.EnableInput);
			}
			mFarmTopUIController.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(tired_text_id));
		}
		if (mPlayerController != null)
		{
			// Snapshotting the position here keeps the first Update from treating the spawn point
			// as movement.
			mBeforePosition = mPlayerController.LocalPosition;
		}
		SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.Check();
		if (mPlayerController != null)
		{
			mPlayerController.ResetPlayerMoving();
		}
	}

	public void Update()
	{
		// This check comes before the enable flag, so empty stamina switches to Overwork even
		// while updates are disabled.
		if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty)
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Overwork, null, null);
			return;
		}
		if (!mIsEnableUpdate)
		{
			return;
		}
		if (mPlayerController.IsFreeze)
		{
			return;
		}
		// Warp and map-collision checks run only on frames where the player has moved since the
		// last accepted position.
		if (mPlayerController != null && mBeforePosition != mPlayerController.LocalPosition)
		{
			// A true result means the new position touches a warp point, a restricted area, or
			// both.
			if (SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, mPlayerController.LocalPosition, out var warpPoint, out var restrictionMapMasterModel))
			{
				if (warpPoint != null)
				{
					// When the destination map queues an event, the current map is set to the
					// destination and control goes straight to the event scene.
					SingletonMonoBehaviour<EventManager>.Instance.SetMapEvent(warpPoint.DestinationMapId);
					SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
					if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
					{
						SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = warpPoint.DestinationMapId;
						SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
						mIsEnableUpdate = false;
						return;
					}
					else
					{
						// Updates stay off until the map movement calls back. The callback then
						// unfreezes the player and recenters the camera.
						mIsEnableUpdate = false;
						mPlayerMapMovement(warpPoint, arg2: true, delegate
						{
							mIsEnableUpdate = true;
							mPlayerController.IsFreeze = false;
							mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
						});
					}
				}
				// A TextId of -1 means the restricted area has no message to show.
				if (restrictionMapMasterModel != null && restrictionMapMasterModel.TextId != -1)
				{
					ShowText(restrictionMapMasterModel.TextId);
				}
				// Returning the player to the previous position, without ground fitting, makes the
				// next frame's comparison equal, so the same area is not handled again.
				mPlayerController.NavMeshAgentController.Warp(mBeforePosition, is_ground_fit: false);
				return;
			}
			// Positional map events are checked only when no warp or restriction applied.
			SingletonMonoBehaviour<EventManager>.Instance.UpdateCollideMapEvent(mPlayerController.LocalPosition);
		}
		if (mPlayerController != null)
		{
			mBeforePosition = mPlayerController.LocalPosition;
		}
		// Example: when the minute changes from 59 to 0, the first branch runs and records 0. The
		// minute-0 refresh only starts on the following frames.
		int minute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
		if (mLatestCheckEventMinute != minute)
		{
			mLatestCheckEventMinute = minute;
			SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
		}
		else if (minute == 0 && !mIsUpdatedCommand)
		{
			UpdatedCollisionCallback();
			mIsUpdatedCommand = true;
		}
		else
		{
			mIsUpdatedCommand = false;
		}
		// An event queued by any step above leaves for the event scene and disables further
		// updates.
		if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
			mIsEnableUpdate = false;
		}
	}

	public void LateUpdate()
	{
		// The camera is positioned in LateUpdate, so it follows the position reached after this
		// frame's movement.
		if (mCameraController != null && mPlayerController != null)
		{
			mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
		}
	}

	public void EndCallback()
	{
		// Callbacks are blocked first, so collision events fired while the state shuts down do not
		// rebuild the UI.
		mShouldExecuteCallback = false;
		HideCommandUI();
		if (mPlayerController != null)
		{
			mPlayerController.PlayAction(Define.Action.Id.Idle);
		}
		if (mGroundController != null)
		{
			mGroundController.UpdateRangeMark();
		}
		if (mFloorController != null)
		{
			mFloorController.UpdateRangeMark();
		}
		if (mNpcGroupController != null)
		{
			mNpcGroupController.Stay();
		}
		if (mAnimalGroupController != null)
		{
			mAnimalGroupController.Stay();
		}
	}

	public void InputButtonDownCallback(InputButtonModel buttons)
	{
		// Button input searches every command, including the hidden ones. If a command is chosen
		// the state changes; otherwise only look buttons reach the player controller.
		ICommand[] commandsWithIndependentCommands = GetCommandsWithIndependentCommands(mPlayerController.CollisionDetector.CollidedObjects(IsExcludeRoadObj()), is_for_display: false);
		if (mPlayerController != null && commandsWithIndependentCommands != null && TryStackCommand(commandsWithIndependentCommands, buttons))
		{
			return;
		}
		if (buttons.Has(Define.Character.Player.LOOK_BUTTONS))
		{
			if (mPlayerController != null)
			{
				mPlayerController.InputButtonDownCallback(buttons);
			}
		}
	}

	public void InputButtonCallback(InputButtonModel buttons)
	{
	}

	public void InputButtonUpCallback(InputButtonModel buttons)
	{
	}

	public void InputAnalogStickLCallback(Vector2 state)
	{
		if (mPlayerController != null)
		{
			mPlayerController.InputAnalogStickLCallback(state);
		}
	}

	public void InputAnalogStickLReleaseCallback()
	{
		if (mPlayerController != null)
		{
			mPlayerController.InputAnalogStickLReleaseCallback();
		}
	}

	public void InputAnalogStickRCallback(Vector2 state)
	{
		// Only the vertical axis is used: positive zooms in, negative zooms out, and 0 does
		// nothing.
		if (state.y > 0f)
		{
			if (mCameraController != null)
			{
				mCameraController.ZoomIn();
			}
		}
		else if (state.y < 0f && mCameraController != null)
		{
			mCameraController.ZoomOut();
		}
	}

	public void InputAnalogStickRReleaseCallback()
	{
	}

	private bool TryStackCommand(ICommand[] commands, InputButtonModel buttons)
	{
		if (mPlayerController == null)
		{
			return false;
		}
		// The holder is found by command reference and is null for commands from the fixed sets. A
		// command that cannot execute still changes state, to Warning, carrying the same command.
		ICommand command = mCommandSelector.SelectValidCommand(commands, buttons);
		if (command != null)
		{
			ICommandHolderObject holderObject = SelectCollidedObject(mPlayerController.CollisionDetector.CollidedObjects(IsExcludeRoadObj()), command);
			if (command.CanExecute())
			{
				mChangeStateCallback(command.GetState(), holderObject, command);
			}
			else
			{
				mChangeStateCallback(Define.Scene.Farm.StateEnum.Warning, holderObject, command);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when the held item is outdoor furniture that is not a road. No held item, or an
	/// item missing from the master, gives false.
	/// </summary>
	private bool IsExcludeRoadObj()
	{
		int itemIdInHand = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();
		ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(itemIdInHand);
		if (item == null)
		{
			return false;
		}
		int furnitureId = item.FurnitureId;
		return FurnitureUtility.IsOutdoorFurniture(furnitureId) && !FurnitureUtility.IsRoad(furnitureId);
	}

	private void UpdatedCollisionCallback()
	{
		if (mShouldExecuteCallback)
		{
			ICommandHolderObject[] array = mPlayerController.CollisionDetector.CollidedObjects(IsExcludeRoadObj());
			if (TrySetCommandsAsUI(array) && CanCollidedObjsCommandExecute(array))
			{
				if (mGroundController != null)
				{
					mGroundController.UpdateRangeMark(array, can_execute_in_range: false);
				}
			}
			else if (mGroundController != null)
			{
				mGroundController.UpdateRangeMark();
			}
			if (mFloorController != null)
			{
				mFloorController.UpdateRangeMark(array);
			}
		}
	}

	private bool AnimalRaycastCallback(Collider other)
	{
		// Non-animal colliders never count. For animals, the result comes from a raycast check by
		// the player's concrete NavMeshAgentController toward the animal.
		AnimalController component = other.gameObject.GetComponent<AnimalController>();
		if (component == null)
		{
			return false;
		}
		NavMeshAgentController navMeshAgentController = mPlayerController.NavMeshAgentController as NavMeshAgentController;
		if (navMeshAgentController == null)
		{
			return false;
		}
		return navMeshAgentController.CheckRaycast(other.transform.position);
	}

	/// <summary>
	/// Always pushes the filtered list to the UI. Returns true only when that list is non-null and
	/// non-empty, and false when there is no UI controller.
	/// </summary>
	private bool TrySetCommandsAsUI(ICommandHolderObject[] collided_objs)
	{
		if (mFarmTopUIController == null)
		{
			return false;
		}
		ICommand[] array = mCommandSelector.SelectValidCommands(GetCommandsWithIndependentCommands(collided_objs, is_for_display: true));
		mFarmTopUIController.SetCommands(array);
		return array != null && array.Length > 0;
	}

	private void HideCommandUI()
	{
		mFarmTopUIController.SetCommands(null);
	}

	/// <summary>
	/// Does the same refresh as UpdatedCollisionCallback, but needs both the player and ground
	/// controllers and forces the floor mark update.
	/// </summary>
	private void ScrolledQuickSlotCallback()
	{
		if (!mShouldExecuteCallback)
		{
			return;
		}
		if (mPlayerController == null || mGroundController == null)
		{
			return;
		}
		ICommandHolderObject[] array = mPlayerController.CollisionDetector.CollidedObjects(IsExcludeRoadObj());
		if (TrySetCommandsAsUI(array) && CanCollidedObjsCommandExecute(array))
		{
			mGroundController.UpdateRangeMark(array, can_execute_in_range: false);
		}
		else
		{
			mGroundController.UpdateRangeMark();
		}
		if (mFloorController != null)
		{
			mFloorController.UpdateRangeMark(array, forced_update: true);
		}
	}

	/// <summary>
	/// Builds the list in this order: the touched objects' commands, then item use, then hidden
	/// commands (input only), then bells. Holders with null Commands are skipped.
	/// </summary>
	private ICommand[] GetCommandsWithIndependentCommands(ICommandHolderObject[] collided_objs, bool is_for_display = false)
	{
		List<ICommand> list = new List<ICommand>();
		if (collided_objs != null)
		{
			for (int i = 0; i < collided_objs.Length; i++)
			{
				if (collided_objs[i].Commands != null)
				{
					list.AddRange(collided_objs[i].Commands);
				}
			}
		}
		if (mItemUseCommands != null)
		{
			list.AddRange(mItemUseCommands);
		}
		if (mNotDisplayCommands != null && !is_for_display)
		{
			list.AddRange(mNotDisplayCommands);
		}
		if (mRingTheBellCommands != null)
		{
			list.AddRange(mRingTheBellCommands);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Returns the first touched object whose Commands holds this exact instance, or null when the
	/// command came from one of the fixed sets.
	/// </summary>
	private ICommandHolderObject SelectCollidedObject(ICommandHolderObject[] collided_objs, ICommand selected_command)
	{
		if (collided_objs == null)
		{
			return null;
		}
		for (int i = 0; i < collided_objs.Length; i++)
		{
			if (collided_objs[i].Commands == null)
			{
				continue;
			}
			for (int j = 0; j < collided_objs[i].Commands.Length; j++)
			{
				if (collided_objs[i].Commands[j] == selected_command)
				{
					return collided_objs[i];
				}
			}
		}
		return null;
	}

	private void ShowText(int text_id)
	{
		mShowTextCommand.SetTextId(text_id);
		// Goes to whatever state the text command reports, with no holder object.
		mChangeStateCallback(mShowTextCommand.GetState(), null, mShowTextCommand);
	}

	private bool CanCollidedObjsCommandExecute(ICommandHolderObject[] collided_objs)
	{
		if (collided_objs == null)
		{
			return false;
		}
		for (int i = 0; i < collided_objs.Length; i++)
		{
			// Only ground chips are considered, and the result is true as soon as any of their
			// commands reports IsValid.
			if (collided_objs[i] as GroundChipController == null || collided_objs[i].Commands == null)
			{
				continue;
			}
			for (int j = 0; j < collided_objs[i].Commands.Length; j++)
			{
				if (collided_objs[i].Commands[j].IsValid())
				{
					return true;
				}
			}
		}
		return false;
	}
}
