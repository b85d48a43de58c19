/*
 * Shows a carrot item under this object and hides it on request.
 */
using UnityEngine;

public class HorseRaceCarrotController : MonoBehaviour
{
	private static readonly int CARROT_ID = 3000301;

	private GameObject mCarrotObject;

	public void Initialize(ItemFactory item_factory)
	{
		mCarrotObject = item_factory.CreateShowItem(CARROT_ID, base.transform);
		// GetComponentInChildren includes the object itself, so this lifts the created item's own
		// transform by 0.3.
		Transform componentInChildren = mCarrotObject.GetComponentInChildren<Transform>();
		componentInChildren.position = new Vector3(componentInChildren.position.x, componentInChildren.position.y + 0.3f, componentInChildren.position.z);
	}

	private void Update()
	{
	}

	public void DestroyObj()
	{
		SystemUtility.Deactivate(mCarrotObject);
	}
}
