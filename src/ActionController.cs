/*
 * Wraps an object's animator so actions can be played by id. Awake adds an EventHandleableAnimator
 * if one is missing and picks up an optional SignalHandleableAnimator. Play cross-fades to an
 * action's hash, and the signal and command-callback methods pass through to the signal receiver
 * when it exists.
 */
using UnityEngine;

public class ActionController : MonoBehaviour
{
	private EventHandleableAnimator mEventHandleableAnimator;

	private SignalHandleableAnimator mSignalReceiver;

	private Define.Action.Id mPlayedActionId = Define.Action.Id.None;

	public Define.Action.Id PlayedActionId
	{
		get
		{
			return this.mPlayedActionId;
		}
	}

	private void Awake()
	{
		this.mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(base.gameObject);
		this.mSignalReceiver = base.gameObject.GetComponent<SignalHandleableAnimator>();
	}

	public void Play(Define.Action.Id action_id, float transition_duration, System.Action end_callback = null, System.Action start_callback = null)
	{
		if (action_id == Define.Action.Id.None)
		{
			// For None nothing is played and PlayedActionId keeps its old value. The end callback
			// still fires at once, so callers waiting on it do not stall.
			if (end_callback != null)
			{
				end_callback();
			}
		}
		else
		{
			this.mPlayedActionId = action_id;
			// Layer 0 is always used.
			this.mEventHandleableAnimator.CrossFadeInFixedTime(Define.Action.GetHash(action_id), transition_duration, 0, end_callback, start_callback);
		}
	}

	public void SetEnabledAnimator(bool value)
	{
		if ((bool)this.mEventHandleableAnimator)
		{
			this.mEventHandleableAnimator.SetEnabledAnimator(value);
		}
	}

	public void ClearEvent()
	{
		this.mEventHandleableAnimator.ClearEvent();
	}

	public void SetCommandCallback(System.Action callback)
	{
		if (!(this.mSignalReceiver == null))
		{
			// Earlier commands are cleared first, so only the latest callback stays attached.
			this.mSignalReceiver.ClearCommand();
			this.mSignalReceiver.CommandCallback += callback;
		}
	}

	public bool IsPlaying(Define.Action.Id action_id)
	{
		return this.mEventHandleableAnimator.IsPlaying(Define.Action.GetHash(action_id));
	}

	public void SuspendSignal(Define.Signal.AnimatorSignalTypeEnum signal_type)
	{
		if (!(this.mSignalReceiver == null))
		{
			this.mSignalReceiver.SuspendSignal(signal_type);
		}
	}

	public void ResumeSignal(Define.Signal.AnimatorSignalTypeEnum signal_type)
	{
		if (!(this.mSignalReceiver == null))
		{
			this.mSignalReceiver.ResumeSignal(signal_type);
		}
	}
}
