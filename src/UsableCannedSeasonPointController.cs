/*
 * Point with one use command whose single custom-action sequence lists the canned-season effect,
 * played at the point's position plus an offset, followed by a move to the configured map,
 * position and direction.
 */
using UnityEngine;

public class UsableCannedSeasonPointController : CustomActionPointController
{
	[SerializeField]
	private int mDestinationMapId;

	[SerializeField]
	private Vector3 mDestinationPosition;

	[SerializeField]
	private Vector3 mDestinationDirection;

	[SerializeField]
	private Vector3 mEffectPositionOffset;

	private void Awake()
	{
		mCommands = new ICommand[]
		{
			new CustomActionUseCannedSeasonCommand(this),
		};

		mCustomActions = new ICustomAction[][]
		{
			new ICustomAction[]
			{
				new CustomActionPlayEffect(Define.Effect.Id.CannedSeason, transform.position + mEffectPositionOffset, true),
				new CustomActionMoveMap(mDestinationMapId, mDestinationPosition, mDestinationDirection),
			}
		};
	}
}
