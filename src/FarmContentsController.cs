/*
 * Runs the farm screen. Start connects the serialized controllers, builds one IFarmState per
 * Define.Scene.Farm.StateEnum value and registers input callbacks, then loads the current map; the
 * LoadMapEndCallback rebuilds every per-map object after each load. Each frame Update ticks the
 * DailyScheduler and then the current state, and every input event is passed to that state. Both
 * map-move paths fade out, pause input and the scheduler, save NavMeshObstacle copies for the map
 * being left, load the destination and restore everything on fade-in. The obstacle copies live
 * under one root found by name and are mirrored into the save list FurnitureNavMeshObstacleList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ファーム画面全体の処理を制御する
public class FarmContentsController : MonoBehaviour {
    [SerializeField]
    private FarmPlayerController mPlayerController = null;
    [SerializeField]
    private FarmCameraController mCameraController = null;
    [SerializeField]
    private GroundController mGroundController = null;
    [SerializeField]
    private ObstacleGroupController mObstacleGroupController = null;
    [SerializeField]
    private GatheringGroupController mGatheringGroupController = null;
    [SerializeField]
    private NpcGroupController mNpcGroupController = null;
    [SerializeField]
    private AnimalGroupController mAnimalGroupController = null;
    [SerializeField]
    private BugGroupController mBugGroupController = null;
    [SerializeField]
    private DigGroupController mDigGroupController = null;
    [SerializeField]
    private FloorController mFloorController = null;
    [SerializeField]
    private WeatherController mWeatherController = null;
    [SerializeField]
    private ColorToneController mColorToneController = null;
    [SerializeField]
    private SetupRenderingController mSetupRenderingController = null;
    [SerializeField]
    private OutlinePostEffectController mOutlinePostEffectController = null;
    [SerializeField]
    private TopPostEffectController mTopPostEffectController = null;
    [SerializeField]
    private WindShakeController mWindShakeController = null;
    [SerializeField]
    private ShadowPropertyController mShadowPropertyController = null;
    [SerializeField]
    private MapLoader mMapLoader = null;
    [SerializeField]
    private Transform mHookNode = null;
    [SerializeField]
    private Transform mAnimalHookNode = null;

    /// <summary>
    /// One state object per enum value, filled once in Start; ChangeState looks the target up here,
    /// so any state a state object asks for must have been added in Start.
    /// </summary>
    private Dictionary<Define.Scene.Farm.StateEnum, IFarmState> mStates = new Dictionary<Define.Scene.Farm.StateEnum, IFarmState>();
    /// <summary>
    /// Receives Update, LateUpdate and every forwarded input event. Only Start (set to Free) and
    /// ChangeState assign it.
    /// </summary>
    private IFarmState mCurrentState;
    /// <summary>
    /// Created in Start before the registerer and the states, which all take it in their
    /// constructors. Paused by PlayerMapMovementPreProc and resumed on fade-in at the end of a map
    /// move.
    /// </summary>
    private DailyScheduler mScheduler;
    /// <summary>
    /// Shared by the free and gadget states, and its RegisterBeehiveEvent is handed to the floor
    /// controller in Start.
    /// </summary>
    private FarmScheduleRegisterer mScheduleRegisterer;
    /// <summary>
    /// Replaced by a new bridger each time StartFloorGroundBridge runs, which happens after every
    /// map load.
    /// </summary>
    private FloorGroundBridger mFloorGroundBridger;
    /// <summary>
    /// Collects the seasonal load requests queued by ReloadResources and then runs them.
    /// </summary>
    private MultipleLoadHelper mLoadHelper;
    /// <summary>
    /// Input gate: ChangeState clears it and the next enabled Update sets it again. Input that
    /// arrives in the frame of a state change, including the press that caused it, therefore never
    /// reaches the new state.
    /// </summary>
    private bool mCanInput;
    /// <summary>
    /// While false, Update returns at once, so neither the scheduler nor the current state is
    /// ticked; LateUpdate does not check it. The door move and DisableUpdate clear it, and the
    /// fade-in of any map move or EnableUpdate sets it.
    /// </summary>
    private bool mIsEnableUpdate = true;

    // Use this for initialization
	private void Start () {
        // The helper must exist before any ReloadResources call from the sleep state.
        mLoadHelper = SystemUtility.AddComponentWithoutOverlap<MultipleLoadHelper>(gameObject);

        SingletonMonoBehaviour<FarmManager>.Instance.SetupHookHolder(mHookNode, mAnimalHookNode);

        // When the ground, obstacle or animal controller reports a spawned gathering, the
        // gathering controller runs its setup again. These links are made only when the obstacle,
        // gathering and animal controllers are assigned.
        if (mObstacleGroupController != null && mGatheringGroupController != null && mAnimalGroupController != null) {
            mGroundController.SpawnedGatheringCallback += mGatheringGroupController.SetupGatherings;
            mObstacleGroupController.SpawnedGatheringCallback += mGatheringGroupController.SetupGatherings;
            mAnimalGroupController.SpawnedGatheringCallback += mGatheringGroupController.SetupGatherings;
        }

        // プレイヤーのマップ移動とコールバックを結びつける
        if (mGroundController != null) {
            // C# picks the PlayerMapMovement overload that matches the delegate type of
            // MovingMapCallback.
            mGroundController.MovingMapCallback += PlayerMapMovement;
        }
        // 常に更新されるBGMを設定する
        if (mWeatherController != null) {
            mWeatherController.ConfigureToUpdateBgm();
        }

        // マップの読み込みが終了したら、地面や障害物、採取箇所、アニマル等の生成を行う
        mMapLoader.LoadMapEndCallback += (int map_id, GameObject map_obj) => {
            // Runs after every map load, the first one from Start and each later move, so
            // everything in this block is rebuilt for each map. Grounds are marked wet before
            // SetupGrounds builds them.
            if (SingletonMonoBehaviour<UserManager>.Instance.User.IsRainedToday()) {
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.WetGrounds();
            }
            // ワープポイントを設定する
            SingletonMonoBehaviour<FarmManager>.Instance.SetupWarpPoints(map_obj);
            // The door controllers and the door anchor are bound to the loaded map object. The
            // door setup also receives PlayerMapMovement so it can start a move.
            SingletonMonoBehaviour<FarmManager>.Instance.SetupDoorObjectControllers(map_obj);
            SingletonMonoBehaviour<FarmManager>.Instance.SetupDokodemoDoor(map_id, map_obj, PlayerMapMovement);
            // マップに伴うイベントを登録し、キューに積む
            SingletonMonoBehaviour<EventManager>.Instance.SetMapEvent(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);

			// Weather effects are pointed at the effect locators of the map that was just loaded.
			mWeatherController.EffectLocatorControllers = mMapLoader.EffectLocatorControllers;

            // スイッチオブジェクトをスイッチを切り替えた状態で構築する
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ClearActivateAndDeactivateSwitchObjects(map_id, false);

            // The floor controller's jukebox setting is copied to the weather controller, and then
            // the environment is applied at once, before any map objects are spawned.
            mWeatherController.IsJukeboxSet = mFloorController.IsJukeboxSetting();
            mWeatherController.UpdateEnvironmentImmediately(false);
            // Spawn order: grounds, obstacles and gatherings; then the feed troughs and hatchery
            // in map_obj; then animals for map_id, the camera, bug points, digs and floors; the
            // floor-ground bridge comes last.
            mGroundController.SetupGrounds();
            mObstacleGroupController.SetupObstacles();
            mGatheringGroupController.SetupGatherings();
            SingletonMonoBehaviour<FarmManager>.Instance.SetupFeedTroughs(map_obj);
            SingletonMonoBehaviour<FarmManager>.Instance.SetupHatchery(map_obj);
            mAnimalGroupController.SetupAnimals(map_id);
            mCameraController.Setup(map_obj, true);
            SingletonMonoBehaviour<FarmManager>.Instance.SetupBugPoints(map_obj, mBugGroupController);
            mDigGroupController.SetupDigs();
            // Floors get the ground root and the player's CollisionDetector.Clear method as a
            // delegate.
            mFloorController.SetupFloors(map_obj, mGroundController.GroundRoot, mPlayerController.CollisionDetector.Clear);
            StartFloorGroundBridge();

            // 影の対象になるオブジェクトの描画境界を取得する
            SingletonMonoBehaviour<BoundsManager>.Instance.UpdateBoundsList();
            // 影のプロパティを更新する
            mShadowPropertyController.UpdateTargets();
            
            // Shadow bounds, shadow targets and wind-shake targets are refreshed only after every
            // spawn step above has run for this map.
            mWindShakeController.UpdateTargets();

            // The top post effect intensity is 1 on outdoor maps and 0 on indoor ones.
            mTopPostEffectController.SetPostEffectIntencity(
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsOutdoor ? 1 : 0);
        };

        // ファーム画面のUIを開く
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.FarmTop, null);

        // The scheduler must exist before the registerer and the states, since they receive it as
        // a constructor argument.
        mScheduler = new DailyScheduler();
        mScheduleRegisterer = new FarmScheduleRegisterer(mScheduler, mPlayerController, mGroundController, 
            mObstacleGroupController, mGatheringGroupController, mNpcGroupController, mAnimalGroupController, 
            mBugGroupController, mDigGroupController, mWeatherController);

        // The observer bundles the farm camera with the shadow and reflection cameras from the
        // rendering setup, plus the shadow and wind-shake controllers.
        SingletonMonoBehaviour<FarmManager>.Instance.SetFarmCameraObserver(
            new FarmCameraObserver(mCameraController, mSetupRenderingController.GetShadowCameraController(), 
                mShadowPropertyController, mSetupRenderingController.GetReflectCameraController(), mWindShakeController));

        // 各ステートを設定する
        var freeUiState = new FarmFreeState(mScheduleRegisterer, mPlayerController, mCameraController,
            mGroundController, mFloorController, mNpcGroupController, mAnimalGroupController, mBugGroupController, 
            transform, PlayerMapMovement, ChangeState, mScheduler);
        // Each state gets only the controllers it uses, plus ChangeState so it can request
        // transitions itself. Several states also get PlayerMapMovement so they can start a map
        // move.
        var talkState = new FarmTalkState(mScheduler, mPlayerController, mCameraController, mNpcGroupController, ChangeState);
        var actionState = new FarmActionState(mPlayerController, mNpcGroupController, mAnimalGroupController, mBugGroupController, ChangeState);
        var chargeState = new FarmChargeState(mPlayerController, mGroundController, mNpcGroupController, mAnimalGroupController, ChangeState);
        var workState = new FarmWorkState(mScheduler, mPlayerController, mCameraController, mNpcGroupController, mAnimalGroupController, ChangeState);
        var customActionState = new FarmCustomActionState(mScheduler, mPlayerController, mCameraController,
            mNpcGroupController, mAnimalGroupController, mBugGroupController, PlayerMapMovement, ChangeState);
        var animalGrabState = new FarmAnimalGrabState(mPlayerController,
            mNpcGroupController, mAnimalGroupController, mBugGroupController, mCameraController, ChangeState);
        var animalLiftUpState = new FarmAnimalLiftUpState(mPlayerController,
            mNpcGroupController, mAnimalGroupController, mBugGroupController, mCameraController, PlayerMapMovement, ChangeState);
        var overworkState = new FarmOverworkState(mScheduler, mPlayerController, ChangeState);
        // Sleep gets ReloadResources, which calls its completion delegate either at once or after
        // the seasonal assets reload.
        var sleepState = new FarmSleepState(mScheduler, mPlayerController, mNpcGroupController,
            mAnimalGroupController, mBugGroupController, ReloadResources, ChangeState);
        var warningState = new FarmWarningState(mScheduler, mPlayerController, mCameraController, ChangeState);
        var animalPregnantState = new FarmAnimalPregnantState(mScheduler, mCameraController, mPlayerController, 
            mAnimalGroupController, mMapLoader, ChangeState);
        var animalEventState = new FarmAnimalEventState(mScheduler, mCameraController, mPlayerController, mAnimalGroupController, ChangeState);
        var fishingState = new FarmFishingState(mScheduler, mCameraController, mPlayerController, 
            mNpcGroupController, mAnimalGroupController, mBugGroupController, ChangeState);
        var uiState = new FarmUIState(mScheduler, ChangeState);
        var bugCatchingState = new FarmBugCatchingState(mScheduler, mCameraController, mPlayerController, mBugGroupController, ChangeState);
        var actionTargetState = new FarmActionTargetState(mPlayerController, mNpcGroupController, mAnimalGroupController, mBugGroupController, ChangeState);
        var usingGadgetState = new FarmUsingGadgetState(mScheduleRegisterer, mPlayerController, mCameraController, mGroundController, mFloorController, 
            mNpcGroupController, mAnimalGroupController, mBugGroupController, transform, PlayerMapMovement, ChangeState);
        var rideHorseState = new FarmRideHorseState(mPlayerController, mNpcGroupController, mAnimalGroupController, mBugGroupController,
            mCameraController, PlayerMapMovement, ChangeState);
        var thanksgivingPresentState = new FarmThanksgivingPresentState(mScheduler, mCameraController, mPlayerController, mNpcGroupController, ChangeState);
        var makeSnowmanState = new FarmMakeSnowmanState(ChangeState, PlayerMapMovement,
            mPlayerController, mCameraController, mNpcGroupController, mAnimalGroupController, mBugGroupController);
        
        // Every state built above is registered under its enum value. Dictionary.Add throws on a
        // duplicate key, so each value can be registered only once.
        mStates.Add(Define.Scene.Farm.StateEnum.Free, freeUiState);
        mStates.Add(Define.Scene.Farm.StateEnum.Talk, talkState);
        mStates.Add(Define.Scene.Farm.StateEnum.Action, actionState);
        mStates.Add(Define.Scene.Farm.StateEnum.Charge, chargeState);
        mStates.Add(Define.Scene.Farm.StateEnum.Work, workState);
        mStates.Add(Define.Scene.Farm.StateEnum.CustomAction, customActionState);
        mStates.Add(Define.Scene.Farm.StateEnum.AnimalGrab, animalGrabState);
        mStates.Add(Define.Scene.Farm.StateEnum.AnimalLiftUp, animalLiftUpState);
        mStates.Add(Define.Scene.Farm.StateEnum.Overwork, overworkState);
        mStates.Add(Define.Scene.Farm.StateEnum.Sleep, sleepState);
        mStates.Add(Define.Scene.Farm.StateEnum.Warning, warningState);
        mStates.Add(Define.Scene.Farm.StateEnum.AnimalPregnant, animalPregnantState);
        mStates.Add(Define.Scene.Farm.StateEnum.AnimalEvent, animalEventState);
        mStates.Add(Define.Scene.Farm.StateEnum.Fishing, fishingState);
        mStates.Add(Define.Scene.Farm.StateEnum.UI, uiState);
        mStates.Add(Define.Scene.Farm.StateEnum.BugCatching, bugCatchingState);
        mStates.Add(Define.Scene.Farm.StateEnum.ActionTarget, actionTargetState);
        mStates.Add(Define.Scene.Farm.StateEnum.UsingGadget, usingGadgetState);
        mStates.Add(Define.Scene.Farm.StateEnum.RideHorse, rideHorseState);
        mStates.Add(Define.Scene.Farm.StateEnum.ThanksgivingPresent, thanksgivingPresentState);
        mStates.Add(Define.Scene.Farm.StateEnum.MakeSnowman, makeSnowmanState);

        // 現在の状態を初期化
        mCurrentState = SystemUtility.GetValue(mStates, Define.Scene.Farm.StateEnum.Free);

        // 入力コールバックに関数を登録
        SingletonMonoBehaviour<InputManager>.Instance.InputButtonDownCallback += InputButtonDownCallback;
        // All seven input events go through this class's wrappers, which drop them while mCanInput
        // is false.
        SingletonMonoBehaviour<InputManager>.Instance.InputButtonCallback += InputButtonCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputButtonUpCallback += InputButtonUpCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLCallback += InputAnalogStickLCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickLReleaseCallback += InputAnalogStickLReleaseCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickRCallback += InputAnalogStickRCallback;
        SingletonMonoBehaviour<InputManager>.Instance.InputAnalogStickRReleaseCallback += InputAnalogStickRReleaseCallback;

        // ポストエフェクトに使用するレンダーテクスチャを設定(初期化前に実行する必要がある)
        mOutlinePostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);
        // The top post effect is used later in Start by the invert coroutine and in every
        // LateUpdate, so it gets its render textures here.
        mTopPostEffectController.SetRenderTextureDelegate(mSetupRenderingController.GetRenderTextures);

        // 影で必要な情報を取得する関数を登録
        mShadowPropertyController.SetRenderTextureDelegate(mSetupRenderingController.GetShadowTexture);
        // The shadow controller pulls the shadow texture and the light view-projection matrix
        // through these delegates when it needs them, not now.
        mShadowPropertyController.SetLightVPMatrixDelegate(mSetupRenderingController.GetShadowCameraVPMatrix);

        // Beehive events raised by floors are scheduled through the registerer.
        mFloorController.RegistBeehiveEventCallback = mScheduleRegisterer.RegisterBeehiveEvent;

        if (SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent) {
            // イベント再生終了後に記憶位置に戻るためにイベント開始前の位置として使用する
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position = SingletonMonoBehaviour<EventManager>.Instance.MemoirsPosition;
            // These values overwrite the saved player pose, so the map load and state setup below
            // place the player at the memoir pose.
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation = SingletonMonoBehaviour<EventManager>.Instance.MemoirsRotation;
        }

        // The player, NPC and animal controllers are initialized before LoadMap is called. The
        // animal controller gets the dig controller's ActivateDig and GetDigTransform methods.
        mPlayerController.Initialize();
        mNpcGroupController.Initialize();
        mAnimalGroupController.Initialize(mDigGroupController.ActivateDig, mDigGroupController.GetDigTransform);

        // A map id of -1 is replaced by the farm map id. During a replay, the memoir map id below
        // overrides either value.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId == -1) {
            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = Define.Map.ID_FARM;
        }
        if (SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent) {
            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = SingletonMonoBehaviour<EventManager>.Instance.MemoirsMapId;
        }
        // The completion delegate passed here starts the carnival begin event when the carnival
        // has begun. The same check runs again after every later map move, in
        // PlayerMapMovementLoaded.
        mMapLoader.LoadMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId,
            SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, () => {
            if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsBeginCarnivalEvent()) {
                ExecuteCarnivalBeginEvent();
            }
        });

        // The FarmTop UI opened earlier in Start is looked up again so its area text shows the
        // starting map.
        FarmTopUIController farm_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        farm_ui.UpdateAreaText();

        // Pending date and time skips are applied to the scheduler before the first state begins.
        ExecuteEventSceneRequest();

        // The jukebox UI reaches the weather controller through a static field, so it holds this
        // scene's instance.
        JukeboxUIController.WeatherController = mWeatherController;

        SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.Check();

        // When the invert-oil gadget is in use, SystemUtility.InvertVerticalRenderCoroutine is
        // started on the top post effect.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_INVERT_OIL) != null) {
            StartCoroutine(SystemUtility.InvertVerticalRenderCoroutine(mTopPostEffectController));
        }

        // The replay flag is reset so a replay applies to one Start only. The camera looks at the
        // player, the area text is closed, and ChangeState moves from Free into CustomAction
        // carrying a MemoirsRestoreCommand. Without a replay, Free simply begins with no collided
        // object and no stacked command.
        if (SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent) {
            SingletonMonoBehaviour<EventManager>.Instance.IsReplayEvent = false;
            SingletonMonoBehaviour<UIManager>.Instance.IsActiveUIDestroy = true;
            mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
            farm_ui.ExitAreaText();
            ChangeState(Define.Scene.Farm.StateEnum.CustomAction, null, new MemoirsRestoreCommand());
        } else {
            mCurrentState.BeginCallback(null, null);
        }

        // Obstacle objects are rebuilt from save data after the map load has been requested.
        SetupFurnitureNavMeshObstacle();

        // 天気ボックスを設定する
        SingletonMonoBehaviour<FarmManager>.Instance.SetupWeatherBox();
    }

	// Update is called once per frame
	private void Update () {
        // 一時的に更新を止める（EventManager)
        if(!mIsEnableUpdate) {
            // While paused, the scheduler and the state's Update are skipped, and mCanInput cannot
            // be set again either.
            return;
        }

        if (mCanInput == false) {
            // Input is enabled again in the first enabled Update after ChangeState cleared it.
            mCanInput = true;
        }
        // スケジュールを実行する
        mScheduler.Update();
        // 現在の状態の更新処理を実行する
        mCurrentState.Update();
    }

    // Update後に呼ばれる
    private void LateUpdate() {
        // 現在の状態の後更新処理を実行する
        mCurrentState.LateUpdate();

        // トーンを色調調整エフェクトに適用する
        mTopPostEffectController.SetTransitionRate(mColorToneController.TransitionRate);
        // Tone values are copied every LateUpdate. Because LateUpdate has no mIsEnableUpdate
        // check, tone changes still reach the effect while Update is paused during a move.
        mTopPostEffectController.SetColorList(mColorToneController.ColorList);
        mTopPostEffectController.SetBlendRateList(mColorToneController.RateBlendList);
    }

    // 状態を遷移をする
    private void ChangeState(Define.Scene.Farm.StateEnum state) {
        // Short form used by the states: no collided object and no stacked command.
        ChangeState(state, null, null);
    }

    /// <summary>
    /// The old state is ended before the new one is looked up and begun, so changing to the current
    /// state runs End and then Begin on the same object. mCanInput is cleared last, and it stays
    /// false until an Update runs with updating enabled.
    /// </summary>
    private void ChangeState(Define.Scene.Farm.StateEnum state, ICommandHolderObject collided_obj, ICommand stacked_command) {
        // 現在の状態の終了処理を実行する
        mCurrentState.EndCallback();

        // 新しい状態を指定し、その開始処理を実行する
        mCurrentState = SystemUtility.GetValue(mStates, state);
        // The collided object and stacked command go only to the new state's BeginCallback. For
        // example, the replay path uses this to give CustomAction its MemoirsRestoreCommand.
        mCurrentState.BeginCallback(collided_obj, stacked_command);

        mCanInput = false;
    }
    
    // マップ移動（ドコデモドア専用）
    private void PlayerMapMovement(int dest_map_id) {
        // Door-only move: it differs from the warp-point overload by forcing a zoom-in and by
        // stopping Update until the fade-in in PlayerMapMovementLoaded sets mIsEnableUpdate again.
        mCameraController.ZoomInForcibly();

        PlayerMapMovementPreProc();
        
        // コントローラーを一時的に停止
        mIsEnableUpdate = false;

        // All teardown and loading runs inside the fade-out completion, so the old map is covered
        // before it is replaced.
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOutUI(FadeManager.UI.Transition, () => {
            // 元のマップIDと移動するマップIDを取得する
            int curr_map_id = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
            int dest_map_id_void = dest_map_id;
            // The copies for the map being left are saved first, then the destination's entries
            // and objects are dropped. For example, going from map 2 to map 5 adds copies tagged
            // 2, rebuilds the save list from the root, then deletes everything tagged 5.
            AddObstacle(curr_map_id); // 現在いるマップのオブジェクト情報をメモる
            RemoveObstacle(dest_map_id_void); // 移動するマップのオブジェクト情報を削除

            // CurrentMapId is set before LoadMap, so the load-end callback's SetMapEvent and
            // SetupFurnitureNavMeshObstacle-style reads see the destination.
            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = dest_map_id;
            mMapLoader.LoadMap(dest_map_id, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, () => {
                // The anchor is read after loading. If a door controller exists under it, its
                // closing animation is forced so the door is shown closed on arrival.
                var anchor = SingletonMonoBehaviour<FarmManager>.Instance.DokodemoDoorAnchor ;
				var dokodemo_door_controller = anchor.GetComponentInChildren<DokodemoDoorObjectController>();
                if (dokodemo_door_controller)
                {
                    dokodemo_door_controller.CloseDoorAnimationForced();
                }

                // The player lands 1.5 units along -x and 1.5 along -z from the anchor and faces
                // one more unit along the same diagonal, away from the anchor. For example, an
                // anchor at (10,0,10) gives a warp to (8.5,0,8.5) facing (7.5,0,7.5).
                Vector3 warp_pos = anchor.position + Vector3.left * 1.5f + Vector3.back * 1.5f;
                mPlayerController.NavMeshAgentController.Warp(warp_pos, false);
                mPlayerController.transform.LookAt(warp_pos + Vector3.left + Vector3.back);

                mCameraController.Reset();
                // A null callback is passed because the door move has no caller waiting for
                // completion.
                PlayerMapMovementLoaded(null);

                // マップ移動したら情報削除
                mDigGroupController.DestroyDigEffect();
            });
        });
    }

    // マップ移動
    private void PlayerMapMovement(WarpPointModel warp_point, bool is_rotate, Action callback) {
        // Unlike the door move, Update keeps running here; PlayerMapMovementLoaded still sets
        // mIsEnableUpdate to true on fade-in.
        PlayerMapMovementPreProc();

        SingletonMonoBehaviour<FadeManager>.Instance.FadeOutUI(FadeManager.UI.Transition, () => {
            // 元のマップIDと移動するマップIDを取得する
            int curr_map_id = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;
            int dest_map_id = warp_point.DestinationMapId;
            AddObstacle(curr_map_id); // 現在いるマップのオブジェクト情報をメモる
            RemoveObstacle(dest_map_id); // 移動するマップのオブジェクト情報を削除

            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = warp_point.DestinationMapId;
            mMapLoader.LoadMap(warp_point.DestinationMapId, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season, () => {
                // The player is warped to the point's destination and turned toward its look-at
                // position only when is_rotate is true. The caller's callback is handed on to run
                // once the move ends.
                mPlayerController.NavMeshAgentController.Warp(warp_point.DestinationPosition, false);
                if (is_rotate) {
                    mPlayerController.transform.LookAt(warp_point.DestinationLookAtPosition);
                }
                
                PlayerMapMovementLoaded(callback);
                // Map-specific achievements are checked only on this path, after the new map is
                // loaded.
                SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckCurrentMap();

                // マップ移動したら情報削除
                mDigGroupController.DestroyDigEffect();
            });
        });
    }

    /// <summary>
    /// Shared first step of both moves, run before the fade-out. Any auto-move action ends in Idle,
    /// the NavMesh avoidance priority is set to 0, input is disabled, the scheduler is paused and
    /// the area text is closed.
    /// </summary>
    private void PlayerMapMovementPreProc() {
        // 自動移動中ならプレイヤーの状態をIdleに戻す
        if (mPlayerController.IsAutoMoveAction) {
            mPlayerController.PlayAction(Define.Action.Id.Idle);
        }
        mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);

        // 入力を無効状態に
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        mScheduler.Pause();

        FarmTopUIController farm_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        farm_ui.ExitAreaText();
    }

    /// <summary>
    /// Finishes a move once the destination is loaded. If a carnival begin event or animal events
    /// leave an event queued, input is re-enabled, the callback runs and the game goes to the event
    /// scene; the scheduler and Update are not restarted on that path. Otherwise the move ends with
    /// the fade-in below.
    /// </summary>
    private void PlayerMapMovementLoaded(Action callback) {
        if (mCameraController != null && mPlayerController != null) {
            mCameraController.Reset();
            mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
        }
        mPlayerController.CollisionDetector.Clear();
        mPlayerController.SetCollidedDoor(false);

        // Animals chasing the player are checked against the destination map id set before
        // loading.
        mAnimalGroupController.CheckChasePlayerAnimal(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);

        if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsBeginCarnivalEvent()) {
            ExecuteCarnivalBeginEvent();
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                if (callback != null) {
                    callback();
                }
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
                return;
            }
        }

        // When animal events are found but nothing is queued, the AnimalEvent state is entered and
        // the move still continues to the fade-in.
        if (mAnimalGroupController.CheckAnimalEvents(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId)) {
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0);
            if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                if (callback != null) {
                    callback();
                }
                SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent(Define.System.Save.SlotEnum.None);
                return;
            } else {
                ChangeState(Define.Scene.Farm.StateEnum.AnimalEvent, null, null);
            }
        }

        // NPC and animal action acceptance is reset. Area text stays hidden until the fade-in
        // finishes, when it is updated and allowed again.
        mNpcGroupController.ResetNpcsAcceptActions();
        mAnimalGroupController.ResetAnimalsAcceptActions();
        FarmTopUIController farm_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        farm_ui.SetCanShowAreaText(false);
        farm_ui.CheckMapMovementCommands();

    	// The move ends in this fade-in completion: input, scheduler, area text, the caller's
    	// callback and finally Update are restored in that order.
    	SingletonMonoBehaviour<FadeManager>.Instance.FadeInUI(() => {
            SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
            mScheduler.Resume();
            farm_ui.UpdateAreaText();
            farm_ui.SetCanShowAreaText(true);
            if (callback != null) {
                callback();
            }

            // コントローラー再始動
            mIsEnableUpdate = true;
        });
    }

    // 地面が存在する場合、床と地面のブリッジを作る
    private void StartFloorGroundBridge() {
        // With no ground controller or no GroundRoot, no bridger is made, and the one from the
        // previous map is kept.
        if (mGroundController == null || mGroundController.GroundRoot == null) {
            return;
        }
        // A new bridger is created for every map load rather than reusing the previous one.
        mFloorGroundBridger = new FloorGroundBridger();
        mFloorGroundBridger.Bridge(mGroundController.GroundRoot);
    }

    // ファーム画面に遷移したときに、リクエストされている演出を実行する
    private void ExecuteEventSceneRequest() {
        // A date-skip request becomes whole days. The minute difference is divided by
        // Define.Time.CALC_DAY_MINUTES with integer division, and SkipToNextDay runs once per day.
        // For example, 2.5 times CALC_DAY_MINUTES skips 2 days. A zero or negative difference
        // skips nothing.
        TimeModel diff_date_time = SingletonMonoBehaviour<EventManager>.Instance.PopSkipDateRequest();
        if (diff_date_time != null) {
            int diff_minutes = SingletonMonoBehaviour<UserManager>.Instance.User.Time.GetDiffDateMinutes(diff_date_time);
            if (diff_minutes > 0) {
                int day_diff = diff_minutes / Define.Time.CALC_DAY_MINUTES;
                for (int i = 0; i < day_diff; ++i) {
                    mScheduler.SkipToNextDay();
                }
            }
        }

        // Both requests are popped, so each one applies to a single farm entry. The time skip runs
        // after any day skips.
        TimeModel skip_time = SingletonMonoBehaviour<EventManager>.Instance.PopSkipTimeRequest();
        if (skip_time != null) {
            mScheduler.Skip(skip_time.Hour, skip_time.Minute);
        }
    }

    // カーニバルが開始されたときに開始イベントを実行する
    private void ExecuteCarnivalBeginEvent() {
        // The thanksgiving present takes priority: when it is ready, only the state changes and
        // the carnival state is left unchanged. Otherwise the begin event is force-queued (an id
        // of -1 queues nothing) and the carnival moves to AfterBeginEvent.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Farm.IsReadyThanksgivingPresent) {
            ChangeState(Define.Scene.Farm.StateEnum.ThanksgivingPresent);
        } else {
            int begin_event_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.BeginEventId;
            if (begin_event_id != -1) {
                SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent(begin_event_id);
            }
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.SetCarnivalState(Define.Carnival.StateEnum.AfterBeginEvent);
        }
        
    }

    // 季節が変わったリソースをいったん解放して、再度読み込ませる
    private void ReloadResources(Action completed_callback) {
        // Both factories are always asked to queue season requests, and will_load becomes true if
        // either one queued something. If neither did, completed_callback runs synchronously.
        // Otherwise unused assets are unloaded, a GC runs, and the queued requests execute and
        // call completed_callback when done.
        bool will_load = false;
        will_load |= SingletonMonoBehaviour<MapFactory>.Instance.TryAddLoadRequest(
            mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
        will_load |= SingletonMonoBehaviour<BuildingFactory>.Instance.TryAddLoadRequest(
            mLoadHelper, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
        if (!will_load) {
            completed_callback();
            return;
        }
        StartCoroutine(SystemUtility.UnloadUnusedAssets(() => {
            System.GC.Collect();
            mLoadHelper.ExecuteRequests(completed_callback);
        }));
    }

    #region 入力デリゲート

    // ボタンを押したとき
    private void InputButtonDownCallback(InputButtonModel buttons) {
        // Each input wrapper below follows this pattern: drop the event while mCanInput is false,
        // otherwise forward it unchanged to the current state.
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputButtonDownCallback(buttons);
    }

    // ボタンを押し続けていたとき
    private void InputButtonCallback(InputButtonModel buttons) {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputButtonCallback(buttons);
    }

    // ボタンを離したとき
    private void InputButtonUpCallback(InputButtonModel buttons) {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputButtonUpCallback(buttons);
    }

    // 左スティックを倒したとき
    private void InputAnalogStickLCallback(Vector2 state) {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputAnalogStickLCallback(state);
    }

    /// <summary>
    /// Release events are gated the same way, so a release in the frame of a state change never
    /// reaches the new state.
    /// </summary>
    private void InputAnalogStickLReleaseCallback() {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputAnalogStickLReleaseCallback();
    }

    // 右スティックを倒したとき
    private void InputAnalogStickRCallback(Vector2 state) {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputAnalogStickRCallback(state);
    }

    /// <summary>
    /// Same gate as the other stick-release wrapper.
    /// </summary>
    private void InputAnalogStickRReleaseCallback() {
        if (mCanInput == false) {
            return;
        }

        // 現在の状態の入力処理を実行する
        mCurrentState.InputAnalogStickRReleaseCallback();
    }

    #endregion

	/// <summary>
	///  セーブデータにある家具配置情報から、
	///  Obstacle用のオブジェクトを作成する
	/// </summary>
	public void SetupFurnitureNavMeshObstacle()
	{
		// Any existing root found by name is destroyed before the save data is read. The early
		// return below therefore leaves no root behind.
		GameObject rootFurnitureObstacle = GameObject.Find( Define.Furniture.NAV_OBSTACLE_ROOT_NAME );
		if( rootFurnitureObstacle != null ) {
			GameObject.DestroyObject( rootFurnitureObstacle );
		}
		
		List<FurnitureNavMeshModel> modelList = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.FurnitureNavMeshObstacleList;
		// Nothing is rebuilt when the list is null or empty, or when the current map is the farm
		// map.
		if( modelList == null || modelList.Count == 0 || SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId == Define.Map.ID_FARM ) { // 家具配置情報がない場合
			return;
		}
		rootFurnitureObstacle = new GameObject( Define.Furniture.NAV_OBSTACLE_ROOT_NAME );

		// The root lives under the ground controller. AddObstacle and RemoveObstacle find it again
		// by the same name.
		rootFurnitureObstacle.transform.parent = mGroundController.gameObject.transform;
		
		int i = 0;
		foreach( FurnitureNavMeshModel modelData in modelList ) {
			// Children are named NAV_OBSTACLE_OBJECT_NAME plus a running index: 0, 1, 2 and so on.
			GameObject obj = new GameObject( Define.Furniture.NAV_OBSTACLE_OBJECT_NAME + i );
			
			obj.transform.parent = rootFurnitureObstacle.transform;
			obj.transform.localPosition = modelData.Position;
			obj.transform.localRotation = modelData.Rotation;
			
			FurnitureNavMeshObstacleController controller = obj.AddComponent<FurnitureNavMeshObstacleController>();
			// A saved MapId of 0 or less is treated as the farm map. For example, 0 becomes
			// ID_FARM and 3 stays 3.
			controller.MapId = modelData.MapId > 0 ? modelData.MapId : Define.Map.ID_FARM;
			
			UnityEngine.AI.NavMeshObstacle navMeshObstacle = obj.AddComponent<UnityEngine.AI.NavMeshObstacle>();
			navMeshObstacle.size = modelData.ObstacleSize;
			navMeshObstacle.center = modelData.ObstacleCenter;
			// Carving is always on for rebuilt obstacles, while AddObstacle copies the source
			// obstacle's carving value.
			navMeshObstacle.carving = true;
			
			++i;
		}
	}

	/// <summary>
	///  現在居るマップにある家具や機械のNavMeshObstacleを取得し、
	///  Obstacle用のオブジェクトを作成する
	/// </summary>
	/// <param name="map_id">セーブオブジェクトに紐付けるマップのID</param>
	public void AddObstacle( int map_id )
	{
		// Gathers NavMeshObstacles under each FurnitureController below the ground controller and
		// under each MakerController below the map loader.
		List<UnityEngine.AI.NavMeshObstacle> obstacles = new List<UnityEngine.AI.NavMeshObstacle>();
		FurnitureController[] furnitureControllers = mGroundController.gameObject.GetComponentsInChildren<FurnitureController>();
		foreach( FurnitureController furnitureController in furnitureControllers ) {
			UnityEngine.AI.NavMeshObstacle[] tempObs = furnitureController.gameObject.GetComponentsInChildren<UnityEngine.AI.NavMeshObstacle>();
			obstacles.AddRange( tempObs );
		}

		MakerController[] machineControllers = mMapLoader.gameObject.GetComponentsInChildren<MakerController>();
		foreach( MakerController machineController in machineControllers ) {
			UnityEngine.AI.NavMeshObstacle[] tempObs = machineController.gameObject.GetComponentsInChildren<UnityEngine.AI.NavMeshObstacle>();
			obstacles.AddRange( tempObs );
		}
		 
		// With no obstacles found, the method returns before touching the save list, so stored
		// entries for other maps stay as they are.
		if( obstacles.Count == 0 ) {
			return;
		}

		// An existing root is reused, so copies for several maps can build up under it, each
		// tagged with its own MapId.
		GameObject rootFurnitureObstacle = GameObject.Find( Define.Furniture.NAV_OBSTACLE_ROOT_NAME );
		if( rootFurnitureObstacle == null ) {
			rootFurnitureObstacle = new GameObject( Define.Furniture.NAV_OBSTACLE_ROOT_NAME );
			rootFurnitureObstacle.transform.parent = mGroundController.gameObject.transform;
		}
		
		int i = 0;
		foreach( UnityEngine.AI.NavMeshObstacle obstacle in obstacles ) {
			GameObject obj = new GameObject( Define.Furniture.NAV_OBSTACLE_OBJECT_NAME + i );
			
			obj.transform.parent = rootFurnitureObstacle.transform;
			// Each copy keeps the source's position, rotation, scale, box size, center and
			// carving, and is tagged with map_id.
			obj.transform.localPosition = obstacle.transform.position;
			obj.transform.localRotation = obstacle.transform.rotation;
			obj.transform.localScale = obstacle.transform.localScale;
			FurnitureNavMeshObstacleController controller = obj.AddComponent<FurnitureNavMeshObstacleController>();
			
			controller.MapId = map_id;

			UnityEngine.AI.NavMeshObstacle navMeshObstacle = obj.AddComponent<UnityEngine.AI.NavMeshObstacle>();
			navMeshObstacle.size = obstacle.size;
			navMeshObstacle.center = obstacle.center;
			navMeshObstacle.carving = obstacle.carving;
			
			++i;
		}

		// 家具データのObstacle配置位置をセーブデータに記録する
		List<FurnitureNavMeshModel> list = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.FurnitureNavMeshObstacleList;
		// The save list is cleared and rebuilt with one entry per controller under the root, which
		// includes copies made earlier for other maps.
		list.Clear();

		FurnitureNavMeshObstacleController[] controllers = rootFurnitureObstacle.GetComponentsInChildren<FurnitureNavMeshObstacleController>();
		foreach( FurnitureNavMeshObstacleController info in controllers ) {
			Transform parentTr = info.gameObject.transform;
			// The obstacle is read from the controller's own object or its children and stored
			// together with the controller's MapId.
			UnityEngine.AI.NavMeshObstacle obstacle = info.gameObject.GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>();

			list.Add( new FurnitureNavMeshModel( parentTr, obstacle, info.MapId ) );
		}
	}


	/// <summary>
	///  マップを移動するときに呼ぶ.
	///  引数のマップに紐付いたNavMeshObstacleを持ったオブジェクトを削除する
	/// </summary>
	/// <param name="map_id">セーブオブジェクトに紐付けるマップのID</param>
	public void RemoveObstacle( int map_id )
	{
		// セーブデータから削除し、オブジェクトも削除
		List<FurnitureNavMeshModel> list = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.FurnitureNavMeshObstacleList;
		// Entries for map_id are removed from the save list first, and then the matching child
		// objects under the root are destroyed.
		list.RemoveAll( ( FurnitureNavMeshModel data ) => data.MapId == map_id );
		
		GameObject rootFurnitureObstacle = GameObject.Find( Define.Furniture.NAV_OBSTACLE_ROOT_NAME );
		if( rootFurnitureObstacle != null ) {
			FurnitureNavMeshObstacleController[] controllers = rootFurnitureObstacle.GetComponentsInChildren<FurnitureNavMeshObstacleController>();

			if( controllers != null ) {
				foreach( FurnitureNavMeshObstacleController controller in controllers ) {
					if( controller.MapId == map_id ) {
						GameObject.DestroyObject( controller.gameObject );
					}
				}
			}
		}
	}

	/// <summary>
	///  コントローラー再始動
	/// </summary>
	public void EnableUpdate()
	{
		// Only the flag changes here; the scheduler and input keep whatever state they are in.
		mIsEnableUpdate = true;
	}

	/// <summary>
	///  コントローラーを一時停止
	/// </summary>
	public void DisableUpdate()
	{
		// Stops the scheduler and state updates in Update. LateUpdate and the input wrappers keep
		// running.
		mIsEnableUpdate = false;
	}
}
