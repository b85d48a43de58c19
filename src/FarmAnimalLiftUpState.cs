/*
 * Drives the farm state in which the player walks up to an animal, lifts and carries it, and then
 * either sets it down on walkable ground or, for the ANIMAL_ID_HEN animal, places it on a
 * hatchery. BeginCallback runs the stacked command, freezes the animal's NavMesh agent and starts
 * the Begin phase. Update then steps through Phase each frame, while animation signal callbacks
 * switch mIsSyncLiftUpNode and the phase partway through each animation. While carrying, the
 * animal is moved every frame to a point in front of the player at the lift node's height. Early
 * exits go through ForceExit, which drops the animal and runs CompletedCallback to restore agents,
 * area masks and flags.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Id = Define.Action.Id;

public class FarmAnimalLiftUpState : IFarmState
{
    enum Phase
    {
        Wait,
        Begin,
        BeginSetStayOnEgg,
        Update,
        End
    }
    /// <summary>
    /// Parallel to LIFT_DOWN_COMMANND_BUTTONS: both go to SetButtonInformations together. The text
    /// is read from the text master once, when the type is first initialized, so MasterManager must
    /// already exist by then.
    /// </summary>
    static readonly string[] LIFT_DOWN_COMMAND_NAMES = new string[]
    {
        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1007_0000)
    };
    /// <summary>
    /// Only index 0 is tested in InputButtonDownCallback, and only while mCanLiftDown is true.
    /// </summary>
    static readonly int[] LIFT_DOWN_COMMANND_BUTTONS = new int[]
    {
        28
    };
    /// <summary>
    /// Label shown with SET_ON_HATCHERY_COMMANND_BUTTONS while mCanSetOnHatchery is true; it is
    /// also read once at type initialization.
    /// </summary>
    static readonly string[] SET_ON_HATCHERY_COMMAND_NAMES = new string[]
    {
        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0022)
    };
    /// <summary>
    /// Only index 0 is tested in InputButtonDownCallback, and only while mCanSetOnHatchery is true.
    /// </summary>
    static readonly int[] SET_ON_HATCHERY_COMMANND_BUTTONS = new int[]
    {
        25
    };
    
    /// <summary>
    /// Degrees per second for Quaternion.RotateTowards in SetupProgress. A 180° turn takes 180 /
    /// 270 ≈ 0.67 s, which is about SETUP_TIMEOUT.
    /// </summary>
    const float SETUP_ROTATION_SPEED = 270f;
    /// <summary>
    /// Seconds after which the Begin or BeginSetStayOnEgg approach counts as finished, even if the
    /// exact target pose was not reached.
    /// </summary>
    const float SETUP_TIMEOUT = 0.67f;
    /// <summary>
    /// Horizontal gap between player and animal. It is used both for the approach spot and for the
    /// carried animal's spot in front of the player.
    /// </summary>
    const float PLAYER_POSITION_RANGE = 0.68f;
    /// <summary>
    /// Seconds between a command button press and the start of the drop or hatchery action, counted
    /// in Update with mTime.
    /// </summary>
    const float START_ACTION_DELAY_TIME = 0.3f;
    /// <summary>
    /// LiftUpAnimal uses this as a height threshold, not a time: animal y minus player y below 0.5
    /// selects GatherFront, otherwise LoitpiToss. For example, an animal 0.3 above the player gets
    /// GatherFront.
    /// </summary>
    const float LIFTUP_ANIMAL_POSITION_DELAY_TIME = 0.50f;
    const float LIFTDOWN_ANIMAL_POSITION_DELAY_TIME = 0.63f;
    /// <summary>
    /// Added to the world z of the approach spot for pregnant animals, whatever direction the
    /// player approaches from.
    /// </summary>
    const float PUT_PLAYER_POSITION_DISPLACE_Z = -0.6f;
    const float PUT_ANIMAL_POSITION_DELAY_TIME = 0.4f;
    /// <summary>
    /// World z offset added to the hatchery's egg anchor when the animal is placed there.
    /// </summary>
    const float PUT_ANIMAL_POSITION_DISPLACE_Z = 0.15f;
    /// <summary>
    /// Agent radius given to the animal in CompletedCallback whenever a carry ends.
    /// </summary>
    const float AGENT_MIN_RADIUS = 0.03f;
    /// <summary>
    /// Compared with AnimalModel.AnimalId to enable hatchery placement, and passed to
    /// GetIsEmptyAnimal.
    /// </summary>
    static readonly int ANIMAL_ID_HEN = 114;

    /// <summary>
    /// In-game minute of the last UpdateActiveMapEvent call. Initialize does not reset it, so it
    /// carries over between carries.
    /// </summary>
    int mLatestCheckEventMinute = -1;
    FarmPlayerController mPlayerController = null;
    NpcGroupController mNpcGroupController = null;
    AnimalGroupController mAnimalGroupController = null;
    BugGroupController mBugGroupController = null;
    FarmCameraController mCameraController = null;
    /// <summary>
    /// Invoked by CheckWarpPoint. Its completion callback turns mIsCheck back on after the map
    /// move.
    /// </summary>
    System.Action<WarpPointModel, bool, System.Action> mPlayerMapMovement = null;
    System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback = null;
    FarmTopUIController mFarmTopUIController = null;

    AnimalController mAnimalController = null;
    /// <summary>
    /// Starts as End so that EndCallback before any BeginCallback skips ForceExit.
    /// </summary>
    Phase mPhase = Phase.End;
    /// <summary>
    /// True only while the animal is carried and no warp is in progress. It gates the warp and drop
    /// checks in Update.
    /// </summary>
    bool mIsCheck = false;
    bool mIsCheckSetOnHatchery = false;
    bool mIsDelayCommand = false;
    /// <summary>
    /// While true, Update moves the animal to the player every frame. The lift-up signal and the
    /// hatchery Put step set it; the lift-down and stay-on-egg signals clear it.
    /// </summary>
    bool mIsSyncLiftUpNode = false;
    /// <summary>
    /// Never true together with mCanSetOnHatchery: Update computes it only when hatchery placement
    /// is impossible, and CheckCanSetOnHatchery clears it.
    /// </summary>
    bool mCanLiftDown = false;
    bool mCanSetOnHatchery = false;
    /// <summary>
    /// Selects the hatchery branch in CompletedCallback.
    /// </summary>
    bool mIsStayOnEgg = false;
    /// <summary>
    /// Cleared when the lift-up animation ends, so the first warp hit does not push the player back
    /// to an mBeforePosition that was never recorded.
    /// </summary>
    bool mIsBackToPosition = false;
    /// <summary>
    /// Shared timer for the setup phases and the command delay; it is reset before each use.
    /// </summary>
    float mTime = 0f;
    Transform mPlayerTran = null;
    Transform mAnimalTran = null;
    Vector3 mSetupPlayerPos = Vector3.zero;
    Vector3 mSetupAnimalPos = Vector3.zero;
    Quaternion mSetupPlayerLookQuat = Quaternion.identity;
    Quaternion mSetupAnimalLookQuat = Quaternion.identity;
    /// <summary>
    /// Player's item node; only its world y is read, as the carried animal's height.
    /// </summary>
    Transform mLiftUpNode;
    /// <summary>
    /// Last player position seen off any warp point. It also detects whether the player moved since
    /// the previous check.
    /// </summary>
    Vector3 mBeforePosition = Vector3.zero;
    /// <summary>
    /// Set by the scan in CheckCanSetOnHatchery and read by the Put step and CompletedCallback.
    /// </summary>
    HatcheryController mHatcheryController;
    /// <summary>
    /// Both masks stay -1 until BeginCallback. While carrying, the player uses the animal's mask;
    /// CompletedCallback restores the player's own.
    /// </summary>
    int mPlayerAreaMask = -1;
    int mAnimalAreaMask = -1;

    public FarmAnimalLiftUpState
    (
        FarmPlayerController player, 
        NpcGroupController npc, 
        AnimalGroupController animal,
        BugGroupController bug,
        FarmCameraController camera, 
        System.Action<WarpPointModel, bool, System.Action> map_movement, 
        System.Action<Define.Scene.Farm.StateEnum> callback
    )
    {
        mPlayerController = player;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mBugGroupController = bug;
        mCameraController = camera;
        mPlayerMapMovement = map_movement;
        mChangeStateCallback = callback;
        
        mAnimalController = null;
        // Fetched once here, so the FarmTop UI must exist when this state is built; the as cast
        // yields null for any other controller type.
        mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
    }
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // With a missing argument or group controller, the state hands control back to Free at
        // once, without changing input or the animal.
        if(collided_obj == null || stacked_command == null || mAnimalGroupController == null || mNpcGroupController == null)
        {
            if(mChangeStateCallback != null) 
            {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }
            return;
        }
        ResponseModel response = null;
        // The stacked command must succeed first. On failure nothing has been changed yet; the
        // phase is set to End so that EndCallback does not force-drop an earlier carried animal.
        if(!stacked_command.Execute(out response)) 
        {
            mPhase = Phase.End;
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        // Clears per-carry flags left over from an earlier carry before any are set for this one.
        Initialize();

        // Input stays off through the approach and lift-up; the lift-up completion callback
        // re-enables it.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        SingletonMonoBehaviour<UIManager>.Instance.DisableInput();
        
        // Precondition: collided_obj is an AnimalController, because the lines below use it
        // without a check.
        mAnimalController = collided_obj as AnimalController;
        
        // The groups keep moving while this state runs; EndCallback puts them back into Stay.
        if(mNpcGroupController != null)
        {
            mNpcGroupController.Resume();
        }
        if(mAnimalGroupController != null)
        {
            mAnimalGroupController.Resume();
        }
        if(mBugGroupController != null)
        {
            mBugGroupController.Resume();
        }
        
        // Stops the animal's own navigation and disables its agent, so that its transform can be
        // set directly every frame.
        mAnimalController.ChaseEnd();
        mAnimalController.NavMeshAgentController.ResetAvoidancePriority();
        mAnimalController.NavMeshAgentController.ResetObstacleAvoidanceType();
        mAnimalController.NavMeshAgentController.Stay();
        mAnimalController.NavMeshAgentController.SetEnabled(false);            
        
        // Both masks are saved before Begin gives the player the animal's mask.
        mPlayerAreaMask = mPlayerController.NavMeshAgentController.GetAgentAreaMask();
        mAnimalAreaMask = mAnimalController.NavMeshAgentController.GetAgentAreaMask();

        // Picking up the hen clears any stay-on-egg record it already had.
        mIsCheckSetOnHatchery = (mAnimalController.AnimalModel.AnimalId == ANIMAL_ID_HEN);
        if(mIsCheckSetOnHatchery) 
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UnSetStayOnEggFromId(mAnimalController.AnimalModel.Id);
        }

        // Limits warp destinations to maps allowed for this animal; CompletedCallback clears the
        // limit.
        SingletonMonoBehaviour<FarmManager>.Instance.SetAllowedDestinationMapIds(Define.Animal.GetAllowedMapIds(mAnimalController.AnimalModel.AnimalId));

        mLiftUpNode = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.R_Item_loc);
        mAnimalTran = mAnimalController.transform;
        mPlayerTran = mPlayerController.transform;
        mPlayerController.IsAutoMoveAction = false;
        mAnimalController.IsAutoMoveAction = false;

        // An empty callback replaces any earlier one, so a signal during the approach does
        // nothing.
        mPlayerController.UnitController.SetCommandCallback
        (
            () => 
            {
            }
        );
        
        mAnimalController.IsLiftUp = true;

        ApproachPlayerToAnimal();
    }
    public void Update()
    {
        // Runs before the phase switch, so the animal follows the movement the player made this
        // frame.
        if(mIsSyncLiftUpNode) 
        {
            SyncPlayerPositionAndRotationToAnimal();
        }
        // After the delay, the flags frozen at the button press choose the action. Input is off
        // and the phase is Wait, so no check changes them meanwhile.
        if(mIsDelayCommand)
        {
            mTime += Time.deltaTime;
            if(mTime >= START_ACTION_DELAY_TIME)
            {
                if(mCanLiftDown)
                {
                    // The drop happens at the GatherBack signal; the animation's end then moves to
                    // End.
                    mPlayerController.UnitController.SetCommandCallback(LiftDownSignalCommandCallback);
                    mPlayerController.PlayAction
                    (
                        Id.GatherBack, 
                        () => 
                        {
                            mPlayerController.PlayAction(Id.Idle, null, null);
                            mPhase = Phase.End;
                        },
                        null
                    );
                    
                    mPhase = Phase.Wait;
                }
                else if(mCanSetOnHatchery)
                {
                    // Hatchery path: the player walks to the hatchery's PutEggPosition and turns
                    // to face the hatchery.
                    mPhase = Phase.BeginSetStayOnEgg;

                    mSetupPlayerPos = mHatcheryController.PutEggPosition;
                    mSetupPlayerLookQuat = Quaternion.LookRotation((mHatcheryController.LocalPosition - mSetupPlayerPos).normalized);
                    mPlayerController.PlayAction(Id.LiftWalk, null, null);
                }
                mTime = 0f;
                mIsDelayCommand = false;
            }
        }
        
        
        switch(mPhase)
        {
//-------------------------------------------------------------------------------------
            // 待機状態
            case Phase.Wait:
            break;
//-------------------------------------------------------------------------------------
            // 準備
            case Phase.Begin:
                mTime += Time.deltaTime;

                SetupProgress(true, true);

                // Unity's == on Vector3 and Quaternion allows a tiny tolerance, and MoveTowards
                // and RotateTowards land exactly on the target, so this can pass before the
                // timeout.
                if(mTime > SETUP_TIMEOUT || (mPlayerTran.localPosition == mSetupPlayerPos && mAnimalTran.localRotation == mSetupAnimalLookQuat && mPlayerTran.localRotation == mSetupPlayerLookQuat))
                {
                    // If the player's map and the animal's map differ after the approach, the
                    // carry is abandoned instead of lifting.
                    if(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != mAnimalController.AnimalModel.CurrentMapId)
                    {
                        ForceExit();
                        // ステータス切り替えのコールバック
                        if(mChangeStateCallback != null) 
                        {
                            mChangeStateCallback.Invoke(Define.Scene.Farm.StateEnum.Free);
                        }
                        return;
                    }

                    // Warp moves the disabled-avoidance player agent onto the setup spot so that
                    // its internal position matches the transform. The player then takes the
                    // animal's area mask.
                    mPlayerController.NavMeshAgentController.Warp(mSetupPlayerPos);
                    mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
                    mPlayerController.NavMeshAgentController.SetAgentAreaMask(mAnimalAreaMask);
                    LiftUpAnimal();
                }
            break;
//-------------------------------------------------------------------------------------
            // 準備(孵卵器に乗せる)
            case Phase.BeginSetStayOnEgg:
                mTime += Time.deltaTime;

                SetupProgress(true, false);

                // Only the player moves here, because the animal is already carried.
                if(mTime > SETUP_TIMEOUT || (mPlayerTran.localPosition == mSetupPlayerPos && mPlayerTran.localRotation == mSetupPlayerLookQuat))
                {
                    // The Put animation's signal runs SetStayOnEggCommandCallback, which places
                    // the animal and sets End. Until then the animal keeps following the player.
                    mPlayerController.UnitController.SetCommandCallback(SetStayOnEggCommandCallback);
                    mPlayerController.PlayAction
                    (
                        Id.Put,
                        null,
                        null
                    );
                    mIsSyncLiftUpNode = true;
                    mPhase = Phase.Wait;
                }
            break;
//-------------------------------------------------------------------------------------
            // 更新
            case Phase.Update:
                if(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty)
                {
                    ForceExit();
                    // ステータス切り替えのコールバック
                    if(mChangeStateCallback != null) 
                    {
                        mChangeStateCallback.Invoke(Define.Scene.Farm.StateEnum.Free);
                    }
                    return;
                }
                
// チェック許可あり＆移動してる間だけチェックする
                if(!mIsCheck || mBeforePosition == mPlayerTran.position) 
                {
                    break;
                }
                // On a warp point the player goes back to the last off-warp position, except on
                // the first hit after lift-up. The animal is re-synced, and both options are
                // cleared so that no button shows.
                if(CheckWarpPoint(mPlayerController.LocalPosition)) 
                {
                    if(mIsBackToPosition)
                    {
                        mPlayerTran.position = mBeforePosition;
                    }
                    SyncPlayerPositionAndRotationToAnimal();
                    mCanSetOnHatchery = false;
                    mCanLiftDown = false;
                }
                else
                {
                    // Hatchery placement takes priority, and lift-down is computed only when
                    // placement is impossible.
                    mBeforePosition = mPlayerTran.position;
                    mIsBackToPosition = true;
                    if(mIsCheckSetOnHatchery)
                    {
                        mCanSetOnHatchery = CheckCanSetOnHatchery();
                    }
                    if(!mCanSetOnHatchery)
                    {
                        mCanLiftDown = CheckCanLiftDown();
                    }
                }

                // Runs at most once per in-game minute, and only on frames where the player moved,
                // because the earlier break skips it otherwise.
                int minute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
                if(mLatestCheckEventMinute != minute)
                {
                    mLatestCheckEventMinute = minute;

                    SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
                }
                
                if(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) 
                {
                    ForceExit();
                    // ステータス切り替えのコールバック
                    if(mChangeStateCallback != null) 
                    {
                        mChangeStateCallback.Invoke(Define.Scene.Farm.StateEnum.Free);
                    }
                    return;
                }

                UpdateButtonInfomations();

                // 動物のマップを更新
                if(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != mAnimalController.AnimalModel.CurrentMapId)
                {
                    // Keeps the animal's map in step with the player's after a warp.
                    mAnimalController.ChangedMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
                }
            break;
//-------------------------------------------------------------------------------------
            // 終了
            case Phase.End:
                // CompletedCallback runs once, because Wait is set afterwards. The state-change
                // callback is invoked while mPhase is still End.
                CompletedCallback();

                // ステータス切り替えのコールバック
                if(mChangeStateCallback != null) 
                {
                    mChangeStateCallback.Invoke(Define.Scene.Farm.StateEnum.Free);
                }
                mPhase = Phase.Wait;
            break;
//-------------------------------------------------------------------------------------
        }
    }
    public void LateUpdate()
    {
    // カメラ制御
        if(mCameraController != null && mPlayerController != null)
        {
            // Runs after Update, so the camera targets the player's position after this frame's
            // movement.
            mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
        }
    }
    
    public void EndCallback()
    {
        // ForceExit is skipped only when mPhase is End at this moment. Any other phase means the
        // carry was interrupted, and the animal is dropped.
        if(mPhase != Phase.End)
        {
            ForceExit();
        }

        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
        SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
        if(mNpcGroupController != null)
        {
            mNpcGroupController.Stay();
        }
        if(mAnimalGroupController != null)
        {
            mAnimalGroupController.Stay();
        }
        if(mBugGroupController != null)
        {
            mBugGroupController.Stay();
        }
    }

    public void InputButtonDownCallback(InputButtonModel buttons) 
    {
        // The lift-down button is tested first, but both flags are never true at once, so the
        // order does not matter.
        if(mCanLiftDown && buttons.Has(LIFT_DOWN_COMMANND_BUTTONS[0]))
        {
            ExecCommand();
        }
        else if(mCanSetOnHatchery && buttons.Has(SET_ON_HATCHERY_COMMANND_BUTTONS[0])) 
        {
            ExecCommand();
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
        mPlayerController.InputAnalogStickLCallback(state);
        // LiftWalk is requested on every stick frame while carrying.
        mPlayerController.PlayAction(Id.LiftWalk);
    }
    public void InputAnalogStickLReleaseCallback() 
    {
        mPlayerController.InputAnalogStickLReleaseCallback();
        mPlayerController.PlayAction(Id.LiftIdle);
    }
    public void InputAnalogStickRCallback(Vector2 state) 
    {
    // プレイヤーカメラ操作
        if(state.y > 0f)
        {
            if(mCameraController != null)
            {
                mCameraController.ZoomIn();
            }
        }
        else if(state.y < 0f)
        {
            if(mCameraController != null)
            {
                mCameraController.ZoomOut();
            }
        }
    }
    public void InputAnalogStickRReleaseCallback() 
    {
    }
    
    /// <summary>
    /// mIsBackToPosition, mHatcheryController and mLatestCheckEventMinute are not reset here.
    /// </summary>
    void Initialize()
    {
        mIsCheck = false;
        mIsCheckSetOnHatchery = false;
        mIsSyncLiftUpNode = false;
        mIsDelayCommand = false;
        mCanLiftDown = false;
        mCanSetOnHatchery = false;
        mIsStayOnEgg = false;
        mBeforePosition = Vector3.zero;
        mTime = 0f;
    }
    void ApproachPlayerToAnimal()
    {
        // Example: animal at (2,0,0) and player at (0,0,0) give direction (1,0,0), so the spot is
        // (1.32,0,0) and both face +x. y is zeroed after normalizing, so on a slope the vector can
        // be shorter than 1.
        Vector3 norToAnimal = (mAnimalTran.localPosition - mPlayerTran.localPosition).normalized;
        norToAnimal.y = 0f;
        
        mSetupPlayerPos = mAnimalTran.localPosition + (-norToAnimal * PLAYER_POSITION_RANGE);
        mSetupPlayerPos.y = 0f;
        mSetupAnimalPos = mAnimalTran.localPosition;
        
        mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
        
        // A pregnant animal keeps its rotation. The player's spot shifts by -0.6 in z, for example
        // to (1.32,0,-0.6), and the player turns to face the animal.
        if(mAnimalController.AnimalModel.IsPregnant)
        {
            mSetupAnimalLookQuat = mAnimalTran.rotation;
            
            mSetupPlayerPos.z += PUT_PLAYER_POSITION_DISPLACE_Z;
            mSetupPlayerLookQuat = Quaternion.LookRotation((mSetupAnimalPos - mSetupPlayerPos).normalized);
        }
        else
        {
            mSetupPlayerLookQuat = mSetupAnimalLookQuat = Quaternion.LookRotation(norToAnimal);
        }
        
        // A sleeping animal plays Wakeup instead of Walk while it is moved into place.
        if(mAnimalController.UnitController.IsPlaying(Id.Sleeping))
        {
            mAnimalController.UnitController.PlayAction(Id.Wakeup, Define.Action.TRANSITION_DURATION, null, null);
        }
        else
        {
            mAnimalController.UnitController.PlayAction(Id.Walk, Define.Action.TRANSITION_DURATION, null, null);
        }
        mPlayerController.PlayAction(Id.Walk);
        
        // Uses the player's own height, so the approach moves only horizontally.
        mSetupPlayerPos.y = mPlayerTran.localPosition.y;
        mPhase = Phase.Begin;
    }
    void LiftUpAnimal()
    {
        mAnimalController.UnitController.PlayAction(Id.Idle, Define.Action.TRANSITION_DURATION, null, null);
        mPlayerController.UnitController.SetCommandCallback(LiftUpSignalCommandCallback);
        // Example: animal at y 0.3 and player at y 0 gives 0.3 < 0.5, so GatherFront plays.
        Define.Action.Id lift_up_id = (mAnimalTran.position.y - mPlayerTran.position.y < LIFTUP_ANIMAL_POSITION_DELAY_TIME)
            ? Define.Action.Id.GatherFront
            : Define.Action.Id.LoitpiToss;
        mPlayerController.PlayAction
        (
            lift_up_id,
            () => 
            {
                mPlayerController.PlayAction(Id.LiftIdle, null, null);

                mFarmTopUIController.SetButtonInformations(LIFT_DOWN_COMMAND_NAMES, LIFT_DOWN_COMMANND_BUTTONS);
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                mIsCheck = true;
                mPlayerController.IsLiftUp = true;
                // The lift-up signal has already fired by now, so pending unit events are cleared
                // before carrying starts.
                mPlayerController.UnitController.ClearEvent();
                mIsBackToPosition = false;
                mPhase = Phase.Update;
            },
            null
        );
        // The phase waits here while the animation plays; its completion callback moves to Update.
        mPhase = Phase.Wait;
    }
    void LiftUpSignalCommandCallback()
    {
    // 影消し
        mAnimalController.UnitController.DeactivateShadow();
        // The animal stays on the ground until this signal, and only then starts following the
        // lift node.
        mIsSyncLiftUpNode = true;

        // Only these two ids also play the Lift animation; all others keep their current action.
        if(mAnimalController.AnimalModel.AnimalId != 100 && mAnimalController.AnimalModel.AnimalId != 102)
        {
            return;
        }

        mAnimalController.IsAutoMoveAction = false;
        mAnimalController.UnitController.PlayAction(Id.Lift, Define.Action.TRANSITION_DURATION, null, null);
    }
    void LiftDownSignalCommandCallback() 
    {
        mIsSyncLiftUpNode = false;
        mAnimalController.UnitController.ActivateShadow();

        // Keeps the animal's horizontal position and lowers it to the player's height.
        Vector3 pos = mAnimalTran.position;
        pos.y = mPlayerTran.position.y;
        mAnimalTran.position = pos;

        if(mAnimalController.AnimalModel.AnimalId != 100 && mAnimalController.AnimalModel.AnimalId != 102)
        {
            return;
        }

        mAnimalController.UnitController.PlayAction(Id.Idle, Define.Action.TRANSITION_DURATION, null, null);
    }
    void SetStayOnEggCommandCallback()
    {
        // Does nothing if the animal or hatchery is missing; the phase then stays Wait.
        if(mAnimalTran == null || mHatcheryController == null)
        {
            return;
        }

        mIsSyncLiftUpNode = false;
        
        mIsStayOnEgg = true;
            // Fixed world yaw of 180°, whatever the hatchery's orientation.
            mAnimalTran.rotation = Quaternion.Euler(0f, 180f, 0f);
        Vector3 animal_pos = mHatcheryController.EggPositionAnchor.position;
        animal_pos.z += PUT_ANIMAL_POSITION_DISPLACE_Z;
        mAnimalTran.position = animal_pos;

        mPhase = Phase.End;
    }
    /// <summary>
    /// Moves one step per frame toward the targets. Idle plays once, on the frame the target is
    /// reached, because the outer check skips later frames.
    /// </summary>
    void SetupProgress(bool is_player, bool is_animal)
    {
        if(is_animal)
        {
            if(mAnimalTran.localPosition != mSetupAnimalPos || mAnimalTran.localRotation != mSetupAnimalLookQuat)
            {
                mAnimalTran.localPosition = Vector3.MoveTowards(mAnimalTran.localPosition, mSetupAnimalPos, Time.deltaTime * Define.Character.Player.APPROACH_MOVE_SPEED);
                mAnimalTran.localRotation = Quaternion.RotateTowards(mAnimalTran.localRotation, mSetupAnimalLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED);

                if(mAnimalTran.localPosition == mSetupAnimalPos && mAnimalTran.localRotation == mSetupAnimalLookQuat)
                {
                    mAnimalController.UnitController.PlayAction(Id.Idle, Define.Action.TRANSITION_DURATION, null, null);
                }
            }
        }
        if(is_player)
        {
            if(mPlayerTran.localPosition != mSetupPlayerPos || mPlayerTran.localRotation != mSetupPlayerLookQuat)
            {
                mPlayerTran.localPosition = Vector3.MoveTowards(mPlayerTran.localPosition, mSetupPlayerPos, Time.deltaTime * Define.Character.Player.APPROACH_MOVE_SPEED);
                mPlayerTran.localRotation = Quaternion.RotateTowards(mPlayerTran.localRotation, mSetupPlayerLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED);

                if(mPlayerTran.localPosition == mSetupPlayerPos && mPlayerTran.localRotation == mSetupPlayerLookQuat)
                {
                    mPlayerController.PlayAction(Id.Idle);
                }
            }
        }
    }
    void ExecCommand()
    {
        // Input stays off until the next state; the buttons are cleared and the action starts
        // after START_ACTION_DELAY_TIME.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        mPlayerController.PlayAction(Id.LiftIdle);
        mFarmTopUIController.SetButtonInformations(null, null);
        mTime = 0f;
        mIsDelayCommand = true;
        mPhase = Phase.Wait;
    }
    public bool GetAvailablePosition(Vector3 source_pos, Vector3 target_pos, out Vector3 available_pos)
    {
    // 対象のAreaと比較
        NavMeshPath path = new NavMeshPath();
        // CalculatePath on the animal's mask also succeeds for partial paths; the last corner is
        // the reachable point closest to the target.
        if(NavMesh.CalculatePath(source_pos, target_pos, mAnimalAreaMask, path))
        {
            available_pos = path.corners[path.corners.Length - 1];
            return true;
        }

    //　境界線を対象のAreaを参照
        NavMeshHit hit;
        // Fallback: the nearest navmesh edge to the source; if none exists, negativeInfinity and
        // false are returned.
        if(NavMesh.FindClosestEdge(source_pos, out hit, mAnimalAreaMask))
        {
            available_pos = hit.position;
            return true;
        }

        available_pos = Vector3.negativeInfinity;
        return false;
    }
    bool CheckWarpPoint(Vector3 pos) 
    {
        WarpPointModel warp_point;
        // A collision without a warp point still counts as being on a warp point, but no map move
        // starts.
        if(SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, pos, out warp_point))
        {
            // ワープポイント上なら Animal を強制 Map 移動
            if(warp_point != null)
            {
                mIsCheck = false;
                mPlayerController.PlayAction(Id.LiftIdle);
                // Checks stay off until the map move finishes, so no further warp is triggered
                // meanwhile.
                mPlayerMapMovement(warp_point, false, () => mIsCheck = true);
            }
            return true;
        }
        return false;
    }

    void SyncPlayerPositionAndRotationToAnimal()
    {
        // Example: player at (0,0,0) facing +z puts the animal at (0, lift node y, 0.68) with the
        // player's rotation.
        Vector3 pos = mPlayerTran.position + mPlayerTran.forward * PLAYER_POSITION_RANGE;
        pos.y = mLiftUpNode.position.y;
        mAnimalTran.position = pos;
        mAnimalTran.rotation = mPlayerTran.rotation;
    }
    bool CheckCanLiftDown() 
    {
        Vector3 available_pos;
        // With source equal to target, success means navmesh lies under or near the animal.
        if(!GetAvailablePosition(mAnimalTran.position, mAnimalTran.position, out available_pos))
        {
            return false;
        }
        if(available_pos.y > mPlayerController.LocalPosition.y)
        {
            return false;
        }

        available_pos.y = mAnimalTran.position.y;
        // Dropping is allowed only if the navmesh point has the same x and z as the animal.
        // Example: animal at (1,1.2,3), mesh point (1,0,3) and player y 0 give true; a mesh point
        // of (1.1,0,3) gives false.
        return available_pos == mAnimalTran.position;
    }
    bool CheckCanSetOnHatchery() 
    {
        if(mPlayerController.CollisionDetector == null)
        {
            return false;
        }

        ICommandHolderObject[] collided_objs = mPlayerController.CollisionDetector.CollidedObjects();
        if(collided_objs == null)
        {
            return false;
        }

        // Every entry overwrites mHatcheryController, so the first hatchery stops the loop. With
        // no hatchery it ends null; with an empty array it keeps its earlier value.
        for(int i = 0; i < collided_objs.Length; i++)
        {
            mHatcheryController = collided_objs[i] as HatcheryController;
            if(mHatcheryController != null)
            {
                break;
            }
        }

        // The hatchery must hold an egg and not already have an animal on it.
        if(mHatcheryController == null || !mHatcheryController.IsSetHatchEgg || mHatcheryController.IsStayOnEgg)
        {
            return false;
        }

        // 産める牝鶏がいるか
        if(!SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyAnimal(ANIMAL_ID_HEN, false))
        {
            return false;
        }

        // Placement wins over dropping, so the drop flag is cleared.
        mCanLiftDown = false;
        return true;
    }
    void UpdateButtonInfomations()
    {
        if(mIsDelayCommand) 
        {
            return;
        }

        // The same priority as in Update: the hatchery button first, then lift-down, otherwise no
        // buttons.
        if(mCanSetOnHatchery)
        {
            mFarmTopUIController.SetButtonInformations(SET_ON_HATCHERY_COMMAND_NAMES, SET_ON_HATCHERY_COMMANND_BUTTONS);
        }
        else if(mCanLiftDown)
        {
            mFarmTopUIController.SetButtonInformations(LIFT_DOWN_COMMAND_NAMES, LIFT_DOWN_COMMANND_BUTTONS);
        }
        else
        {
            mFarmTopUIController.SetButtonInformations(null, null);
        }
    }
    void CompletedCallback() {
    // プレイヤー
        mPlayerController.NavMeshAgentController.SetAgentAreaMask(mPlayerAreaMask);
        
    // 動物
        mAnimalController.NavMeshAgentController.SetAgentRadius(AGENT_MIN_RADIUS);
        mAnimalController.IsAutoMoveAction = true;
        
        // Hatchery branch: records the placement, makes the animal pregnant, attaches a barn hook
        // if one is free, and leaves it sleeping with its agent still disabled.
        if(mIsStayOnEgg) 
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetStayOnEgg(mHatcheryController.Index, mAnimalController.AnimalModel.Id);
            mAnimalController.AnimalModel.Pregnant(SingletonMonoBehaviour<UserManager>.Instance.User.Time);

            HookModel hook = null;
            if(SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook(Define.Animal.GetBarnMapId(mAnimalController.AnimalModel.AnimalId), Define.Hook.Attribute.Fix, out hook))
            {
                mAnimalController.SetPregnantHook(hook);
            }

            mAnimalController.UnitController.PlayAction
            (
                Id.Sleep,
                Define.Action.TRANSITION_DURATION,
                () => 
                {
                    mAnimalController.UnitController.PlayAction(Id.Sleeping, Define.Action.TRANSITION_DURATION, null, null);
                }
            );
        }
        else
        {
// 各属性から setting を取得, 設定
            mAnimalController.NavMeshAgentController.SetEnabled(true);
            int min, max;
            mAnimalController.AnimalModel.Confinement(out min, out max, false);
            if(mAnimalController.PregnantHook != null)
            {
                SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook(mAnimalController.PregnantHook.Id);
                mAnimalController.SetPregnantHook(null);
            }
            mAnimalController.NavMeshAgentController.Wander(mAnimalController.LocalPosition); // 徘徊
        }

        mPlayerController.IsAutoMoveAction = true;
        mPlayerController.IsLiftUp = false;
        mAnimalController.IsLiftUp = false;

        // Lifts the destination limit set in BeginCallback.
        SingletonMonoBehaviour<FarmManager>.Instance.ClearAllowedDestinationMapIds();

        // Re-runs collision handling, because the carry ignored collisions while it lasted.
        mPlayerController.CollisionDetector.ForceExecuteColidedObjects();
        mPlayerController.PlayAction(Id.Idle);
    }
    void ForceExit() 
    {
        // The animal is first moved to the player's map, then placed on the reachable point
        // nearest the player, or at the player if there is none.
        mAnimalController.ChangedMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
        Vector3 available_pos;
        if(GetAvailablePosition(mAnimalTran.position, mPlayerTran.position, out available_pos))
        {
            mAnimalTran.position = available_pos;
        }
        else
        {
            mAnimalTran.position = mPlayerTran.position;
        }
        // Runs the drop and cleanup directly, so no animation has to finish first.
        LiftDownSignalCommandCallback();
        CompletedCallback();
    }
}
