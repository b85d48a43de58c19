/*
 * Plays the scripted sequence after an item is used on a farm animal to make it pregnant.
 * BeginCallback pauses the daily scheduler, executes the stacked command, reserves the animal's
 * fixed barn hook, marks the animal pregnant and stops it; if any check there fails, it requests
 * the Free state instead. Update then steps through the phases in order: the player's bag
 * animation, a fade that moves animal and player to the barn, and a narration window. Each step
 * clears mIsEnableUpdate and sets it again from its completion callback, so the next phase waits.
 * EndCallback resumes the scheduler.
 */
using UnityEngine;

public class FarmAnimalPregnantState : IFarmState
{
	/// <summary>
	/// Steps run in declaration order because Update advances with mPhase++, so reordering the
	/// members changes the sequence.
	/// </summary>
	private enum Phase
	{
		Action = 0,
		Move = 1,
		Message = 2,
		End = 3
	}

	private DailyScheduler mScheduler;

	private FarmCameraController mCameraController;

	private FarmPlayerController mPlayerController;

	private AnimalGroupController mAnimalGroupController;

	private MapLoader mMapLoader;

	private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

	private AnimalController mAnimalController;

	/// <summary>
	/// Gate for Update: cleared when a phase starts an animation, fade or window and set again from
	/// that work's completion callback, so each phase starts only once.
	/// </summary>
	private bool mIsEnableUpdate = true;

	/// <summary>
	/// Item shown in the player's hand during the Action phase; -1 means no item.
	/// </summary>
	private int mItemId;

	private Phase mPhase;

	public FarmAnimalPregnantState(DailyScheduler scheduler, FarmCameraController camera, FarmPlayerController player, AnimalGroupController animal, MapLoader map, System.Action<Define.Scene.Farm.StateEnum> callback)
	{
		mScheduler = scheduler;
		mCameraController = camera;
		mPlayerController = player;
		mAnimalGroupController = animal;
		mMapLoader = map;
		mChangeStateCallback = callback;
	}

	public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
	{
		if (mScheduler != null)
		{
			mScheduler.Pause();
		}
		if (collided_obj == null || stacked_command == null || mAnimalGroupController == null)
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
		mAnimalController = collided_obj as AnimalController;
		HookModel hook = null;
		// The hook is looked up with the Fix attribute on the barn map for this animal's id;
		// without one, or without a reservation below, the state falls back to Free before the
		// animal is changed.
		if (!SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook(Define.Animal.GetBarnMapId(mAnimalController.AnimalModel.AnimalId), Define.Hook.Attribute.Fix, out hook))
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		if (!mAnimalController.TryGetReserveHook())
		{
			mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		mAnimalController.ChaseEnd();
		mAnimalController.NavMeshAgentController.ResetAvoidancePriority();
		mAnimalController.NavMeshAgentController.ResetObstacleAvoidanceType();
		// Pregnancy is stamped with the user's current game time.
		mAnimalController.AnimalModel.Pregnant(SingletonMonoBehaviour<UserManager>.Instance.User.Time);
		mAnimalController.SetPregnantHook(hook);
		mAnimalController.NavMeshAgentController.Stay();
		// The agent is stopped and disabled so the animal stays put until the Move phase warps it
		// to the hook.
		mAnimalController.NavMeshAgentController.SetEnabled(false);
		ActionModel[] actions = stacked_command.GetActions();
		// Only the first action's item is used; a null action list leaves -1.
		mItemId = ((actions == null) ? (-1) : actions[0].ItemId);
		mIsEnableUpdate = true;
		mPhase = Phase.Action;
	}

	public void Update()
	{
		if (!mIsEnableUpdate)
		{
			return;
		}
		switch (mPhase)
		{
		case Phase.Action:
			mIsEnableUpdate = false;
			if (mItemId != -1)
			{
				mPlayerController.UnitController.ActivateItem(mItemId, false, UnitNodeHolder.TypeEnum.Bag_Item_loc);
			}
			mPlayerController.PlayAction(Define.Action.Id.BagOut, delegate
			{
				if (mItemId != -1)
				{
					mPlayerController.UnitController.DeactivateItem(mItemId, false);
				}
				mPlayerController.PlayAction(Define.Action.Id.Idle);
				mIsEnableUpdate = true;
			});
			break;
		case Phase.Move:
		{
			mIsEnableUpdate = false;
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.5f, delegate
			{
				int num = Define.Animal.GetBarnMapId(mAnimalController.AnimalModel.AnimalId);
				// The barn map is loaded only when the player is on another map.
				if (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != num)
				{
					mMapLoader.LoadMap(num, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
				}
				mAnimalController.ChangedMap(num);
				mAnimalController.WarpHookPosition();
				Vector3 position = mAnimalController.PregnantHook.Position;
				Vector3 fixDirection = mAnimalController.PregnantHook.FixDirection;
				// The player is placed two units out from the hook along its FixDirection and
				// turned to face the hook, then the camera centres on the player.
				mPlayerController.NavMeshAgentController.Warp(position + fixDirection * 2f, false);
				mPlayerController.transform.LookAt(position);
				mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
				SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.5f, delegate
				{
					mIsEnableUpdate = true;
				});
			});
			break;
		}
		case Phase.Message:
		{
			mIsEnableUpdate = false;
			// The animal's nickname is formatted into the narration text; closing the window pops
			// it and reopens the gate.
			TalkWindowUIController.Argument argument = new TalkWindowUIController.Argument(null, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0014), mAnimalController.AnimalModel.NickName), 0, Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, null, delegate
			{
				SingletonMonoBehaviour<UIManager>.Instance.Pop();
				mIsEnableUpdate = true;
			});
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, argument);
			break;
		}
		// End returns before the increment below, so mPhase never moves past End.
		case Phase.End:
			CompletedCallback(Define.Scene.Farm.StateEnum.Free);
			return;
		}
		// Advances right after a phase starts its async work; mIsEnableUpdate holds back the new
		// phase until that work's callback fires.
		mPhase++;
	}

	public void LateUpdate()
	{
	}

	public void EndCallback()
	{
		if (mScheduler != null)
		{
			mScheduler.Resume();
		}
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

	private void CompletedCallback(Define.Scene.Farm.StateEnum state = Define.Scene.Farm.StateEnum.Free)
	{
		if (mChangeStateCallback != null)
		{
			mChangeStateCallback(state);
		}
	}
}
