/*
 * Runs one horse's jump. Entering starts the jump action and the jump sound, and each frame keeps
 * the horse moving. When the action's end callback fires, the horse goes to BoostStatusUp if a
 * jump success area was reached during the jump, and otherwise back to Run. The success flag lives
 * on the horse controller and is cleared on entry and on exit. While the jump lasts,
 * SetJumpSuccessArea sets it and Decelerate clears it.
 */
using UnityEngine;
using System;

/// <summary>
/// Definition of the HorseRacePlayerJump state.
/// </summary>
public class HorseRacePlayerStateJump : IHorseRacePlayerState
{
	private HorseRaceContentsController	mContentsController	= null;
	private HorseRaceHorseController	mHorseController		= null;

	private bool mIsActionEnd	= false;


	//************************************************************
	/// <summary>
	/// callback for initialize
	/// </summary>
	public HorseRacePlayerStateJump( HorseRaceContentsController contents_controller,
															HorseRaceHorseController horse_contrller )
	{
		mContentsController	= contents_controller;
		mHorseController		= horse_contrller;
	}

	//************************************************************
	/// <summary>
	/// callback for begin
	/// </summary>
	public void BeginCallback()
	{
		mIsActionEnd	= false;
		// The lambda is the only thing that sets mIsActionEnd, so Update keeps the horse in this
		// state until the jump action reports its end.
		mHorseController.ChangeAction( Define.Action.Id.Jump, () =>{ mIsActionEnd = true; } );

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( mContentsController.JumpSE );

		mHorseController.IsJumpSuccessArea	= false;
	}

	//************************************************************
	/// <summary>
	/// callback for update
	/// </summary>
	public void Update()
	{
		mHorseController.CalcMove();

		if( mIsActionEnd == true )
		{
			if( mHorseController.IsJumpSuccessArea == true )
			{
				mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.BoostStatusUp	);
			}
			else
			{				
				mHorseController.ChangeState( (int)Define.HorseRace.AnimalState.Run	);
			}
		}
	}

	//************************************************************
	/// <summary>
	/// callback for end
	/// </summary>
	public void EndCallback()
	{
		mHorseController.IsJumpSuccessArea	= false;
		// Hurdle collisions are switched on when leaving the jump, whatever state comes next.
		mHorseController.HurdleCollision.enabled	= true;
	}

	//************************************************************
	/// <summary>
	/// input callback for horse
	/// </summary>
	public void InputButtonDownCallback( InputButtonModel buttons )
	{
	}

	public void TryAvoidHurdle()
	{
	}

	public void TryAvoidHorse()
	{
	}

	public bool Decelerate()
	{
		// Returning false reports that no state change happened; the jump continues, but it will
		// end in Run because the success flag is now false.
		mHorseController.IsJumpSuccessArea	= false;
	  return false;
	}

	public void SetJumpSuccessArea()
	{
		mHorseController.IsJumpSuccessArea	= true;
	}

	public void SetJumpCheckArea()
	{
	}

	public void HorseCollision( Collider other )
	{
	}

	public bool CarrotCollision( Collider other )
	{
	  return false;
	}
}
