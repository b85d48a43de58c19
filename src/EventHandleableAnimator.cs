/*
 * Plays animator states and runs callbacks when a state is entered or finishes. Callbacks are
 * stored per state hash and fire once. State behaviours such as AnimatorEventSender call
 * StateEnterCallback, StateExitCallback and StateUpdateCallback, which look up the short name hash
 * and remove the entry after running it. If the animator is missing or lacks the state, both
 * callbacks run at once so callers still continue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class EventHandleableAnimator : MonoBehaviour, IAnimatorEventReceiver
{
	private Animator mAnimator = null;
	/// <summary>
	/// Last state hash and layer requested through Play or CrossFadeInFixedTime, used to avoid
	/// restarting a state that is already playing.
	/// </summary>
	private int mStateNameHash = 0;
	private int mLayerIndex = 0;
	/// <summary>
	/// Keyed by state name hash; several callbacks for one state are combined into one multicast
	/// delegate.
	/// </summary>
	private Dictionary<int, Action> mEnteringCallbackTable = new Dictionary<int, Action>();
	private Dictionary<int, Action> mExitedCallbackTable = new Dictionary<int, Action>();

	public void ClearEvent()
	{
		mEnteringCallbackTable.Clear();
		mExitedCallbackTable.Clear();
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play(int state_name_hash, Action exited_callback = null, Action entering_callback = null)
	{
		Play(state_name_hash, 0, exited_callback, entering_callback);
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play(int state_name_hash, int layer_index, Action exited_callback, Action entering_callback)
	{
		// When the state cannot be played, the enter callback runs first and the exit callback
		// second, both before returning.
		if (mAnimator == null || !mAnimator.HasState(layer_index, state_name_hash)) {
			if (entering_callback != null) {
				entering_callback();
			}

			if (exited_callback != null) {
				exited_callback();
			}
			return;
		}

		RegisterCallback(mEnteringCallbackTable, state_name_hash, entering_callback);
		RegisterCallback(mExitedCallbackTable, state_name_hash, exited_callback);

		// The same state on the same layer is not restarted while it is still playing; the new
		// callbacks are queued on the state already playing.
		if (mStateNameHash == state_name_hash && mLayerIndex == layer_index) {
			AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(layer_index);
			// Either hash form is accepted. Example: a non-looping state at normalizedTime 0.6
			// keeps playing, while at 1.0 or more it is restarted from time 0.
			if ((info.shortNameHash == state_name_hash || info.fullPathHash == state_name_hash) && (info.loop || info.normalizedTime < 1.0f)) {
				return;
			}
		}

		mStateNameHash = state_name_hash;
		mLayerIndex = layer_index;

		mAnimator.Play(state_name_hash, layer_index, 0.0f);
	}

	/// <summary>
	/// アニメーターの有効化,無効化
	/// </summary>
	public void SetEnabledAnimator(bool value)
	{
		if (mAnimator) {
			mAnimator.enabled = value;
		}
	}

	/// <summary>
	/// クロスフェード
	/// </summary>
	public void CrossFadeInFixedTime(int state_name_hash, float transition_duration, int layer_index, Action exited_callback = null, Action entering_callback = null)
	{
		if (mAnimator == null || !mAnimator.HasState(layer_index, state_name_hash)) {
			if (entering_callback != null) {
				entering_callback();
			}

			if (exited_callback != null) {
				exited_callback();
			}
			return;
		}

		RegisterCallback(mEnteringCallbackTable, state_name_hash, entering_callback);
		RegisterCallback(mExitedCallbackTable, state_name_hash, exited_callback);

		// Unlike Play, this never checks whether the state has finished, so repeating the last
		// requested state on the same layer only adds callbacks.
		if (mStateNameHash == state_name_hash && mLayerIndex == layer_index) {
			return;
		}

		mStateNameHash = state_name_hash;
		mLayerIndex = layer_index;

		mAnimator.CrossFadeInFixedTime(state_name_hash, transition_duration, layer_index);
	}

	public bool IsPlaying(int state_name_hash)
	{
		// Checks layer 0 only and compares the short name hash only.
		return mAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == state_name_hash;
	}
	
	/// <summary>
	/// アニメーター取得
	/// </summary>
	private void Awake()
    {
		mAnimator = GetComponent<Animator>();
	}

	/// <summary>
	/// ステート(エントリー)更新
	/// </summary>
	public void StateEnterCallback(AnimatorStateInfo state_info, int layer_index)
	{
		// Lookup uses the short name hash, so callbacks registered under a full path hash are not
		// found here.
		Action callback = SystemUtility.GetValue(mEnteringCallbackTable, state_info.shortNameHash);
		if (callback != null) {
			callback();
			mEnteringCallbackTable.Remove(state_info.shortNameHash);
		}
	}

	/// <summary>
	/// ステート(エグジット)更新
	/// </summary>
	public void StateExitCallback(AnimatorStateInfo state_info, int layer_index)
	{
		Action callback = SystemUtility.GetValue(mExitedCallbackTable, state_info.shortNameHash);
		if (callback != null) {
			callback();
			mExitedCallbackTable.Remove(state_info.shortNameHash);
		}
	}

	public void StateUpdateCallback(AnimatorStateInfo state_info, int layer_index)
	{
		// A non-looping state that reaches the end of its clip fires its exit callbacks while
		// still current; removing them means the later StateExitCallback finds nothing to run
		// again.
		if (!state_info.loop && state_info.normalizedTime >= 1.0f) {
			Action callback = SystemUtility.GetValue(mExitedCallbackTable, state_info.shortNameHash);
			if (callback != null) {
				callback();
				mExitedCallbackTable.Remove(state_info.shortNameHash);
			}
		}
	}

	private void RegisterCallback(Dictionary<int, Action> table, int state_name_hash, Action callback)
	{
		if (table == null || callback == null) {
			return;
		}

		if (table.ContainsKey(state_name_hash)) {
			// Appending to the multicast delegate keeps earlier callbacks, and all of them run in
			// registration order.
			table[state_name_hash] += callback;
		} else {
			table.Add(state_name_hash, callback);
		}
	}
}
