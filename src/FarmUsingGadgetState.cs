/*
 * Runs the farm while the player holds a tool gadget. BeginCallback builds a gadget controller for
 * the user's current tool gadget, shows a single remove-tool command, and releases the NPC, animal
 * and bug groups. Each Update first checks for empty stamina and for a gadget released elsewhere,
 * then runs the gadget, and only when the player has moved does it handle warp points and map
 * events. mIsEnableUpdate stays false during a map move or event, and the map-movement callback
 * turns it back on. EndCallback destroys the gadget, clears the user's tool gadget, resets range
 * marks and sets the groups to Stay.
 */
using UnityEngine;
using System;

public class FarmUsingGadgetState : IFarmState {
  /// 主人公のプレイヤーコントローラ
  private FarmPlayerController mPlayerController;

  /// カメラコントローラ
  private FarmCameraController mCameraController;

  /// 地面コントローラ
  private GroundController mGroundController;

  /// 地ならしコントローラ
  private FloorController mFloorController;

  /// NPCグループのコントローラ
  private NpcGroupController mNpcGroupController;

  /// 動物グループのコントローラ
  private AnimalGroupController mAnimalGroupController;

  /// 虫グループのコントローラ
  private BugGroupController mBugGroupController;

  /// マップ遷移
  private Action<WarpPointModel, bool, Action> mPlayerMapMovement;

  /// ステート遷移
  private Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

  /// 農場の上UIコントローラ
  private FarmTopUIController mFarmTopUIController;

  /// ギミックの親Transform
  private Transform mGadgetParent = null;

  /// 移動する前の位置
  private Vector3 mBeforePosition;

  /// ツール解除コマンド
  private ICommand mRemoveToolGadgetCommand;

  /// コントローラクラスのインスタンス（ツール）
  private IGadgetController mGadgetController;

  /// 最後にイベントのチェックをした時刻
  private int mLatestCheckEventMinute = 0;

  // 有効なアップデートかどうか
  private bool mIsEnableUpdate = true;

  /// コンストラクタ
  public FarmUsingGadgetState(FarmScheduleRegisterer schedule_registerer, FarmPlayerController player, FarmCameraController camera, GroundController ground, FloorController floor, NpcGroupController npc, AnimalGroupController animal, BugGroupController bug, Transform parent, Action<WarpPointModel, bool, Action> map_movement, Action<Define.Scene.Farm.StateEnum> callback) {
    mPlayerController = player;
    mCameraController = camera;
    mGroundController = ground;
    mFloorController = floor;
    mNpcGroupController = npc;
    mAnimalGroupController = animal;
    mBugGroupController = bug;

    mPlayerMapMovement = map_movement;
    mChangeStateCallback = callback;

    mGadgetParent = parent;
    
    // Looked up once here; the `as` cast gives null if the FarmTop controller is of another type.
    mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
  }

  /// ステート開始時のコールバック
  public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
    // A fresh remove command is built on each entry.
    mRemoveToolGadgetCommand = new RemoveToolGadgetCommand();
    var using_gadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget();
    mGadgetController = (using_gadget == null) ? null : new ItemFactory().CreateGadget(using_gadget.ItemId, mGadgetParent);
    
    // Without a tool gadget, or if the factory builds no controller for its item id, the state
    // hands straight back to Free.
    if (using_gadget == null || mGadgetController == null){
      mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
      return;
    }
    mGadgetController.Initialize(mPlayerController);

    // 前ステートでの判定基準となるため、評価対象は消しておく
    mPlayerController.CollisionDetector.Clear();
    
    // コマンドをUIに表示する
    if(mPlayerController != null) {
      // TrySetCommandsAsUI ignores the collided objects and shows only the remove command.
      TrySetCommandsAsUI(mPlayerController.CollisionDetector.CollidedObjects());
    }

    // 360度の表示ではなく、ステートで与えられた値のみ表示させるため
    if(mGroundController != null) {
      mGroundController.UpdateRangeMark(null, false);
    }

    // 待ち状態を解除しておく
    if(mNpcGroupController != null) {
      mNpcGroupController.Resume();
    }

