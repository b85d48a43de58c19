using UnityEngine;
using System;

public class HorseRaceStateDifficulty : IMiniGameState
{
  private Action<Define.HorseRace.StateEnum>  mChangeStateCallback  = null;
  private HorseRaceUIController               mUIController         = null;
  private float                               mDeltaTime            = 0f;

  //************************************************************
  /// <summary>
  /// callback for initialize.
  /// </summary>
  public HorseRaceStateDifficulty( Action<Define.HorseRace.StateEnum> callback )
  {
    mChangeStateCallback  = callback;
    mUIController         = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.HorseRaceUI ) as HorseRaceUIController;
  }

  //************************************************************
  /// <summary>
  /// callback for begin state.
  /// </summary>
  public void BeginCallback()
  {
    mDeltaTime            = 0f;

    // Starts the race music when the difficulty screen opens, so it is already playing through the
    // countdown.
    SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm( 5000000, 1f, true, null );
  }

  //************************************************************
  /// <summary>
  /// callback for update.
  /// </summary>
  public void Update()
  {
    mUIController.UpdateIndicator();

    mDeltaTime += Time.deltaTime;

    // The difficulty display stays for a fixed 2 seconds before the countdown begins.
    if( mDeltaTime >= 2f )
    {
      mChangeStateCallback( Define.HorseRace.StateEnum.CountDown );
    }
  }

  //************************************************************
  /// <summary>
  /// callback for end state.
  /// </summary>
  public void EndCallback()
  {
    // Nothing
  }

  //************************************************************
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputButtonDownCallback( InputButtonModel buttons )
  {
    // Nothing
  }

  //************************************************************
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputButtonUpCallback( InputButtonModel buttons )
  {
    // Nothing
  }

  //************************************************************
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputAnalogStickLCallback( Vector2 state )
  {
    // Nothing
  }

  //************************************************************
  /// <summary>
  /// input callback.
  /// </summary>
  public void InputAnalogStickLReleaseCallback()
  {
    // Nothing
  }
}
