/*
 * Sets ID_SEARCH_STICK as the user's tool gadget; the skipped path runs the same Execute.
 */
using UnityEngine;

public class EnableSearchStickEvent : IScheduledEvent {
	public EnableSearchStickEvent() {
	}

	public void Execute() {
		SingletonMonoBehaviour<UserManager>.Instance.User.UseToolGadget(Define.Item.ID_SEARCH_STICK);
	}

	public void ExecuteWhenSkipped() {
		Execute();
	}

	public bool IsPermanent() {
		return false;
	}
}
