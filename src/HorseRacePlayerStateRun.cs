using UnityEngine;
using System;

/// <summary>
/// Definition of the HorseRacePlayerRun state.
/// </summary>
public class HorseRacePlayerStateRun : IHorseRacePlayerState
{
	private HorseRacePlayerController mPlayerController	= null;

	//************************************************************
	/// <summary>
	/// callback for initialize
	/// </summary>
	public HorseRacePlayerStateRun( HorseRacePlayerController player_contrller )
	{
		mPlayerController	= player_contrller;
	}

	//************************************************************
	/// <summary>
	/// callback for begin
	/// </summary>
	public void BeginCallback()
	{
		mPlayerController.ChangeAction( Define.Action.Id.Run, null );
	}

	//************************************************************
	/// <summary>
	/// callback for update
	/// </summary>
	public void Update()
	{					
		mPlayerController.CalcMove();

		// Reaching the goal always moves this state to Result, whatever input arrives.
		if( mPlayerController.IsGoal == true )
		{
			mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.Result );
		}
	}

	//************************************************************
	/// <summary>
	/// callback for end
	/// </summary>
	public void EndCallback()
	{
	}

	//************************************************************
	/// <summary>
	/// input callback for horse
	/// </summary>
	public void InputButtonDownCallback( InputButtonModel buttons )
	{
		if( buttons == InputButtonModel.Value.A )
		{
			mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.Jump );
		}
		else if( buttons == InputButtonModel.Value.L )
		{
			// L moves to the lane below (MoveLeft decrements LineNo), so it works from lanes 1 and 2.
			if( mPlayerController.LineNo == 2 || mPlayerController.LineNo == 1 )
			{
	 			mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.MoveLeft );
			}
		}
		else if( buttons == InputButtonModel.Value.R )
		{
			// R moves to the lane above (MoveRight increments LineNo), so it works from lanes 0 and 1.
			if( mPlayerController.LineNo == 0 || mPlayerController.LineNo == 1 )
			{
				mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.MoveRight );
			}
		}
	}

	//************************************************************
	public void TryAvoidHurdle()
	{
	}

	//************************************************************
	public void TryAvoidHorse()
	{
	}

	//************************************************************
	public bool Decelerate()
	{
		mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.InTheCrowd );
	  return true;
	}

	public void SetJumpSuccessArea()
	{
	}

	public void SetJumpCheckArea()
	{
	}

	public void HorseCollision( Collider other )
	{
		// Colliders without a horse controller in their parents are ignored.
		HorseRaceHorseController horse_controller	= other.gameObject.GetComponentInParent<HorseRaceHorseController>();	
		if( horse_controller == null )
		{
			return;
		}

		// The player is only caught in the crowd when it is faster than the horse it hits and that
		// horse is not changing lanes.
		if( mPlayerController.NowSpeed > horse_controller.NowSpeed &&
				horse_controller.IsSliding() == false )
		{
			mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.InTheCrowd );
		}
	}

	/// <summary>
	/// A carrot gives a boost and is hidden, so it cannot be picked up twice; true reports that it
	/// was used.
	/// </summary>
	public bool CarrotCollision( Collider other )
	{
		mPlayerController.ChangeState( (int)Define.HorseRace.AnimalState.BoostStatusUp );

		SystemUtility.Deactivate( other.gameObject );

	  return true;
	}
}
