/*
 * Runs the farm state in which the player grabs and pushes an animal. BeginCallback executes the
 * stacked command and checks that both the player's spot and the animal's spot fit the navmesh,
 * falling back to Free or Warning if not. It then computes the set-up targets. Update runs in
 * three phases selected by flags: a set-up slide into place (mIsWaitSetup), a carry phase where
 * the animal follows the player and the player is re-placed behind it, and a short delay after a
 * warp point (mIsWaitEnd). CompletedCallback hands control back to autonomous movement and
 * switches to Free.
 */
using UnityEngine;
using System;
using Define;
using Time = UnityEngine.Time;

public class FarmAnimalGrabState : IFarmState
{
    // ================================================================
    // 固定値宣言.
    private const float SETUP_ROTATION_SPEED = 270.0f;  // 所定位置への回転速度.
    /// <summary>
    /// During set-up, mWaitTime counts up; once it exceeds this, set-up ends with a warp even if
    /// the targets were not reached.
    /// </summary>
    private const float SETUP_TIMEOUT = 0.67f;          // オートでの所定位置移動のタイムアウト秒数.
    /// <summary>
    /// Gap along the facing direction between the player and the ground projection of the animal's
    /// hip, used by both position helpers and the set-up targets.
    /// </summary>
    private const float PLAYER_POSITION_RANGE = 1.1f;   // プレイヤー位置の補正距離.
    /// <summary>
    /// Seconds the end phase waits after a warp point before CompletedCallback runs.
    /// </summary>
    private const float AFTER_WARP_DELAY_TIME = 0.5f;   // ワープ後の移行演出の待機秒数.

