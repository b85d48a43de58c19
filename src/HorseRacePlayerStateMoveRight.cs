/*
 * Moves a horse one lane toward lane 2. Entering picks the SlideTarget for the destination lane,
 * and each frame moves the horse until the controller stops reporting a slide. The move then
 * commits LineNo one higher and returns to Run. Decelerate and horse collisions leave the move for
 * InTheCrowd instead.
 */
using UnityEngine;

public class HorseRacePlayerStateMoveRight : IHorseRacePlayerState
{
	private HorseRaceHorseController	mHorseController	= null;

	//************************************************************
	/// <summary>
	/// callback for initialize
	/// </summary>
	public HorseRacePlayerStateMoveRight(HorseRaceHorseController contrller )
	{
		mHorseController	= contrller;
	}

	//************************************************************
	/// <summary>
	/// callback for begin
	/// </summary>
	public void BeginCallback()
	{
		int line_no	= ( mHorseController.IsSliding() == true ) ? mHorseController.LineNo : mHorseController.LineNo + 1;
		if( line_no > 2 )
		{
			line_no	= 2;
		}


		// A line below 0 matches no case and leaves SlideTarget as it was.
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
			mHorseController.LineNo++;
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
		// The lane is incremented here as well, since leaving early skips the increment in Update.
		mHorseController.LineNo++;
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
		mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.MoveRight );

		mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.InTheCrowd );
	}

	public bool CarrotCollision( Collider other )
	{
	  return false;
	}
}
