/*
 * Runs a fishing session as a per-frame phase machine driven by Update. BeginCallback checks the
 * rod and command, executes the command, filters the fishing point's candidate fish by season,
 * hour and weather, equips the rod, places the float and plays the cast, whose completion starts
 * the Begin phase. The loop then waits, draws a fish by weight, shows a silhouette and a pick, and
 * opens a short bite window; if the window runs out, the cast restarts. A press of FISHING_BUTTON,
 * accepted only while mCanInput is set, jumps to Catch, which either stores the fish and plays the
 * fight, show and message steps, or ends as a miss. Many phases park in Wait and rely on
 * animation, effect or UI callbacks to set the next phase; CompletedCallback cleans up and returns
 * the farm to Free.
 */
using UnityEngine;

/// <summary>
/// 釣り状態.
/// </summary>
public class FarmFishingState : IFarmState
{
    //--------------------------------------------------------------------------------
    // 定数宣言.
    //--------------------------------------------------------------------------------
    private const float FISHING_FLOAT_DISTANCE = 2.2f;		// FishingFloatを投げる距離.
    /// <summary>
    /// Scales the master BiteTime into the bite window, which Update compares with seconds summed
    /// from Time.deltaTime. For example, BiteTime 1500 with mExtendTimeRate 1.2 gives 1500 × 0.001
    /// × 1.2 = 1.8.
    /// </summary>
    private const float BITE_TIME_CORRECT = 0.001f;			// アタリ時間計算の補正.

    /// <summary>
    /// Button id that triggers Catch in InputButtonDownCallback; the same id is shown in the
    /// on-screen prompt through COMMAND_BUTTONS.
    /// </summary>
    private const int FISHING_BUTTON = 12;

    /// <summary>
    /// Wait before the first fish draw of a session. BeginCallback replaces it with the farm's
    /// value for the current time, and CheckPick sets 3 seconds for every later draw.
    /// </summary>
    private float mIdleWaitTime = 6f;				// アイドル時間.

    public FarmFishingState(DailyScheduler scheduler, FarmCameraController camera, FarmPlayerController player, NpcGroupController npc, AnimalGroupController animal, BugGroupController bug, System.Action<Define.Scene.Farm.StateEnum> callback)
    {
        mScheduler = scheduler;
        mCameraController = camera;
        mPlayerController = player;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mBugGroupController = bug;
        mChangeStateCallback = callback;

        // Looked up once at construction and used to show and clear the button prompt.
        mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
        mFactory = new ItemFactory();
    }

    /// <summary>
    /// 開始コールバック.
    /// </summary>
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        bool canUnderGroundFishing = false; // 地中釣り判定.

        // Holding the underground rod lets fishing start without a collided fishing point; the
        // float is then placed in front of the player instead of at a point's center.
        if (UserManager.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_UNDERGROUND_FISHING_ROD){
            canUnderGroundFishing = true;
        }
        
        if ((!canUnderGroundFishing && collided_obj == null) || stacked_command == null || mPlayerController == null) {
            if (mChangeStateCallback != null) {
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            }
            return;
        }

        ResponseModel response = null;
        // A failed Execute returns to Free before any input, group or animation change is made.
        if (! stacked_command.Execute(out response)) {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
            return;
        }

        // UI input stays off while fishing and is turned back on in the Message phase and in
        // EndCallback.
        SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

        // The groups are resumed for the duration of fishing and put back to Stay in EndCallback.
        if (mNpcGroupController != null) {
            mNpcGroupController.Resume();
        }

        if (mAnimalGroupController != null) {
            mAnimalGroupController.Resume();
        }

        if (mBugGroupController != null) {
            mBugGroupController.Resume();
        }

