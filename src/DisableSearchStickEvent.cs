/*
 * Clears the user's current tool gadget; the skipped path runs the same Execute.
 */
using UnityEngine;

public class DisableSearchStickEvent : IScheduledEvent {
	public DisableSearchStickEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget();
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
