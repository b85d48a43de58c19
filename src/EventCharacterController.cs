/*
 * Drives one event actor (the player, an NPC, an animal or a bug) by pairing a created or found
 * unit with a NavMeshAgentController; one of the four Initialize methods has to run first, because
 * they set the unit, name, base speed and NavMesh area costs. Movement calls go to the agent and
 * motions go to the unit, while Update each frame advances the loop-move helper, turns toward the
 * look-at target and fades NPC units that cross the BoundsManager bounds. The second class runs
 * the loop moves between two points: each arrival raises a flag, Update waits for the agent to
 * stop and for the interval to pass, then starts the next leg through the callback that
 * SetLoopType chose. The loop helper is created lazily by the SetLoopMove setters, and
 * StartLoopMove does nothing until one of them has run.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

/// <summary>
/// イベント操作のキャラクタコントローラです.
/// </summary>
public class EventCharacterController : MonoBehaviour {
    /// <summary>
    /// Every NavMesh area gets this same cost, so path planning weighs all area types alike.
    /// </summary>
    private const float NAVMESH_AREA_MIN_COST = 1.0f;

    /// <summary>
    /// Inspector field; Awake fills it from the same GameObject when left empty, and
    /// InitializePlayer looks it up again with GetComponent.
    /// </summary>
    [SerializeField]
#pragma warning disable 0649	//  代入していないという警告を無視
    private NavMeshAgentController mAgentController;
#pragma warning restore 0649	//  代入していないという警告を無視
    private UnitController mUnitController;   // ユニット
    private UnitController mBagController;    // 座布団
    private int mId;    // ID
    private string mTalkerName; // キャラクタ名
    private int mTalkerLikabilityDegreeRate;    // 好感度
    private FootStepController mFootStepController;
    private EventCharacterLoopMoveController mLoopMoveController;
    private Transform mLookAtTarget;    // 指定した方向に向く
    private float mDefaultMoveSpeed;    // 開始時の移動速度
    private bool mIsPlayer; // プレイヤー
    /// <summary>
    /// True only after InitializeNpc, which makes Update fade the unit in or out as it enters or
    /// leaves the bounds.
    /// </summary>
    private bool mIsFadeUnit;
    /// <summary>
    /// Last bounds result, so Update fades only when the result changes and not on every frame.
    /// </summary>
    private bool mIsOnGroundPrev;
    /// <summary>
    /// Destination and callback from the last GoToDestination, kept so FinishGoToDestination can
    /// jump there and fire the callback itself.
    /// </summary>
    private Vector3 mDestination;
    private Action mArriveCallback;

    private ExecuteCollisionDetector mExecuteCollisionDetector; // 自動判定

    /// <summary>
    /// Motion most recently started through PlayAction; StopAction uses it to pick the follow-up
    /// motion.
    /// </summary>
    private Define.Action.Id mCurrentActionId = Define.Action.Id.None;  // 現在のアクション
    /// <summary>
    /// Motion replayed at the start of every loop leg; SetMovePattern changes it together with the
    /// agent speed.
    /// </summary>
    private Define.Action.Id mMoveActionId = Define.Action.Id.Walk;  // 移動アクション
    private readonly float FADE_TIME = 0.2f;

    /// <summary>
    /// ID
    /// </summary>
    public int Id {
        get {
            return mId;
        }
    }

    public string TalkerName {
        get {
            return mTalkerName;
        }
    }

    public int TalkerLikabilityDegreeRate {
        get {
            return mTalkerLikabilityDegreeRate;
        }
    }

    /// <summary>
    /// 歩行中であるか
    /// </summary>
    public bool IsMove {
        get {
            return mAgentController.IsMove();
        }
    }

    /// <summary>
    /// ループ移動中であるか
    /// </summary>
    public bool IsLoopMove {
        get {
            // Becomes true as soon as a SetLoopMove setter has created the helper, because IsEnd
            // starts false, and stays true until the helper's End runs.
            return mLoopMoveController != null && !mLoopMoveController.IsEnd;
        }
    }

    /// <summary>
    /// ActivateItem sets this to true, and the AddItem completion callback sets it back to false,
    /// so callers can poll it to wait for the item.
    /// </summary>
    public bool IsItemActivation {
        get;
        private set;
    }

    /// <summary>
    /// プレイヤーの初期化設定
    /// </summary>
    public void InitializePlayer(bool is_create_unit) {
        mId = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id;
        mIsPlayer = true;
        mIsFadeUnit = false;
        mTalkerName = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Name;
        mTalkerLikabilityDegreeRate = 0;
        NpcModel personal = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(mId);
        // Falls back to the player walk speed when there is no NPC record for the player id or
        // that record has no master data.
        mDefaultMoveSpeed = (personal == null || personal.Master == null) ? Define.Character.Player.WALK_SPEED : personal.Master.Speed;

        if (is_create_unit) { // 生成する場合
                              //  ユニットを生成
            mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(100, 0, transform);
            // 持ち物の生成
            int bag_type = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Level - 1;
            // Bag type is the inventory level minus one, so level 1 gives type 0; the bag is then
            // added as a child unit of the main unit.
            mBagController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(200, bag_type, transform);
            mUnitController.AddChild(mBagController);
        } else { // 生成済の場合
                 //  現在の子ユニットを取得
            mUnitController = GetComponentInChildren<UnitController>();
        }

        // 足音
        SetupFootStep();
        mAgentController = GetComponent<NavMeshAgentController>();
        mAgentController.SetAutoSwtichActiveObject(true);
        // The detector is added disabled and only runs once SetAutoControlDoorEnable(true) is
        // called; only the player gets one.
        mExecuteCollisionDetector = gameObject.AddComponent<ExecuteCollisionDetector>();
        mExecuteCollisionDetector.Initialize(transform, mUnitController);
        mExecuteCollisionDetector.enabled = false;
        SetAllNavMeshAreaMinCost();
    }

    /// <summary>
    /// NPCの初期化設定
    /// </summary>
    public void InitializeNpc(int npc_id, int sub_id = 0) {
        mId = npc_id;
        mIsFadeUnit = true;
        var personal = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(npc_id);
        // Uses the name from the NPC record when one exists, and otherwise the master text for the
        // character's name id.
        mTalkerName = (personal == null) ? SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Character.GetCharacterNameId(npc_id)) : personal.Name;
        mTalkerLikabilityDegreeRate = (personal == null) ? 0 : personal.LikabilityDegreeRate;
        mDefaultMoveSpeed = (personal == null || personal.Master == null) ? Define.Character.Player.WALK_SPEED : personal.Master.Speed;

        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(npc_id, sub_id, transform);

        // 足音
        SetupFootStep();

        // カメラ外判定
        mIsOnGroundPrev = SingletonMonoBehaviour<BoundsManager>.Instance.Contains(transform.position);
        // A unit that starts outside the bounds is faded out with zero duration, so it is hidden
        // at once; mIsOnGroundPrev is already seeded, so Update fades only on later changes.
        if (!mIsOnGroundPrev) {
            mUnitController.FadeOut(0.0f);
        }
        SetAllNavMeshAreaMinCost();
    }

    /// <summary>
    /// アニマルの初期化処理
    /// </summary>
    public void InitializeAnimal(int animal_id) {
        mId = animal_id;
        mIsFadeUnit = false;
        AnimalMasterModel animal = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal(animal_id);
        // A missing animal master gives an empty name and the player walk speed.
        mTalkerName = (animal == null) ? string.Empty : SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(animal.NameId);
        mTalkerLikabilityDegreeRate = 0;
        mDefaultMoveSpeed = (animal == null) ? Define.Character.Player.WALK_SPEED : animal.Speed;
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateAnimal(animal_id, transform);
        SetAllNavMeshAreaMinCost();
    }

    /// <summary>
    /// 虫の初期化処理
    /// </summary>
    public void InitializeBug(int bug_id) {
        mId = bug_id;
        mIsFadeUnit = false;
        BugMasterModel bug = SingletonMonoBehaviour<MasterManager>.Instance.BugMaster.GetBugData(bug_id);
        // Bugs never have a talker name.
        mTalkerName = string.Empty;
        mTalkerLikabilityDegreeRate = 0;
        mDefaultMoveSpeed = (bug == null) ? Define.Character.Player.WALK_SPEED : bug.MoveSpeed;
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateBug(bug_id, transform);
        SetAllNavMeshAreaMinCost();
    }

    /// <summary>
    /// 足音の初期化処理
    /// </summary>
    public void SetupFootStep() {
        // Every call adds another FootStepController component; the Initialize methods call it
        // once.
        mFootStepController = gameObject.AddComponent<FootStepController>();
    }

    /// <summary>
    /// 足音の処理の有効化.
    /// </summary>
    /// <param name="is_enable"> 有効にする場合はtrue </param>
    public void SetFootStepEnable(bool is_enable) {
        // Only the player and NPC paths set up footsteps, so for animals and bugs this does
        // nothing.
        if (mFootStepController == null) {
            return;
        }

        if (is_enable) {
            mFootStepController.Enable();
        } else {
            mFootStepController.Disable();
        }
    }

    /// <summary>
    /// 扉を自動検出するかどうか
    /// </summary>
    /// <param name="is_enable">自動検出する場合はtrue</param>
    public void SetAutoControlDoorEnable(bool is_enable) {
        mAgentController.SetAutoControlDoor(is_enable);

        // Null for every actor but the player, so for the others only the agent's door setting
        // changes.
        if (mExecuteCollisionDetector != null) {
            mExecuteCollisionDetector.enabled = is_enable;
        }
    }

    /// <summary>
    /// ナビメッシュエージェントの状態を切り替える.
    /// </summary>
    public void SetNavMeshAgentEnable(bool is_enable) {
        mAgentController.SetEnabled(is_enable);
    }

    /// <summary>
    /// ノードの取得.
    /// </summary>
    public Transform GetNode(UnitNodeHolder.TypeEnum type) {
        if (mUnitController != null) {
            return mUnitController.GetNode(type);
        }

        return null;
    }

    /// <summary>
    /// モーションの再生.
    /// </summary>
    public void PlayAction(Define.Action.Id action_id, Action end_callback = null) {
        // With no unit, the end callback still runs at once, so an event waiting on it can go on;
        // mCurrentActionId is left unchanged.
        if (mUnitController == null) {
            if (end_callback != null) { end_callback(); }
            return;
        }
        mUnitController.PlayAction(action_id, Define.Action.TRANSITION_DURATION, end_callback, null);
        mCurrentActionId = action_id;
    }

    /// <summary>
    /// モーションの再生を終わらせる.
    /// </summary>
    public void StopAction(Define.Action.Id action_id = Define.Action.Id.None) {
        // None stops whatever is playing, while a given id only stops that motion; for example,
        // StopAction(SitDown) after PlayAction(SitDown) plays Sit, but is ignored if Walk is
        // current.
        if (action_id != Define.Action.Id.None && mCurrentActionId != action_id) {
            return;
        }
        PlayAction(GetAfterAction(mCurrentActionId));
    }

    /// <summary>
    /// アクションの再生中チェック.
    /// </summary>
    public bool IsPlayingAction(Define.Action.Id action_id) {
        // Unlike PlayAction, this has no null check on the unit.
        return mUnitController.IsPlaying(action_id);
    }

    /// <summary>
    /// 移動を停止する.
    /// </summary>
    public void Stay() {
        if (mAgentController != null) {
            mAgentController.Stay();
        }
    }

    /// <summary>
    /// 移動を再開する.
    /// </summary>
    public void Resume() {
        if (mAgentController != null) {
            mAgentController.Resume();
        }
    }

    /// <summary>
    /// NavMeshAgentをワープさせる.
    /// </summary>
    public void Warp(UnityEngine.Vector3 pos) {
        if (mAgentController != null) {
            mAgentController.Warp(pos, false);
        }
    }

    /// <summary>
    /// 目的地まで移動.
    /// </summary>
    /// <param name="destination"> 目的地 </param>
    /// <param name="arrived_callback"> 到達した時に呼ばれるコールバック </param>
    public void GoToDestination(Vector3 destination, Action arrived_callback, bool is_update_rotation = true) {
        if (mAgentController != null) {
            // ClearDestination is combined after the caller's callback, so on arrival the caller's
            // code runs first and the agent's destination is then cleared.
            if (arrived_callback == null) {
                arrived_callback = mAgentController.ClearDestination;
            } else {
                arrived_callback += mAgentController.ClearDestination;
            }
            mDestination = destination;
            mArriveCallback = arrived_callback;
            mAgentController.SetUpdateRotation(is_update_rotation);
            // The single destination is wrapped in a one-point path array for the agent.
            mAgentController.GoToDestination(new Vector3[] { destination }, arrived_callback);
        }
    }

    /// <summary>
    /// 目的地への移動を強制的に終了させる
    /// </summary>
    public void FinishGoToDestination() {
        var agent_controller = mAgentController;
        if (agent_controller == null) {
            return;
        }

        // Only acts while the agent component is active; a running loop move takes priority and is
        // stopped at once.
        if (agent_controller.isActiveAndEnabled) {
            if (IsLoopMove) {
                StopLoopMove(true);
            } else if (agent_controller.IsGoToDestination()) {
                // Jumps straight to the stored destination, then fires the stored arrival callback
                // once and clears it, so a second call can't fire it again.
                agent_controller.Warp(mDestination, false);
                if (mArriveCallback != null) {
                    mArriveCallback();
                    mArriveCallback = null;
                }
            }
        }
    }

    /// <summary>
    /// 指定した方向へ向く.
    /// </summary>
    /// <param name="target"> 向く方向 </param>
    /// <param name="rotated_callback"> 指定方向へ向いた際のコールバック </param>
    public void LookAt(Vector3 target, Action rotated_callback) {
        // Flattens the target to the actor's own height so the turn stays horizontal.
        target.y = transform.localPosition.y; // 自身のY座標に補正
        if (mAgentController != null) {
            mAgentController.LookAt(target, rotated_callback);
        }
    }

    /// <summary>
    /// 指定した方向へ向く.
    /// </summary>
    /// <param name="target"> 向く方向 </param>
    /// <param name="speed"> 向く速さ </param>
    /// <param name="rotated_callback"> 指定方向へ向いた際のコールバック </param>
    public void LookAt(Vector3 target, float speed, Action rotated_callback) {
        target.y = transform.localPosition.y; // 自身のY座標に補正
        if (mAgentController != null) {
            mAgentController.LookAt(target, speed, rotated_callback);
        }
    }

    /// <summary>
    /// 指定方向を向く対象を設定する.
    /// </summary>
    /// <param name="target"> 向く対象 </param>
    public void SetLookAtTarget(Transform target) {
        mLookAtTarget = target;
    }

    /// <summary>
    /// 位置をセット.
    /// </summary>
    /// <param name="pos"> 指定位置 </param>
    public void SetPosition(Vector3 pos) {
        // Moves through the agent when the actor and the agent are both enabled, and otherwise
        // writes the transform directly.
        if (this.isActiveAndEnabled && mAgentController.IsEnabled()) {
            Warp(pos);
        } else {
            transform.position = pos;
        }

        // プレイヤなら直接書き込む
        if (mIsPlayer) {
            // For the player, the user data position and rotation are copied from the transform's
            // local values after the move.
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position = transform.localPosition;
            SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation = transform.localRotation;
        }
    }

    /// <summary>
    /// ループ移動の始点位置を設定.
    /// </summary>
    /// <param name="start_pos"> 設定する位置 </param>
    public void SetLoopMoveStartPosition(Vector3 start_pos) {
        // Creates the loop helper on first use; every loop setter goes through this.
        CheckMoveLoopController();
        mLoopMoveController.SetStartPos(start_pos);
    }

    /// <summary>
    /// ループ移動の終点位置を設定.
    /// </summary>
    /// <param name="end_pos"> 設定する位置 </param>
    public void SetLoopMoveEndPosition(Vector3 end_pos) {
        CheckMoveLoopController();
        mLoopMoveController.SetEndPos(end_pos);
    }

    /// <summary>
    /// ループ移動する間隔時間を設定.
    /// </summary>
    /// <param name="time"> 設定する時間 </param>
    public void SetLoopMoveInterval(float time) {
        CheckMoveLoopController();
        mLoopMoveController.SetIntervalTime(time);
    }

    /// <summary>
    /// ループ移動を開始する.
    /// </summary>
    /// <param name="count"> 往復回数 </param>
    public void StartLoopMove(int count, bool is_update_rotation, bool is_ping_pong) {
        // Without a prior SetLoopMove setter there is no helper, so nothing starts and no motion
        // plays.
        if (mLoopMoveController == null) { return; }

        // Walk plays first, and then the helper's start callback plays mMoveActionId, so the move
        // pattern's motion is what shows.
        PlayAction(Define.Action.Id.Walk);
        mAgentController.SetUpdateRotation(is_update_rotation);
        // Loop type and count must be set before Start, because Start begins the first leg at
        // once.
        mLoopMoveController.SetLoopType(is_ping_pong);
        mLoopMoveController.SetLoopCount(count);
        mLoopMoveController.Start();
    }

    /// <summary>
    /// ループ移動を停止する.
    /// </summary>
    /// <param name="is_now"> 今すぐ停止する場合はtrue、ループが終わった時に停止する場合はfalse </param>
    public void StopLoopMove(bool is_now) {
        if (mLoopMoveController == null) { return; }
        mLoopMoveController.Stop(is_now);
    }

    /// <summary>
    /// 移動パターンを変更する.
    /// </summary>
    /// <param name="pattern"> 移動パターン </param>
    public void SetMovePattern(Define.Event.CharacterMovePattern pattern) {
        // Speed always comes from the base speed and is not compounded; with a base of 2.0, Run
        // gives 4.0, TipToe gives 0.6 and anything else gives 2.0.
        switch (pattern) {
        case Define.Event.CharacterMovePattern.Run:
        mMoveActionId = Define.Action.Id.Run;
        mAgentController.SetSpeed(mDefaultMoveSpeed * 2.0f);
        break;
        case Define.Event.CharacterMovePattern.TipToe:
        mMoveActionId = Define.Action.Id.Tiptoe;
        mAgentController.SetSpeed(mDefaultMoveSpeed * 0.3f);
        break;
        default:
        mMoveActionId = Define.Action.Id.Walk;
        mAgentController.SetSpeed(mDefaultMoveSpeed * 1.0f);
        break;
        }
        // The move motion plays at once, whether or not the actor is moving.
        PlayAction(mMoveActionId);
    }

    /// <summary>
    /// 指定アイテムのアクティベートを要求する.
    /// </summary>
    public void ActivateItem(int item_id, bool is_sprite, UnitNodeHolder.TypeEnum node_type) {
        IsItemActivation = true;
        // Activation happens in the AddItem completion callback, which also clears
        // IsItemActivation.
        SingletonMonoBehaviour<UnitFactory>.Instance.AddItem(item_id, node_type, mUnitController, () => {
            mUnitController.ActivateItem(item_id, is_sprite, node_type);
            IsItemActivation = false;
        }, false);
    }

    /// <summary>
    /// 指定アイテムのディアクティベートを要求する.
    /// </summary>
    public void DeactivateItem(int item_id, bool is_sprite) {
        mUnitController.DeactivateItem(item_id, is_sprite);
    }

    /// <summary>
    /// 指定方向へ向く更新.
    /// </summary>
    public void UpdateLookAtTarget() {
        // Runs every frame from Update, turning on the horizontal plane toward the target's
        // current position.
        if (mLookAtTarget != null) {
            var target = mLookAtTarget.position;
            target.y = transform.position.y; // 自身のY座標に補正
            transform.LookAt(target);
        }
    }

    /// <summary>
    /// 頭部を大きくする.
    /// </summary>
    public void HugeHead() {
        var head = mUnitController.GetNode(UnitNodeHolder.TypeEnum.Head);
        if (head == null) {
            return;
        }
        // A missing head node leaves the scale as it is.
        head.localScale = Define.Character.Player.HUGE_HEAD_SCALE;
    }

    /// <summary>
    /// 頭部を元の大きさに戻す.
    /// </summary>
    public void ReductionHead() {
        var head = mUnitController.GetNode(UnitNodeHolder.TypeEnum.Head);
        if (head == null) {
            return;
        }
        head.localScale = Vector3.one;
    }

    /// <summary>
    /// 目を開ける.
    /// </summary>
    public void OpenEye() {
        // Turns automatic blinking back on after opening the eyes.
        mUnitController.OpenEye();
        mUnitController.BlinkAutomatically();
    }

    /// <summary>
    /// 目を閉じる.
    /// </summary>
    public void CloseEye() {
        mUnitController.CloseEye();
    }

    /// <summary>
    /// 表情を変更する.
    /// </summary>
    public void ChangeFace(Define.Character.Face.TypeEnum face_type) {
        mUnitController.ChangeFace(face_type);
    }

    /// <summary>
    /// Lets calls made before an Initialize method still reach the agent when the field was left
    /// unset.
    /// </summary>
    void Awake() {
        if (mAgentController == null) {
            mAgentController = GetComponent<NavMeshAgentController>();
        }
    }

    void Update() {
        // The loop helper is advanced before the look-at turn, and only once it exists.
        if (mLoopMoveController != null) { mLoopMoveController.Update(Time.deltaTime); }
        UpdateLookAtTarget();

        if (mIsFadeUnit) {
            var is_on_ground = SingletonMonoBehaviour<BoundsManager>.Instance.Contains(transform.position);
            // Fades only on a change of bounds state, using the fixed FADE_TIME.
            if (is_on_ground != mIsOnGroundPrev) {
                if (is_on_ground) {
                    mUnitController.FadeIn(FADE_TIME);
                } else {
                    mUnitController.FadeOut(FADE_TIME);
                }
                mIsOnGroundPrev = is_on_ground;
            }
        }
    }

    private void CheckMoveLoopController() {
        if (mLoopMoveController == null) {
            // The start callback replays the current move motion at each leg's start, and the end
            // callback switches to Idle when the actor stops.
            mLoopMoveController = new EventCharacterLoopMoveController(
                mAgentController,
                () => {
                    PlayAction(mMoveActionId);
                },
                () => {
                    PlayAction(Define.Action.Id.Idle);
                });
        }
    }

    // ナビメッシュのコスト上書きを考慮して、全エリアのコストを最低値に変更
    private void SetAllNavMeshAreaMinCost() {
        // The loop includes LAST_AREA_INDEX, so areas 0 through that index all get the minimum
        // cost.
        for (int i = 0; i <= Define.NavMeshArea.LAST_AREA_INDEX; i++) {
            mAgentController.SetAreaCost(i, NAVMESH_AREA_MIN_COST);
        }
    }

    /// <summary>
    /// Maps a starting or entering motion to the pose that should hold after it, such as SitDown to
    /// Sit or Fall to Fallen; Sit and SitEat map to themselves, so stopping them keeps the pose,
    /// and any other motion maps to Idle.
    /// </summary>
    private Define.Action.Id GetAfterAction(Define.Action.Id action_id) {
        switch (action_id) {
        case Define.Action.Id.SitDown:
        return Define.Action.Id.Sit;
        case Define.Action.Id.Sleep:
        return Define.Action.Id.Sleeping;
        case Define.Action.Id.Fall:
        return Define.Action.Id.Fallen;
        case Define.Action.Id.ThinkStart:
        return Define.Action.Id.Think;
        case Define.Action.Id.CryStart:
        return Define.Action.Id.Cry;
        case Define.Action.Id.BagOut:
        return Define.Action.Id.Bag;
        case Define.Action.Id.Fish:
        return Define.Action.Id.FishIdle;
        case Define.Action.Id.HoldStart:
        return Define.Action.Id.Hold;
        case Define.Action.Id.HugStart:
        return Define.Action.Id.Hug;
        case Define.Action.Id.Lift:
        return Define.Action.Id.LiftIdle;
        case Define.Action.Id.NapIn:
        return Define.Action.Id.Nap;
        case Define.Action.Id.RideOn:
        return Define.Action.Id.Ride;
        case Define.Action.Id.ShootStart:
        return Define.Action.Id.Shoot;
        case Define.Action.Id.ShoulderStart:
        return Define.Action.Id.Shoulder;
        case Define.Action.Id.ShowStart:
        return Define.Action.Id.ShowIdle;
        case Define.Action.Id.SitGroundStart:
        return Define.Action.Id.SitGround;
        case Define.Action.Id.StrokeIn:
        return Define.Action.Id.Stroke;
        case Define.Action.Id.Stage:
        return Define.Action.Id.Posing;
        case Define.Action.Id.PullStart:
        return Define.Action.Id.Pull;
        case Define.Action.Id.RingOff:
        return Define.Action.Id.Ring;
        case Define.Action.Id.SitEat:
        return Define.Action.Id.SitEat;
        case Define.Action.Id.Sit:
        return Define.Action.Id.Sit;
        default:
        return Define.Action.Id.Idle;
        }
    }
}

/// <summary>
/// キャラクタを往復させるコントローラ.
/// </summary>
public class EventCharacterLoopMoveController {
    private INavMeshAgentController mAgentController;
    /// <summary>
    /// Cleared by Stop, so the next stop of the agent ends the loop instead of starting another
    /// leg.
    /// </summary>
    private bool mIsLoopMove;
    /// <summary>
    /// Set on arrival, and cleared when the next leg starts or when End runs.
    /// </summary>
    private bool mIsMoveEnd;
    /// <summary>
    /// Chooses the next ping-pong target: true means the end point is next and false means the
    /// start point.
    /// </summary>
    private bool mIsTurn;
    private Vector3[] mStartDestination;
    private Vector3[] mEndDestination;
    /// <summary>
    /// Counts arrivals still allowed; zero or below means the loop runs until Stop is called.
    /// </summary>
    private int mLoopCount;   // ループ回数
    private float mTime;  // 指定場所の待ち時間を計算用
    private float mIntervalTime;   // 指定場所に到着後の待ち時間
    private Action mLoopCallback;
    private Action mMoveStartCallback;
    private Action mMoveEndCallback;

    public bool IsEnd {
        get;
        private set;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="nav"> NavMeshAgentController </param>
    public EventCharacterLoopMoveController(INavMeshAgentController nav, Action move_start_callback, Action move_end_callback) {
        mAgentController = nav;
        mMoveStartCallback = move_start_callback;
        mMoveEndCallback = move_end_callback;
        IsEnd = false;
    }

    /// <summary>
    /// 開始位置を設定.
    /// </summary>
    public void SetStartPos(Vector3 pos) {
        mStartDestination = new[] { pos };
    }

    /// <summary> 
    /// 終了位置を設定.
    /// </summary>
    public void SetEndPos(Vector3 pos) {
        mEndDestination = new[] { pos };
    }

    /// <summary>
    /// ループ回数を設定.
    /// </summary>
    public void SetLoopCount(int count) {
        mLoopCount = count;
    }

    /// <summary>
    /// 指定位置の待機時間を設定.
    /// </summary>
    public void SetIntervalTime(float time) {
        mIntervalTime = time;
    }

    /// <summary>
    /// ループの種類を設定.
    /// </summary>
    /// <param name="is_ping_pong">往復する場合はtrue、始点にワープして移動し直す場合はfalse</param>
    public void SetLoopType(bool is_ping_pong) {
        if (is_ping_pong) {
            mLoopCallback = () => {
                // Start sets mIsTurn to true, so the first looped leg goes to the end point, and
                // legs then alternate between the two points.
                mAgentController.GoToDestination(mIsTurn ? mEndDestination : mStartDestination, ArrivedCallback);
                mIsTurn = !mIsTurn;
            };
        } else {
            mLoopCallback = () => {
                // Restart mode jumps back to the start point and walks to the end point again on
                // every leg.
                mAgentController.Warp(mStartDestination[0], false);
                mAgentController.GoToDestination(mEndDestination, ArrivedCallback);
            };
        }
    }

    /// <summary>
    /// ループ移動を開始する.
    /// </summary>
    public void Start() {
        IsEnd = false;
        mIsLoopMove = true;
        mIsMoveEnd = false;
        mIsTurn = true;
        // The first leg always walks to the start point and counts as an arrival; for example,
        // ping-pong with count 3 arrives at start (2 left), end (1 left) and start (0 left, then
        // Stop(false)).
        mAgentController.GoToDestination(mStartDestination, ArrivedCallback);
        if (mMoveStartCallback != null) {mMoveStartCallback();}
    }

    /// <summary>
    /// ループ移動を停止する.
    /// </summary>
    /// <param name="is_now"> 今すぐ停止する場合はtrue、ループが終わった時に停止する場合はfalse </param>
    public void Stop(bool is_now) {
        // With false, only the loop flag is cleared, and Update ends the loop after the current
        // leg arrives and the agent stops.
        mIsLoopMove = false;
        if (is_now) {
            // With true, the end callback runs and End clears the agent destination at once, even
            // mid-leg.
            if (mMoveEndCallback != null) { mMoveEndCallback(); }
            End();
        }
    }

    public void Update(float delta_time) {
        // Waits until an arrival has been flagged and the agent has actually stopped moving.
        if (mIsMoveEnd && (mAgentController.IsMove() == false)) {
            if (mMoveEndCallback != null) {mMoveEndCallback();}
            if (mIsLoopMove == false) {
                End();
            } else {
                mTime += delta_time;
                // The wait is built from frame deltas; with an interval of 1.5 and 0.5-second
                // frames, the next leg starts on the third frame after the stop.
                if (mTime >= mIntervalTime) {
                    mIsMoveEnd = false;
                    mTime = 0.0f;
                    if (mLoopCallback != null) {mLoopCallback();}
                    if (mMoveStartCallback != null) {mMoveStartCallback();}
                }
            }
        }
    }

    /// <summary>
    /// Arrival handler for every leg. Each arrival marks the leg as finished, so that Update can
    /// wait out the interval and start the next leg. With a positive count, each arrival also
    /// counts down, and reaching zero asks for a stop at the end of the loop.
    /// </summary>
    void ArrivedCallback() {
        if (mLoopCount > 0) {   // ループカウントが0より大きければ
            mLoopCount--; // マイナス
            // Stop(false) only clears the loop flag, so the arrival flag below is still set and
            // Update finishes the loop.
            if (mLoopCount == 0) {  // 0になったら
                Stop(false); // 終了
            }
            mIsMoveEnd = true;
        } else {
            mIsMoveEnd = true;
        }
    }

    /// <summary>
    /// Sets IsEnd, which makes the outer class's IsLoopMove false, and clears the agent
    /// destination.
    /// </summary>
    void End() {
        IsEnd = true;
        mIsMoveEnd = false;
        mAgentController.ClearDestination();
    }
}
