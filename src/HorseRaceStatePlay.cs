/*
 * Drives the race itself. Entering resets the race clock and puts every horse in Run. Each frame
 * re-sorts the shared ranking list, writes each horse's Rank from its position in that list,
 * updates the timer and indicator, and forwards button presses to every horse. When the player's
 * horse reaches the goal, horses still running get an estimated GoalTime and the owner is asked to
 * switch to Result. The ranking list is shared with the caller, so later states read the order
 * left here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HorseRaceStatePlay : IMiniGameState
{
  private Action<Define.HorseRace.StateEnum>  mChangeStateCallback                = null;
  private HorseRaceContentsController         mContentsController                 = null;
  private HorseRaceHorseController[]          mHorseControllers                   = null;
  private HorseRaceUIController               mUIController                       = null;
  private List<HorseRaceHorseController>      mRankingList                        = null;
  /// <summary>
  /// Last rank shown in the UI; it starts at 0, so SetRank is first called when the player is
  /// ranked anything other than 0.
  /// </summary>
  private int                                 mTmpRank                            = 0;
  private HorseRaceHorseController            mPlayerController = null;


  //************************************************************
  /// <summary>
  /// callback for initialize.
  /// </summary>
  public HorseRaceStatePlay( Action<Define.HorseRace.StateEnum> callback, HorseRaceContentsController contents_controller, HorseRaceHorseController[] horse_controllers, List<HorseRaceHorseController> ranking_list )
  {
    mChangeStateCallback  = callback;
    mContentsController   = contents_controller;
    mHorseControllers     = horse_controllers;
    mUIController         = SingletonMonoBehaviour<UIManager>.Instance.GetUIController( Define.UI.TypeEnum.HorseRaceUI ) as HorseRaceUIController;
    mRankingList          = ranking_list;
    mTmpRank              = 0;
    // The first horse in the array is taken as the player's.
    mPlayerController     = mHorseControllers[ 0 ];
  }

  //************************************************************
  /// <summary>
  /// callback for begin state.
  /// </summary>
  public void BeginCallback()
  {
    mContentsController.RaceTime  = 0f;

    mUIController.UpdateTimer( mContentsController.RaceTime );

    foreach( var horse_controller in mHorseControllers )
    {
      horse_controller.ChangeState( (int)Define.HorseRace.AnimalState.Run );
    }

    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( mContentsController.StartSE );
  }

  //************************************************************
  /// <summary>
  /// callback for update.
  /// </summary>
  public void Update()
  {
    // When either horse has finished, their current Rank values decide the order, so finished
    // horses keep places from earlier frames. Otherwise the horse further along x comes first; for
    // example, x 30 sorts before x 25.
    mRankingList.Sort( ( HorseRaceHorseController a, HorseRaceHorseController b ) => 
    {
      if( a == b )
      {
        return 0;
      }

      int  func_ret;
      if( a.IsGoal || b.IsGoal )
      {
        func_ret  = a.Rank.CompareTo( b.Rank );
      }
      else
      {
        func_ret  = b.transform.position.x.CompareTo( a.transform.position.x );
      }

      // プレーヤー優先
      if( func_ret == 0 )
      {
        // On a tie, the player's horse sorts ahead of the other.
        if( a.IsPlayer == true ){ func_ret = -1; }
        if( b.IsPlayer == true ){ func_ret = 1; }
      }

      return func_ret;
    });

    // Rank is zero-based, so the leader gets 0.
    for( int i = 0; i < mRankingList.Count; i++ )
    {
      mRankingList[ i ].Rank  = i;
    }

    if( mPlayerController.Rank != mTmpRank )
    {
      mUIController.SetRank( mPlayerController.Rank );
      mTmpRank  = mPlayerController.Rank;
    }

    // The race clock only advances while this state is current.
    mContentsController.RaceTime += Time.deltaTime;
    mUIController.UpdateTimer( mContentsController.RaceTime );

    mUIController.UpdateIndicator();

    if( mPlayerController.IsGoal )
    {
      for( int i = 0; i < mHorseControllers.Length; i++ )
      {
        HorseRaceHorseController  target  = mHorseControllers[ i ];

        if( target.IsPlayer || target.IsGoal )
        {
          continue;
        }

        float  distance  = Vector3.Distance( mPlayerController.transform.position, target.transform.position );

        // Unfinished horses get the current race time plus 0.2 per unit of distance to the player;
        // for example, 10 units away at 40 s gives 42 s.
        target.GoalTime  = mContentsController.RaceTime + distance * 0.2f;
      }

      
      mChangeStateCallback( Define.HorseRace.StateEnum.Result );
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
    // Every horse receives the press, not only the player's; what each does with it depends on its
    // own state.
    for( int i = 0; i < mHorseControllers.Length; i++ )
    {
      mHorseControllers[ i ].InputButtonDownCallback( buttons );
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
