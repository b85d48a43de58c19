/*
 * Defers deactivation of this component's object to LateUpdate; a request is only recorded while
 * the object is active in the hierarchy.
 */
using UnityEngine;

public class DelayDeactivater : MonoBehaviour
{
	private bool mShouldDeactivate = false;

	public void DeactivateDelayed()
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}

		mShouldDeactivate = true;
	}

	/// <summary>
	/// 遅延非アクティブ
	/// </summary>
	private void LateUpdate()
	{
		if (mShouldDeactivate) {
			mShouldDeactivate = false;
			SystemUtility.Deactivate(this);
		}
	}
}
