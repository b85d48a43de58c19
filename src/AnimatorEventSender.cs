/*
 * Forwards animator state enter, exit and update notifications to an IAnimatorEventReceiver on the
 * animator's GameObject. Enter and exit dispatch through ExecuteEvents on every call. Update
 * instead caches a receiver found by a single GetComponent lookup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimatorEventSender : StateMachineBehaviour
{
	private IAnimatorEventReceiver mReceiver = null;
	/// <summary>
	/// Allows only one receiver lookup per instance, so if none is found the first time,
	/// OnStateUpdate stops looking for the rest of this behaviour's life.
	/// </summary>
	private bool mShouldGetReceiver = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo state_info, int layer_index)
	{
		// ExecuteEvents.Execute calls every component on the object that implements the interface,
		// and does nothing if there is none.
		ExecuteEvents.Execute<IAnimatorEventReceiver>(animator.gameObject, null, (receiver, event_data) => receiver.StateEnterCallback(state_info, layer_index));
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo state_info, int layer_index)
	{
		ExecuteEvents.Execute<IAnimatorEventReceiver>(animator.gameObject, null, (receiver, event_data) => receiver.StateExitCallback(state_info, layer_index));
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo state_info, int layer_index)
	{
		if (mReceiver == null) {
			mReceiver = GetReceiver(animator);
		}

		if (mReceiver == null) {
			return;
		}

		mReceiver.StateUpdateCallback(state_info, layer_index);
	}

	private IAnimatorEventReceiver GetReceiver(Animator animator)
	{
		if (mShouldGetReceiver) {
			mShouldGetReceiver = false;
			return animator.gameObject.GetComponent<IAnimatorEventReceiver>();
		}
		return null;
	}
}