    // 待ち状態を解除しておく
    if(mAnimalGroupController != null) {
      mAnimalGroupController.Resume();

      // 追いかけている動物の追従を止める
      mAnimalGroupController.EndAllChasingAnimals();
    }

    // 待ち状態を解除しておく
    if(mBugGroupController != null) {
      mBugGroupController.Resume();
    }

    // 上UIを更新する（クイックスロットは変化がある可能性が高くなるストックに入れず強制的に更新する）
    if(mFarmTopUIController != null) {
      mFarmTopUIController.UpdateQuickSlotForcibly();
    }

    // 必要となった時のみ更新
    mLatestCheckEventMinute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;
  }

  /// 更新
  public void Update() {
    // スタミナが空になったら強制的にオーバーワークに移行する
    if(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsEmpty) {
      // Checked first, so empty stamina wins over a released gadget.
      mChangeStateCallback(Define.Scene.Farm.StateEnum.Overwork);
      return;
    }
    
    // ギミックを持っていない時は、外部から解放された際の通常ステートへの遷移
    if (mGadgetController == null || SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget() == null) {
      // Covers the gadget being taken away by other code while this state runs; EndCallback then
      // destroys the controller.
      mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
      return;
    }

    // マップ移動中は入力しない
    if(!mIsEnableUpdate) {
      // Placed after the checks above, so stamina and release can still end the state mid-move.
      return;
    }
    
    // ギミックの更新
    mGadgetController.GadgetUpdate();
    
    // 評価対象は消しておく
    mPlayerController.CollisionDetector.Clear();
    
    // 現在地が変わっていない時は、ワープ地点の処理は行わない
    if(mBeforePosition == mPlayerController.transform.position) {
      // Standing still skips the warp and event checks; e.g. on the frame after the player stops,
      // both positions match and nothing below runs.
      return;
    }

    if(mPlayerController != null) {
      // マップ間移動ゾーン(ワープポイント)に侵入したら移動する
      WarpPointModel warp_point;
      if(SingletonMonoBehaviour<FarmManager>.Instance.GetCollideWarpPoint(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, mPlayerController.LocalPosition, out warp_point)) {
        if(warp_point != null) {
          // Destination map events are queued before moving, so an event there replaces the normal
          // map movement.
          SingletonMonoBehaviour<EventManager>.Instance.SetMapEvent(warp_point.DestinationMapId);
          SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
          
          if(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
            // The current map is set directly because this path skips mPlayerMapMovement.
            SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId = warp_point.DestinationMapId;
            SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
            mIsEnableUpdate = false;
            return;
          }

          // 入力を抑止しておく
          mIsEnableUpdate = false;

          // 可視エフェクトなどを削除する
          mGadgetController.MapMovementCallback();
          
          // This completion callback is the only place here that sets mIsEnableUpdate back to
          // true; it also recenters the camera and clears the command UI after the move.
          mPlayerMapMovement(warp_point, true, () => {
            mGadgetController.CompleteCallback();
            mIsEnableUpdate = true;
            
            // 画面の位置を変化させる
            mCameraController.SetLookAtPos(mPlayerController.LocalPosition);

            // マップ移動後、UI表示が消える
            HideCommandUI();
          });
          return;
        }
      }

      // Map events are refreshed only when the minute changes, not every frame.
      var update_minute = SingletonMonoBehaviour<UserManager>.Instance.User.Time.Minute;

      // 時刻が変わった時のみイベントを更新する
      if(mLatestCheckEventMinute != update_minute) {
        SingletonMonoBehaviour<EventManager>.Instance.UpdateActiveMapEvent();
        mLatestCheckEventMinute = update_minute;
      }
      
      // マップ移動のイベントが存在するかを確認する
      SingletonMonoBehaviour<EventManager>.Instance.UpdateCollideMapEvent(mPlayerController.LocalPosition);
      // A collided map event that gets queued leaves for the event scene and stops further
      // updates.
      if(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing) {
        SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent();
        mIsEnableUpdate = false;
        return;
      }
    }

    // 現在の位置を保持しておく
    mBeforePosition = mPlayerController.transform.position;
  }
  
  /// 遅延更新
  public void LateUpdate() { 
    if (mGadgetController != null){
      mGadgetController.GadgetLateUpdate();
    }
    
    // 位置を注視するようカメラをセットする
    if(mCameraController != null && mPlayerController != null) {
      mCameraController.SetLookAtPos(mPlayerController.LocalPosition);
    }
  }
  
  /// ステート終了時のコールバック
  public void EndCallback() {
    // ギミックを消す
    if (mGadgetController != null) {
      mGadgetController.Destroy();
    }
    // The user's tool gadget is removed even when no controller was built, so the next entry
    // starts without one.
    SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget();

    // ツール用コマンドを非表示にする
    HideCommandUI();
    
    if(mPlayerController != null) {
      // Any tool motion is replaced by Idle.
      mPlayerController.PlayAction(Define.Action.Id.Idle);
    }

    // 次の地面に切り替わる前に必ずデフォルト状態に戻しておく
    if(mGroundController != null) {
      mGroundController.UpdateRangeMark(null, false);
    }

    // 次の地面に切り替わる前に必ずデフォルト状態に戻しておく
    if(mFloorController != null) {
      mFloorController.UpdateRangeMark(null, false);
    }

    // NPCグループを指定状態（移動無し）へ戻す
    if(mNpcGroupController != null) {
      mNpcGroupController.Stay();
    }

    // 動物グループを指定状態（移動無し）へ戻す
    if(mAnimalGroupController != null) {
      mAnimalGroupController.Stay();
    }

    // 虫グループを指定状態（移動無し）へ戻す
    if(mBugGroupController != null) {
      mBugGroupController.Stay();
    }
  }

  /// 入力時のコールバック(ボタン押し)
  public void InputButtonDownCallback(InputButtonModel buttons) {
    // Null only before the first BeginCallback.
    if(mRemoveToolGadgetCommand == null) {
      return;
    }

    // ボタン操作が(恐らく)切り替わるので、一旦消しておく
    TrySetCommandsAsUI(null);
    
    // 場所に合わせたコマンド処理（ツール使用ボタンのみ考える。その他、移動やカメラ操作は判定しないものとする）
    if(mRemoveToolGadgetCommand.GetButton() == buttons) {
      if(mRemoveToolGadgetCommand.CanExecute()) {
        ResponseModel response = null;
        mRemoveToolGadgetCommand.Execute(out response);
        // The next state comes from the command itself, not a fixed value.
        mChangeStateCallback(mRemoveToolGadgetCommand.GetState());
      }
      return;
    }
    
    // 方向転換を許す
    if(buttons.Has(Define.Character.Player.LOOK_BUTTONS)) {
      if(mPlayerController != null) {
        // Only look buttons reach the player controller; other buttons do nothing in this state.
        mPlayerController.InputButtonDownCallback(buttons);
      }
      return;
    }
  }
  
  /// 入力時のコールバック(ボタン長押し)
  public void InputButtonCallback(InputButtonModel buttons) {
  }
  
  /// 入力時のコールバック(ボタン離し)
  public void InputButtonUpCallback(InputButtonModel buttons) {
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLCallback(Vector2 state) {
    if(mPlayerController != null) {
      mPlayerController.InputAnalogStickLCallback(state);
    }
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLReleaseCallback() {
    if(mPlayerController != null) {
      mPlayerController.InputAnalogStickLReleaseCallback();
    }
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickRCallback(Vector2 state) {
    // Only the vertical axis is read: up zooms in, down zooms out, and exactly 0 does nothing.
    if(state.y > 0) {
      if(mCameraController != null) {
        mCameraController.ZoomIn();
      }
      return;
    }
    if(state.y < 0) {
      if(mCameraController != null) {
        mCameraController.ZoomOut();
      }
      return;
    }
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickRReleaseCallback() {
  }
  
  /// コマンドをUIに表示する
  private bool TrySetCommandsAsUI(ICommandHolderObject[] collided_objs) {
    // The argument is not read; the command bar always holds just the remove command, and the
    // result is always true.
    ICommand[] commands_ui = { mRemoveToolGadgetCommand };
    mFarmTopUIController.SetCommands(commands_ui);

    return true;
  }
  
  /// コマンドUIを非表示
  private void HideCommandUI() {
    // Passing null clears the command bar.
    mFarmTopUIController.SetCommands(null);
  }
}
