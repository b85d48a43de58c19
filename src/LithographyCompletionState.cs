/*
 * Finishes the lithography mini-game. Entering stops every playing BGM and sound effect and
 * removes the lithography items the user holds. Each update then requests the event scene if an
 * event is queued, otherwise the farm.
 */
using System;


/// <summary>
/// リトグラフ完成時のステートクラス
/// </summary>
public class LithographyCompletionState : IMiniGameState
{
  private EventTalkWindowUIController mEventUIController            = null;
  private int                         mTalkCount                    = 0;

  //-----------------------------------------------------------------
  /// <summary>
  /// 初期化処理
  /// </summary>
  public LithographyCompletionState( Action<Define.Lithography.StateEnum> callback )
  {
  }

  // -----------------------------------------------
  /// <summary>
  /// ステートに入った時の処理
  /// </summary>
  public void BeginCallback()
  {
    int[] keys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();
    
    int[] seKeys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingSEKeys();

    // Both key arrays are read before any stop happens, and Stop is called with true for every
    // key.
    for( int i = 0; i < keys.Length; ++i )
    {
      SingletonMonoBehaviour<SoundManager>.Instance.Stop( keys[ i ], true );
    }

    for( int i = 0; i < seKeys.Length; ++i )
    {
      SingletonMonoBehaviour<SoundManager>.Instance.Stop( seKeys[ i ], true );
    }    

    // ミニゲームで使用したアイテム数を減らしておく
    int useItemCount  = SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.GetItemCount( Define.Item.ID_LITHOGRAPHY, -1 );

    // The count read just above is the amount reduced, with the same -1 argument in both calls, so
    // everything GetItemCount counted is removed.
    SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.TryReduceItem( Define.Item.ID_LITHOGRAPHY, -1, useItemCount );
  }

  // -----------------------------------------------
  /// <summary>
  /// Updates this instance.
  /// </summary>
  public void Update()
  {
    // No flag guards this, so the scene change is requested on every frame this state stays
    // current.
    if( SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing == true )
    {
      SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent( Define.System.Save.SlotEnum.None );
    }
    else
    {
      SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm( Define.System.Save.SlotEnum.None );
    }
  }

  // -----------------------------------------------
  /// <summary>
  /// ステートを抜けるときの処理
  /// </summary>
  public void EndCallback()
  {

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

  //-----------------------------------------------------------------
  /// <summary>
  /// 会話セットの構造体
  /// </summary>
  private struct TalkContentsDesc
  {
    public string                                           mTalk;
    public Define.Character.Id                              mCharactor;
    public Define.UI.EventTalk.FrameLocationTypeEnum        mLocation;
    public Action                                           mEndCallback;

    /// <summary>
    /// Groups one line of talk with its speaking character, its frame location and an optional end
    /// callback that defaults to null.
    /// </summary>
    public TalkContentsDesc( string talk, Define.Character.Id charactor, 
      Define.UI.EventTalk.FrameLocationTypeEnum location, Action callback = null )
    {
      this.mTalk      = talk;
      this.mCharactor = charactor;
      this.mLocation  = location;
      this.mEndCallback = callback;
    }
  }
}