    /// <summary>
    /// Built by the static initializer, so the MasterManager singleton must already hold its text
    /// master when this type is first used. Paired by index with RELEASE_COMMANND_BUTTONS for the
    /// UI button display.
    /// </summary>
    private static readonly string[] RELEASE_COMMAND_NAMES = new string[]
    {
        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1007_0001),
    };
    /// <summary>
    /// Element 0 is also the button InputButtonDownCallback checks to release the animal.
    /// </summary>
    private static readonly int[] RELEASE_COMMANND_BUTTONS = new int[]
    {
        28,
    };

    // 参照保持.
    private FarmPlayerController mPlayerController = null;
    private NpcGroupController mNpcGroupController = null;
    private AnimalGroupController mAnimalGroupController = null;
    private BugGroupController mBugGroupController = null;
    private FarmCameraController mCameraController = null;
    private Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> mChangeStateCallback = null;
    private FarmTopUIController mFarmTopUIController = null;

    // 内部変数.
    private AnimalController mAnimalController = null;
    /// <summary>
    /// Set true once set-up targets are computed and false after a warp point. In the carry phase,
    /// false makes Update warp the animal instead of moving it.
    /// </summary>
    private bool mIsEnableUpdate = false;
    /// <summary>
    /// True from BeginCallback until the set-up slide finishes; while true, Update only runs the
    /// slide.
    /// </summary>
    private bool mIsWaitSetup = false;
    /// <summary>
    /// True after a warp point; Update then only counts the delay, and stick input is ignored.
    /// </summary>
    private bool mIsWaitEnd = false;
    /// <summary>
    /// Shared timer for the set-up timeout and the end delay; reset to zero before each phase
    /// starts.
    /// </summary>
    private float mWaitTime = 0.0f;
    private Transform mPlayerTran = null;
    private Transform mAnimalTran = null;
    /// <summary>
    /// Set-up targets computed in BeginCallback; the animal target is derived from the snapped
    /// player target so their spacing is kept.
    /// </summary>
    private Vector3 mSetupPlayerPos = Vector3.zero;
    private Vector3 mSetupAnimalPos = Vector3.zero;
    private Quaternion mSetupLookQuat = Quaternion.identity;
    /// <summary>
    /// Hip node whose ground-projected position anchors both position helpers.
    /// </summary>
    private Transform mAnimalHipNode = null;

    /// <summary>
    /// Minute of the last event check; the check runs whenever the current minute differs from
    /// this, so at most once per change of minute.
    /// </summary>
    private int mLatestCheckEventMinute = -1;

    // ================================================================
    // パブリックメソッド.

    // 初期化処理.
    public FarmAnimalGrabState(
        FarmPlayerController player,
        NpcGroupController npc,
        AnimalGroupController animal,
        BugGroupController bug,
        FarmCameraController camera,
        Action<Define.Scene.Farm.StateEnum, ICommandHolderObject, ICommand> callback)
    {
        // 参照保持.
        mPlayerController = player;
        mNpcGroupController = npc;
        mAnimalGroupController = animal;
        mBugGroupController = bug;
        mCameraController = camera;
        mChangeStateCallback = callback;
        mAnimalController = null;
        // Fetched once here and used after set-up to show the release button.
        mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
    }

    // 開始時のコールバック.
    public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command)
    {
        // エラーが無いかチェック.
        if (null == collided_obj ||
            null == stacked_command ||
            null == mAnimalGroupController ||
            null == mNpcGroupController)
        {
            // 失敗.
            if (null != mChangeStateCallback) {
                // フリー状態に復帰する.
                mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
            }
            // Returns before input is disabled, so nothing needs restoring here.
            return;
        }

        ResponseModel response = null;
        // The command runs before anything else changes; if it fails, the state goes straight back
        // to Free.
        if (!stacked_command.Execute(out response))
        {
            mChangeStateCallback(Define.Scene.Farm.StateEnum.Free, null, null);
            return;
        }

        // 入力を不許可.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        SingletonMonoBehaviour<UIManager>.Instance.DisableInput();

        // 各キャラクターを再開.
        if (null != mNpcGroupController) {
            mNpcGroupController.Resume();
        }
        if (null != mAnimalGroupController) {
            mAnimalGroupController.Resume();
        }
        if (null != mBugGroupController) {
            mBugGroupController.Resume();
        }

        // 参照保持.
        mAnimalController = collided_obj as AnimalController;
        // Read before the position checks because both helpers use it.
        mAnimalHipNode = mAnimalController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Hip_Fix);

        // 動物の位置と角度を取得.
        mAnimalTran = mAnimalController.transform;
        mPlayerTran = mPlayerController.transform;
        // 位置補正前のデータ保持.
        var prev_animal_localRotation = mAnimalTran.localRotation;
        var prev_player_localRotation = mPlayerTran.localRotation;

        // Example: player at (0,0,0) and animal at (3,0,4) give lookDir (0.6,0,0.8).
        Vector3 lookDir = ( mAnimalTran.localPosition - mPlayerTran.localPosition ).normalized;
        mSetupLookQuat = Quaternion.LookRotation( lookDir );
        // プレイヤーと動物の方向をそろえておく.
        mAnimalTran.localRotation = mSetupLookQuat;
        mPlayerTran.localRotation = mSetupLookQuat;

        // プレイヤーに立たせる場所と、動物の立つ場所.
        {
            var playerPosition = GetPlayerPositionFromAnimal();
            var availablePlayerPosition = mPlayerController.NavMeshAgentController.GetAvailablePosition( playerPosition );
            // 座標が遠い場合は運べない.
            if ( ( availablePlayerPosition - playerPosition ).sqrMagnitude > 1.0f ) {
                // 位置のデータを復帰.
                mAnimalTran.localRotation = prev_animal_localRotation;
                mPlayerTran.localRotation = prev_player_localRotation;

                mChangeStateCallback.Invoke( Define.Scene.Farm.StateEnum.Warning, null, new AnimalGrabCommand( mAnimalController.AnimalModel ) );
                return;
            }

            // Uses the player's forward, which is mSetupLookQuat at this point.
            var animalPosition = GetAnimalPositionFromPlayer();
            var availableAnimalPosition = mAnimalController.NavMeshAgentController.GetAvailablePosition( animalPosition );
            // 座標が遠い場合は運べない.
            if ( ( availableAnimalPosition - animalPosition ).sqrMagnitude > 1.0f ) {
                // 位置のデータを復帰.
                mAnimalTran.localRotation = prev_animal_localRotation;
                mPlayerTran.localRotation = prev_player_localRotation;

                mChangeStateCallback.Invoke( Define.Scene.Farm.StateEnum.Warning, null, new AnimalGrabCommand( mAnimalController.AnimalModel ) );
                return;
            }
        }

        // 位置のデータを復帰.
        mAnimalTran.localRotation = prev_animal_localRotation;
        mPlayerTran.localRotation = prev_player_localRotation;

        mIsEnableUpdate = false;
        mIsWaitSetup = true;
        mPlayerController.IsAutoMoveAction = false;
        mPlayerController.IsNormalMoveMode = false;
        mAnimalController.ChaseEnd();
        mAnimalController.NavMeshAgentController.ResetAvoidancePriority();
        mAnimalController.NavMeshAgentController.ResetObstacleAvoidanceType();
        mAnimalController.NavMeshAgentController.Stay();
        // モーションをクリア.
        mAnimalController.UnitController.ClearEvent();
        // 最適な動物の移動先にする.
        SingletonMonoBehaviour<FarmManager>.Instance.SetAllowedDestinationMapIds( Define.Animal.GetAllowedMapIds( mAnimalController.AnimalModel.AnimalId ) );
        mAnimalController.IsAutoMoveAction = false;

        // 持ち上げる固定位置へ移動.
        {
            // animal_to_player_length is the distance from the animal root to its hip projected to
            // y=0.
            Vector3 animal_pos_v = mAnimalHipNode.position;
            animal_pos_v.y = 0;

            var animal_to_player_length = Vector3.Distance( mAnimalTran.position, animal_pos_v );
            // Example: length 0.5, lookDir (0.6,0,0.8), animal at (3,0,4). The player target is
            // (3,0,4) minus 1.6*lookDir, giving (2.04,0,2.72) before navmesh snapping, and the
            // animal target is 1.6 units ahead of the snapped point.
            mSetupPlayerPos = mPlayerController.NavMeshAgentController.GetAvailablePosition( mAnimalTran.localPosition + -lookDir * ( animal_to_player_length ) + -lookDir * PLAYER_POSITION_RANGE);
            mSetupAnimalPos = mSetupPlayerPos + lookDir * ( animal_to_player_length  ) + lookDir * PLAYER_POSITION_RANGE;
        }

        // 待機時間.
        mWaitTime = 0.0f;
        mIsEnableUpdate = true;
        // 更新を有効にしておいて待機させる.
        mIsWaitEnd = false;

        // Both walk while sliding into place and switch to idle on arrival.
        mAnimalController.UnitController.PlayAction(
            Define.Action.Id.Walk,
            Define.Action.TRANSITION_DURATION );
        mPlayerController.PlayAction( Define.Action.Id.Walk );
        // Lowered avoidance priority only lasts through set-up; it is reset when set-up ends and
        // again in CompletedCallback.
        mPlayerController.NavMeshAgentController.SetAvoidancePriority(0);
    }

    // 更新.
    public void Update()
    {
        // WaitEnd.
        if (mIsWaitEnd)
        {
            // The timer is increased after the check, so completion happens on the first frame
            // after the total reaches 0.5 seconds.
            if (mWaitTime >= AFTER_WARP_DELAY_TIME)
            {
                // 終了.
                CompletedCallback();
            }
            else
            {
                mWaitTime += Time.deltaTime;
            }
            return;
        }

        // 持ち上げる動作における位置調整を行う.
        if( mIsWaitSetup ) {
            if (!mIsEnableUpdate) {
                return;
            }

            // The animal slides toward its target at the player's approach speed and turns at 270
            // degrees per second, about 4.5 degrees per frame at 60 fps.
            if (mAnimalTran.localPosition != mSetupAnimalPos ||
                mAnimalTran.localRotation != mSetupLookQuat )
            {
                mAnimalTran.localPosition = Vector3.MoveTowards( mAnimalTran.localPosition, mSetupAnimalPos, Time.deltaTime * Character.Player.APPROACH_MOVE_SPEED );
                mAnimalTran.localRotation = Quaternion.RotateTowards( mAnimalTran.localRotation, mSetupLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED );

                if ( mAnimalTran.localPosition == mSetupAnimalPos &&
                     mAnimalTran.localRotation == mSetupLookQuat ) {
                    mAnimalController.UnitController.PlayAction(
                        Define.Action.Id.Idle,
                        Define.Action.TRANSITION_DURATION );
                }
            }

            // プレイヤーの位置を動かす.
            if ( mPlayerTran.localPosition != mSetupPlayerPos ||
                 mPlayerTran.localRotation != mSetupLookQuat ) {
                mPlayerTran.localPosition = Vector3.MoveTowards( mPlayerTran.localPosition, mSetupPlayerPos, Time.deltaTime * Character.Player.APPROACH_MOVE_SPEED );
                mPlayerTran.localRotation = Quaternion.RotateTowards( mPlayerTran.localRotation, mSetupLookQuat, Time.deltaTime * SETUP_ROTATION_SPEED );

                if ( mPlayerTran.localPosition == mSetupPlayerPos &&
                     mPlayerTran.localRotation == mSetupLookQuat ) {
                    mPlayerController.PlayAction( Define.Action.Id.Idle );
                }
            }

            // 終了.
            if ( mWaitTime > SETUP_TIMEOUT || ( 
                 mPlayerTran.localPosition == mSetupPlayerPos &&
                 mAnimalTran.localRotation == mSetupLookQuat &&
                 mPlayerTran.localRotation == mSetupLookQuat ) )
            {
                // 確実に所定の位置へワープさせる.
                mPlayerController.NavMeshAgentController.Warp( mSetupPlayerPos, false );
                mPlayerController.NavMeshAgentController.ResetAvoidancePriority();
                
                mAnimalController.UnitController.PlayAction(
                    Define.Action.Id.Idle,
                    Define.Action.TRANSITION_DURATION );
                mPlayerController.PlayAction( Define.Action.Id.PushIdle );
                mFarmTopUIController.SetButtonInformations(RELEASE_COMMAND_NAMES, RELEASE_COMMANND_BUTTONS);

                // 入力を許可.
                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

                mIsWaitSetup = false;
            }

            // Counted after the finish test, including on the frame set-up ends.
            mWaitTime += Time.deltaTime;
            return;
        }
 
        // 画面はローディング中.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId != mAnimalController.AnimalModel.CurrentMapId)
        {
            CompletedCallback();
            return;
        }

        // プレイヤーのスタミナ切れ.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty)
        {
            CompletedCallback();
            return;
        }

        // Saved so the move can be undone when the player's spot or a warp point blocks it.
        var prevAnimalLocalPosition = mAnimalTran.localPosition;
        var prevAnimalLocalRotation = mAnimalTran.localRotation;

        // 次の位置を計算.
        if (mIsEnableUpdate) {
            // 動物の位置をずらしておきNavmeshに適合する移動量を求める.
            // 動物はプレイヤーに追従させる.
            mAnimalController.NavMeshAgentController.Move( GetAnimalPositionFromPlayer() - mAnimalTran.localPosition  );
            // プレイヤーと動物の角度をそろえる.
            mAnimalTran.localRotation = mPlayerTran.localRotation;
        } else {
            // With updates disabled, the animal is placed in front of the player without navmesh
            // movement and the frame ends.
            mAnimalController.NavMeshAgentController.Warp( GetAnimalPositionFromPlayer(), false );
            return;
        }

        {
            // プレイヤーの位置は, 動物の実際の位置よりずらすので,
            // 動物が動ける範囲はプレイヤーの位置も足を掛けておかないとNavmesh外に立ってしまう.
            var playerPosition = GetPlayerPositionFromAnimal();
            // The player stands behind the animal, so the animal only advances if that spot is
            // within about 0.32 units (0.1 squared) of the navmesh.
            var availablePlayerPosition = mPlayerController.NavMeshAgentController.GetAvailablePosition( playerPosition );
            // プレイヤーがナビメッシュ外にいる状態ならば, 動物が進まない.
            if ( ( availablePlayerPosition - playerPosition ).sqrMagnitude > 0.1f ) {
                mAnimalTran.localPosition = prevAnimalLocalPosition;
                mAnimalTran.localRotation = prevAnimalLocalRotation;
            }
        }

        WarpPointModel warpPoint = null;
        // Warp points are tested at the animal's position; a hit with a null model means the point
        // cannot be entered, so the move is undone.
        if ( SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint( SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, mAnimalTran.localPosition, out warpPoint ) ) {
            // ワープイベント発生チェック.
            if (null != warpPoint) {
                // Stops carry updates and moves the animal to the destination map before the end
                // delay.
                mIsEnableUpdate = false;
                mPlayerController.PlayAction(Define.Action.Id.Idle);

                // 持ち上げ終了する.
                mAnimalController.NavMeshAgentController.Warp(warpPoint.DestinationPosition, false);
                mAnimalController.transform.LookAt(warpPoint.DestinationLookAtPosition);

                // 厩舎の場合調整が必要.
                if ( warpPoint.DestinationMapId == Define.Animal.GetBarnMapId( mAnimalController.AnimalModel.AnimalId ) ) {
                    mAnimalController.WarpHookPosition();
                }

                mAnimalController.ChangedMap(warpPoint.DestinationMapId);

                // 終了時のーパイ演出.
                mWaitTime = 0.0f;
                mIsWaitEnd = true;
                return;
            } 
            // ポイントに入っているが装置が止まっていなければ入れないようにする.
            else {
                mAnimalTran.localPosition = prevAnimalLocalPosition;
                mAnimalTran.localRotation = prevAnimalLocalRotation;
            }
        }

        // プレイヤーを動物を持ち上げた位置で固定すると目に見えてぎゅっとカメラが引いて見えるので, 一旦,
        // 動物に追従する.既に動物の位置は確定しているの補正はない.
        mPlayerController.NavMeshAgentController.Warp( GetPlayerPositionFromAnimal(), false );
        // 角度を動物に同期.
        mPlayerTran.localRotation = mAnimalTran.localRotation;

        // 現在の時間（分のみ）.
        var minute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
        // Map events are checked at most once per change of the in-game minute.
        if (mLatestCheckEventMinute != minute)
        {
            // 現在のマップで発生し得る時間イベントを確認.
            mLatestCheckEventMinute = minute;
            SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
        }

        // イベント中はフリー状態を抜ける.
        if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
        {
            CompletedCallback();
            return;
        }
    }

    // 遅延更新処理.
    public void LateUpdate()
    {
        // カメラ更新.
        if( null != mCameraController &&
            null != mPlayerController ) {
            // The camera follows the player's position after Update has placed it.
            mCameraController.SetLookAtPos( mPlayerController.LocalPosition );
        }
    }

    // 終了時のコールバック.
    public void EndCallback()
    {
        // 入力を許可.
        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
        SingletonMonoBehaviour<UIManager>.Instance.EnableInput();

        // 各キャラクターを待機させる.
        if (null != mNpcGroupController) {
            mNpcGroupController.Stay();
        }
        if (null != mAnimalGroupController) {
            mAnimalGroupController.Stay();
        }
        if (null != mBugGroupController) {
            mBugGroupController.Stay();
        }
    }

    // ボタン下入力受け取り.
    public void InputButtonDownCallback(InputButtonModel buttons)
    {
        // 解放ボタンで解放.
        if (buttons.Has(RELEASE_COMMANND_BUTTONS[0]))
        {
            CompletedCallback();
            return;
        }
    }

    // ボタン入力受け取り.
    public void InputButtonCallback(InputButtonModel buttons)
    {
    }

    // ボタンを離した時の受け取り.
    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    // 左アナログスティックの入力受け取り.
    public void InputAnalogStickLCallback(Vector2 state)
    {
        // 終了時演出中判定.
        if (mIsWaitEnd) {
            return;
        }

        mPlayerController.InputAnalogStickLCallback(state);
        // Negative y plays the pull-back animations; zero or positive y plays the forward push.
        if (state.y < 0.0f) {
            mPlayerController.PlayAction(Define.Action.Id.PushBack);
            mAnimalController.UnitController.PlayAction(
                Define.Action.Id.WalkBack,
                Define.Action.TRANSITION_DURATION
            );
        } else {
            mPlayerController.PlayAction(Define.Action.Id.Push);
            mAnimalController.UnitController.PlayAction(
                Define.Action.Id.Walk,
                Define.Action.TRANSITION_DURATION
            );
        }
    }

    // 左アナログスティックを離した時の受け取り.
    public void InputAnalogStickLReleaseCallback()
    {
        // 終了時演出中判定.
        if (mIsWaitEnd) {
            return;
        }

        mPlayerController.InputAnalogStickLReleaseCallback();
        mPlayerController.PlayAction(Define.Action.Id.PushIdle);
        mAnimalController.UnitController.PlayAction(
            Define.Action.Id.Idle,
            Define.Action.TRANSITION_DURATION
        );
    }

    // 右アナログスティックの入力受け取り.
    public void InputAnalogStickRCallback( Vector2 state )
    {
        // Only the sign of y matters; zero does nothing.
        if ( state.y > 0.0f ) {
            if ( null != mCameraController ) {
                mCameraController.ZoomIn();
            }
        } else if ( state.y < 0.0f ) {
            if ( null != mCameraController ) {
                mCameraController.ZoomOut();
            }
        }
    }

    // 右アナログスティックを離した時の受け取り.
    public void InputAnalogStickRReleaseCallback()
    {
    
    }

    // ================================================================
    // プライベートメソッド.

    // 終了時の処理.
    private void CompletedCallback()
    {
        // 移動制御を開始させる.
        mAnimalController.IsAutoMoveAction = true;
        // Gives the animal back its own movement, wandering from where it was left.
        mAnimalController.NavMeshAgentController.Wander( mAnimalController.LocalPosition );

        // プレイヤーの移動制御を戻す.
        mPlayerController.IsNormalMoveMode = true;
        mPlayerController.IsAutoMoveAction = true;
        // Undoes the destination limit set in BeginCallback.
        SingletonMonoBehaviour<FarmManager>.Instance.ClearAllowedDestinationMapIds();
        mPlayerController.NavMeshAgentController.ResetAvoidancePriority();

        // 当たり判定を強制的に一回行う.
        mPlayerController.CollisionDetector.ForceExecuteColidedObjects();
        // アイドルに戻す.
        mPlayerController.PlayAction(Define.Action.Id.Idle);

        // 状態遷移.
        if( null != mChangeStateCallback ) {
            mChangeStateCallback.Invoke( Define.Scene.Farm.StateEnum.Free, null, null );
        }
    }

    /// <summary>
    /// プレイヤーの位置から動物の位置を取得する.
    /// </summary>
    private Vector3 GetAnimalPositionFromPlayer() {
        // Places the animal root so its hip projection lands PLAYER_POSITION_RANGE ahead of the
        // player. Example: player at origin facing +z with the hip 0.3 ahead of the root gives a
        // root position of (0,0,0.8).
        Vector3 animal_pos = mAnimalHipNode.position;
        animal_pos.y = 0;

        return mPlayerTran.localPosition + mPlayerTran.forward * PLAYER_POSITION_RANGE + ( mAnimalTran.position - animal_pos );
    }

    /// <summary>
    /// プレイヤーの位置を取得する.
    /// </summary>
    private Vector3 GetPlayerPositionFromAnimal() {
        // Inverse of GetAnimalPositionFromPlayer when both face the same way, which Update
        // enforces by copying rotations.
        Vector3 animal_pos = mAnimalHipNode.position;
        animal_pos.y = 0;

        return animal_pos + -mAnimalTran.forward * PLAYER_POSITION_RANGE;
    }
}
