/*
 * Initializes every serialized part in array order and hands each its index, from which the part
 * builds its prefab name.
 */
using UnityEngine;

public class LithographyPartGroupController : MonoBehaviour {

	[SerializeField] private LithographyPartController[] mPartControllers;

	public LithographyPartController[] PartControllers { get { return mPartControllers; } }

	public void Initialize(LithographyUIController ui_controller) {
		for(int i = 0; i < mPartControllers.Length; i++) {
			mPartControllers[i].Initialize(i, ui_controller);
		}
	}
}
