using System;
using System.Collections.Generic;

/// <summary>
/// A state machine over the values of T. Each state is registered with the callbacks run when it
/// begins, on every Update while it is current, and when it ends; any of them may be null.
/// </summary>
public class StateMachine<T>
{
	private class StateCallbacks
	{
		public Action mBegin;
		public Action mUpdate;
		public Action mEnd;
	}

	private Dictionary<T, StateCallbacks> mStates = new Dictionary<T, StateCallbacks>();

	private bool mHasState;
	private T mCurrentState;

	/// <summary>
	/// Until the first ChangeState this is the first state registered; its begin callback has not
	/// run.
	/// </summary>
	public T CurrentState
	{
		get { return mCurrentState; }
	}

	/// <summary>
	/// Registering a state again replaces its callbacks.
	/// </summary>
	public void Register(T state, Action begin_callback, Action update_callback = null, Action end_callback = null)
	{
		StateCallbacks callbacks = new StateCallbacks();
		callbacks.mBegin = begin_callback;
		callbacks.mUpdate = update_callback;
		callbacks.mEnd = end_callback;
		mStates[state] = callbacks;

		if (!mHasState)
		{
			mCurrentState = state;
			mHasState = true;
		}
	}

	/// <summary>
	/// Ends the current state and begins the new one, even when it is the same state. The new
	/// state is current before its begin callback runs, so that callback may change state again.
	/// </summary>
	public void ChangeState(T state)
	{
		if (mHasState)
		{
			Invoke(mCurrentState, x => x.mEnd);
		}

		mCurrentState = state;
		mHasState = true;

		Invoke(state, x => x.mBegin);
	}

	/// <summary>
	/// Runs the update callback of the current state.
	/// </summary>
	public void Update()
	{
		if (!mHasState)
		{
			return;
		}

		Invoke(mCurrentState, x => x.mUpdate);
	}

	private void Invoke(T state, Func<StateCallbacks, Action> selector)
	{
		StateCallbacks callbacks;
		if (!mStates.TryGetValue(state, out callbacks))
		{
			return;
		}

		Action callback = selector(callbacks);
		if (callback != null)
		{
			callback();
		}
	}
}
