/*
 * Shows a warning for a stacked command. BeginCallback pauses the scheduler and plays the
 * command's warning message as a response spoken by the player in a Think window. The
 * ResponseReader's completion returns the farm to Free. Input is ignored throughout, and
 * EndCallback resumes the scheduler.
 */
using UnityEngine;
using System;

public class FarmWarningState : IFarmState {
  /// スケジューラ
  private DailyScheduler mScheduler;

  /// レスポンス再生
  private ResponseReader mResponseReader;

  /// ステート変更コールバック
  private Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

  /// コンストラクタ
  public FarmWarningState(DailyScheduler scheduler, FarmPlayerController player, FarmCameraController camera, Action<Define.Scene.Farm.StateEnum> callback) {
    mScheduler = scheduler;
    mChangeStateCallback = callback;
    mResponseReader = new ResponseReader(player, camera);
    // Subscribed once here, so every warning this instance plays ends in the Free state.
    mResponseReader.CompletedCallback += CompletedCallback;
  }

  /// ステート開始時のコールバック
  public void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command) {
    // イベント抽選しない
    if(mScheduler != null) {
      mScheduler.Pause();
    }

    // Without a command there is no message, so the state returns to Free at once; EndCallback
    // still resumes the scheduler.
    if(stacked_command == null) {
      mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
      return;
    }
    
    // 警告レスポンスを作成
    var response = new ResponseModel(stacked_command.GetWarningMessage(), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);
    // Only the window type is changed from what the constructor sets.
    response.TalkWindowType = Define.UI.Talk.WindowTypeEnum.Think;
    
    // 警告レスポンスだけ再生を掛けてFreeステートに戻る
    mResponseReader.Read(response);
  }

  /// 更新
  public void Update() { }

  /// 遅延更新
  public void LateUpdate() { }

  /// ステート終了時のコールバック
  public void EndCallback() {
    if(mScheduler != null) {
      mScheduler.Resume();
    }
  }

  /// 入力時のコールバック(ボタン押し)
  public void InputButtonDownCallback(InputButtonModel buttons) { }
  
  /// 入力時のコールバック(ボタン長押し)
  public void InputButtonCallback(InputButtonModel buttons) { }
  
  /// 入力時のコールバック(ボタン離し)
  public void InputButtonUpCallback(InputButtonModel buttons) { }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLCallback(Vector2 state) { }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickLReleaseCallback() { }
  
  /// 入力時のコールバック(アナログ)
  public void InputAnalogStickRCallback(Vector2 state) { }
  
  /// 入力時のコールバック(アナログスティック)
  public void InputAnalogStickRReleaseCallback() { }

  // レスポンス再生終了
  private void CompletedCallback() {
    mChangeStateCallback(Define.Scene.Farm.StateEnum.Free);
  }
}
