/*
 * Shows a give-up message and then leaves the mini-game. Entering pops the current UI, opens the
 * event talk window, and shows a character icon and one line of talk in the top-left frame. The
 * talk's end callback goes to the event scene if an event is queued, otherwise to the farm.
 * Nothing happens in Update or on input, so leaving depends on that talk ending.
 */
using System;


/// <summary>
/// ギブアップ時のステートクラス
/// </summary>
public class LithographyGiveupState : IMiniGameState
{
  private EventTalkWindowUIController mEventUIController            = null;

  //-----------------------------------------------------------------
  /// <summary>
  /// 初期化処理
  /// </summary>
  public LithographyGiveupState( Action<Define.Lithography.StateEnum> callback )
  {
  }

  // -----------------------------------------------
  /// <summary>
  /// ステートに入った時の処理
  /// </summary>
  public void BeginCallback()
  {
    // The pop comes first so the UI shown before this state is removed before the talk window is
    // opened.
    SingletonMonoBehaviour<UIManager>.Instance.Pop( null );

    this.mEventUIController = SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.EventTalk, null ) as EventTalkWindowUIController;

    // 会話が終わったら次のシーンへ
    EventTalkWindowUIController.TalkArgument talkArgument = new EventTalkWindowUIController.TalkArgument(
      SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1402_0010 ),
      Define.UI.Talk.WindowTypeEnum.Normal,
      () =>
      {
        // The queue is checked when the talk ends, not when it starts, so an event queued in the
        // meantime is still seen.
        if( SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing == true )
        {
          SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent( Define.System.Save.SlotEnum.None );
        }
        else
        {
          SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm( Define.System.Save.SlotEnum.None );
        }
      },
      0f,
      true );

    // The icon is shown before the talk window, and both use TopLeft so they sit in the same frame
    // location.
    this.mEventUIController.ShowCharacterIcon( Define.UI.EventTalk.FrameLocationTypeEnum.TopLeft, 100, 0, false );
    this.mEventUIController.ShowTalkWindow( Define.UI.EventTalk.FrameLocationTypeEnum.TopLeft, Define.UI.EventTalk.SignTypeEnum.None, talkArgument, null );
  }

  // -----------------------------------------------
  /// <summary>
  /// Updates this instance.
  /// </summary>
  public void Update()
  {
    // 何もしない
  }

  // -----------------------------------------------
  /// <summary>
  /// ステートを抜けるときの処理
  /// </summary>
  public void EndCallback()
  {
    // 何もしない
  }

  // -----------------------------------------------
  /// <summary>
  /// ボタンのインプットが動いたとき
  /// </summary>
  public void InputButtonDownCallback( InputButtonModel buttons )
  {
    // 何もしない
  }

  // -----------------------------------------------
  /// <summary>
  /// Inputs the analog stick l callback.
  /// </summary>
  public void InputAnalogStickLCallback( UnityEngine.Vector2 state )
  {
    // 何もしない
  }

  //-----------------------------------------------------------------
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputButtonUpCallback( InputButtonModel buttons )
  {
    //何もしない
  }

  //-----------------------------------------------------------------
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputAnalogStickLReleaseCallback()
  {
    //何もしない
  }
}
