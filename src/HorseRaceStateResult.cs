/*
 * Ends the race. Entering removes the carrots, ends the mini-game UI and plays two result sounds,
 * and each frame updates the indicator until the UI countdown ends. At that point it acts once. In
 * practice mode it clears the practice flag and reloads the horse race; otherwise it asks the
 * owner to move to ResultUI.
 */
using UnityEngine;
using System;

public class HorseRaceStateResult : IMiniGameState
{
  private HorseRaceContentsController     mContentsController  = null;
  private Action<Define.HorseRace.StateEnum>  mChangeStateCallback  = null;
  private HorseRaceUIController               mUIController         = null;
  /// <summary>
  /// Set when the countdown end has been handled, so the scene change or state change is requested
  /// only once per entry.
  /// </summary>
  private bool                                mIsNextScene          = false;

  //************************************************************
  /// <summary>
  /// callback for initialize.
  /// </summary>
  public HorseRaceStateResult( Action<Define.HorseRace.StateEnum> callback, HorseRaceContentsController contents_controller )
  {
    mContentsController   = contents_controller;
    mChangeStateCallback  = callback;
    mUIController         = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.HorseRaceUI ) as HorseRaceUIController;
  }

  //************************************************************
  /// <summary>
  /// callback for begin state.
  /// </summary>
  public void BeginCallback()
  {
    mContentsController.DestroyCarrot();

    mUIController.EndMiniGame();

    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( 9000200 );
    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( mContentsController.ResultSE );

    // Reset on each entry so a later visit to this state can act again.
    mIsNextScene  = false;
  }

  //************************************************************
  /// <summary>
  /// callback for update.
  /// </summary>
  public void Update()
  {
    mUIController.UpdateIndicator();

    if( mUIController.IsCountDownEnd() && mIsNextScene == false )
    {
      mIsNextScene  = true;

      if( SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode == true )
      {
        // Cleared before reloading so the flag is no longer set when the horse race scene is
        // entered again.
        SingletonMonoBehaviour<UserManager>.Instance.User.IsMiniGamePracticeMode = false;

        SingletonMonoBehaviour<SceneManager>.Instance.GoToHorseRace( Define.System.Save.SlotEnum.None );       //  練習おわり
      }
      else
      {
        mChangeStateCallback( Define.HorseRace.StateEnum.ResultUI );
      }      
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
