/*
 * Runs the pre-race countdown. Entering starts the mini-game UI and plays a tick sound, and each
 * frame updates the indicator and plays further ticks once per second. When the elapsed time
 * reaches COUNT_DOWN_MAX minus one second, it asks the owner to switch to Play through the
 * callback. The timers and the tick count are reset on each entry.
 */
using UnityEngine;
using System;

public class HorseRaceStateCountdown : IMiniGameState
{
  private Action<Define.HorseRace.StateEnum>  mChangeStateCallback  = null;
  private HorseRaceUIController               mUIController         = null;
  /// <summary>
  /// Total time since entry, compared with the end threshold.
  /// </summary>
  private float                               mDeltaTime            = 0f;
  /// <summary>
  /// Time since the last tick; it is reset to zero rather than reduced by one, so leftover frame
  /// time is dropped.
  /// </summary>
  private float                               mSoundTime            = 0f;
  /// <summary>
  /// Number of extra ticks after the entry tick; capped at 2, so at most three ticks play in one
  /// entry.
  /// </summary>
  private int                                 mSoundCount            = 0;

  //************************************************************
  /// <summary>
  /// callback for initialize.
  /// </summary>
  public HorseRaceStateCountdown( Action<Define.HorseRace.StateEnum> callback )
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
    mSoundTime            = 0f;
    mSoundCount            = 0;
    mUIController.StartMiniGame();

    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( 9000000 );
  }

  //************************************************************
  /// <summary>
  /// callback for update.
  /// </summary>
  public void Update()
  {
    mUIController.UpdateIndicator();

    mDeltaTime += Time.deltaTime;
    mSoundTime += Time.deltaTime;

    if( mSoundTime >= 1f )
    {
      mSoundTime  = 0f;
      
      // Ticks play at entry, at about 1 s and at about 2 s; at 3 s mSoundCount is already 2, so
      // that second passes silently.
      if( mSoundCount < 2 )
      {
        mSoundCount++;

        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( 9000000 );
      }
    }


    // This check runs on every frame after the threshold is reached, so the callback is called
    // again on any frame this state is still current.
    if( mDeltaTime >= Define.MiniGameCommon.COUNT_DOWN_MAX - 1 )
    {
      mChangeStateCallback( Define.HorseRace.StateEnum.Play );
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