        ActionModel[] actions;
        // The command is cast to the type that matches the rod in hand. An underground rod must
        // come with an UnderGroundFishingCommand and any other rod with a FishingCommand, or the
        // cast throws InvalidCastException.
        if (canUnderGroundFishing) {
            UnderGroundFishingCommand cmd = (UnderGroundFishingCommand)stacked_command;
            actions = cmd.GetActions();
            mFishingPointController = cmd.FishingPoint;
        } else {
            FishingCommand cmd = (FishingCommand)stacked_command;
            actions = cmd.GetActions();
            mFishingPointController = cmd.FishingPoint;
        }

        // 釣り場内の魚データ初期化.
        TimeModel now_time = UserManager.Instance.User.Time;
        // Candidates are filtered once per session with the season, hour and weather at the moment
        // fishing starts; later clock changes do not filter them again.
        SetupFishingPointData(
            mFishingPointController.FishingPointId,
            now_time.Season,
            now_time.Hour,
            UserManager.Instance.User.GetCurrentWeather()
        );


        // 魚レベル初期化.
        mWeightLevel = mFishingPointController.GetLevel();

        // アイテムID取得.
        mActiveItemId = (actions != null) ? actions[0].ItemId : -1;

        // 所持アイテムを装着.
        if (mActiveItemId != -1) {
            // mActiveItemId comes from the first action of the command and is -1 when there are
            // none, in which case no item is held.
            mPlayerController.UnitController.ActivateItem(mActiveItemId, false, UnitNodeHolder.TypeEnum.R_Item_loc);
        }

        // 竿の種別取得.
        if (UserManager.Instance.User.GetUsingGadget(Define.Item.ID_GRADEUP_LIQUID) != null) {
            // With the grade-up liquid gadget in use, the rate is looked up for the upgraded item
            // id when one exists (-1 means none), and otherwise for the held item.
            int item_upid = Define.Item.GetUsingGradeupLiquidItemID(mActiveItemId);
            if (item_upid == -1) {
                mExtendTimeRate = Define.Fishing.GetExtendTimeRate(mActiveItemId);
            }
            else {
                ItemModel item = new ItemModel(item_upid);
                mExtendTimeRate = Define.Fishing.GetExtendTimeRate(item.Id);
            }
        }
        else {
            mExtendTimeRate = Define.Fishing.GetExtendTimeRate(mActiveItemId);
        }

        // 釣り再開待機時間設定.
        mIdleWaitTime = UserManager.Instance.User.Farm.GetFishingWaitTime(now_time);

        // 釣り浮き作成.
        mFishingFloatController = mFactory.CreateFishingFloat(mPlayerController.transform, mActiveItemId);

        // Underground fishing casts FISHING_FLOAT_DISTANCE straight ahead of the player; normal
        // fishing aims at the fishing point's collider center.
        Vector3 position = (canUnderGroundFishing) ? GetPlayerForwardPosition(FISHING_FLOAT_DISTANCE) : GetFishPointCenterPosition(mFishingPointController);
        Vector3 look_position = position;
        // The look target is flattened to the player's height so LookAt turns the player only
        // around the vertical axis.
        look_position.y = mPlayerController.LocalPosition.y;
        mPlayerController.transform.LookAt(look_position);

        mFishingFloatController.transform.position = position;
        // The float stays hidden until the Begin phase activates it.
        SystemUtility.Deactivate(mFishingFloatController);

        mCanInput = false;

