/*
 * Moves a horse one lane toward lane 0. Entering picks the SlideTarget for the destination lane,
 * and each frame moves the horse until the controller stops reporting a slide. The move then
 * commits LineNo one lower and returns to Run. Decelerate and horse collisions leave the move for
 * InTheCrowd instead.
 */
using UnityEngine;

public class HorseRacePlayerStateMoveLeft : IHorseRacePlayerState
{
	private HorseRaceHorseController	mHorseController	= null;

	//************************************************************
	/// <summary>
	/// callback for initialize
	/// </summary>
	public HorseRacePlayerStateMoveLeft( HorseRaceHorseController controller )
	{
		mHorseController	= controller;
	}

	//************************************************************
	/// <summary>
	/// callback for begin
	/// </summary>
	public void BeginCallback()
	{
		int line_no	= ( mHorseController.IsSliding() == true ) ? mHorseController.LineNo : mHorseController.LineNo - 1;
		if( line_no < 0 )
		{
			line_no	= 0;
		}


		switch( line_no )
		{
		case 0:
			mHorseController.SlideTarget	= -7f;
			break;
		case 1:
			mHorseController.SlideTarget	= -9.5f;
			break;
		case 2:
			mHorseController.SlideTarget	= -12f;
			break;
		}
	}

	//************************************************************
	/// <summary>
	/// callback for update
	/// </summary>
	public void Update()
	{
		mHorseController.CalcMove();

		if( mHorseController.IsSliding() == false )
		{	
			// LineNo only changes once the slide finishes, so during the move it still holds the
			// starting lane.
			mHorseController.LineNo--;
			mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.Run );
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
		// The lane is decremented here as well, since leaving early skips the decrement in Update.
		mHorseController.LineNo--;
		mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.InTheCrowd );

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
		mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.MoveLeft );

		mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.InTheCrowd );
	}

	public bool CarrotCollision( Collider other )
	{
	  return false;
	}
}
