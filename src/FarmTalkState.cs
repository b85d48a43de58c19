/*
 * Handles talking to an NPC or animal. BeginCallback pauses the scheduler and executes the pending
 * command to get a response. If that fails, it goes to a queued event or back to Free. Otherwise
 * it turns the target and the player to face each other and passes the response to a
 * ResponseReader. When the reader completes, CompletedCallback either re-enters Talk with the same
 * object and command or returns to Free. While an NPC talk is running, Update aborts it if that
 * NPC leaves the current map.
 */
using UnityEngine;

public class FarmTalkState : IFarmState
{
    DailyScheduler mScheduler = null;
    FarmPlayerController mPlayerController = null;
    ResponseReader mResponseReader = null;
    System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback = null;

    ICommandHolderObject mCollidedObj = null;
    ICommand mStackedCommand = null;
    NpcModel mNpc = null;

    public FarmTalkState(DailyScheduler scheduler, FarmPlayerController player, FarmCameraController camera, NpcGroupController npc, System.Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback)
    {
        mScheduler = scheduler;
        mPlayerController = player;
        mChangeStateCallback = callback;

        mResponseReader = new ResponseReader(player, camera, npc);
        // The reader persists across talks, so this subscription is made once here and not on each
        // BeginCallback.
        mResponseReader.CompletedCallback += CompletedCallback;
    }

    #region IFarmState
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // The pause happens before validation, so even the early exits below leave the scheduler
        // paused until EndCallback resumes it.
        if (mScheduler != null)
        {
            mScheduler.Pause();
        }

        if (collided_obj == null || stacked_command == null || mPlayerController == null)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
            return;
        }

        ResponseModel response = null;
        // A command that does not execute hands off to a queued event if there is one, with no
        // save slot. Otherwise it returns to Free.
        if (!stacked_command.Execute(out response))
        {
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
            }
            else
            {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
            }

            return;
        }

        if (collided_obj.Type == Define.Object.TypeEnum.Npc)
        {
            mNpc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(collided_obj.Id);
            // NPCs turn toward the player only when not in Stop status and not playing the Work
            // action.
            if (mNpc != null &&  !BitUtility.Has(mNpc.Status, Define.Character.Npc.AI.StatusEnum.Stop) && 
                !collided_obj.UnitController.IsPlaying(Define.Action.Id.Work))
            {
                collided_obj.NavMeshAgentController.LookAt(mPlayerController.LocalPosition, null);
            }
        }
        else if (collided_obj.Type == Define.Object.TypeEnum.Animal)
        {
            AnimalController animal = collided_obj as AnimalController;
            // Animals turn only when their id is one whose talk action is a stroke.
            if (animal != null && Define.Animal.IsTalkToStrokeAction(animal.AnimalModel.AnimalId))
            {
                collided_obj.NavMeshAgentController.LookAt(mPlayerController.LocalPosition, null);
            }
        }
        
        mPlayerController.LookAt(collided_obj.LocalPosition, null);

        mResponseReader.Read(response);

        // Kept so CompletedCallback can re-enter Talk with the same target and command.
        mCollidedObj = collided_obj;
        mStackedCommand = stacked_command;
    }

    public void Update()
    {
        // mNpc is set only for NPC targets, so animal talks skip this map check.
        if (mNpc == null) return;

        if (mNpc.CurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)
        {
            mResponseReader.TerminateProcess();
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
        }
    }

    public void LateUpdate()
    {

    }

    public void EndCallback()
    {
        mNpc = null;

        if (mPlayerController != null)
        {
            mPlayerController.FinishLookAt();
        }

        if (mScheduler != null)
        {
            mScheduler.Resume();
        }

    }
    #endregion IFarmState

    #region Input button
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
    #endregion Input button

    #region Helper
    void CompletedCallback()
    {
        if (SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGameTutorialChoice)
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Talk, mCollidedObj, mStackedCommand);
        }
        else
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
        }
    }
    #endregion Helper
}
