/*
 * Hands the farm over to a UI opened by a stacked command. BeginCallback pauses the scheduler,
 * records the UI stack depth and executes the command. Update returns to the Free state once the
 * stack is back at that depth. A missing command or a failed Execute returns to Free at once.
 * EndCallback closes every UI except the bottom one and resumes the scheduler.
 */
using UnityEngine;
using System;

public class FarmUIState : IFarmState {
  /// スケジューラ
  private DailyScheduler mScheduler;

  /// ステート変更コールバック
  private Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

  /// UIが開く前の数
  private int mBeginUICount = 0;

  /// コンストラクタ
  public FarmUIState(DailyScheduler scheduler, Action<Define.Scene.Farm.StateEnum> callback) {
    mScheduler = scheduler;
    mChangeStateCallback = callback;
  }

  /// ステート開始時のコールバック
  public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
    // イベント抽選しない
    if(mScheduler != null) {
      mScheduler.Pause();
    }

    // Recorded before Execute so any window the command opens counts above it; e.g. depth 1 at
    // entry, 2 while the window is open, back to 1 when it closes.
    mBeginUICount = SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount();

    ResponseModel response;
    var can_execute = (stacked_command == null) ? false : stacked_command.Execute(out response);
    
    if(!can_execute) {
      CompletedCallback();
      return;
    }
  }

  /// 更新
  public void Update() {
    // UIが開く前の数に戻ったら終了させる
    if(mBeginUICount == SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount()) {
      // If the command opened no UI, the depths already match and the state ends on the first
      // Update.
      CompletedCallback();
    }
  }

  /// 遅延更新
  public void LateUpdate() {
  }

  /// ステート終了時のコールバック
  public void EndCallback() {
    // ボトムUIだけは閉じないで残しておく
    SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();

    if(mScheduler != null) {
      mScheduler.Resume();
    }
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
  
  /// 次のステートへ
  private void CompletedCallback(Define.Scene.Farm.StateEnum state = Define.Scene.Farm.StateEnum.Free) {
    if(mChangeStateCallback != null) {
      mChangeStateCallback(state);
    }
  }
}
