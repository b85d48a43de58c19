/*
 * Supplies the base door controller with hashes of the bg_door open and close states; names ending
 * in 00 serve left-side animators and those ending in 01 serve right-side ones.
 */
using UnityEngine;

public class BgDoorObjectController : AbstractDoorObjectController
{
	protected override int OPEN_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("bg_door_open_00");
		}
	}
	protected override int CLOSE_DOOR_LEFT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("bg_door_close_00");
		}
	}

	protected override int OPEN_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("bg_door_open_01");
		}
	}
	protected override int CLOSE_DOOR_RIGHT_SIDE_ANIMATION_HASH
	{
		get
		{
			return Animator.StringToHash("bg_door_close_01");
		}
	}
}
