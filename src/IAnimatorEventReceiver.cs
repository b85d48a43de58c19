using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Receives the state changes that AnimatorEventSender reports from an animator's states.
/// </summary>
public interface IAnimatorEventReceiver : IEventSystemHandler
{
	void StateEnterCallback(AnimatorStateInfo state_info, int layer_index);

	void StateExitCallback(AnimatorStateInfo state_info, int layer_index);

	void StateUpdateCallback(AnimatorStateInfo state_info, int layer_index);
}
