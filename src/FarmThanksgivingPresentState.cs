/*
 * Runs the farm's thanksgiving gift scene. BeginCallback picks the listed NPC with the highest
 * likability and takes the first of its liked items as the gift. It then pauses the scheduler,
 * disables input and calls SetUp to place the NPC and player at hooks. Update steps through the
 * Phase machine: each active phase starts a talk window, animation or walk, then sits in Wait
 * until that action's callback sets the next phase. Missing data, NPC, item or hooks end the scene
 * early through FinishedActionCallback. EndCallback clears the gift NPC list, restores the NPC's
 * saved AI, and resumes the scheduler and input.
 */
using UnityEngine;
using System;

public class FarmThanksgivingPresentState : IFarmState {
  /// スケジューラ
  private DailyScheduler mScheduler;

  /// 農場カメラコントローラ
  private FarmCameraController mFarmCameraController;

  /// 主人公のプレイヤーコントローラ
  private FarmPlayerController mPlayerController;

  /// NPCのグループコントローラ
  private NpcGroupController mNpcGroupController;

  /// ステート変更コールバック
  private Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

  /// 対象のNPC
  private NpcModel mNpc;
  
  /// 対象のNPCコントローラ
  private NpcController mNpcController;

  /// 対象のNPCのAIタスクID
  private int mBeforeAIId;

  /// フェーズ
  private Phase mPhase;

  /// 複数回呼ばれるコールバック処理を通したか
  private bool mIsProccessedBeginCallback = false;

  /// 贈答品のアイテムID
  private int mItemId = -1;

  /*
   * フェーズ
   */
  private enum Phase {
    /// <summary>
    /// Default value of mPhase, and the value SetUp sets once staging succeeds.
    /// </summary>
    Begin,
    /// <summary>
    /// Idle phase: Update does nothing here until a talk-close, animation-end or arrival callback
    /// sets the next phase.
    /// </summary>
    Wait,
    Talk,
    Present,
    ReceivePresent,
    ResponseTalk,
    Eat,
    End,
  }
  
  /// コンストラクタ
  public FarmThanksgivingPresentState(
    DailyScheduler scheduler,
    FarmCameraController camera,
    FarmPlayerController player,
    NpcGroupController npc,
    Action<Define.Scene.Farm.StateEnum> callback) {
    mScheduler = scheduler;
    mFarmCameraController = camera;
    mPlayerController = player;
    mNpcGroupController = npc;
    mChangeStateCallback = callback;
  }

  /// ステート開始時のコールバック
  public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
    if(mIsProccessedBeginCallback) {
      // 1フレーム目に呼ばれる処理をループを抜けて複数回通したらエラーになるので終了させる
      return;
    }

    mIsProccessedBeginCallback = true;

    mNpc = null;
    mNpcController = null;

    // 感謝祭情報とNPC情報を取得
    var carnival_data = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData;
    var npc_ids = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ThanksGivingPresentNpcIds;

    // 主人公やデータがなかったら抜ける
    if(mPlayerController == null || carnival_data == null || npc_ids == null) {
      FinishedActionCallback();
      return;
    }

    // 最も好感度の高いNPCを取得
    var love_value = -1;
    // Strict greater-than keeps the earliest NPC on ties, and starting at -1 lets an NPC with
    // likability 0 win; e.g. ids whose degrees are 20, 40, 40 select the second id. Ids with no
    // NPC model are skipped.
    for(int i = 0; i < npc_ids.Length; i++) {
      var npc = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(npc_ids[i]);
      if(npc == null) {
        continue;
      }

      if(npc.LikabilityDegree > love_value) {
        mNpc = npc;
        love_value = npc.LikabilityDegree;
      }
    }

    // NPCを取得する
    if(mNpc != null) {
      // The `as` cast gives null if the group holds another controller type, and the check below
      // treats that like a missing NPC.
      mNpcController = mNpcGroupController.GetNpc(mNpc.Id) as NpcController;
    }

    // NPCコントローラがなかったら抜ける
    if(mNpcController == null) {
      FinishedActionCallback();
      return;
    }

    // 贈答品のアイテムを取得する
    mItemId = (mNpc.Master.LikeItems == null || mNpc.Master.LikeItems.Length == 0) ?
      -1 : mNpc.Master.LikeItems[0];

