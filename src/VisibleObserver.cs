using UnityEngine;

/// <summary>
/// Sits on an object with a renderer and reports when a camera starts to see it.
/// </summary>
public class VisibleObserver : MonoBehaviour
{
	/// <summary>
	/// Called each time the renderer becomes visible.
	/// </summary>
	public System.Action OnVisibleCallback { get; set; }

	private void OnBecameVisible()
	{
		if (OnVisibleCallback != null)
		{
			OnVisibleCallback();
		}
	}
}
