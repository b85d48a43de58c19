using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Receives the signals that AnimatorSignalSender fires at set times of an animator's states.
/// </summary>
public interface IAnimatorSignalReceiver : IEventSystemHandler
{
	/// <summary>
	/// key is the signal's value, such as an effect or sound id; position is where the signal
	/// happens, relative to the animator.
	/// </summary>
	void ReceiveSignal(AnimatorStateInfo state_info, int layer_index, Define.Signal.AnimatorSignalTypeEnum signal_type, int key, Vector3 position);
}