    // 不正なアイテムIDだったら抜ける
    if(mItemId == -1) {
      // Dropped because mBeforeAIId has not been saved for this NPC yet on this path.
      mNpcController = null;
      FinishedActionCallback();
      return;
    }

    // イベント抽選などしない
    if(mScheduler != null) {
      // EndCallback resumes it when the state ends.
      mScheduler.Pause();
    }

    // モード内の入力を無効にする
    SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

    // SetUp can still end the scene early if a hook is missing.
    SetUp();
  }

  /// 更新
  public void Update() {
    // Each active phase starts one action and switches to Wait in the same frame so the action is
    // not started again; the action's completion callback then moves mPhase on.
    switch(mPhase) {
      case Phase.Wait: {
        break;
      }

      case Phase.Begin: {
        // 許可を行えるようにする
        mNpcController.UnitController.ResumeAcceptingActions();
        mPhase = Phase.Wait;
        break;
      }

      case Phase.Talk: {
        // 説明のみのトーク報
        var argument = new TalkWindowUIController.Argument(
          mNpc.Name, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mNpc.Master.ThanksgivingGiftTextId),
          mNpc.LikabilityDegreeRate,
          Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.Center,
          mNpcController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix),
          () => {
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);

            mPhase = Phase.Present;
          },
          0f, false, false, 0f, 0f, false, 1f);

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, argument);
        // Input is on only while the window is open so the player can advance it; the close
        // callback turns it off again before the gift animation.
        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

        mPhase = Phase.Wait;
        break;
      }

      case Phase.Present: {
        // 贈答品を表示する
        mNpcController.UnitController.ActivateItem(mItemId, true, UnitNodeHolder.TypeEnum.None);

        // 贈答品モーションに移る
        mNpcController.UnitController.PlayAction(Define.Action.Id.BagOut, Define.Action.TRANSITION_DURATION,
          () => {
            // Runs when the BagOut motion finishes.
            mPhase = Phase.ReceivePresent;
          });

        mPhase = Phase.Wait;
        break;
      }

      case Phase.ReceivePresent: {
        // 持つモーションにする
        mPlayerController.PlayAction(Define.Action.Id.LiftIdle);

        // 受け取った贈答品に移し変える
        mPlayerController.UnitController.ActivateItem(mItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc);
        // The same item id is shown on the player's bag node and hidden on the NPC, so the gift
        // changes hands.
        mNpcController.UnitController.DeactivateItem(mItemId, true);

        // 待機モーションにする
        mNpcController.UnitController.PlayAction(Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION);

        // No wait here: the response talk opens on the next Update.
        mPhase = Phase.ResponseTalk;
        break;
      }

      case Phase.ResponseTalk: {
        // 主人公の返事に違和感ないトーク
        var argument = new TalkWindowUIController.Argument(
          SingletonMonoBehaviour<UserManager>.Instance.User.Player.Name, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0057),
          -1,
          Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.Center,
          mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Top_Fix),
          () => {
            SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);

            mPhase = Phase.Eat;
          },
          0f, false, false, 0f, 0f, false, 1f);

        // The player speaks this line, with -1 passed where the NPC's talk passes its likability
        // rate.
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, argument);
        SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

        mPhase = Phase.Wait;
        break;
      }

      case Phase.Eat: {
        // 食べるモーションに移る（完了後に贈答品は非表示にする）
        mPlayerController.UnitController.ActivateItem(mItemId, true, UnitNodeHolder.TypeEnum.None);
        // The gift is hidden and End is set only when the eat motion finishes, while stamina is
        // refilled right away below.
        mPlayerController.PlayAction(Define.Action.Id.Eat, () => {
          mPlayerController.UnitController.DeactivateItem(mItemId, true);

          mPhase = Phase.End;
        });

        // スタミナを回復しておく
        SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.RecoverFully();

        mPhase = Phase.Wait;
        break;
      }

      case Phase.End: {
        // Switching to Wait afterwards keeps the Free request from being sent again on later
        // frames.
        FinishedActionCallback();
        mPhase = Phase.Wait;
        break;
      }
    }
  }

  /// 遅延更新
  public void LateUpdate() {
  }

  /// ステート終了時のコールバック
  public void EndCallback() {
    // Lets the next entry into this state run BeginCallback's setup again.
    mIsProccessedBeginCallback = false;

    // すでに贈答品を渡し終わったので
    SingletonMonoBehaviour<UserManager>.Instance.User.Farm.ClearThankGivingPresentNpcs();

    if(mNpcController != null) {
      // Restores the AI id saved in SetUp; the controller is kept only when SetUp has run.
      mNpcController.AITaskExecutor.ChangeAI(mBeforeAIId);
    }

    if(mScheduler != null) {
      mScheduler.Resume();
    }

    // 止めていたの再開しておく
    SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
  }

  /// 入力時のコールバック(ボタン押し)
  public void InputButtonDownCallback(InputButtonModel buttons) {
  }
  
  /// 入力時のコールバック(ボタン長押し)
  public void InputButtonCallback(InputButtonModel buttons) {
  }
  
  /// 入力時のコールバック(ボタン離し)
  public void InputButtonUpCallback(InputButtonModel buttons) {
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLCallback(Vector2 state) {
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLReleaseCallback() {
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickRCallback(Vector2 state) {
  }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickRReleaseCallback() {
  }

  /// 完了
  private void FinishedActionCallback() {
    // Shared exit for the normal end and every early failure: it requests the Free state, then
    // fades the screen in over 0.5 seconds.
    if(mChangeStateCallback != null) {
      mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
    }

    // 画面を見せる
    SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.5f);
  }

  /// 初期化
  private void SetUp() {
    // あげる予定の贈答品をNPCの手に配置する
    SingletonMonoBehaviour<UnitFactory>.Instance.AddItem(mItemId, UnitNodeHolder.TypeEnum.R_Item_loc, mNpcController.UnitController);

    // 元々のAIを保持する
    mBeforeAIId = mNpc.AIId;

    // NPCを拘束する
    mNpcController.AITaskExecutor.ChangeCarnivalAI(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId, false);
    mNpcController.UnitController.FadeIn(0);

    // 主人公をフック位置に移動する
    HookModel player_hook = null;
    HookModel npc_hook = null;
    // Each hook is taken with TryGetHook and handed back with ReturnHook as soon as its position
    // and direction are used.
    if(SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(
      Define.Carnival.Thanksgiving.FARM_PLAYER_HOOK_ID, out player_hook)) {
      mPlayerController.NavMeshAgentController.Warp(player_hook.Position);
      mPlayerController.NavMeshAgentController.LookAtImmediately(player_hook.FixDirection);
      mFarmCameraController.SetLookAtPos(mPlayerController.LocalPosition);
      SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(player_hook.Id);
    }

    // NPCをフック位置に移動する
    if(SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(
      Define.Carnival.Thanksgiving.FARM_NPC_ENTER_HOOK_ID, out npc_hook)) {
      mNpcController.NavMeshAgentController.Warp(npc_hook.Position);
      mNpcController.NavMeshAgentController.LookAtImmediately(npc_hook.FixDirection);
      // The NPC's model map id follows the entry hook's map.
      mNpc.CurrentMapId = npc_hook.MapId;
      SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(npc_hook.Id);
    }

    // フック情報が1つでも取れなかったら抜ける
    if(player_hook == null || npc_hook == null) {
      // The NPC already holds the item and runs the carnival AI here; EndCallback still restores
      // its AI because the controller and saved id are set.
      FinishedActionCallback();
      return;
    }

    // NPCを進行させる
    if(SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.TryGetHook(
      Define.Carnival.Thanksgiving.FARM_NPC_HOOK_ID, out npc_hook)) {
      // The NPC walks to the gift hook; on arrival it faces the player, stops pathing and sets
      // Talk, which Update picks up.
      mNpcController.NavMeshAgentController.GoToDestination(new Vector3[]{ npc_hook.Position }, () => {
        // 主人公の方に振り向く
        mNpcController.NavMeshAgentController.LookAt(mPlayerController.LocalPosition);

        // 経路探索を止める
        mNpcController.NavMeshAgentController.ClearDestination();

        // 渡せるフェーズに変更する
        mPhase = Phase.Talk;
      });

      SingletonMonoBehaviour<FarmManager>.Instance.HookHolder.ReturnHook(npc_hook.Id);
    }

    // フック情報が取れなかったら抜ける
    if(npc_hook == null) {
      // npc_hook was reassigned through the third lookup's out parameter, so this tests that
      // lookup, not the entry hook.
      FinishedActionCallback();
      return;
    }

    // 画面を見せる
    SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.5f);

    // フェーズ開始
    mPhase = Phase.Begin;
  }
}
