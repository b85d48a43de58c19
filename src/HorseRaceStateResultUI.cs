/*
 * Shows the final results and then leaves the mini-game. Entering disables input, collects every
 * horse's name and GoalTime in ranking-list order, records the player's time, and passes rank,
 * names, times and the high-score flag to the UI. After END_STAY_TIME, input is enabled and the
 * result buttons open. Pressing A then fades out the playing BGM, handles the carnival steps, and
 * goes to the event scene if an event is queued, otherwise to the farm.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorseRaceStateResultUI : IMiniGameState
{
  private bool                                mIsFadeStart        = false;
  private float                               mDeltaTime          = 0f;
  private HorseRaceUIController               mUIController       = null;
  private List<HorseRaceHorseController>      mRankingList        = null;
  /// <summary>
  /// Found in BeginCallback through IsPlayer rather than by position, since the list is ordered by
  /// rank.
  /// </summary>
  private HorseRaceHorseController            mPlayerController   = null;

  //************************************************************
  /// <summary>
  /// callback for initialize.
  /// </summary>
  public HorseRaceStateResultUI( List<HorseRaceHorseController> ranking_list )
  {
    mUIController   = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.HorseRaceUI ) as HorseRaceUIController;
    mRankingList    = ranking_list;
  }

  //************************************************************
  /// <summary>
  /// callback for begin state.
  /// </summary>
  public void BeginCallback()
  {
    mIsFadeStart  = false;
    mDeltaTime    = 0f;

    SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

    List<string>  horseNames    = new List<string>();
    List<float>   horseTimes    = new List<float>();

    // Names and times are added at the same index, so entry i of both arrays describes the i-th
    // horse of the ranking list.
    for( int i = 0; i < mRankingList.Count; i++ )
    {
      if( mRankingList[ i ].IsPlayer == true )
      {
        mPlayerController  = mRankingList[ i ];
      }

      horseNames.Add( mRankingList[ i ].Name );
      horseTimes.Add( mRankingList[ i ].GoalTime );
    }

    // Record Procedure
    bool  isHighScore = SingletonMonoBehaviour<UserManager>.Instance.User.MiniGameRecordModel.TryHorseRaceRecord( mPlayerController.GoalTime );

    // The record call's result decides both the extra sound and the high-score flag passed to
    // SetupResult.
    if( isHighScore == true )
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( 9000900 );
    }


    mUIController.SetupResult( 
      mPlayerController.Rank, 
      horseNames.ToArray(),
      horseTimes.ToArray(),
      isHighScore );

    mUIController.HideMiniGameUI();
  }

  //************************************************************
  /// <summary>
  /// callback for update.
  /// </summary>
  public void Update()
  {
    mDeltaTime += Time.deltaTime;

    // Once the wait has passed, both calls repeat on every following frame.
    if( mDeltaTime >= Define.MiniGameCommon.END_STAY_TIME )
    {
      SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
      mUIController.OpenResultButtonGrid();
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
    // mIsFadeStart makes only the first A press count, so the fade and scene change are requested
    // once.
    if( buttons.Has( InputButtonModel.Value.A ) && mIsFadeStart == false )
    {
      mIsFadeStart = true;

      int[] keys = SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmKeys();

      for( int i = 0; i < keys.Length; i++ )
      {
        // Each BGM fades over END_STAY_TIME, the same length as the wait before input was enabled.
        SingletonMonoBehaviour<SoundManager>.Instance.FadeOut( keys[ i ], Define.MiniGameCommon.END_STAY_TIME );
      }

      // Both checks must pass: a carnival is held and its EndEventId is not -1. Only then is the
      // player's rank registered and that event forced into the queue.
      if( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData != null )
      {
        if( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId != -1 )
        {
          SingletonMonoBehaviour<UserManager>.Instance.User.Farm.RegisterCarnivalExhibit( -1, mPlayerController.Rank, null );

          SingletonMonoBehaviour<EventManager>.Instance.ForceQueuingEvent( SingletonMonoBehaviour<UserManager>.Instance.User.Farm.HoldCarnivalData.EndEventId );
        }
      }


      // Checked after the carnival step, so an event queued there is seen by this check.
      if( SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing == true )
      {
        SingletonMonoBehaviour<SceneManager>.Instance.GoToEvent( Define.System.Save.SlotEnum.None );
      }
      else
      {
        SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm( Define.System.Save.SlotEnum.None );
      }
    }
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
