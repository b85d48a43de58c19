/*
 * Runs one farm animal: it builds the animal's unit and commands from an AnimalModel, reserves its
 * hooks in the farm's hook holder and places it on the right map. Each frame it writes its pose
 * back into the model and drives the navmesh agent through sleeping, timed moves, chasing a target
 * and digging. The map the animal is on is compared against the user's current map to decide
 * whether it cries, shows its sick effect, accepts actions and wanders. Initialize must run first,
 * since almost every other member reads mAnimalModel, mUnitController or the hooks it sets up.
 * Dispose gives the hooks back to the holder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// 家畜コントローラー
public class AnimalController : MonoBehaviour, ICommandHolderObject
{
    // 動作定数
    private const float RUN_SPEED_RATE       = 3f; // 走る時の速度係数
    /// <summary>
    /// Compared against squared distances, so 1 unit squared is also 1 unit of distance. A target
    /// that moved 0.8 units gives 0.64 and is ignored, while one that moved 1.2 units gives 1.44
    /// and triggers a new chase.
    /// </summary>
    private const float UPDATE_CHASE_RANGE    = 1f; // 再び追いかける必要がでてくる距離
    /// <summary>
    /// Given in seconds, because Update subtracts Time.deltaTime from it. The next
    /// IsMovedChaseTarget check waits until this has run out.
    /// </summary>
    private const float UPDATE_CHASE_INTERVAL_TIME = 3f; // 追跡アップデートの間隔時間
    /// <summary>
    /// Passed to ChaseDigPoint as the arrive distance, and the agent radius is added to it there.
    /// </summary>
    private const float DIG_POINT_RADIUS      = 0.5f; // 掘り起こし作業場所の半径
    /// <summary>
    /// Checked with Vector3.Distance rather than a squared value, so dig points up to 15 units away
    /// from the animal qualify.
    /// </summary>
    private const float SEARCH_DIG_DISTANCE   = 15f; // 掘り起こしポイントの探索可能な距離

    /// <summary>
    /// 家畜の現在のIDを取得
    /// </summary>
    public int Id { get { return mAnimalModel != null ? mAnimalModel.Id : -1; } }

    // 家畜の種類取得
    public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Animal; } }

    // ローカル座標を取得
    public Vector3 LocalPosition { get { return transform.localPosition; } }

    // 持っているコマンドを取得
    public ICommand[] Commands { get { return mCommands; } }

    // ユニットコントローラーを取得
    public IUnitController UnitController { get { return mUnitController; } }

    // ナビメッシュコントローラーを取得
    public INavMeshAgentController NavMeshAgentController { get { return mAgentController; } }

    /// <summary>
    /// Serialized on the prefab. Awake subscribes to its off-mesh-link callback, so it must be
    /// assigned before the object wakes.
    /// </summary>
    [SerializeField] private NavMeshAgentController mAgentController   = null; // ナビメッシュエージェントコントローラー
    /// <summary>
    /// Created per model by SetAnimalModel and parented under this transform. When the model is
    /// replaced, the old unit's GameObject is destroyed.
    /// </summary>
    private UnitController mUnitController   = null; // ユニットコントローラー
    /// <summary>
    /// Stays null until Initialize or SetAnimalModel receives a model. Most methods read it without
    /// a null check.
    /// </summary>
    private AnimalModel    mAnimalModel      = null; // 家畜のモデルデータ
    /// <summary>
    /// Built by Define.Animal.GetAnimalCommands with ExecutedCommandCallback, so running any of
    /// these commands triggers the heart effect, the wool check, the cry and the sick check.
    /// </summary>
    private ICommand[]     mCommands         = null; // 扱うコマンド配列
    /// <summary>
    /// May be left unassigned. SetCrySoundEnable and Initialize skip all sound setup when it is
    /// null.
    /// </summary>
    [SerializeField]
    private IntervalPlaySoundController mIntervalPlaySoundController = null; // インターバル定期SE再生制御

    /// <summary>
    /// 移動アクションを家畜側で動作させるか
    /// </summary>
    public bool IsAutoMoveAction {
        // Set to false while a dig is running. In that state Update stops overriding the unit's
        // animation with Walk or Idle.
        get { return mIsAutoMoveAction; }
        // EndDig sets this back to true. Any outside code that clears it must also restore it, or
        // the animal stays in its last action.
        set { mIsAutoMoveAction = value; }
    }

    /// <summary>
    /// 眠りの最中か
    /// </summary>
    private bool IsSleeping {
        // Checks the model's sleep window against the user's in-game hour, not against real time.
        get {
            // Throws if mAnimalModel is still null. CheckSleep guards against this before reading
            // the property, but SetCrySoundEnable and ChaseEnd do not.
            return mAnimalModel.CheckSleepTime(SingletonMonoBehaviour<UserManager>.Instance.User.Time.Hour);
        }
    }

    /// <summary>
    /// 追いかけているか
    /// </summary>
    public bool IsChasing { get { return mChaseTarget != null; } }

    /// <summary>
    /// 家畜モデルデータ
    /// </summary>
    public AnimalModel AnimalModel { get { return mAnimalModel; } }

    /// <summary>
    /// 自分の家や同伴フックモデルデータを取得
    /// </summary>
    public HookModel BarnHook { get { return mBarnHook; } }
    /// <summary>
    /// 家畜の妊娠を制御するフックモデルデータを取得
    /// </summary>
    public HookModel PregnantHook { get { return mPregnantHook; } }
    /// <summary>
    /// 他のフックと一時的に接続する予約フックモデルデータを取得
    /// </summary>
    public HookModel ReserveHook { get { return mReserveHook; } }

    /// <summary>
    /// Taken from the hook holder in SetUpHooks and given back in Dispose. Its Id is mirrored into
    /// the model through SetBarnHookId.
    /// </summary>
    private HookModel  mBarnHook     = null; // 自分の大家や同伴フック
    /// <summary>
    /// Only filled while the model is pregnant. When it is set, WarpHookPosition uses this hook
    /// instead of the barn hook.
    /// </summary>
    private HookModel  mPregnantHook = null; // 妊娠フック
    /// <summary>
    /// Stays null for animals 114 and 115, because TryGetReserveHook returns true without taking a
    /// hook for them.
    /// </summary>
    private HookModel  mReserveHook  = null; // 予約フック
    /// <summary>
    /// Backs IsAutoMoveAction.
    /// </summary>
    private bool       mIsAutoMoveAction = true; // 移動アクションを家畜が自動で動作させるかどうか
    /// <summary>
    /// Switched to Run while chasing at speed and reset to Walk by ChaseEnd or the arrival
    /// callback. Update plays this action whenever the agent is moving.
    /// </summary>
    private Define.Action.Id mMoveAction = Define.Action.Id.Walk; // 移動アクション

    /// <summary>
    /// When this is non-null the animal counts as chasing. While chasing, Update skips
    /// CheckDigPoint.
    /// </summary>
    private Transform  mChaseTarget  = null; // 追いかける対象
    /// <summary>
    /// Already includes the agent radius, because ChasePlayer and ChaseDigPoint add it before
    /// storing the value.
    /// </summary>
    private float      mChaseArriveDistance = 0f; // 追いかける対象への到着距離
    /// <summary>
    /// Recorded by UpdateChase at each re-route. IsMovedChaseTarget measures movement from this
    /// point.
    /// </summary>
    private Vector3    mLatestChasePosition = Vector3.zero; // 追いかける対象の最新の位置
    /// <summary>
    /// Run by the route-arrival callback only when the target has not moved since the last
    /// re-route.
    /// </summary>
    private System.Action mArrivedChaseTargetCallback = null; // 追いかける対象に到着した時のコールバック
    /// <summary>
    /// Returns true when there is no target, so any caller of UpdateChase must make sure
    /// mChaseTarget is set first.
    /// </summary>
    private bool IsMovedChaseTarget { // 追いかける対象が新しい場所に移動したかどうか
        // Compares a squared distance with UPDATE_CHASE_RANGE.
        get { return mChaseTarget == null || (mChaseTarget.position - mLatestChasePosition).sqrMagnitude > UPDATE_CHASE_RANGE; }
    }

    /// <summary>
    /// When this is true, CorrectOutOfNavmeshPosition is skipped.
    /// </summary>
    public bool IsLiftUp { get; set; } // リフトアップされているかどうか
    /// <summary>
    /// When this is true, CorrectOutOfNavmeshPosition is skipped as well.
    /// </summary>
    public bool IsRideOn { get; set; } // 人が家畜の上に乗っているか

    /// <summary>
    /// A null value means no timed move is active. While it is non-null, Update keeps playing the
    /// move animation even during sleep hours and ends the chase once the time is reached.
    /// </summary>
    private TimeModel  mMoveDurationTime   = null; // 移動開始時刻から移動を持続させる必要がある時間

    /// <summary>
    /// Supplied by Initialize. EndDig calls it with the dig point id once the dig animation has
    /// finished.
    /// </summary>
    private System.Action<int> mDigEffectCallBack        = null; // 掘り起こしエフェクトのコールバック
    /// <summary>
    /// Maps a dig point id to the Transform the animal should run to and face.
    /// </summary>
    public delegate Transform ChaseDigPointDelegate( int dig_id ); // 追跡する掘り起こしポイントの取得デリゲート
    /// <summary>
    /// Called by CheckDigPoint and StartDig with the current dig id.
    /// </summary>
    private ChaseDigPointDelegate mChaseDigPointDelegate = null; // 追跡する掘り起こしポイントの取得デリゲート
    /// <summary>
    /// Taken from the unit's components in SetAnimalModel, so it is null when no unit was created.
    /// The outline methods check for that.
    /// </summary>
    private OutlineObjectController mOutlineObjectController = null; // アウトラインのオブジェクトコントローラー

    /// <summary>
    /// Created asynchronously by CheckSickEffect, so it stays null until the factory callback runs.
    /// </summary>
    private EffectController mSickEffect            = null; // 病気エフェクト
    /// <summary>
    /// Counts down in Update. A chase re-route is only checked once it reaches zero.
    /// </summary>
    private float            mUpdateChaseIntervalTime  = 0f; // 次の追跡のアップデートまでの時間
    /// <summary>
    /// Holds -1 when no dig is running. CheckDigPoint refuses to start a new dig until EndDig
    /// resets it.
    /// </summary>
    private int              mDigId                = -1; // 掘り起こし実行中のID

    /// <summary>
    /// A one-shot request. Update handles it on the next frame and then clears it.
    /// </summary>
    private bool mIsCheckOutOfNavmesh              = false; // Navmeshの外にいるかどうかの確認が必要かどうか

    /// <summary>
    /// 家畜コントローラーの初期化
    /// </summary>
    public void Initialize( AnimalModel model, System.Action<int> dig_effect_callback, ChaseDigPointDelegate chase_dig_point )
    {
        // データモデルを単純にセット
        SetAnimalModel( model );
        // Existing callbacks are replaced only by non-null arguments, so a second Initialize with
        // nulls keeps the earlier ones.
        if( dig_effect_callback != null ) { mDigEffectCallBack = dig_effect_callback; }
        // CheckDigPoint and StartDig call this delegate without checking it for null.
        if( chase_dig_point != null ) { mChaseDigPointDelegate = chase_dig_point; }

        // 取得できていなかったら何もしない
        if( mAnimalModel == null ) { return; }

        // 家畜用のナビメッシュエージェントスリップ制御を付与しておく
        gameObject.AddComponent<AgentSlipPastController>();

        // 現在の家畜モデルの家となる場所からマップIDを算出して、家畜が現在（いるはずの）いるマップIDと同じかを判定する
        var barn_map_id   = Define.Animal.GetBarnMapId( mAnimalModel.AnimalId );
        // Derives the map from the hook id by integer division. For example, hook 1204 gives map
        // 12, while -1 means no hook and stays -1.
        var current_map_id = mAnimalModel.BarnHookId == -1 ? -1 : mAnimalModel.BarnHookId / 100;
        // A true value makes SetUpHooks take fresh hooks, and it also triggers the warp below.
        var is_different_barn_map_id = ( current_map_id != barn_map_id );

        // 一緒にいるべき他の家畜のフック、家のフック、簡易フックを生成
        // 生成に失敗したら、このゲームオブジェクトを削除してここで終わり
        if( !SetUpHooks( is_different_barn_map_id ) ) { DestroyImmediate( gameObject ); return; } 

        // 家畜の最終的な設定位置を決めて（モデルが草地判定でなく、家畜の適切な家と現在の場所のマップが違っていたら家畜来地を初期化する）
        if( !mAnimalModel.IsGrazing && is_different_barn_map_id )
        {
            // 家畜の家となるフックの位置にマップを移動
            WarpHookPosition();
            // マップの遷移も実行
            ChangedMap( barn_map_id );
        }
        else
        {
            // 家畜のモデルの位置を初期配置にする
            NavMeshAgentController.Warp( mAnimalModel.Position, false );
            // Restores the saved facing together with the saved position.
            transform.localRotation = mAnimalModel.Rotation;
        }
        
        // マップが指定されていなかったら、適切な家畜の家マップにしちゃう
        if( mAnimalModel.CurrentMapId == -1 ) { ChangedMap( barn_map_id ); }

        // 家畜の動作の設定
        if( mAnimalModel.IsPregnant )
        {
            // 妊娠中だったら動かない
            NavMeshAgentController.Stay();
            // The agent is disabled so a pregnant animal stays put. Because it is disabled,
            // WarpHookPosition sets the transform directly instead of calling Warp.
            NavMeshAgentController.SetEnabled( false );
        }
        else
        {
            // 移動できるなら適当に移動させる
            NavMeshAgentController.Wander( LocalPosition );
        }

        // インターバル定期SE再生の設定
        if( mIntervalPlaySoundController != null )
        {
            // Hands this animal's cry sound list to the controller for periodic playback.
            mIntervalPlaySoundController.Initialize( Define.Animal.GetCrySoundIds( mAnimalModel.AnimalId ) );
            // Sets the range of the gap between cries to 10 to 60.
            mIntervalPlaySoundController.SetIntervalTime( 10f, 60f );
        }

        // 刈り取り
        CheckHarvestedState();

        // ここで更新を再開する
        model.IsEnableUpdate = true;
    }
    /// <summary>
    /// 破棄時処理
    /// </summary>
    public void Dispose()
    {
        // フックを返却する
        if( mBarnHook != null ) { SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( mBarnHook.Id ); }
        // Each stored hook goes back to the holder. The fields themselves are not cleared here.
        if( mPregnantHook != null ) { SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( mPregnantHook.Id ); }
        // The reserve hook may already be null if ReturnReserveHook ran earlier or if none was
        // taken.
        if( mReserveHook != null ) { SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( mReserveHook.Id ); }
    }

    /// <summary>
    /// マップを遷移したことを通達
    /// </summary>
    /// <param name="map_id"></param>
    public void ChangedMap( int map_id )
    {
        // マップ移動データのセットと時間記録の更新
        var timeModel = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        // Records the new map together with the current in-game hour and minute.
        mAnimalModel.SetCurrentMapId( map_id, timeModel.Hour, timeModel.Minute );

        // マップ移動によってスピーカーSEが鳴っているかどうかを制御
        if( map_id == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId )
        {
            // These visible and audible cues stay on only while the animal shares the user's
            // current map.
            SetCrySoundEnable( true );
            // Does nothing if the sick effect has not been created yet. CheckSickEffect applies
            // the same map rule once the effect exists.
            SetSickEffectEnable( true );
        }
        else
        {
            // Turns the cry and the sick effect off when the animal is on a different map from the
            // user.
            SetCrySoundEnable( false );
            // Hides the sick effect along with the cry.
            SetSickEffectEnable( false );
        }
        // Suspends or resumes the unit's action acceptance using the same map comparison.
        ResetAcceptActions();

        // 特定の家畜だったらOn/OffMeshLinkによる自動ドア制御を'農場のマップ'にいる時のみにする
        if( mAnimalModel.AnimalId == 100 || mAnimalModel.AnimalId == 102 )
        {
            // This override only applies to animals 100 and 102: their automatic door opening is
            // limited to the farm map. Every other animal keeps the setting Awake gave it.
            NavMeshAgentController.SetAutoControlDoor( map_id == Define.Map.ID_FARM );
        }
    }

    /// <summary>
    /// 家畜データモデルをセットアップする
    /// </summary>
    /// <param name="model"></param>
    public void SetAnimalModel( AnimalModel model )
    {
        // The model is stored even when it is null, but then the early return below leaves the
        // unit, agent and commands untouched.
        mAnimalModel = model;

        // 家畜データが入っていなかったら何もしない
        if( mAnimalModel == null ) { return; }

        // データが入っていたら、現在のユニットデータは削除して
        // 新しいユニットデータを登録
        if( mUnitController != null ) { Destroy( mUnitController.gameObject ); }
        // The new unit is parented under this transform. Its master id picks the prefab.
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateAnimal( mAnimalModel.Master.Id, transform );

        // 依存するコンポーネントを格納
        if( mUnitController != null ) { mOutlineObjectController = mUnitController.GetComponent<OutlineObjectController>(); }

        // ユニットデータを入れていたら、合わせて登場位置への設定
        if( mAgentController != null )
        {
            // The radius comes from the master id. ChasePlayer and ChaseDigPoint add it to their
            // arrive distances.
            mAgentController.SetAgentRadius( Define.Animal.GetNavmeshAgentRadius( mAnimalModel.Master.Id ) );
            // This base speed is the walking speed. Running multiplies it by RUN_SPEED_RATE, so a
            // base of 2 runs at 6.
            mAgentController.SetSpeed( mAnimalModel.MoveSpeed );
            // Warp is called without checking whether the agent is enabled, unlike
            // WarpHookPosition.
            mAgentController.Warp(mAnimalModel.Position, false);
            // Applies the model's saved rotation.
            transform.localRotation = mAnimalModel.Rotation;
        }

        // 病気の状態に合わせて病気エフェクトを生成
        CheckSickEffect();

        // コマンドを作成
        mCommands    = Define.Animal.GetAnimalCommands( mAnimalModel, this, ExecutedCommandCallback );
    }
    /// <summary>
    /// 家畜のフックの位置へ移動させる
    /// </summary>
    public void WarpHookPosition()
    {
        // The map, position and forward direction are all taken from a single hook, so they always
        // describe the same spot.
        var map_id   = 0;
        var position = Vector3.zero;
        var forward  = Vector3.zero;
        // The pregnant hook takes priority. The chosen hook must be non-null, which SetUpHooks
        // makes sure of for a pregnant model.
        if( mAnimalModel.IsPregnant )
        {
            // 妊娠中だったら妊娠フックからとる
            map_id   = mPregnantHook.MapId;
            // Uses the pregnant hook's position.
            position = mPregnantHook.Position;
            // Uses the pregnant hook's fixed facing direction.
            forward  = mPregnantHook.FixDirection;
        }
        else
        {
            // そうじゃなかったら大家フックからとる
            map_id   = mBarnHook.MapId;
            // Uses the barn hook's position.
            position = mBarnHook.Position;
            // Uses the barn hook's fixed facing direction.
            forward  = mBarnHook.FixDirection;
        }

        // ナビメッシュエージェントに対する指示でワープさせる
        if( mAgentController.IsEnabled() ) { mAgentController.Warp( position, false ); }
        else                               { mAgentController.transform.position = position; }

        // 見る向きの設定
        mAgentController.transform.LookAt( LocalPosition + forward );

        // マップの遷移も実行
        ChangedMap( map_id );
    }
    /// <summary>
    /// 子のフックの設定
    /// </summary>
    public void SetPregnantHook( HookModel hook )
    {
        // フックと、フックIDそれぞれ格納
        mPregnantHook = hook;
        // The model stores -1 when the hook is cleared, which SetUpHooks reads as no pregnant
        // hook.
        mAnimalModel.SetPregnantHookId( ( hook == null ) ? -1 : hook.Id );
    }

    /// <summary>
    /// 予約フックが取得できるか
    /// </summary>
    public bool TryGetReserveHook()
    {
        // These two animal ids always succeed without reserving anything, so mReserveHook keeps
        // whatever it held before.
        if(mAnimalModel.AnimalId == 114 ||
            mAnimalModel.AnimalId == 115)
        {
            // Returns true without taking a hook.
            return true;
        }
        // 予約フックを取得して予約する
        if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( Define.Animal.GetBarnMapId( mAnimalModel.AnimalId ), Define.Hook.Attribute.None, out mReserveHook, Define.Hook.Attribute.Fix ) ) { return false; }
        // On success, mReserveHook holds a hook from the animal's barn map, taken with the same
        // query SetUpHooks uses for the barn hook.
        return true;
    }
    /// <summary>
    /// 予約フックを返却
    /// </summary>
    public void ReturnReserveHook()
    {
        // The null check lets this be called again safely after the hook has been returned or when
        // none was taken.
        if( mReserveHook == null ) { return; }
        // Gives the hook back to the holder.
        SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( mReserveHook.Id );
        // Clearing the field stops Dispose from returning the same hook a second time.
        mReserveHook = null;
    }

    /// <summary>
    /// 刈り取りチェック
    /// </summary>
    public void CheckHarvestedState()
    {
        // Animals whose unit has no wool node are skipped entirely.
        var woolTransform = mUnitController.GetNode( UnitNodeHolder.TypeEnum.msh_wool );
        // Only units with a wool node go any further.
        if( woolTransform != null )
        {
            // The wool mesh is hidden once the model is harvested.
            if( mAnimalModel.IsHarvested )
            {
                // Deactivates the wool object.
                SystemUtility.Deactivate( woolTransform.gameObject );
            }
            else
            {
                // Shows the wool again.
                SystemUtility.Activate( woolTransform.gameObject );
                // Forces the outline off. This requires mOutlineObjectController, which is only
                // set when the unit exists.
                mOutlineObjectController.ForcedHide();
            }
        }
    }
    /// <summary>
    /// 散歩先のマップへ移動させる
    /// </summary>
    public void WanderMap()
    {
        // Without a configured wander map list, the animal does not move.
        var wander_map_ids = Define.Animal.WANDER_MAP_IDS;
        // Stops when the list is null.
        if( wander_map_ids == null ) { return; }

        // 散歩先のマップを適当に決める
        Random.InitState( Time.frameCount );
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // Length-1 can be picked. Calls in the same frame pick the same map, because the global
        // seed was reset to the frame count.
        var map_id = wander_map_ids[ Random.Range( 0, wander_map_ids.Length ) ];

        // 散歩先のフックの位置へ移動して、到着したら近くを歩き回る
        HookModel hook = null;
        // The hook is borrowed only for its position, and it is returned right after the route is
        // issued.
        if( SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( map_id, Define.Hook.Attribute.None, out hook, Define.Hook.Attribute.None ) )
        {
            // Routes from the animal's recorded map to the hook on the chosen map.
            NavMeshAgentController.GoToDestination(
                SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination( mAnimalModel.CurrentMapId, map_id, hook.Position ),
                () =>
                {
                    // On arrival, the destination is cleared and the animal wanders around where
                    // it stopped.
                    NavMeshAgentController.ClearDestination();
                    // Wanders around the animal's current position.
                    NavMeshAgentController.Wander( LocalPosition );
                }
                );
            // Returning the hook here means it does not stay reserved while the animal travels.
            SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( hook.Id );
        }
    }
    /// <summary>
    /// 家へ帰らせる
    /// </summary>
    public void GoBackHome()
    {
        // Does nothing when no barn hook was acquired.
        if( mBarnHook == null ) { return; }

        // Routes across maps from the animal's recorded map to the barn hook.
        NavMeshAgentController.GoToDestination(
            SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination( mAnimalModel.CurrentMapId, mBarnHook.MapId, mBarnHook.Position ),
            () =>
            {
                // 到着したら回避設定を戻して、家の近くを歩き回る
                NavMeshAgentController.ResetAvoidancePriority();
                // Undoes any avoidance changes made for the trip.
                NavMeshAgentController.ResetObstacleAvoidanceType();
                // Ending any timed move here means Update resumes its sleep check once the animal
                // is home.
                ClearMoveDuration();
                // Clears the finished destination.
                NavMeshAgentController.ClearDestination();
                // Wanders around the barn hook rather than the arrival point.
                NavMeshAgentController.Wander( mBarnHook.Position );
            }
            );
    }

    /// <summary>
    /// ナビメッシュエリアにいるかの確認
    /// </summary>
    public void CheckOutOfNavmesh() {
        // Only sets a flag. Update performs the check on the next frame.
        mIsCheckOutOfNavmesh = true;
    }
    /// <summary>
    /// Cancels a pending request before Update can act on it.
    /// </summary>
    public void DontCheckOutOfNavmesh() {
        // Clears the request flag.
        mIsCheckOutOfNavmesh = false;
    }

    /// <summary>
    /// アウトラインを表示
    /// </summary>
    public void ShowOutline()
    {
        // Does nothing when the unit has no outline controller.
        if( mOutlineObjectController != null )
        {
            // The component is enabled before Show, because HideOutline only calls Hide and leaves
            // it enabled.
            mOutlineObjectController.enabled = true;
            // Shows the outline.
            mOutlineObjectController.Show();
        }
    }
    /// <summary>
    /// アウトラインを非表示
    /// </summary>
    public void HideOutline()
    {
        // Hides the outline but leaves the component enabled.
        if( mOutlineObjectController != null ) { mOutlineObjectController.Hide(); }
    }
    /// <summary>
    /// 先に実行したい初期化システムをセット
    /// </summary>
    private void Awake()
    {
        // NavmeshからOn/OffMeshLinkで侵入した際に自動で扉を開けるように制御する
        NavMeshAgentController.SetAutoControlDoor( true );

        // エージェントにマップ通過完了時のコールバックを設定することで、マップが遷移したことを通達できるようにする
        mAgentController.OnOffMeshLinkCallback += ( int from_map_id, int to_map_id ) =>
        {
            // Crossing an off-mesh link between maps is reported as a map change. This keeps the
            // model's map, sound, effect and door settings in line with where the agent actually
            // is.
            ChangedMap( to_map_id );
        };
    }
    /// <summary>
    /// アップデート
    /// </summary>
    private void Update()
    {
        // Navmeshチェック必要要求フラグの確認
        if( mIsCheckOutOfNavmesh ) {
            // 妊娠中/リフトアップ/騎乗時には実行しない
            if( !mAnimalModel.IsPregnant && !IsLiftUp && !IsRideOn ) { CorrectOutOfNavmeshPosition(); }

            // 流れに関わらず解除
            mIsCheckOutOfNavmesh = false;
        }

        // 情報の更新
        // 演算順序の影響で順番を調整しなくてはならない
        if( mAnimalModel != null )
        {
            // Nothing is copied until Initialize sets IsEnableUpdate at its end. This keeps the
            // transform's pre-warp position from overwriting the model's saved position.
            if( mAnimalModel.IsEnableUpdate )
            {
                // Keeps the model's stored position in sync with the transform.
                mAnimalModel.Position = transform.localPosition;
                // Keeps the model's stored rotation in sync with the transform.
                mAnimalModel.Rotation = transform.localRotation;
            }
        }

        // All chase, dig and wander handling below needs both the unit and the agent.
        if( mUnitController != null && mAgentController != null )
        {
            // While this is false, for example during a dig, the sleep check, the move and idle
            // animations and the duration timeout are all skipped.
            if( mIsAutoMoveAction )
            {
                // 移動持続判定を満たしておらず
                // 移動の行き先が設定されていない時
                // 眠っている間は動かない
                if( ( mChaseTarget == null && mMoveDurationTime == null && !mAgentController.IsGoToDestination() ) && CheckSleep() ) { return; }

                // アクション操作
                if( mAgentController.IsMove() ) { mUnitController.PlayAction( mMoveAction, Define.Action.TRANSITION_DURATION ); }
                else                            { mUnitController.PlayAction( Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION ); }

                // 移動持続時間を設定している間はプレイヤーからの追跡をすり抜けて移動アクションを持続させる
                if( mMoveDurationTime != null )
                {
                    // Once the difference between the current in-game time and the stored end time
                    // reaches zero or below, the timed move is over.
                    if( SingletonMonoBehaviour<UserManager>.Instance.User.Time.GetDiffDateTimeMinutes( mMoveDurationTime ) <= 0 )
                    {
                        // Clears the timed move first.
                        ClearMoveDuration();
                        // Ends the timed move and any chase together.
                        ChaseEnd();
                    }
                }
            }

            // 追跡している時
            if( mChaseTarget != null )
            {
                // 追跡アップデートの間隔時間が設定されているなら設定を進める
                if( 0 < mUpdateChaseIntervalTime )
                {
                    // Counts down in real seconds. A new UPDATE_CHASE_INTERVAL_TIME of 3 means
                    // about 180 frames at 60 fps before the target's movement is checked again.
                    mUpdateChaseIntervalTime -= Time.deltaTime;

                    // 追跡アップデートの間隔が0以下になったので、追跡を次へ進める
                    if( mUpdateChaseIntervalTime <= 0 ) { mUpdateChaseIntervalTime = 0f; }
                }
                else
                {
                    // 追跡アップデートの間隔が0になっていたら
                    // 追跡対象が移動していたら、追跡を次へ進める
                    if( IsMovedChaseTarget ) { UpdateChase(); }
                }
            }
            
            // 掘り起こしポイントのチェック
            if( mChaseTarget == null )
            {
                // Digging is only considered when the animal is not chasing anything.
                CheckDigPoint();
            }

            // マップの状態に合わせて自動操作制御を上げ下げ
            NavMeshAgentController.SetNoWander( mAnimalModel.CurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId );
        }
    }

    /// <summary>
    /// 依存フックのセットアップ
    /// </summary>
    /// <returns>成功かどうか</returns>
    private bool SetUpHooks( bool is_new )
    {
        // 家畜の使用した家となるフックの取得
        var barn_map_id = Define.Animal.GetBarnMapId( mAnimalModel.AnimalId );
        // A fresh barn hook is taken when the animal is placed on a map other than its barn map,
        // or when it has no saved hook.
        if( is_new || mAnimalModel.BarnHookId == -1 )
        {
            // データなしの状態で初期化されるか、マップが異なる状態で対応フックがない状態なら
            // 家畜本家の判定が入ったフックで新しいフックを作る
            if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( barn_map_id, Define.Hook.Attribute.None, out mBarnHook, Define.Hook.Attribute.Fix ) ) { return false; }
            // Saves the new hook's id to the model.
            mAnimalModel.SetBarnHookId( mBarnHook.Id );
        }
        else
        {
            // ロードされる状態なら存在を確認して、取得できなかったものは家とるための無難なフックを再設定する
            if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( mAnimalModel.BarnHookId, out mBarnHook ) )
            {
                // A saved hook id that the holder no longer has falls back to a fresh hook from
                // the barn map. If that also fails, the method returns false and Initialize
                // destroys the object.
                if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( barn_map_id, Define.Hook.Attribute.None, out mBarnHook, Define.Hook.Attribute.Fix ) ) { return false; }
                // Saves the replacement hook's id to the model.
                mAnimalModel.SetBarnHookId( mBarnHook.Id );
            }
        }

        // 妊娠していたら妊娠フックをとる
        if( mAnimalModel.IsPregnant )
        {
            // The pregnant hook follows the same pattern as the barn hook, but it is queried with
            // the Fix attribute.
            if( is_new || mAnimalModel.PregnantHookId == -1 )
            {
                // データなしの状態で初期化されるか、維持できているが妊娠フックがない状態なら
                // 妊娠フックのプレハブを使って妊娠フックを作り直す
                // 単一フックでもリセットできる代替フックがない時はエラーで終了
                if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( barn_map_id, Define.Hook.Attribute.Fix, out mPregnantHook ) ) { return false; }
                // Saves the pregnant hook's id to the model.
                mAnimalModel.SetPregnantHookId( mPregnantHook.Id );
            }
            else
            {
                // ロードされる状態なら存在を確認して、取得できなかったものはリセットできる様に代替フックを再設定する
                // 代替フックを取得できない時はエラーで終了
                if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( mAnimalModel.PregnantHookId, out mPregnantHook ) )
                {
                    // Falls back to a fresh pregnant hook when the saved id is no longer held.
                    if( !SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.TryGetHook( barn_map_id, Define.Hook.Attribute.Fix, out mPregnantHook ) ) { return false; }
                    // Saves the replacement pregnant hook's id to the model.
                    mAnimalModel.SetPregnantHookId( mPregnantHook.Id );
                }
            }
        }

        // On success, a barn hook is always set, and a pregnant hook is also set when the model is
        // pregnant.
        return true;
    }

    /// <summary>
    /// 寝るかチェック
    /// </summary>
    private bool CheckSleep()
    {
        // 取得できていなかったら寝ない
        if( mAnimalModel == null ) { return false; }

        // 寝る時間なら寝る
        if( IsSleeping )
        {
            // The sleep sequence only starts when neither Sleep nor Sleeping is already playing,
            // so repeated calls each frame do not restart it.
            if( mUnitController != null && !mUnitController.IsPlaying( Define.Action.Id.Sleeping ) && !mUnitController.IsPlaying( Define.Action.Id.Sleep ) )
            {
                // 寝ていなければ寝て動きを止める
                mUnitController.PlayAction( Define.Action.Id.Sleep, Define.Action.TRANSITION_DURATION, () => { mUnitController.PlayAction( Define.Action.Id.Sleeping, Define.Action.TRANSITION_DURATION ); } );
                // Stay is only called on an enabled agent.
                if( NavMeshAgentController != null && NavMeshAgentController.IsEnabled() )
                {
                    // Stops the agent so the animal does not walk while it sleeps.
                    NavMeshAgentController.Stay();
                    // Calls Stay on the agent again.
                    NavMeshAgentController.Stay();
                }
                // SetCrySoundEnable forces the sound off anyway while IsSleeping is true.
                SetCrySoundEnable( false );
            }
            // A true result makes Update return early, so no move animation replaces the sleep
            // animation.
            return true;
        }
        else
        {
            // 起きる時間

            // 寝ている状態なら起きて歩き回る
            if( mUnitController != null )
            {
                // Only an animal actually in the Sleeping loop goes through the wake-up sequence.
                if( mUnitController.IsPlaying( Define.Action.Id.Sleeping ) )
                {
                    // Plays Wakeup first. Idle, the cry and wandering follow only when it
                    // finishes.
                    mUnitController.PlayAction( Define.Action.Id.Wakeup, Define.Action.TRANSITION_DURATION,
                        () =>
                        {
                            // Returns to Idle once Wakeup has finished.
                            mUnitController.PlayAction( Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION );
                            // A pregnant animal stays in place after waking.
                            if( !mAnimalModel.IsPregnant && NavMeshAgentController != null )
                            {
                                // The cry resumes only if the animal is on the user's map.
                                if( mAnimalModel.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId )
                                {
                                    // Turns the cry back on.
                                    SetCrySoundEnable( true );
                                }
                                // Wanders around the spot where the animal woke.
                                NavMeshAgentController.Wander( LocalPosition );
                            }
                        }
                        );
                    // Update still skips movement during the frame that wake-up starts.
                    return true;
                }
                else
                {
                    // Movement stays blocked until the Wakeup action has finished.
                    if( mUnitController.IsPlaying( Define.Action.Id.Wakeup ) ) { return true; }
                }
            }
        }

        // A false result lets Update run the normal move and idle handling.
        return false;
    }

    /// <summary>
    /// ハートエフェクトの再生
    /// </summary>
    private void PlayLoveEffect()
    {
        // ハートエフェクトの再生
        SingletonMonoBehaviour<EffectFactory>.Instance.Create( 
            mAnimalModel.StressValue < 50 ? Define.Animal.LOVE_EFFECT_ID : Define.Animal.BAD_CONDITION_EFFECT_ID,
            ( effect ) => {
                // A failed effect creation is ignored.
                if( effect == null ) { return; }
                // Places the effect at the unit's Top_Fix node.
                effect.SetPosition( mUnitController.GetNode( UnitNodeHolder.TypeEnum.Top_Fix ).position );
                // Plays the effect.
                effect.Play( true );
            },
            false );
    }

    /// <summary>
    /// 鳴き声の再生を行う
    /// </summary>
    private void PlayTalkCrySound()
    {
        // The sound id depends on the species and whether the animal is healthy.
        var se_id = Define.Animal.GetTalkCrySoundId( mAnimalModel.AnimalId, mAnimalModel.IsGoodHealth );
        // An id of zero or less means there is no cry to play.
        if( se_id <= 0 ) { return; }

        // 効果音の再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(se_id);
    }

    /// <summary>
    /// コマンドが実行された時
    /// </summary>
    private void ExecutedCommandCallback()
    {
        // ハートの表示処理
        PlayLoveEffect();
        // 刈り取られているか
        CheckHarvestedState();

        // Plays the cry after the effect and the wool check.
        PlayTalkCrySound();
        // Rechecks sickness, since the command may have changed the model's IsSick.
        CheckSickEffect();
    }

    /// <summary>
    /// 追いかける対象の位置が移動した時の処理
    /// </summary>
    private void UpdateChase()
    {
        // Takes the unit vector from the target toward the animal. For example, an animal at
        // (10,0,0), a target at (0,0,0) and an arrive distance of 1.5 give a destination of
        // (1.5,0,0).
        Vector3 offsetPoint = ( transform.position - mChaseTarget.position ).normalized;
        // Records where the target was at this re-route.
        mLatestChasePosition = mChaseTarget.position;
        // The route goes from the animal's map to the user's current map, so chase targets are
        // expected to be on the user's map.
        NavMeshAgentController.GoToDestination(
            SingletonMonoBehaviour<RouteManager>.Instance.GetRouteToDestination( mAnimalModel.CurrentMapId,
                SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId,
                mLatestChasePosition + offsetPoint * mChaseArriveDistance
                ),
            () =>
            {
                // 追いかけ対象が移動していたら、再び追いかけるようにする
                if( IsMovedChaseTarget ) { UpdateChase(); }
                else
                {
                    // The arrival callback runs only when the target stayed within range of its
                    // recorded position.
                    if( mArrivedChaseTargetCallback != null ) { mArrivedChaseTargetCallback(); }
                }
            }
            );

        // 次のアップデートへと進める間隔時間を設定
        mUpdateChaseIntervalTime = UPDATE_CHASE_INTERVAL_TIME;
    }

    /// <summary>
    /// プレイヤーを追いかける
    /// </summary>
    /// <param name="target">追いかける対象</param>
    /// <param name="arrive_distance">到着とみなす距離</param>
    /// <param name="is_run">走って追いかけるか</param>
    /// <param name="arrived_callback">到着時のコールバック</param>
    public void ChasePlayer( Transform target, float arrive_distance, bool is_run = false, System.Action arrived_callback = null )
    {
        // Setting the target makes Update start its interval and movement checks.
        mChaseTarget = target;
        // The agent radius is added so that distances count from the animal's edge. An arrive
        // distance of 1 with a radius of 0.5 becomes 1.5.
        mChaseArriveDistance = arrive_distance + NavMeshAgentController.GetAgentRadius();
        // Replaces any earlier arrival callback.
        mArrivedChaseTargetCallback = arrived_callback;
        // Only a running chase changes the move action and speed.
        if( is_run )
        {
            // Switches the move action to Run.
            mMoveAction = Define.Action.Id.Run;
            // Runs at three times the base speed.
            NavMeshAgentController.SetSpeed( mAnimalModel.MoveSpeed * RUN_SPEED_RATE );
            // The restore step can only be attached to an existing callback.
            if( mArrivedChaseTargetCallback != null )
            {
                // Added after the caller's callback, so it runs after the caller's. Without a
                // caller callback, the speed stays at run speed until ChaseEnd.
                mArrivedChaseTargetCallback += () =>
                {
                    // 到着したら歩きに戻す
                    mMoveAction = Define.Action.Id.Walk;
                    // Returns to the base walking speed.
                    NavMeshAgentController.SetSpeed( mAnimalModel.MoveSpeed );
                };
            }
        }
        // Issues the first route at once, rather than waiting for the next interval check.
        UpdateChase();
    }

    /// <summary>
    /// 追跡対象に追い付いたのでリセットする
    /// </summary>
    public void ChaseEnd()
    {
        // 追いかけ対象はナシ
        mChaseTarget = null;
        // Dropping the callback keeps a route that is still in progress from firing it later.
        mArrivedChaseTargetCallback    = null;
        // 追いかけている時移動アクションはランになることがあるのでリセット
        mMoveAction = Define.Action.Id.Walk;
        // The destination, speed and wandering are only reset when the agent is enabled. The
        // target, callback and move action are cleared regardless.
        if( NavMeshAgentController.IsEnabled() )
        {
            // Clears the chase destination.
            NavMeshAgentController.ClearDestination();
            // 歩きに戻す
            NavMeshAgentController.SetSpeed( mAnimalModel.MoveSpeed );

            // 家畜の場合は近くの適当な場所へ移動
            if( IsSleeping == false )
            {
                // A sleeping animal is not sent off to wander.
                NavMeshAgentController.Wander( LocalPosition );
            }
        }
    }

    /// <summary>
    /// 移動開始時刻から移動を持続させる必要がある時間を設定
    /// </summary>
    /// <param name="duration">持続時間</param>
    public void SetMoveDuration( int duration )
    {
        // 移動開始時刻を保存
        TimeModel nowTimeModel = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
        // Builds a separate TimeModel from the current in-game time and then advances that one.
        // For example, a duration of 30 sets the end time 30 minutes ahead.
        mMoveDurationTime = new TimeModel( nowTimeModel );

        // 移動を持続させる必要がある時間を足して現在の時刻から差分が生まれるようにしておく
        mMoveDurationTime.AdvanceMinutes( duration );
    }

    /// <summary>
    /// 移動持続時間をクリア
    /// </summary>
    public void ClearMoveDuration()
    {
        // A null value makes Update treat the animal as having no timed move.
        mMoveDurationTime = null;
    }

    /// <summary>
    /// 音のオン/オフ
    /// </summary>
    /// <param name="is_enable"></param>
    public void SetCrySoundEnable(bool is_enable)
    {
        // 定期再生SE制御がセットされていない場合は処理しない
        if( mIntervalPlaySoundController == null ) { return; }
        
        // 眠りについている場合は鳴かない
        mIntervalPlaySoundController.enabled = IsSleeping ? false : is_enable;
    }

    /// <summary>
    /// 家畜状態の更新
    /// </summary>
    public void ResetAcceptActions() {
        // Compares against the user's CurrentMap.Id.
        if( mAnimalModel.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Id ) {
            // Resumes action acceptance on the user's map.
            UnitController.ResumeAcceptingActions();
        }
        else {
            // Suspends action acceptance on any other map.
            UnitController.SuspendAcceptingActions();
        }
    }

    /// <summary>
    /// 病気エフェクトのオン/オフ復旧チェック
    /// </summary>
    public void CheckSickEffect() {
        // Keeps the sick effect matching the model's IsSick flag.
        if( mAnimalModel.IsSick ) {
            // Only creates an effect when none exists yet.
            if( mSickEffect == null ) {
                // The effect arrives in a callback, so mSickEffect stays null until then.
                SingletonMonoBehaviour<EffectFactory>.Instance.Create(
                    (int)Define.Effect.Id.Sick,
                    ( effect ) => {
                        // A failed creation leaves the animal without a sick effect.
                        if( effect == null ) { return; }
                        // Stores the new effect.
                        mSickEffect = effect;
                        // Parented under the Top_Fix node with worldPositionStays set to false, so
                        // the effect follows the unit.
                        effect.transform.SetParent( mUnitController.GetNode( UnitNodeHolder.TypeEnum.Top_Fix ), false );
                        // Places the effect at the node's origin.
                        effect.SetLocalPosition( Vector3.zero );
                        // Plays the effect.
                        effect.Play( true );
                        // Applies the same map rule as ChangedMap, because the animal may have
                        // changed maps while the effect was being created.
                        SetSickEffectEnable( mAnimalModel.CurrentMapId == SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId );
                    },
                    false
                );
            }
        } else {
            // Removes the effect once the animal is no longer sick.
            if( mSickEffect != null ) {
                // Removes the effect.
                mSickEffect.Remove();
                // Clearing the field lets a later illness create the effect again.
                mSickEffect = null;
            }
        }
    }
    /// <summary>
    /// 病気エフェクトのオン/オフ制御
    /// </summary>
    /// <param name="is_enable"></param>
    public void SetSickEffectEnable( bool is_enable ) {
        // Called before the effect exists, this does nothing.
        if( mSickEffect == null ) { return; }

        // Activates or deactivates the effect object.
        if( is_enable ) { SystemUtility.Activate( mSickEffect ); }
        else            { SystemUtility.Deactivate( mSickEffect ); }
    }

    /// <summary>
    /// 掘り起こしポイントの確認とセットアップ
    /// </summary>
    private void CheckDigPoint()
    {
        // 掘り起こしを行う家畜以外だったら掘らない
        if( mAnimalModel.AnimalId != 100 ) { return; }

        // 現在持ち上げ実行中かどうか、持ち上げ実行中なら動かない
        if( mUnitController.PlayedActionId == Define.Action.Id.Lift ) { return; }

        // 家畜が現在いるマップが異なっていたら、掘らない
        if( mAnimalModel.CurrentMapId != SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId ) { return; }

        // 掘り起こし中は動かない
        if( mDigId != -1 ) { return; }

        // ステータス値の取得
        var animal_models     = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals( new [] { 100 } );

        // 掘り起こしポイントの探索
        // 周辺の探索可能な範囲にいる掘り起こしポイントを探して、一つでも見つけたらその掘り起こしポイントを掘る処理を行う
        var dig_point_models  = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Digs;
        // A map without dig data stops the search.
        if( dig_point_models == null ) { return; }
        // At most one dig starts per frame, because the loop breaks after the first success.
        for( int i = 0; i < dig_point_models.Length; ++i )
        {
            // 既に探索済みの掘り起こしポイントなら飛ばす
            if( dig_point_models[ i ].SearchDig ) { continue; }

            // 家畜が現在いるマップが異なっていたら、無視する
            if( mAnimalModel.CurrentMapId != dig_point_models[i].MapId ) { continue; }

            // 掘り起こしポイントへのそれなりに近い距離でないなら次の掘り起こしポイントを見る
            var dist = Vector3.Distance( transform.position, dig_point_models[ i ].Position );
            // Points more than 15 units away are skipped.
            if( dist > SEARCH_DIG_DISTANCE ) { continue; }

            // 探索済みに移行
            dig_point_models[ i ].SearchDig = true;

            // 掘り起こし成功判定が入っていない掘り起こしポイントなら何もしない
            if( !dig_point_models[ i ].IsDigSuccess( animal_models[ 0 ].AffectionDegreeRate / 2 ) ) { continue; }

            // 掘り起こしアイテムを決めとく
            dig_point_models[ i ].DecideDigItem( animal_models[ 0 ].AffectionDegreeRate / 2 );

            // 掘り起こし中のIDを保持
            mDigId = dig_point_models[i].Id;

            //掘る処理開始
            ChaseDigPoint( mChaseDigPointDelegate( dig_point_models[ i ].Id ),DIG_POINT_RADIUS,true);

            // 終了
            break;
        }
    }

    /// <summary>
    /// 掘り起こし処理を行う場所に移動する
    /// </summary>
    /// <param name="target_dig_point"></param>
    /// <param name="arrive_distance"></param>
    /// <param name="is_run"></param>
    private void ChaseDigPoint( Transform target_dig_point, float arrive_distance, bool is_run ) {
        // Reuses the chase machinery with the dig point's Transform as the target.
        mChaseTarget = target_dig_point;
        // For a dig, the arrive distance becomes 0.5 plus the agent radius.
        mChaseArriveDistance = arrive_distance + NavMeshAgentController.GetAgentRadius();
        // CheckDigPoint always passes true, so the dig arrival callback is always set.
        if( is_run ) {
            // Switches the move action to Run.
            mMoveAction = Define.Action.Id.Run;
            // Runs at three times the base speed.
            NavMeshAgentController.SetSpeed( mAnimalModel.MoveSpeed * RUN_SPEED_RATE );
            // Assigned rather than added, so it replaces any earlier callback.
            mArrivedChaseTargetCallback = () => {
                // Turns off automatic actions so Update does not replace Idle2 and Dig with Walk
                // or Idle.
                mIsAutoMoveAction = false;
                // Plays the cry on arrival.
                PlayTalkCrySound();
                // Plays Idle2 first. StartDig only runs once Idle2 has finished.
                mUnitController.PlayAction( Define.Action.Id.Idle2, Define.Action.TRANSITION_DURATION, () => {
                    StartDig();
                });
                // Restores walking speed before ending the chase.
                NavMeshAgentController.SetSpeed( mAnimalModel.MoveSpeed );
                // Clears the target and callback, so Update stops chasing while the dig animation
                // plays.
                ChaseEnd();
            };
        }
        // Issues the first route to the dig point.
        UpdateChase();
    }
    /// <summary>
    /// Reads mDigId, so it must run before EndDig resets that id to -1.
    /// </summary>
    private void StartDig() {
        // Gets the direction from the animal to the dig point.
        Vector3 dir = ( mChaseDigPointDelegate(mDigId).localPosition - transform.localPosition ).normalized;
        // Removes vertical tilt so the animal only turns around the vertical axis.
        dir.y = 0;
        // Builds the rotation that faces the dig point.
        var target_quaternion = Quaternion.LookRotation( dir );
        // A single call turns at most 270 times deltaTime degrees, which is 5.4 degrees at a
        // deltaTime of 0.02.
        transform.localRotation = Quaternion.RotateTowards( transform.localRotation, target_quaternion, Time.deltaTime * 270 );
        // Plays Dig. EndDig runs only when Dig has finished.
        mUnitController.PlayAction( Define.Action.Id.Dig, Define.Action.TRANSITION_DURATION,
            () => {
                // Finishes the dig.
                EndDig();
            }
            );
    }
    /// <summary>
    /// Runs when the Dig action completes and closes the dig started in CheckDigPoint.
    /// </summary>
    private void EndDig() {
        // game dataのログは処理が複雑なため個別作成
        var farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.FarmTop ) as FarmTopUIController;
        // The log entry is only added when the FarmTop UI is present.
        if( farm_top_ui_controller != null ) {
            // Formats the narration text with the animal's nickname.
            var text = string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0040 ), mAnimalModel.NickName );
            // Adds the entry to the farm log.
            farm_top_ui_controller.AddLogRequest( text );
        }

        // Lets Update drive the animal's animations again.
        mIsAutoMoveAction = true;
        // Passes the finished dig point's id out before the id is cleared.
        mDigEffectCallBack(mDigId);
        // 掘り起こしリクエストが終わったので初期化
        mDigId       = -1;        
    }

    /// <summary>
    /// Navmesh上にいるかどうか確認して、いないなら座標を補正
    /// </summary>
    private void CorrectOutOfNavmeshPosition()
    {
        // Asks the agent for the nearest usable position to the animal.
        var available_position = mAgentController.GetAvailablePosition( LocalPosition );

        // 利用できる位置がそれなりに遠くにあったら、座標を補正する
        if( ( available_position - LocalPosition ).sqrMagnitude > UPDATE_CHASE_RANGE )
        {
            // NavmeshAgentを切って、ワープして、再開する
            mAgentController.SetEnabled( false );

            // 草地にいる場合は草地家畜場へワープ
            if( mAnimalModel.IsGrazing )
            {
                // A grazing animal is moved to the last point on the route from its current map to
                // its barn map.
                var route = SingletonMonoBehaviour<RouteManager>.Instance.GetRoute( mAnimalModel.CurrentMapId, Define.Animal.GetBarnMapId( mAnimalModel.AnimalId ) );
                // Stops when no route exists.
                if( route == null ) { return; }
                // Moves the animal to the route's last point.
                mAgentController.Warp( route.LatestRoutePoint.Position, false );
            }
            else
            {
                // Because the agent was just disabled, WarpHookPosition sets the transform
                // directly and also reruns ChangedMap.
                WarpHookPosition();
            }
            // Turns the agent back on after the move.
            mAgentController.SetEnabled( true );
        }
    }
}
