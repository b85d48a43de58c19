/*
 * Shipping box action point with three commands: ship all, ship a chosen quantity, and open the
 * box's contents. mCustomActions is indexed in the same order as the commands, so the first two
 * share one sequence and the browse command has none.
 */
using UnityEngine;

public class ShippingBoxController : CustomActionPointController
{
	[SerializeField]
	private Animator mShippingBoxAnimator;
	
	//========================================

	public ShippingBoxController ()
	{
	}
	//========================================

	private void Awake ()
	{
		// The event-handling animator component is added to the box's animator object only when it
		// is not already there, and both box animation steps use it.
		var anim_handler=SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(mShippingBoxAnimator.gameObject);
		mCommands=new ICommand[]
		{
			new ShippingAllCommand(this),
			new ShippingSelectQuantityCommand(this),
			new ShippingCommand(),
		};

		// The player plays BagOut and then Idle, while the box plays its In state and then Idle.
		var object00=new ICustomAction[]
		{
			new CustomActionPlayerAction(Define.Action.Id.BagOut,0,true),
			new CustomActionPlayerAction(Define.Action.Id.Idle,false),

			new CustomActionPlayAnimator(anim_handler,Animator.StringToHash("In"),true),
			new CustomActionPlayAnimator(anim_handler,Animator.StringToHash("Idle"),false),
		};

		mCustomActions=new ICustomAction[][]
		{
			object00,
			object00,
			null,
		};
	}
}