        // These avoidance changes are undone by the Reset calls in CompletedCallback.
        mPlayerController.NavMeshAgentController.SetAvoidancePriority(99);
        mPlayerController.NavMeshAgentController.SetObstacleAvoidanceType(UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance);
        mPlayerController.PlayAction(Define.Action.Id.Fish, () => {
            mPhase = Phase.Begin;
        });
        // Wait parks Update until the Fish action's completion sets Begin.
        mPhase = Phase.Wait;
    }

    /// <summary>
    /// フェーズステートマシン.
    /// </summary>
    private enum Phase
    {
        /// <summary>
        /// Parked phase: Update does nothing here, and an animation, effect or UI callback sets the
        /// next phase.
        /// </summary>
        Wait,
        Begin,
        Idle,
        IdleWait,
        CheckPick,
        BeforePickWait,
        Pick,
        Bite,
        BiteWait,
        Catch,
        FightEnd,
        Show,
        Message,
        End,
    }
    private Phase mPhase = Phase.Wait;

    /// <summary>
    /// 更新処理.
    /// </summary>
    public void Update()
    {
        switch (mPhase) {
        case Phase.Wait:
            break;
        case Phase.Begin:
            // Each cast starts clean: the drawn fish and hit flag are cleared. This also happens
            // when a bite window runs out and BiteWait returns here.
            mCatchFishingData = null;
            mIsHit = false;
            mFishingPointController.HideFishSilhouette(true);
            SystemUtility.Activate(mFishingFloatController);
            // Input and the button prompt are enabled only once the float's cast finishes.
            mFishingFloatController.Begin(() => {
                mCanInput = true;
                mFarmTopUIController.SetButtonInformations(COMMNAD_NAMES, COMMAND_BUTTONS);
                mPhase = Phase.Idle;
            });
            mPhase = Phase.Wait;
            break;
        case Phase.Idle:
            mTime = 0.0f;
            mPlayerController.PlayAction(Define.Action.Id.FishIdle);
            mFishingFloatController.Idle();
            mPhase = Phase.IdleWait;
            break;
        case Phase.IdleWait:
            mTime += Time.deltaTime;
            if (mTime >= mIdleWaitTime) {
                mPhase = Phase.CheckPick;
            }
            break;
        case Phase.CheckPick:
            mTime = 0.0f;
            // Every draw after the first waits 3 seconds.
            mIdleWaitTime = 3.0f;

            // 魚の抽選.
            mCatchFishingData = GetFishingData();

            // No candidate, or an entry without fish data, sends the loop back to Idle, which
            // resets the timer and tries again after another wait.
            if (mCatchFishingData == null || mCatchFishingData.FishData == null) {
                mPhase = Phase.Idle;
            }
            else {
                mPhase = Phase.Wait;
                mBiteTime = mCatchFishingData.FishData.BiteTime * BITE_TIME_CORRECT * mExtendTimeRate;
                // SilhouetteId -1 skips both the silhouette and the 3.2-second wait before the
                // pick.
                if (mCatchFishingData.FishData.SilhouetteId == -1) {
                    mPhase = Phase.Pick;
                }
                else {
                    mFishingPointController.ShowFishSilhouette(mCatchFishingData.FishData.SilhouetteId, mFishingFloatController.transform.position, () => {
                        mPhase = Phase.BeforePickWait;
                    });
                }
            }
            break;
        case Phase.BeforePickWait:
            mTime += Time.deltaTime;
            if (mTime >= 3.2f) {
                mPhase = Phase.Pick;
            }
            break;
        case Phase.Pick:
            // The fish's pick pattern drives the float's animation, and Bite follows when it ends.
            mFishingFloatController.Pick(mCatchFishingData.FishData.PickPattern, () => {
                mPhase = Phase.Bite;
            });
            mPhase = Phase.Wait;
            break;
        case Phase.Bite:
            mTime = 0.0f;
            // mIsHit is true only from here until the bite window runs out, so a press that comes
            // earlier leads Catch down the miss branch.
            mIsHit = true;
            mPhase = Phase.BiteWait;
            break;
        case Phase.BiteWait:
            mTime += Time.deltaTime;
            if (mTime >= mBiteTime) {
                // The window ran out without a press, so the state casts again from Begin.
                mPhase = Phase.Begin;
            }
            break;
        case Phase.Catch:
            // Catch is reached only from InputButtonDownCallback; clearing mCanInput first stops
            // further presses from entering it again.
            mCanInput = false;
            mFarmTopUIController.SetButtonInformations(null, null);
            mFishingPointController.HideFishSilhouette(!mIsHit);
            if (mIsHit) {
                // 最後に釣れた時間の更新.
                UserManager.Instance.User.Farm.UpdateLatestFishingTime(UserManager.Instance.User.Time);

                // 釣った数の更新.
                if (mCatchFishingData.IsFishingLimit) {
                    mCatchFishingData.AddFishingCount(1);
                    UserManager.Instance.User.Farm.UpdateFishingData(mCatchFishingData);
                }

                // 魚アイテムの取得.
                int quality;
                if (mCatchFishingData.FishData.IsRandomQuality) {
                    // ランダム品質抽選.
                    quality = SystemUtility.GetLotteryIndex(Define.Item.RANDOM_QUALITY_DEFAULT_RATES);                    
                }
                else {
                    quality = mCatchFishingData.FishData.Quality;
                }

                if (quality == -1) {
                    mFishItem = new ItemModel(mCatchFishingData.FishData.ItemId, 1);
                } else {
                    mFishItem = new ItemModel(mCatchFishingData.FishData.ItemId, quality, 1, -1);
                }

                // 魚首インベントリに格納.
                if (UserManager.Instance.User.Inventory.TryAddItem(mFishItem.Id, mFishItem.Quality, mFishItem.Count)) {                    
                    // 魚図鑑に情報を更新.
                    UserManager.Instance.User.FishPicturebookModel.GetItemInfoUpdate(mFishItem);
                    
                    // 釣りアチーブメントチェック.
                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckFishing(mFishItem);
                }

                // The splash effect may come back null; the fight animation plays either way and
                // then moves on to FightEnd.
                SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Fishing.FIGHTING_SPLASH_EFFECT_ID, (EffectController effect) => {
                    if (effect != null) {
                        effect.SetPosition(mFishingFloatController.transform.position);
                        effect.Play();
                    }

                    mPlayerController.PlayAction(Define.Action.Id.FishFight, () => {
                        // Remove is called only when effect creation gave an effect.
                        if (effect != null) {
                            effect.Remove();
                        }
                        mPhase = Phase.FightEnd;
                    });
                });
            }
            else {
                if (UserManager.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_UNDERGROUND_FISHING_ROD){
                    mFishingPointController.HideFishSilhouette(false);
                }
                
                mPlayerController.PlayAction(Define.Action.Id.FishIdleEnd, () => {
                    mPhase = Phase.End;
                });
            }
            // Runs for both hit and miss; the phase stays parked until the fight or idle-end
            // animation callback moves it on.
            SystemUtility.Deactivate(mFishingFloatController);
            mPhase = Phase.Wait;
            break;
        case Phase.FightEnd:
            SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Fishing.FIGHT_END_SPLASH_EFFECT_ID, (EffectController effect) => {
                if (effect != null) {
                    effect.SetPosition(mFishingFloatController.transform.position);
                    effect.Play();
                }

                mPlayerController.PlayAction(Define.Action.Id.FishFightEnd, () => {
                    mPhase = Phase.Show;
                });
            });
            mPhase = Phase.Wait;
            break;
        case Phase.Show:
            // Without fish data there is nothing to show, so the flow goes straight to End.
            if (mCatchFishingData.FishData == null) {
                mPhase = Phase.End;
                break;
            }

            if (mScheduler != null) {
                mScheduler.Pause();
            }

            // Clearing mActiveItemId keeps CompletedCallback from deactivating the rod a second
            // time.
            if (mActiveItemId != -1) {
                mPlayerController.UnitController.DeactivateItem(mActiveItemId);
                mActiveItemId = -1;
            }

            // アイテム作成.
            mFishItemObject = mFactory.CreateShowItem(mFishItem.Id, mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Bag_Item_loc), true);

            // カメラ処理.
            Vector3 look_position = Camera.main.transform.position;
            // The player turns to face the main camera on the horizontal plane before the camera
            // zooms in.
            look_position.y = mPlayerController.transform.position.y;
            mPlayerController.transform.LookAt(look_position);
            mCameraController.ZoomInForcibly();


            // カメラ処理 & アイテム取得モーション.
            mPlayerController.UnitController.ActivateItem(mActiveItemId, false, UnitNodeHolder.TypeEnum.None);
            // ShowStart is followed by looping ShowIdle, and only then does the phase move to
            // Message.
            mPlayerController.PlayAction(Define.Action.Id.ShowStart, () => {
                mPlayerController.PlayAction(Define.Action.Id.ShowIdle);
                mPhase = Phase.Message;
            });
            DelaySoundPlayer.PlayOneShotSE(Define.Sound.GetShowActionSoundId(Define.Sound.ShowActionSETypeEnum.Fishing), 0.45f);
            mPhase = Phase.Wait;
            break;
        case Phase.Message:
            SingletonMonoBehaviour<UIManager>.Instance.EnableInput();

            // A size of zero or less picks the message with only the name; otherwise a size string
            // built from the item id and size is added.
            string message = (mFishItem.Size <= 0f) ?
                string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0017), mFishItem.Name) :
                string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0018),
                        mFishItem.Name,
                        TextUtility.GetSizeString(mFishItem.Id, mFishItem.Size)
                    );
            // Closing the window undoes the show: the camera zooms out, the window is popped, UI
            // input is turned off, and the phase moves to End.
            TalkWindowUIController.Argument message_arg = new TalkWindowUIController.Argument(
                null,
                message,
                0,
                Define.UI.Talk.WindowTypeEnum.Normal,
                Define.UI.Talk.WindowLocationTypeEnum.Center,
                mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix),
                () => {
                    mCameraController.ZoomOutForcibly();
                    SingletonMonoBehaviour<UIManager>.Instance.Pop();
                    SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

                    mPhase = Phase.End;
                },
                0f,
                false,
                false,
                0f,
                0f,
                false,
                1f
            );
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, message_arg);
            mPhase = Phase.Wait;
            break;
        case Phase.End:
            // Only a catch plays the BagIn action before completing; a miss completes at once.
            if (mIsHit) {
                mPlayerController.PlayAction(Define.Action.Id.BagIn, CompletedCallback);
            }
            else {
                CompletedCallback();
            }
            mPhase = Phase.Wait;
            break;
        }
    }

    /// <summary>
    /// 遅延更新処理.
    /// </summary>
    public void LateUpdate()
    {
    }

    /// <summary>
    /// 終了コールバック.
    /// </summary>
    public void EndCallback()
    {
        // Both input systems are re-enabled here because UI input is still off if the state is
        // left before the Message phase.
        InputManager.Instance.EnableInput();
        SingletonMonoBehaviour<UIManager>.Instance.EnableInput();

        if (mFishingFloatController != null) {
            mFishingFloatController.Dispose();
        }

        if (mNpcGroupController != null) {
            mNpcGroupController.Stay();
        }

        if (mAnimalGroupController != null) {
            mAnimalGroupController.Stay();
        }

        if (mBugGroupController != null) {
            mBugGroupController.Stay();
        }
    }

    /// <summary>
    /// 入力通知 ( ボタン押下(単発) ).
    /// </summary>
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        // mCanInput is true from the end of the float's cast until Catch begins. A press at any
        // time in that span goes to Catch, and mIsHit decides whether it counts.
        if (! mCanInput) {
            return;
        }

        if (buttons.Has(FISHING_BUTTON)) {
            mPhase = Phase.Catch;
        }
    }

    /// <summary>
    /// 入力通知 ( ボタン押下(持続) ).
    /// </summary>
    public void InputButtonCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力通知 ( ボタン押下解除 ).
    /// </summary>
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックL操作 ).
    /// </summary>
    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックL操作解除 ).
    /// </summary>
    public void InputAnalogStickLReleaseCallback()
    {
    }

    /// <summary>
    /// 入力通知 ( アナログスティックR操作 ).
    /// </summary>
    public void InputAnalogStickRCallback(Vector2 state)
    {
        // Pushing the right stick up zooms in and pushing it down zooms out; exactly zero does
        // nothing.
        if (state.y > 0f) {
            if (mCameraController != null) {
                mCameraController.ZoomIn();
            }
        }
        else if (state.y < 0f) {
            if (mCameraController != null) {
                mCameraController.ZoomOut();
            }
        }
    }

    /// <summary>
    /// 入力通知 ( アナログスティックR操作解除 ).
    /// </summary>
    public void InputAnalogStickRReleaseCallback()
    {
    }
    
    /// <summary>
    /// 釣り場内の魚データ初期設定.
    /// </summary>
    private void SetupFishingPointData(int fishing_point_id, Define.Time.SeasonEnum now_season, int now_hour, Define.Weather.TypeEnum now_weather)
    {
        int[] ids = SingletonMonoBehaviour<MasterManager>.Instance.FishingMaster.GetFishingPointIds(fishing_point_id);
        // With no ids for the point, mFishingDatas keeps its previous value.
        if (ids == null) {
            return;
        }

        System.Collections.Generic.List<FishingDataModel> list = new System.Collections.Generic.List<FishingDataModel>();
        for (int i = 0; i < ids.Length; i++) {
            // 釣りデータ取得.
            FishingDataModel data = UserManager.Instance.User.Farm.GetFishingData(ids[i]);
            // A fish with no saved record starts from a fresh model for its id.
            if (data == null) {
                data = new FishingDataModel(ids[i]);
            }

            // 釣れる状態かどうかチェック.
            if (! data.CanFishing) {
                continue;
            }

            if (data.FishingPointData != null) {
                // 季節判定.
                if (data.FishingPointData.Season != -1 && data.FishingPointData.Season != (int)now_season) {
                    continue;
                }

                // 時間判定.
                if (data.FishingPointData.StartTime != -1 && data.FishingPointData.StartTime > now_hour) {
                    continue;
                }
                if (data.FishingPointData.EndTime != -1 && data.FishingPointData.EndTime <= now_hour) {
                    continue;
                }

                // 天気判定.
                if (data.FishingPointData.Weather != -1 && data.FishingPointData.Weather != (int)now_weather) {
                    continue;
                }
            }

            // Conditions on the fish itself must pass as well as those on the fishing point.
            if (data.FishData != null) {
                // 季節判定.
                if (data.FishData.Season != -1 && data.FishData.Season != (int)now_season) {
                    continue;
                }

                // 時間判定.
                if (data.FishData.StartTime != -1 && data.FishData.StartTime > now_hour) {
                    continue;
                }
                if (data.FishData.EndTime != -1 && data.FishData.EndTime <= now_hour) {
                    continue;
                }

                // 天気判定.
                if (data.FishData.Weather != -1 && data.FishData.Weather != (int)now_weather) {
                    continue;
                }
            }

            list.Add(data);
        }
        mFishingDatas = list.ToArray();
    }

    /// <summary>
    /// 釣りデータ取得.
    /// </summary>
    private FishingDataModel GetFishingData()
    {
        if (mFishingDatas == null) {
            return null;
        }

        // The weight table is indexed from zero while the level is not, so level 3 reads
        // GetWeight(2).
        int level = mWeightLevel - 1;
        int[] weights = new int[mFishingDatas.Length];

        for (int i = 0; i < mFishingDatas.Length; i++) {
            weights[i] = mFishingDatas[i].GetWeight(level);
        }

        // -1 from the lottery means no entry was picked, so no fish is drawn.
        int index = SystemUtility.GetLotteryIndex(weights);
        if (index == -1) {
            return null;
        }

        // Drawing an entry without fish data raises the level by one, capped at 5, so later draws
        // use the next weight set: 4 becomes 5, and 5 stays 5.
        if (mFishingDatas[index].FishData == null) {
            mWeightLevel = Mathf.Min(mWeightLevel + 1, 5);
        }

        return mFishingDatas[index];
    }

    /// <summary>
    /// 釣り場の中心位置取得.
    /// </summary>
    private Vector3 GetFishPointCenterPosition(FishingPointController fish_point)
    {
        BoxCollider collider = fish_point.GetComponent<BoxCollider>();
        // Uses the world-space center of the box collider's bounds, or the point's LocalPosition
        // when there is no collider.
        return (collider != null) ? collider.bounds.center : fish_point.LocalPosition;
    }

    /// <summary>
    /// プレイヤー前方位置取得.
    /// </summary>
    private Vector3 GetPlayerForwardPosition(float forward_distance)
    {
        return mPlayerController.transform.localPosition + mPlayerController.transform.forward * forward_distance;
    }

    /// <summary>
    /// 完了コールバック.
    /// </summary>
    private void CompletedCallback()
    {
        // Shared end of both the hit and miss paths. It destroys the shown item, unequips the rod
        // if still held, resumes the scheduler and restores NavMesh avoidance. It then idles the
        // player before returning to Free.
        if (mFishItemObject != null) {
            GameObject.Destroy(mFishItemObject);
        }

        if (mActiveItemId != -1) {
            mPlayerController.UnitController.DeactivateItem(mActiveItemId);
        }

        if (mScheduler != null) {
            mScheduler.Resume();
        }

        mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
        mPlayerController.NavMeshAgentController.ResetObstacleAvoidanceType();
        mPlayerController.PlayAction(Define.Action.Id.Idle);

        if (mChangeStateCallback != null) {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
        }
    }

    /// <summary>
    /// Built once when the type initializes, so the text is read from TextMaster at that point;
    /// each name pairs by index with COMMAND_BUTTONS.
    /// </summary>
    private static readonly string[] COMMNAD_NAMES = new string[] {
        MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5043_0001),
    };

    private static readonly int[] COMMAND_BUTTONS =
    {
        FISHING_BUTTON,
    };
    private DailyScheduler mScheduler = null; 					// 時間&天候スケジューラ.
    private FarmCameraController mCameraController = null;		// カメラコントローラ.
    private FarmPlayerController mPlayerController = null; 		// プレイヤーコントローラ.
    private NpcGroupController mNpcGroupController = null;		// NPCグループコントローラ.
    private AnimalGroupController mAnimalGroupController = null;// アニマルグループコントローラ.
    private BugGroupController mBugGroupController = null;      // 虫グループコントローラ.
    private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback = null; // 状態変更時に呼ばれるコールバック.
    private FarmTopUIController mFarmTopUIController = null;	// 畑画面上部UIコントローラ.
    
    private FishingPointController mFishingPointController = null;	// 釣り場コントローラ.
    private FishingDataModel mCatchFishingData = null;				// 釣ったデータ.
    
    private ItemFactory mFactory = null;				// アイテムファクトリ.
    private FishingFloatController mFishingFloatController = null;	// FishingFloatコントローラ.
    
    private FishingDataModel[] mFishingDatas = null;	// 釣り対象データ.
    private ItemModel mFishItem = null;					// 構えるアイテムのためのモデル.
    private GameObject mFishItemObject = null;		// アイテム.
    
    /// <summary>
    /// Passed to the weight lookup after subtracting one; set from the fishing point in
    /// BeginCallback and raised by GetFishingData.
    /// </summary>
    private int mWeightLevel = 0;		// 魚レベル.
    private int mActiveItemId = -1;		// アクティブ化アイテムID.
    /// <summary>
    /// Multiplies the bite window; a value of 1 leaves it unchanged.
    /// </summary>
    private float mExtendTimeRate = 1f;	// 釣り待機延長時間レート.
    private float mBiteTime = 0f;		// 食いつき時間.
    private bool mCanInput = false;		// 釣る動作が可能かどうか.
    private bool mIsHit = false;		// ヒットしたかどうか.
    /// <summary>
    /// Shared timer for IdleWait, BeforePickWait and BiteWait; the phase that starts each wait
    /// resets it to zero.
    /// </summary>
    private float mTime = 0.0f;			// 待機時間.
}
