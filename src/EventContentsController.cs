/*
 * Runs scripted event scenes on the farm map. It spawns and tracks the characters and item props
 * an event uses, does per-map setup each time a map finishes loading, and routes controller input
 * into a state machine of farm states (None, Free, Action, Charge, CustomAction, UI). Initialize
 * must run first: it subscribes to InputManager and MapLoader, builds the state objects and makes
 * None current, after which Update and LateUpdate tick the current state unless an interruption or
 * a pending state change holds it. Callers drive a scene through public calls such as
 * BeginFreeState, EndFreeState, BeginWaitInput with ResumeInput or CancelInput, and the ground
 * helpers, and read results back through LatestInputButton, LatestExecutedCommandType and
 * LatestTalkCharacterId. Characters and items are addressed by integer slot ids, and deleting one
 * frees its slot for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventContentsController : MonoBehaviour
{
    /// <summary>
    /// Passed to the free and custom-action states in Initialize, and given the new map object
    /// through Setup on every map load.
    /// </summary>
    [SerializeField] private EventCameraController mCameraController = null;
    public EventCameraController CameraController { get { return mCameraController; } }

    [SerializeField] private GroundController	    mGroundController	           = null;
    [SerializeField] private ObstacleGroupController mObstacleGroupController      = null;
    [SerializeField] private GatheringGroupController mGatheringGroupController    = null;
    [SerializeField] private FloorController	    mFloorController	           = null;
    [SerializeField] private WeatherController	    mWeatherController	           = null;
    [SerializeField] private ColorToneController    mColorToneController           = null;
    [SerializeField] private SetupRenderingController mSetupRenderingController    = null;
    [SerializeField] private OutlinePostEffectController mOutlinePostEffectController = null; 
    [SerializeField] private TopPostEffectController mTopPostEffectController	   = null;
    [SerializeField] private WindShakeController    mWindShakeController	       = null;
    [SerializeField] private ShadowPropertyController mShadowPropertyController    = null;
    /// <summary>
    /// Initialize adds a LoadMapEndCallback handler here, so every map this loader finishes,
    /// including the reload in UpdateEnvironmentImmediately, runs the full per-map setup.
    /// </summary>
    [SerializeField] private MapLoader              mMapLoader		               = null;
    public MapLoader MapLoader { get { return mMapLoader; } }

    /// <summary>
    /// Parent transform for everything the Create methods spawn: players, NPCs, animals, bugs, show
    /// items and the dokodemo door building.
    /// </summary>
    [SerializeField] private Transform              mCharacterParent = null;
    /// <summary>
    /// Optional scene object. Initialize deactivates it, CreateTutorialPlayer reactivates it and
    /// wraps it as the player, and Reset recognises it by name so it is kept and stripped rather
    /// than destroyed.
    /// </summary>
    [SerializeField] private FarmPlayerController   mTutorialPlayerController = null;

    /// <summary>
    /// Whichever player CreatePlayer or CreateTutorialPlayer made last. Its transform becomes the
    /// listener for distance-decay sounds on map load and is written back to save data by
    /// SyncPlayerPositionAndRotation.
    /// </summary>
    private EventCharacterController	            mPlayerController = null;
    
    /// <summary>
    /// Created lazily on the first CreateItemObject call and kept for later calls.
    /// </summary>
    private ItemFactory			                    mItemFactory      = null;
    /// <summary>
    /// Slot table for spawned characters: the index AddCharacterList returns is the id callers use,
    /// and a null entry is a free slot. The 10 is only the starting capacity; the list grows past
    /// it.
    /// </summary>
    private List<EventCharacterController>	        mCharacterList    = new List<EventCharacterController>(10);
    /// <summary>
    /// Stays null until the first item is added. Reset clears it but keeps the list, so
    /// GetItemObject and DeleteItem must allow for both null and empty.
    /// </summary>
    private List<GameObject>		                mItemObjectList   = null;
    /// <summary>
    /// Maps a map id to its "food_&lt;id&gt;" transform, found under the "bg_&lt;id&gt;" node of
    /// the loaded map. SetupFoodObject rebuilds it on every map load, and a missing food node is
    /// stored as a null value.
    /// </summary>
    private Dictionary<int, Transform>              mFoodObjectRootDic = new Dictionary<int, Transform>();

    private EventUIController                       mEventUIController = null;
    private EventTopUIController                    mEventTopUIController = null;

    /// <summary>
    /// The state object that receives ticks and input. The public CurrentState enum can differ from
    /// it: DelayChangeState sets CurrentState to None while this still holds the old state until
    /// the deferred change runs.
    /// </summary>
    private IFarmState                              mCurrentState = null;
    /// <summary>
    /// Filled once in Initialize with one entry for each of the six enum values. ChangeState looks
    /// the next state up here.
    /// </summary>
    private Dictionary<Define.Scene.Farm.StateEnum, IFarmState> mStates = new Dictionary<Define.Scene.Farm.StateEnum, IFarmState>();
    
    private EventFreeState				            mFreeState        = null;
    private EventUIState				            mUIState          = null;
    private EventChargeState                        mChargeState      = null;
	/// <summary>
	/// The enum that callers and the input routing test. During a deferred change it reads None
	/// even though the old state object is still assigned.
	/// </summary>
	public Define.Scene.Farm.StateEnum		        CurrentState      { get; private set; }

    /// <summary>
    /// Deferred ChangeState call queued by DelayChangeState. Update runs it once and clears it, and
    /// BeginFreeState, CancelInterruption and a forced EndFreeState drop it unrun.
    /// </summary>
    private Action                                  mDelayChangeState = null;
    /// <summary>
    /// True from DelayChangeState until ChangeState runs. While set, the state gets no Update or
    /// LateUpdate ticks and no button-up or stick callbacks.
    /// </summary>
    private bool                                    mIsWaitChangeState = false;

    /// <summary>
    /// Records whether the state was Free before a button-down was passed to it. This keeps a press
    /// that itself moves the state out of Free subject to the interruption check.
    /// </summary>
    private bool                                    mIsFreeState      = false;

    /// <summary>
    /// While true, Update does nothing at all, so a queued delayed change waits too. It is raised
    /// when an interrupting press is captured or a change is deferred, and cleared by
    /// BeginFreeState, EndFreeState, ResumeFreeState, CancelInterruption, BeginWaitInput,
    /// ResumeInput and CancelInput.
    /// </summary>
    private bool                                    mIsInterruption   = false;
	public bool					                    IsInterruption    { get { return mIsInterruption; } }

    private bool					                mIsAllowSkip = true;
    /// <summary>
    /// Skipping needs both the caller's permission (SetCanSkip) and no choice window on screen. It
    /// reads mEventUIController, so it is only valid after Initialize.
    /// </summary>
    private bool                                    mCanSkip { get { return mIsAllowSkip && !mEventUIController.IsShowChoiceWindow; } }
	private bool					                mIsSkip	          = false;
    /// <summary>
    /// Request to leave Free. While it is set, ChangeState turns any change to Free into a change
    /// to None, and Update drops a lingering Free to None. Only Update and BeginFreeState clear it.
    /// </summary>
    private bool                                    mIsEndFreeState   = false;
	public bool				                        IsSkip { get { return mIsSkip; } }

    /// <summary>
    /// True while the skip confirmation dialog is open, so a second cancel press does not open
    /// another one.
    /// </summary>
    private bool                                    mIsShowSkipDialog = false;
	public bool						                IsShowSkipDialog { get { return mIsShowSkipDialog; } }

    private bool                                    mIsAllowShowSkipDialog = true;
    public bool                                     IsAllowShowSkipDialog { get { return mIsAllowShowSkipDialog; } }

    /// <summary>
    /// Set by BeginWaitInput. In all-input mode every button-down is captured, and button-hold
    /// callbacks are swallowed.
    /// </summary>
    private bool                                    mIsWaitAllInput    = false;
    /// <summary>
    /// Turns on input capture for the next matching button-down. In button-only mode, only presses
    /// matching INTERRUPTION_BUTTONS are captured.
    /// </summary>
    private bool                                    mIsWaitButtonInput = false;
    /// <summary>
    /// The captured press that callers read. mCheckLatestInputButton holds a copy that ResumeInput
    /// and ResumeFreeState replay; ChangeState and CancelInput clear that copy, but not this one.
    /// </summary>
    private InputButtonModel                        mLatestInputButton = new InputButtonModel();
    public InputButtonModel                         LatestInputButton { get { return mLatestInputButton; } }
    /// <summary>
    /// The command the free state held as valid when an interrupting press arrived, or None.
    /// ChangeState, CancelInterruption and the wait-input capture reset it.
    /// </summary>
    private Define.Event.CommandType                mLatestExecutedCommandType = Define.Event.CommandType.None;
    public Define.Event.CommandType                 LatestExecutedCommandType { get { return mLatestExecutedCommandType; } }
    /// <summary>
    /// Reads the count straight from the charge state, so it throws if used before Initialize
    /// creates mChargeState.
    /// </summary>
    public int                                      LatestExecutedCommandChargeCount { get { return mChargeState.ChargeCount; } }
    /// <summary>
    /// -1 means no tutorial talk has happened. The TutorialTalkCommand callback from
    /// SetupTutorialTalkCommand sets the id, and CancelInterruption resets it.
    /// </summary>
    private int                                     mLatestTalkCharacterId = -1;
    public int                                      LatestTalkCharacterId { get { return mLatestTalkCharacterId; } }
    private InputButtonModel                        mCheckLatestInputButton = new InputButtonModel();

    /// <summary>
    /// The UI state receives button-downs only while this is true. EnableUIStateInput sets it, and
    /// ChangeState to None, Reset and DisableUIStateInput clear it.
    /// </summary>
    private bool                                    mIsUIStateInputEnable = false;

    public bool                                     IsDisableUIRaycastTarget { get; set; }
    
    /// <summary>
    /// Keyed by the number after the first underscore in each controller's object name. Rebuilt on
    /// every map load.
    /// </summary>
    private Dictionary<int, GoodsAnimationController> mGoodsAnimationControllerDic = new Dictionary<int, GoodsAnimationController>();
    /// <summary>
    /// Keyed by the number in the switcher's target object name once "bg_" is removed. One table is
    /// for activation targets and the other for deactivation targets, and both are rebuilt on every
    /// map load.
    /// </summary>
    private Dictionary<int, ActiveObjectSwitcher>   mActivateObjectSwitcherDic = new Dictionary<int, ActiveObjectSwitcher>();
    private Dictionary<int, ActiveObjectSwitcher>   mDeactivateObjectSwitcherDic = new Dictionary<int, ActiveObjectSwitcher>();

    /// <summary>
    /// SetEnableStickInput toggles this. When false, all four analog stick callbacks are dropped
    /// before they reach the state.
    /// </summary>
    private bool                                    mIsEnableStickInput = true;

    /// <summary>
    /// Guards ToEmptyAllItemSlotsTemporally and ResetTemporallyAllItemSlots, so each only acts once
    /// per empty/restore pair.
    /// </summary>
    private bool                                    mIsTemporallyEmptyItemSlots = false;
    public bool                                     IsTemporallyEmptyItemSlots { get { return mIsTemporallyEmptyItemSlots; } }
    /// <summary>
    /// Quick slot index saved when the slots are emptied, replayed as that many increments on
    /// restore. -1 when nothing is saved.
    /// </summary>
    private int                                     mResetQuickSlotIndex = -1;

    /// <summary>
    /// Buttons that count as an event interruption: the UI-opening buttons, the four face buttons
    /// and the quick slot buttons. InputButtonModel.Has is matched against this set during
    /// wait-input capture and the free-state check.
    /// </summary>
    private static readonly int[]                   INTERRUPTION_BUTTONS = new int[]
                            {
                                (int)InputButton.OPEN_STATUS_UI,        
                                (int)InputButton.OPEN_CHEST_UI,        
                                (int)InputButton.OPEN_SHIPPING_BOX_UI, 
                                (int)InputButton.OPEN_RECIPE_UI,        
                                (int)InputButton.OPEN_MATERIAL_STORAGE_UI, 
                                (int)InputButton.OPEN_REFRIGERATOR_UI,  
                                (int)InputButton.OPEN_OVEN_UI,          
                                (int)InputButton.OPEN_PLACEMENT_UI,     
                                (int)InputButton.Y_POSITIVE,            
                                (int)InputButton.X_POSITIVE,            
                                (int)InputButton.A_POSITIVE,            
                                (int)InputButton.B_POSITIVE,            
                                (int)InputButton.QUICK_LEFT_SHIFT_1,    
                                (int)InputButton.QUICK_LEFT_1,          
                                (int)InputButton.QUICK_RIGHT_1,         
                                (int)InputButton.QUICK_RIGHT_SHIFT_1, 
                                (int)InputButton.QUICK_NUMBER_1, 
                                (int)InputButton.QUICK_NUMBER_2, 
                                (int)InputButton.QUICK_NUMBER_3,
                                (int)InputButton.QUICK_LEFT_SHIFT_2,
                                (int)InputButton.QUICK_RIGHT_SHIFT_2
                            };

	private void Start()
	{
        // Both input models are prepared before any input callback can write to them.
        mLatestInputButton.Init();
        mCheckLatestInputButton.Init();
	}

	private void Update()
	{
		// An interruption freezes the whole scene loop, including any queued delayed change, until
		// a caller lifts it.
		if (mIsInterruption)
		{
			return;
		}

        // No tick while a deferred change is pending, because the old state has already been
        // flagged as left (CurrentState is None).
        if (!mIsWaitChangeState)
        {
            mCurrentState.Update();
        }

        // The deferred change runs in the first frame the interruption is lifted. For example,
        // DelayChangeState(Action) followed by ResumeFreeState causes ChangeState(Action) in the
        // next Update.
        if (mDelayChangeState != null)
        {
            mDelayChangeState();
            mDelayChangeState = null;
        }

        // Fallback for an end request that finds the state still in Free. It drops to None and
        // consumes the request, so later calls can enter Free again.
        if (mIsEndFreeState && CurrentState == Define.Scene.Farm.StateEnum.Free)
        {
            ChangeState(Define.Scene.Farm.StateEnum.None);
            mIsEndFreeState = false;
        }
	}

    private void LateUpdate()
    {
		// The same guards as Update apply to the state's LateUpdate.
		if (!mIsInterruption && !mIsWaitChangeState)
		{
            mCurrentState.LateUpdate();
        }

        // The color-tone values are copied into the top post effect every frame, even during an
        // interruption, so fades keep showing.
        mTopPostEffectController.SetTransitionRate(mColorToneController.TransitionRate);
        mTopPostEffectController.SetColorList(mColorToneController.ColorList);
        mTopPostEffectController.SetBlendRateList(mColorToneController.RateBlendList);
    }

    private int AddCharacterList(EventCharacterController character)
    {
        // The first null slot is reused. For example, with [A, null, C], adding B fills index 1
        // and returns 1; with [A, B, C], B is appended and 3 is returned.
        for (int i = 0; i < mCharacterList.Count; i++)
        {
            if (mCharacterList[i] == null)
            {
                mCharacterList[i] = character;  

                return i;
            }
        }

        mCharacterList.Add(character);

        return mCharacterList.Count - 1;
    }

    private int AddItemObjectList(GameObject item_obj)
    {
        // Same slot scheme as AddCharacterList, with the list created on first use.
        if (mItemObjectList == null)
        {
            mItemObjectList = new List<GameObject>();
        }

        for (int i = 0; i < mItemObjectList.Count; i++)
        {
            if (mItemObjectList[i] == null)
            {
                mItemObjectList[i] = item_obj;
                return i;
            }
        }

        mItemObjectList.Add(item_obj);

        return mItemObjectList.Count - 1;
    }

    private void SetupFoodObject(GameObject map_obj)
    {
        // Cleared first so roots from the previous map never leak into the new one. A null map
        // leaves the table empty.
        mFoodObjectRootDic.Clear();

        if (map_obj == null)
        {
            return;
        }

        Transform map_tran = map_obj.transform;

        Transform children;
        
        // treeと判定する
        Transform tree_tran = null;

        // Only the first direct child whose name starts with "pre_" is searched. If there is none,
        // the table stays empty.
        for (int i = 0; i < map_tran.transform.childCount; i++)
        {
            children = map_tran.GetChild(i);

            if (children.name.StartsWith("pre_"))
            {
                tree_tran = children;
                break;
            }
        }

        if (tree_tran == null)
        {
            return;
        }

        int  map_id = 0;

        for (int i = 0; i < tree_tran.childCount; i++)
        {
            children = tree_tran.GetChild(i);

            // For example, "bg_12" becomes "12" after Replace and parses to key 12, whose value is
            // the child "food_12" (null if absent). Names that do not parse, such as "bg_a", are
            // skipped.
            if (children.name.StartsWith("bg_") 
            && int.TryParse(children.name.Replace("bg_", string.Empty), out map_id))
            {
                mFoodObjectRootDic.Add(map_id, children.Find("food_" + map_id));
            }
        }
    }

    private void SetFoodObjectEnabled(int map_id, int index, bool enabled)
    {
        // A map id with no entry, or an entry whose food node was missing, ends here with nothing
        // changed.
        Transform root = mFoodObjectRootDic.GetValue(map_id);

        if (root == null)
        {
            return;
        }

        // The index is zero-padded to three digits. For example, map 12 and index 5 give
        // "food_12_005", while index 1234 stays "1234".
        Transform food = root.Find(string.Format("food_{0}_{1:000}", map_id, index));

        if (food == null)
        {
            return;
        }
    
        // Only the renderers are toggled. The food objects stay active, so their components and
        // colliders keep running.
        Renderer[] renderers = food.GetComponentsInChildren<Renderer>();

        if (renderers == null) 
        {
            return;   
        }
        
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = enabled; 
        }
    }

    private void SetupSoundControllers(GameObject root_obj)
    {
        // Needs a player created before the map loads. Otherwise the sound controllers keep their
        // existing listener.
        if (root_obj == null || mPlayerController == null)
        {
            return;
        }

        // Every distance-decay sound under the map is measured from the player instead of the
        // camera or default listener.
        Transform player_tran = mPlayerController.transform;

        AbstractDistanceDecaySoundController[] sound_controllers = root_obj.GetComponentsInChildren<AbstractDistanceDecaySoundController>();

        for (int i = 0; i < sound_controllers.Length; i++)
        {
            sound_controllers[i].ForceSetListenerTransform(player_tran);
        }
    }

    private void SetupDokodemoDoor(int map_id, GameObject root_obj)
    {
        if (root_obj == null)
        {
            return;
        }

        // When the user has no door area list, the data is set up only if the door is among the
        // important items; otherwise no door is placed.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor == null 
        || SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray == null
        || SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray.Length == 0)
        {
            if (SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.Contains(Define.Item.ID_DOKODEMO_DOOR))
            {
                SingletonMonoBehaviour<UserManager>.Instance.User.InitDokodemoDoorData();
            }
            else
            {
                return;
            }
        }

        int[] area_id_array = SingletonMonoBehaviour<UserManager>.Instance.User.DokodemoDoor.DokodemoDoorAreaIdArray;
        MapModel current_map_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map_id);

        // The door appears only on maps whose area id is in the user's door area list.
        if (Array.IndexOf(area_id_array, current_map_model.Master.AreaId) == -1)
        {
            return;
        }

        // Only the first anchor child with the door prefix gets a building, so a map shows at most
        // one door.
        for (int i = 0; i < root_obj.transform.childCount; i++)
        {
            Transform child_tran = root_obj.transform.GetChild(i);

            if (child_tran.name.StartsWith(Define.Building.DOKODEMO_DOOR_ANCHOR_NAME_PREFIX))
            {
                SingletonMonoBehaviour<BuildingFactory>.Instance.CreateBuilding((int)Define.Building.ID.DOKODEMO, child_tran);

                return;
            }
        }
    }

    private void SetupFeedTroughs(GameObject root_obj)
    {
        FeedTroughController[] feed_troughs = root_obj.GetComponentsInChildren<FeedTroughController>();

        if (feed_troughs != null) 
        {
            for (int i = 0; i < feed_troughs.Length; i++) 
            {
				// At most 20 troughs are numbered, 0 to 19 in hierarchy order. Any beyond that are
				// left uninitialised.
				if (i >= 20)
				{
					break;
				}
                feed_troughs[i].Initialize(i);
            }
        }
    }

    private void SetupHatchery(GameObject root_obj)
    {
        HatcheryController[] Incubators = root_obj.GetComponentsInChildren<HatcheryController>();

        if (Incubators != null) 
        {
            for (int i = 0; i < Incubators.Length; i++) 
            {
                // Hatcheries are numbered in hierarchy order and all share the HATCHERY building
                // id.
                Incubators[i].Initialize(i, (int)Define.Building.ID.HATCHERY);
            }
        }
    }

    private void DisableAreaNamePopup(GameObject root_obj)
    {
        AreaNamePopup[] area_name_popups = root_obj.GetComponentsInChildren<AreaNamePopup>();

        if (area_name_popups != null)
        {
            for (int i = 0; i < area_name_popups.Length; i++)
            {
                // Every area-name popup in the loaded map is deactivated on each load.
                area_name_popups[i].Deactivate();
            }
        }
    }

    private void SetupGoodsAnimationControllers(GameObject root_obj)
    {
        mGoodsAnimationControllerDic.Clear();
        GoodsAnimationController[] controllers = root_obj.GetComponentsInChildren<GoodsAnimationController>();

        if (controllers != null) 
        {
            string[] names;
            int id;

            for (int i = 0; i < controllers.Length; i++) 
            {
                // The number is taken from the second underscore-separated part. For example,
                // "goods_3_anim" gives key 3, while "goods" or "goods_x" is skipped.
                names = controllers[i].name.Split('_');
                if (names.Length <= 1 || !int.TryParse(names[1], out id))    continue;
                
                mGoodsAnimationControllerDic.Add(id, controllers[i]);
            }
        }
    }

    private void SetupActiveObjectSwitcher(GameObject root_obj)
    {
        mActivateObjectSwitcherDic.Clear();
        mDeactivateObjectSwitcherDic.Clear();
        ActiveObjectSwitcher[] switcher = root_obj.GetComponentsInChildren<ActiveObjectSwitcher>();

        if (switcher != null)
        {
            int id;
            for (int i = 0; i < switcher.Length; i++)
            {
                // A target named "bg_7" gives key 7. When two switchers name the same id, the one
                // found first in the hierarchy is kept.
                if (switcher[i].ActivateObject != null && int.TryParse(switcher[i].ActivateObject.name.Replace("bg_", string.Empty), out id) && !mActivateObjectSwitcherDic.ContainsKey(id))
                {
                    mActivateObjectSwitcherDic.Add(id, switcher[i]);
                }
                if (switcher[i].DeactivateObject != null && int.TryParse(switcher[i].DeactivateObject.name.Replace("bg_", string.Empty), out id) && !mDeactivateObjectSwitcherDic.ContainsKey(id))
                {
                    mDeactivateObjectSwitcherDic.Add(id, switcher[i]);
                }
            }
        }
    }

    private GroundChipController GetNearestGround(Vector3 pos)
    {
        // Searched fresh on every call, since ground chips are rebuilt on map loads.
        GroundChipController[] grounds = mGroundController.GroundRoot.GetComponentsInChildren<GroundChipController>();

        if (grounds == null)
        {
            return null;
        }

        for (int i = 0; i < grounds.Length; i++)
        {
            // Returns the first chip in hierarchy order within one unit of pos (squared distance
            // below 1), not necessarily the closest. pos must be in the chips' local space. For
            // example, a chip at (2,0,3) and pos (2.5,0,3.5) give 0.5, which matches.
            if ((grounds[i].LocalPosition - pos).sqrMagnitude < 1.0f)
            {
                return grounds[i];
            }
        }

        return null;
    }

    private void ResetTutorialPlayer(Transform player_tran)
    {
        List<GameObject> temps = new List<GameObject>();

        // Children carrying a UnitController are collected, then destroyed in a second loop,
        // leaving the player object and its other children in place.
        for (int i = 0; i < player_tran.childCount; i++)
        {
            Transform child_tran = player_tran.GetChild(i);
            if (child_tran.GetComponent<UnitController>() != null)
            {
                temps.Add(child_tran.gameObject);    
            }
        }

        for (int i = 0; i < temps.Count; i++)
        {
            Destroy(temps[i]);
        }
    }

    private void DelayChangeState(Define.Scene.Farm.StateEnum state, ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // Charge switches at once. Every other target is deferred: CurrentState reads None
        // immediately, the real change waits in mDelayChangeState, and input is disabled with an
        // interruption raised, so nothing advances until ResumeFreeState lets it run or
        // CancelInterruption discards it.
        if (state == Define.Scene.Farm.StateEnum.Charge)
        {
            // チャージ中に右クイックスロット切り替えは挙動やばいのでここで切る
            ChangeState(state, collided_obj, stacked_command);
        }
        else
        {
            CurrentState = Define.Scene.Farm.StateEnum.None;

            mIsWaitChangeState = true;
            mDelayChangeState = () => ChangeState(state, collided_obj, stacked_command);

            mIsInterruption = true;
            InputManager.Instance.DisableInput();
        }
    }

    private void ChangeState(Define.Scene.Farm.StateEnum state)
    {
        ChangeState(state, null, null);
    }

    private void ChangeState(Define.Scene.Farm.StateEnum state, ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // Any change, direct or deferred, ends the waiting period, so ticks and input resume for
        // the new state.
        mIsWaitChangeState = false;

        // An end request turns a change to Free into a change to None. The recursion goes one
        // level deep, since None is never redirected.
        if (mIsEndFreeState && state == Define.Scene.Farm.StateEnum.Free) 
        {
            ChangeState(Define.Scene.Farm.StateEnum.None);
            return;
        }

        if (state == Define.Scene.Farm.StateEnum.None)
        {
            // Leaving for None also closes UI-state input, so a later UI state starts with input
            // off unless EnableUIStateInput is called again.
            mIsUIStateInputEnable = false;
        }

        // A recorded command means the free state was mid-action when interrupted, so the tutorial
        // player is returned to Idle before the next state begins.
        if (mLatestExecutedCommandType != Define.Event.CommandType.None && mTutorialPlayerController != null)
        {
            mTutorialPlayerController.PlayAction(Define.Action.Id.Idle, null);
        }

        CurrentState = state;
        // The old state's EndCallback runs before the new state is looked up and begun. The replay
        // buffer and recorded command are cleared, so nothing captured in the old state carries
        // over.
        mCheckLatestInputButton.Clear();
        mLatestExecutedCommandType = Define.Event.CommandType.None; 
        mCurrentState.EndCallback();
        mCurrentState = mStates.GetValue(state);
        mCurrentState.BeginCallback(collided_obj, stacked_command);
    }

    /// <summary>
    /// EventFreeStateからのネストなしCommandに対して割り当てる
    /// </summary>
    private Define.Event.CommandType ConvertCommand(ICommand command)
    {
        // Matches the exact runtime type, so a subclass of a listed command maps to None. Keep
        // this list in step with ConvertCommandType, which does the reverse mapping.
        if (command == null)
        {
            return Define.Event.CommandType.None;
        }

        Type type = command.GetType();

        if (type == typeof(GroundCultivateCommand))
        {
            return Define.Event.CommandType.CultivateGround;
        }
        else if (type == typeof(GroundSowSeedCommand))
        {
            return Define.Event.CommandType.SowSeed;
        }
        else if (type == typeof(CustomActionDrawWaterCommand))
        {
            return Define.Event.CommandType.DrawWater;
        }
        else if (type == typeof(GroundWetCommand))
        {
            return Define.Event.CommandType.WetGround;
        }
        else if (type == typeof(GroundHarvestCropCommand))
        {
            return Define.Event.CommandType.HarvestCrop;
        }
        else if (type == typeof(TutorialPresentCommand))
        {
            return Define.Event.CommandType.TutorialPresent;
        }
        else if (type == typeof(GroundFertilizeCommand))
        {
            return Define.Event.CommandType.FertilizeGround;
        }
        else if (type == typeof(ItemEatCommand))
        {
            return Define.Event.CommandType.EatItem;
        }
        else if (type == typeof(ShippingAllCommand))
        {
            return Define.Event.CommandType.ShippingAll;
        }
        else if (type == typeof(ShippingSelectQuantityCommand))
        {
            return Define.Event.CommandType.ShippingSelectQuantity;
        }
        else if (type == typeof(ChestCommand))
        {
            return Define.Event.CommandType.OpenChest;
        }
        else if (type == typeof(GatheringGetCommand))
        {
            return Define.Event.CommandType.GatheringGet;
        }
        else if (type == typeof(CustomActionUseCannedSeasonCommand))
        {
            return Define.Event.CommandType.UseCannedSeason;
        }
        else if (type == typeof(FurniturePlaceCommand))
        {
            return Define.Event.CommandType.PlaceFurniture;
        }
        else if (type == typeof(TutorialTalkCommand))
        {
            return Define.Event.CommandType.TutorialTalk;
        }
        else if (type == typeof(GroundGetWeedCommand))
        {
            return Define.Event.CommandType.GetWeed;
        }
        else if (type == typeof(GroundMowWeedCommand))
        {
            return Define.Event.CommandType.MowWeed;
        }
        else if (type == typeof(ObstacleBreakRockCommand))
        {
            return Define.Event.CommandType.BreakRock;
        }
        else if (type == typeof(ObstacleCutTreeCommand))
        {
            return Define.Event.CommandType.CutTree;
        }
        else if (type == typeof(ObstacleCutBranchCommand))
        {
            return Define.Event.CommandType.CutBranch;
        }

        return Define.Event.CommandType.None;
    }

    private Type ConvertCommandType(Define.Event.CommandType command_type)
    {
        // Reverse of ConvertCommand. None, or any value without a case, gives null, which is then
        // passed straight to the free state's disable list.
        switch (command_type)
        {
        case Define.Event.CommandType.CultivateGround:
            return typeof(GroundCultivateCommand);
        case Define.Event.CommandType.SowSeed:
            return typeof(GroundSowSeedCommand);
        case Define.Event.CommandType.DrawWater:
            return typeof(CustomActionDrawWaterCommand);
        case Define.Event.CommandType.WetGround:
            return typeof(GroundWetCommand);
        case Define.Event.CommandType.HarvestCrop:
            return typeof(GroundHarvestCropCommand);
        case Define.Event.CommandType.TutorialPresent:
            return typeof(TutorialPresentCommand);
        case Define.Event.CommandType.FertilizeGround:
            return typeof(GroundFertilizeCommand);
        case Define.Event.CommandType.EatItem:
            return typeof(ItemEatCommand);
        case Define.Event.CommandType.ShippingAll:
            return typeof(ShippingAllCommand);
        case Define.Event.CommandType.ShippingSelectQuantity:
            return typeof(ShippingSelectQuantityCommand);
        case Define.Event.CommandType.OpenChest:
            return typeof(ChestCommand);
        case Define.Event.CommandType.GatheringGet:
            return typeof(GatheringGetCommand);
        case Define.Event.CommandType.UseCannedSeason:
            return typeof(CustomActionUseCannedSeasonCommand);
        case Define.Event.CommandType.PlaceFurniture:
            return typeof(FurniturePlaceCommand);
        case Define.Event.CommandType.TutorialTalk:
            return typeof(TutorialTalkCommand);
        case Define.Event.CommandType.GetWeed:
            return typeof(GroundGetWeedCommand);
        case Define.Event.CommandType.MowWeed:
            return typeof(GroundMowWeedCommand);
        case Define.Event.CommandType.BreakRock:
            return typeof(ObstacleBreakRockCommand);
        case Define.Event.CommandType.CutTree:
            return typeof(ObstacleCutTreeCommand);
        case Define.Event.CommandType.CutBranch:
            return typeof(ObstacleCutBranchCommand);
        default:
            return null;
        }
    }

    private void Skip()
    {
        // Input stays off until the fade-out finishes and the cleanup below has run. The screen is
        // left faded out, and CancelSkip fades it back in.
        InputManager.Instance.DisableInput();

        FadeManager.Instance.FadeOutUI(
            FadeManager.UI.Transition, 
            new Action(() =>
            {
                // Set before the cleanup so anything checking IsSkip during it already sees the
                // skip. Each live character jumps to the end of its walk.
                mIsSkip = true;
                mIsShowSkipDialog = false;

                for (int i = 0; i < mCharacterList.Count; i++)
                {
                    if (mCharacterList[i] != null)
                    {
                        mCharacterList[i].FinishGoToDestination();
                    }
                }

                mEventUIController.ExitTalk();
                mEventUIController.ExitAllEventTalk();
                mEventUIController.HideEndRoll();
                mEventUIController.ExitEventImage();

                // Only an active UI state needs a forced exit. Other states are left as they are.
                if (CurrentState == Define.Scene.Farm.StateEnum.UI)
                {
                    mUIState.ForceExit();
                }
                InputManager.Instance.EnableInput();
            }));
    }

    private void StopAllSeSound()
    {
        // Each playing sound effect is faded out with 1.0 as the fade argument, rather than cut.
        int[] playing_se_keys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingSEKeys();

        if (playing_se_keys == null)
        {
            return;
        }

        for (int i = 0; i < playing_se_keys.Length; i++)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(playing_se_keys[i], 1.0f, false, null);
        }
    }

    private void InputButtonDownCallback(InputButtonModel buttons)
    {
        // Cancel is handled first and never reaches the state. It opens the skip dialog unless one
        // is open, the dialog is disallowed, a skip is running, or skipping is not possible now.
        if (buttons.Has((int)InputButton.CANCEL))
        {
            // true判定も折り返し、スキップ中の処理を継続する
            if (mIsShowSkipDialog || !mIsAllowShowSkipDialog || mIsSkip || !mCanSkip)
            {
                return;
            }

            // The first choice runs Skip and closes the dialog. The second closes the dialog and
            // clears mIsShowSkipDialog only once the pop completes, so a cancel during the close
            // is still ignored.
            TextDialogUIController.Argument argument = new TextDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1311_0000),
                new string[] { 
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                    SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001)
                },
                new Action(() =>
                    {
                        Skip();
                        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    }),
                new Action(() =>
                    {
                        SingletonMonoBehaviour<UIManager>.Instance.Pop(
                            new Action(() =>
                                {
                                    mIsShowSkipDialog = false;
                                }));
                    }),
                null
            );

            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument);

            // Set right after opening, so a second cancel press while the dialog is up returns
            // early.
            mIsShowSkipDialog = true;

            return;
        }

        if (mIsWaitButtonInput)
        {
            // A captured press is stored in both models, and the scene freezes by raising an
            // interruption and disabling input. The press is not passed to the state, so
            // ResumeInput can replay it or CancelInput can drop it.
            if (mIsWaitAllInput || buttons.Has(INTERRUPTION_BUTTONS))
            {
                mCheckLatestInputButton.Set(buttons);
                mLatestInputButton.Set(buttons);
                mLatestExecutedCommandType = Define.Event.CommandType.None;

                mIsInterruption = true;
                InputManager.Instance.DisableInput();
                return;
            }
        }

        // The snapshot is taken before dispatch. A press that moves the state out of Free in the
        // call below is still checked as a Free-state press.
        mIsFreeState = CurrentState == Define.Scene.Farm.StateEnum.Free;

        // The UI state gets presses only after EnableUIStateInput. All other states always get
        // them.
        if (mIsUIStateInputEnable || CurrentState != Define.Scene.Farm.StateEnum.UI)
        {
            mCurrentState.InputButtonDownCallback(buttons);
        }

        // 割り込みボタンチェック
        if (mIsFreeState)
        {
            // An interrupting press in Free is recorded along with the command type the free state
            // held as valid. With no valid command the scene freezes at once; otherwise the
            // command runs and the type is left for callers to read.
            if (buttons.Has(INTERRUPTION_BUTTONS))
            {
                mCheckLatestInputButton.Set(buttons);
                mLatestInputButton.Set(buttons);
                mLatestExecutedCommandType = ConvertCommand(mFreeState.ValidCommand);

                if (mFreeState.ValidCommand == null)
                {
                    mIsInterruption = true;
                    InputManager.Instance.DisableInput();
                }
            }
        }
    }

    private void InputButtonCallback(InputButtonModel buttons)
    {
        // Hold events are swallowed while any button is being captured, or while an interrupting
        // button is held in button-only mode.
        if (mIsWaitAllInput || (mIsWaitButtonInput && buttons.Has(INTERRUPTION_BUTTONS)))
        {
            return;
        }

        mCurrentState.InputButtonCallback(buttons);
    }

    private void InputButtonUpCallback(InputButtonModel buttons)
    {
		// Button-up events are dropped while a deferred change is pending, because the old state
		// has already been left.
		if (mIsWaitChangeState)
		{
            return;
        }

        mCurrentState.InputButtonUpCallback(buttons);
    }

    private void InputAnalogStickLCallback(Vector2 state)
    {
		// The four stick callbacks share this guard: they are ignored while disabled by
		// SetEnableStickInput or while a state change is pending.
		if (! mIsEnableStickInput || mIsWaitChangeState)
		{
			return;
		}

        mCurrentState.InputAnalogStickLCallback(state);
    }

    private void InputAnalogStickLReleaseCallback()
    {
		if (! mIsEnableStickInput || mIsWaitChangeState)
		{
			return;
		}

        mCurrentState.InputAnalogStickLReleaseCallback();
    }

    private void InputAnalogStickRCallback(Vector2 state)
    {
		if (! mIsEnableStickInput || mIsWaitChangeState)
		{
			return;
		}

        mCurrentState.InputAnalogStickRCallback(state);
    }

    private void InputAnalogStickRReleaseCallback()
    {
		if (! mIsEnableStickInput || mIsWaitChangeState)
		{
			return;
		}
		
        mCurrentState.InputAnalogStickRReleaseCallback();
    }

    public void Initialize(EventUIController ui_controller, bool is_disable_ui_raycast = false)
    {
		// Must be called once, before the first Update, since Update and LateUpdate use
		// mCurrentState without a null check. A second call would try to add the same keys to
		// mStates, which throws.
		mEventUIController = ui_controller;

        if (mTutorialPlayerController != null)
        {
            mTutorialPlayerController.Deactivate();
        }

        // The top UI is opened only once and kept, starting with item selection disabled.
        // UIManager input is enabled alongside it.
        if (mEventTopUIController == null)
        {
            mEventTopUIController = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.EventTop, null) as EventTopUIController;

            mEventTopUIController.DisableItemSelectInput();
            SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
        }

        // クリア時等に切っていたスイッチを戻す
        SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ClearActivateAndDeactivateSwitchObjects(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, true);

        // Runs after each map load, in this order: wet the grounds if it rained today, place the
        // door, troughs and hatcheries, then the weather, sound listener, grounds, obstacles,
        // gatherings, camera, floors and the lookup tables.
        mMapLoader.LoadMapEndCallback += 
		(map_id, map_obj) =>
        {
            if (SingletonMonoBehaviour<UserManager>.Instance.User.IsRainedToday())
            {
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.WetGrounds();
            }

            SetupDokodemoDoor(map_id, map_obj);
            SetupFeedTroughs(map_obj);
            SetupHatchery(map_obj);
            DisableAreaNamePopup(map_obj);
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ClearActivateAndDeactivateSwitchObjects(map_id);

			mWeatherController.EffectLocatorControllers = mMapLoader.EffectLocatorControllers;
			mWeatherController.UpdateEnvironmentImmediately(true);
            SetupSoundControllers(map_obj);
            mGroundController.SetupGrounds();
            mObstacleGroupController.SetupObstacles();
            mGatheringGroupController.SetupGatherings();
            mCameraController.Setup(map_obj);
            mFloorController.SetupFloors(map_obj, mGroundController.GroundRoot, null);
            SetupGoodsAnimationControllers(map_obj);
            SetupActiveObjectSwitcher(map_obj);
            
			// Bounds, shadow and wind targets are refreshed after every map object above is set
			// up, so they include them. Post effect intensity is 1 outdoors and 0 indoors.
			SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
			mShadowPropertyController.UpdateTargets();
			mWindShakeController.UpdateTargets();
            mTopPostEffectController.SetPostEffectIntencity(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsOutdoor ? 1 : 0);

            SetupFoodObject(map_obj);
        };

        // Every input event goes through this controller's guards before reaching the current
        // state.
        InputManager.Instance.InputButtonDownCallback += InputButtonDownCallback;
        InputManager.Instance.InputButtonCallback += InputButtonCallback;
        InputManager.Instance.InputButtonUpCallback += InputButtonUpCallback;
        InputManager.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;
        InputManager.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;
        InputManager.Instance.InputAnalogStickRCallback += InputAnalogStickRCallback;
        InputManager.Instance.InputAnalogStickRReleaseCallback += InputAnalogStickRReleaseCallback;

        // The free and charge states request changes through DelayChangeState, so their
        // transitions pause the scene. The UI, Action and CustomAction states switch directly
        // through ChangeState.
        mFreeState   = new EventFreeState(mEventTopUIController, mTutorialPlayerController, mCameraController, mGroundController, mFloorController, this.transform, (state, collided_obj, stacked_command) => DelayChangeState(state, collided_obj, stacked_command));
        mUIState     = new EventUIState((state) => ChangeState(state));
		mChargeState = new EventChargeState(mEventTopUIController, mTutorialPlayerController, mGroundController, (state, collided_obj, stacked_command) => DelayChangeState(state, collided_obj, stacked_command));

        // Stored on the UI state only; mUIState uses this flag itself.
        mUIState.IsDisableUIRaycastTarget = is_disable_ui_raycast;

        mStates.Add(Define.Scene.Farm.StateEnum.None, new EventNoneState(mEventTopUIController));
		mStates.Add(Define.Scene.Farm.StateEnum.Free, mFreeState);
        mStates.Add(Define.Scene.Farm.StateEnum.Action, new EventActionState(mTutorialPlayerController, (state) => ChangeState(state)));
        mStates.Add(Define.Scene.Farm.StateEnum.Charge, mChargeState);
        mStates.Add(Define.Scene.Farm.StateEnum.CustomAction, new EventCustomActionState(mTutorialPlayerController, mCameraController, (state) => ChangeState(state)));
        mStates.Add(Define.Scene.Farm.StateEnum.UI,   mUIState);

        // The scene starts in None, and nothing reaches Free until BeginFreeState.
        mCurrentState = mStates.GetValue(Define.Scene.Farm.StateEnum.None);
        CurrentState = Define.Scene.Farm.StateEnum.None;

		// The outline, top and shadow effects pull their render textures and shadow matrix from
		// the rendering setup controller through these delegates on demand.
		mOutlinePostEffectController.SetRenderTextureDelegate(new OutlinePostEffectController.GetRenderTexturesDelegate(mSetupRenderingController.GetRenderTextures));
        mTopPostEffectController.SetRenderTextureDelegate(new TopPostEffectController.GetRenderTexturesDelegate(mSetupRenderingController.GetRenderTextures));
		mShadowPropertyController.SetRenderTextureDelegate(new ShadowPropertyController.GetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture));
		mShadowPropertyController.SetLightVPMatrixDelegate(new ShadowPropertyController.GetMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix));
        
        SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ResetCameraOrthographicSize();

        // クリア済み判定って白タグつかってたりカメラ反転してたり特殊なので、
        // リセットしないとしんどくなりそう
        if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget((int)Define.Gadget.ID.JUQJUQ_TAG) != null)
        {
            // Started only while the JUQJUQ_TAG gadget is in use.
            StartCoroutine(SystemUtility.InvertVerticalRenderCoroutine(mTopPostEffectController));
        }

        mIsWaitChangeState = false;
    }

    public int CreatePlayer()
    {
        // Spawns under mCharacterParent, places the character at the saved player position and
        // rotation, and returns its slot id.
        mPlayerController = SingletonMonoBehaviour<EventFactory>.Instance.CreateCharacter(mCharacterParent);
        mPlayerController.InitializePlayer(true);
        mPlayerController.Warp(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position);
        mPlayerController.transform.localRotation = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation;

        // With the AS_EXPECTED_TAG gadget in use, the player spawns with a huge head.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget((int)Define.Gadget.ID.AS_EXPECTED_TAG) != null)
        {
            mPlayerController.HugeHead();
        }

        return AddCharacterList(mPlayerController);
    }

    public int CreateTutorialPlayer()
    {
        // Returns -1 when the scene has no tutorial player, which is never a valid slot id.
        if (mTutorialPlayerController == null)
        {
            return -1;
        }

        mTutorialPlayerController.Activate();
        mTutorialPlayerController.Initialize();

        // The tutorial player object gets an EventCharacterController added, so it can be
        // addressed by slot id like any other character.
        mPlayerController = mTutorialPlayerController.gameObject.AddComponent<EventCharacterController>();
        mPlayerController.InitializePlayer(false);
        mPlayerController.Warp(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position);
        mPlayerController.transform.localRotation = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation;

        if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget((int)Define.Gadget.ID.AS_EXPECTED_TAG) != null)
        {
            mTutorialPlayerController.HugeHeadImmediately();
        }

        return AddCharacterList(mPlayerController);
    }

    public int CreateNpc(int id, int sub_id = 0)
    {
        // Same slot scheme as the players. The returned id is what GetCharacter, DeleteCharacter
        // and the tutorial command setups expect.
        EventCharacterController controller = SingletonMonoBehaviour<EventFactory>.Instance.CreateCharacter(mCharacterParent);
        controller.InitializeNpc(id, sub_id);

        return AddCharacterList(controller);
    }

    public int CreateAnimal(int id)
    {
        EventCharacterController controller = SingletonMonoBehaviour<EventFactory>.Instance.CreateAnimal(mCharacterParent);
        controller.InitializeAnimal(id);

        return AddCharacterList(controller);
    }

    public int CreateBug(int id)
    {
        EventCharacterController controller = SingletonMonoBehaviour<EventFactory>.Instance.CreateBug(mCharacterParent);
        controller.InitializeBug(id);

        return AddCharacterList(controller);
    }

    public int CreateItemObject(int id)
    {
        if (mItemFactory == null)
        {
            mItemFactory = new ItemFactory();
        }

        // The dokodemo door item is spawned as the full door building instead of a display item,
        // but it still gets an item slot id.
        if (id == Define.Item.ID_DOKODEMO_DOOR)
        {
            GameObject dokodemo_door_obj = SingletonMonoBehaviour<BuildingFactory>.Instance.CreateBuilding((int)Define.Building.ID.DOKODEMO, mCharacterParent);
            return AddItemObjectList(dokodemo_door_obj);
        }

        GameObject item_obj = mItemFactory.CreateShowItem(id, mCharacterParent, false);

        return AddItemObjectList(item_obj);
    }

    public EventCharacterController GetCharacter(int id)
    {
        // Ids are slots from the Create methods. An id past the end, or a deleted slot, gives
        // null.
        if (id < mCharacterList.Count)
        {
            return mCharacterList[id];
        }

        return null;
    }

    public GameObject GetItemObject(int id)
    {
        if (mItemObjectList == null || id >= mItemObjectList.Count)
        {
            return null;
        }

        return mItemObjectList[id];
    }

    public void DeleteCharacter(int id)
    {
        if (id >= mCharacterList.Count)
        {
            return;
        }

        // The slot is nulled after destruction, so the next Create call reuses it. For example,
        // deleting id 1 of three characters makes the next CreateNpc return 1.
        Destroy(mCharacterList[id].gameObject);
        mCharacterList[id] = null;
    }

    public void DeleteItem(int id)
    {
        if (mItemObjectList == null || id >= mItemObjectList.Count)
        {
            return;
        }

        // Same as DeleteCharacter, but for item props.
        Destroy(mItemObjectList[id]);
        mItemObjectList[id] = null;
    }

    public void Reset()
    {
        if (mCharacterList != null)
        {
            for (int i = 0; i < mCharacterList.Count; i++)
            {
                if (mCharacterList[i] == null)
                {
                    continue;
                }

                // The tutorial player is matched by name. It is deactivated and stripped of its
                // unit children rather than destroyed, while every other character is destroyed.
                // Clearing the list afterwards makes ids start again at 0.
                if (mCharacterList[i].name == mTutorialPlayerController.name)
                {
                    mCharacterList[i].Deactivate();
                    ResetTutorialPlayer(mCharacterList[i].transform);
                }
                else
                {
                    Destroy(mCharacterList[i].gameObject);
                }
            }

            mCharacterList.Clear();
        }

        if (mItemObjectList != null)
        {
            for (int i = 0; i < mItemObjectList.Count; i++)
            {
                if (mItemObjectList[i] == null)
                {
                    continue;
                }

                Destroy(mItemObjectList[i]);
            }

            mItemObjectList.Clear();
        }

        if (mEventUIController != null)
        {
            mEventUIController.Reset();
        }

        // 強制UIStateにさせないといけないケースが存在する
        mIsUIStateInputEnable = false;    
        
        // The tutorial player's collision detector is cleared so contacts from this event do not
        // carry into the next one.
        if(mTutorialPlayerController != null) { 
            mTutorialPlayerController.CollisionDetector.Clear();
        }

        // Environment sound effects are turned back on, whatever an event set through
        // SetIsPlayEnviromentSE.
        SetIsPlayEnviromentSE(true);
    }
    
    /// <summary>
    /// 現在のマップが天気によって表示と非表示が違う物で構成されているときにのみ有効
    /// </summary>
    public void UpdateEnvironmentImmediately()
    {
		// Reloading the current map with the current season fires LoadMapEndCallback again, so all
		// the per-map setup in Initialize runs once more.
		mWeatherController.UpdateEnvironmentImmediately(true);
        mMapLoader.LoadMap(mMapLoader.CurrentMapId, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
    }

    public void ActivateFoodObject(int map_id, int index)
    {
        // map_id and index select "food_<map_id>_<index>" under that map's food root.
        SetFoodObjectEnabled(map_id, index, true);
    }

    public void DeactivateFoodObject(int map_id, int index)
    {
        SetFoodObjectEnabled(map_id, index, false);
    }

    public void SyncPlayerPositionAndRotation()
    {
        // Writes the live transform back to save data. CreatePlayer and CreateTutorialPlayer read
        // it from there when placing the player.
        if (mPlayerController != null)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position = mPlayerController.transform.localPosition;
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation = mPlayerController.transform.localRotation;
        }
    }

    public void UpdateCharactersLookAtTarget()
    {
        // Each live character refreshes its look-at target, and deleted slots are skipped.
        for (int i = 0; i < mCharacterList.Count; i++)
        {
            if (mCharacterList[i] != null)
            {
                mCharacterList[i].UpdateLookAtTarget();
            }
        }
    }

    /// <summary>
    /// 現在のマップの畑をすべて収穫可能にする
    /// </summary>
    public void GrowCropsToHarvestable()
    {
        // Only the loaded map's ground areas are used. Each crop is stepped through GrowStep until
        // CanHarvest, and the ground visuals are refreshed once at the end.
        GroundAreaModel[] ground_areas = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.GroundAreas;

        if (ground_areas == null)
        {
            return;
        }

        for (int i = 0; i < ground_areas.Length; i++)
        {
            if (ground_areas[i].Grounds == null)
            {
                continue;
            }

            for (int j = 0; j < ground_areas[i].Grounds.Length; j++)
            {
                GroundModel ground = ground_areas[i].Grounds[j];
                
                if (ground.HasCrop)
                {
                    // This loop only ends when GrowStep eventually makes CanHarvest true.
                    while (!ground.Crop.CanHarvest)
                    {
                        ground.Crop.GrowStep();
                    }
                }
            }
        }

        mGroundController.UpdateGrounds();
    }

    public void ActivateRangeMark(Vector3 pos)
    {
        // The range mark goes on the chip within one unit of pos. If there is no such chip,
        // nothing happens.
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        mGroundController.UpdateRangeMark(new ICommandHolderObject[] { ground }, false, 0);
    }

    public void DeactivateRangeMark()
    {
        // Passing null clears any range mark shown.
        mGroundController.UpdateRangeMark(null, false, 0);
    }

    /// <summary>
    /// Each ground helper changes the chip's model, then calls UpdateGround to redraw it. Without a
    /// chip within one unit of pos, they do nothing.
    /// </summary>
    public void CultivateGround(Vector3 pos)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        ground.GroundModel.Cultivate();
        ground.UpdateGround();        
    }

    public void FertilizeGround(Vector3 pos, int item_id)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        ground.GroundModel.Fertilize(item_id);
        ground.UpdateGround();
    }

    public void SowSeedGround(Vector3 pos, int crop_id, int item_quality)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        ground.GroundModel.SowSeed(crop_id, item_quality);
        ground.UpdateGround();
    }

    public void WetGround(Vector3 pos)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        ground.GroundModel.Wet();
        ground.UpdateGround();
    }

    public void MineGround(Vector3 pos)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        // Mining always uses the maximum damage value from Define.Mine.
        ground.GroundModel.TryMine(Define.Mine.MAX_DAMAGE);
        ground.UpdateGround();
    }

    public void HarvestCrop(Vector3 pos)
    {
        GroundChipController ground = GetNearestGround(pos);

        if (ground == null)
        {
            return;
        }

        ground.GroundModel.HarvestCrop();
        ground.UpdateGround();
    }

    public void FlattenCurrentGrounds()
    {
        // Every chip under the ground root is flattened and redrawn, with no position filter.
        GroundChipController[] grounds = mGroundController.GroundRoot.GetComponentsInChildren<GroundChipController>();

        if (grounds == null)
        {
            return;
        }

        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].GroundModel.Flatten();
            grounds[i].UpdateGround();
        }
    }

    public void SetupTutorialCommands(int character_id)
    {
        // Adds a command controller with a single present command and a sphere collider to the
        // character. Unknown or deleted ids are ignored.
        EventCharacterController character = GetCharacter(character_id);
        
        if (character == null)
        {
            return;
        }

        TutorialCommandController cmd_controller = character.gameObject.AddComponent<TutorialCommandController>();
        cmd_controller.Initialize(character_id, new ICommand[] { new TutorialPresentCommand() });
        character.gameObject.AddComponent<SphereCollider>();
    }

    public void SetupTutorialTalkCommand(int character_id)
    {
        EventCharacterController character = GetCharacter(character_id);
        
        if (character == null)
        {
            return;
        }

        // When run, the talk command records this character's id, which callers read through
        // LatestTalkCharacterId.
        TutorialCommandController cmd_controller = character.gameObject.AddComponent<TutorialCommandController>();
        cmd_controller.Initialize(character_id, new ICommand[] 
        {
            new TutorialTalkCommand(() => 
            {
                mLatestTalkCharacterId = character_id;
            }) 
        });
        character.gameObject.AddComponent<SphereCollider>();
    }

    /// <summary>
    /// EventTopUIController.Show()後に行われなければならい
    /// </summary>
    public void BeginFreeState()
    {
        // Resets every wait, end and interruption flag and drops any queued change before entering
        // Free, so leftover state from an earlier phase cannot redirect or freeze it.
        mIsWaitAllInput = false;
        mIsWaitButtonInput = false;
        mIsEndFreeState = false;
        mIsInterruption = false;
        mDelayChangeState = null;
        InputManager.Instance.EnableInput();
        ChangeState(Define.Scene.Farm.StateEnum.Free);
    }

    public void EndFreeState(bool is_force = false)
    {
        // Sets the end request and lifts any interruption so the change can go through, and clears
        // the range mark.
        mIsEndFreeState = true;
        mIsInterruption = false;
        DeactivateRangeMark();
        InputManager.Instance.EnableInput();

        // A forced end drops any queued change and puts the tutorial player back to Idle with its
        // items hidden.
        if (is_force)
        {
            mDelayChangeState = null;

            mTutorialPlayerController.PlayAction(Define.Action.Id.Idle, null);
            mTutorialPlayerController.UnitController.DeactivateItems();
        }

        // With nothing queued, the state switches to None now. Otherwise the queued change runs in
        // the next Update, and if it targets Free, ChangeState sends it to None instead.
        if (mDelayChangeState == null)
        {
            ChangeState(Define.Scene.Farm.StateEnum.None);
        }
    }

    public void ResumeFreeState()
    {
        // Lifts the interruption, so Update resumes and a change queued by DelayChangeState runs
        // next frame.
        mIsInterruption = false;

        // A captured press is replayed only to the top UI, and only in Free. Item selection is
        // enabled just for that call, so a quick-slot press still takes effect there.
        if (mCheckLatestInputButton.IsAnyInput)
        {
            if (mEventTopUIController != null && CurrentState == Define.Scene.Farm.StateEnum.Free)
            {
                mEventTopUIController.EnableItemSelectInput();
                mEventTopUIController.InputButtonDownCallback(mCheckLatestInputButton);
                mEventTopUIController.DisableItemSelectInput();
            }

            mCheckLatestInputButton.Clear();
        }

        InputManager.Instance.EnableInput();
    }

    public void CancelInterruption()
    {
        // Drops any queued change and clears every recorded result, so the scene carries on as if
        // the interrupting input never happened.
        mIsInterruption = false;
        mIsWaitChangeState = false;
        mDelayChangeState = null;
        mLatestTalkCharacterId = -1;
        mLatestExecutedCommandType = Define.Event.CommandType.None;
        InputManager.Instance.EnableInput();
    }

    /// <summary>
    /// Skipping also needs no choice window on screen. See mCanSkip.
    /// </summary>
    public void SetCanSkip(bool can_skip)
    {
        mIsAllowSkip = can_skip;
    }

    public void SetCanShowSkipDialog(bool is_enable)
    {
        mIsAllowShowSkipDialog = is_enable;
    }

    public void CancelSkip()
    {
        // Clears the skip flag, then fades the UI back in, with input disabled until the fade-in
        // callback.
        InputManager.Instance.DisableInput();
        mIsSkip = false;

        FadeManager.Instance.FadeInUI(
            new Action(() =>
            {
                InputManager.Instance.EnableInput();
            }));
    }

    public void BeginWaitInput(bool is_button_only)
    {
        // With true, only INTERRUPTION_BUTTONS are captured. With false, any button-down is
        // captured and hold events are swallowed.
        mIsWaitAllInput = !is_button_only;
        mIsWaitButtonInput = true;
        mIsInterruption = false;
    }

    public void ResumeInput()
    {
        // Unlike ResumeFreeState, the captured press is replayed to the current state first, then
        // to the top UI if in Free. The wait flags are cleared last.
        if (mCheckLatestInputButton.IsAnyInput)
        {
            mCurrentState.InputButtonDownCallback(mCheckLatestInputButton);

            if (mEventTopUIController != null && CurrentState == Define.Scene.Farm.StateEnum.Free)
            {
                mEventTopUIController.EnableItemSelectInput();
                mEventTopUIController.InputButtonDownCallback(mCheckLatestInputButton);
                mEventTopUIController.DisableItemSelectInput();
            }

            mCheckLatestInputButton.Clear();
        }

        InputManager.Instance.EnableInput();

        mIsWaitAllInput = mIsWaitButtonInput = mIsInterruption = false;
    }

    public void CancelInput()
    {
        // Discards the captured press instead of replaying it, then ends waiting and the
        // interruption.
        mCheckLatestInputButton.Clear();
        InputManager.Instance.EnableInput();

        mIsWaitAllInput = mIsWaitButtonInput = mIsInterruption = false;
    }

    public void OpenUI(Define.UI.TypeEnum ui_type, UIArgument arg)
    {
        // Setting the end request first means that when the UI state tries to return to Free,
        // ChangeState sends it to None. The UI is queued before the switch so the UI state's
        // BeginCallback finds it.
        mIsEndFreeState = true;
        mUIState.QueueingUI(ui_type, arg);
        ChangeState(Define.Scene.Farm.StateEnum.UI);
    }

	public void ClearCurrentMap()
	{
		// The map and ground objects are destroyed, and playing sound effects are faded out.
		Destroy(mMapLoader.CurrentMapObject);

		Destroy(mGroundController.GroundRoot);

		StopAllSeSound();
	}

	public void SetCurrentMapDoorsEnabled(bool is_enabled)
	{
		// Doors under the loaded map are enabled or disabled all at once. Nothing happens if no
		// map is loaded.
		if (mMapLoader.CurrentMapObject == null)
		{
			return;
		}

		AbstractDoorObjectController[] doors = mMapLoader.CurrentMapObject.GetComponentsInChildren<AbstractDoorObjectController>();

		if (doors == null)
		{
			return;
		}

		for (int i = 0; i < doors.Length; i++)
		{
			doors[i].SetEnabled(is_enabled);
		}
	}

    public GoodsAnimationController GetGoodsAnimationController(int id)
    {
        // The id is the number parsed from the controller's name during map setup.
        return mGoodsAnimationControllerDic.GetValue(id);
    }

    public void ActivateAllObjectSwitchers()
    {
        // Every switcher registered for activation fires at once.
        foreach (var element in mActivateObjectSwitcherDic.Values)
        {
            element.ActivateObjectImmediately();
        }
    }

    public void DeactivateAllObjectSwitchers()
    {
        // Every switcher registered for deactivation fires at once.
        foreach (var element in mDeactivateObjectSwitcherDic.Values)
        {
            element.DeactivateObjectImmediately();
        }
    }

    public void ActivateObjectSwitcher(int id)
    {
        // Ids are the numbers parsed from "bg_<n>" target names. Unknown ids are ignored.
        ActiveObjectSwitcher switcher = mActivateObjectSwitcherDic.GetValue(id);

        if (switcher == null)
        {
            return;
        }

        switcher.ActivateObjectImmediately();
    }

    public void DeactivateObjectSwitcher(int id)
    {
        // Looks up the deactivation table only, so an id registered just for activation is ignored
        // here.
        ActiveObjectSwitcher switcher = mDeactivateObjectSwitcherDic.GetValue(id);

        if (switcher == null)
        {
            return;
        }

        switcher.DeactivateObjectImmediately();
    }

    public void EnableUIStateInput()
    {
        // Takes effect on the next button-down while the UI state is current.
        mIsUIStateInputEnable = true;
    }

    public void DisableUIStateInput()
    {
        mIsUIStateInputEnable = false;
    }

	public void SetEnableStickInput(bool is_enable)
	{
		mIsEnableStickInput = is_enable;
	}

    public void RegisterDisableCommand(Define.Event.CommandType command_type)
    {
        // Before Initialize there is no free state, so the call is ignored.
        if (mFreeState == null)
        {
            return;
        }

        mFreeState.AddDisableCommand(ConvertCommandType(command_type));
    }

    public void UnregisterDisableCommand(Define.Event.CommandType command_type)
    {
        if (mFreeState == null)
        {
            return;
        }

        // Mirror of RegisterDisableCommand, with the same conversion.
        mFreeState.RemoveDisableCommand(ConvertCommandType(command_type));
    }

    public void ToEmptyAllItemSlotsTemporally()
    {
        // A second call before the restore is ignored, so the saved index and transactions are not
        // overwritten.
        if (mIsTemporallyEmptyItemSlots)
        {
            return;
        }

        mIsTemporallyEmptyItemSlots = true;

        mResetQuickSlotIndex = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.QuickSlotIndex;

        ItemSlotModel[] item_slots = new ItemSlotModel[] {
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
            SingletonMonoBehaviour<UserManager>.Instance.User.Chest,
            SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator,
            SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage,
            SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox
        };

        // Each of the five containers begins a transaction before every slot is nulled, and
        // ResetTemporallyAllItemSlots rolls each of them back.
        for (int i = 0; i < item_slots.Length; i++)
        {
            item_slots[i].BeginTransaction();
            for (int j = 0; j < item_slots[i].Slots.Length; j++)
            {
                item_slots[i].Slots[j] = null;
            }
        }

        // Quick slots are rebuilt so the empty inventory shows at once.
        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
    }

    public void ResetTemporallyAllItemSlots()
    {
        // Does nothing unless ToEmptyAllItemSlotsTemporally emptied the slots first.
        if (!mIsTemporallyEmptyItemSlots)
        {
            return;
        }

        mIsTemporallyEmptyItemSlots = false;

        ItemSlotModel[] item_slots = new ItemSlotModel[] {
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
            SingletonMonoBehaviour<UserManager>.Instance.User.Chest,
            SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator,
            SingletonMonoBehaviour<UserManager>.Instance.User.MaterialStorage,
            SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox
        };

        for (int i = 0; i < item_slots.Length; i++)
        {
            item_slots[i].RollBack();
        }

        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();

        // The saved index is restored by stepping forward that many times after UpdateQuickSlots.
        // For example, a saved 3 means three increments, and a saved 0 means none.
        for (int i = 0; i < mResetQuickSlotIndex; i++)
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IncrementQuickSlotIndex();
        }

        mResetQuickSlotIndex = -1;
    }

    public void ShowQuickSlotUI()
    {
        // The item slots are shown with the button grid hidden, then the top UI is activated.
        if (mEventTopUIController != null)
        {
            mEventTopUIController.ShowItemSlotUI();
            mEventTopUIController.HideButtonGridUI();
            mEventTopUIController.Activate();
        }
    }

    public void HideQuickSlotUI()
    {
        if (mEventTopUIController != null)
        {
            // After deactivation both the item slots and button grid are set visible, so the next
            // activation starts with the full layout.
            mEventTopUIController.Deactivate();
            mEventTopUIController.ShowItemSlotUI();
            mEventTopUIController.ShowButtonGridUI();
        }
    }

    public void SetIsPlayEnviromentSE(bool is_play)
    {
        // Reset sets this back to true.
        mWeatherController.IsPlayEnviromentSE = is_play;
    }
}
