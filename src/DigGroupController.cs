/*
 * Pools DigController objects for the current map. SetupDigs deactivates every pooled spot, reuses
 * them in order for the map's dig points, and creates new ones through MapFactory when there are
 * more points than pooled spots. Spots stay hidden until ActivateDig shows the one with a matching
 * id and plays its effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class DigGroupController : MonoBehaviour
{
	private List<DigController> mDig = new List<DigController>();

	private void OnDestroy()
	{
		DestroyDigEffect();
	}

	public void SetupDigs()
	{
		DiactivateDigs();
		var digs = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Digs;
		if (digs == null)
		{
			return;
		}

		for (int i = 0; i < digs.Length; ++i)
		{
			if (i < mDig.Count)
			{
				SetupDig(mDig[i], digs[i]);
			}
			else
			{
				CreateDig(digs[i]);
			}
		}
	}

	public void DestroyDigEffect()
	{
		for (int i = 0; i < mDig.Count; ++i)
		{
			mDig[i].DestroyEffect();
			SystemUtility.Deactivate(mDig[i]);
		}
	}

	public void ActivateDig(int id)
	{
		for (int i = 0; i < mDig.Count; ++i)
		{
			if (id != mDig[i].Id)
			{
				continue;
			}
            SystemUtility.Activate(mDig[i]);
			mDig[i].PlayEffect();
		}
	}

	public Transform GetDigTransform(int id)
	{
		for (int i = 0; i < mDig.Count; ++i)
		{
			if (id != mDig[i].Id)
			{
				continue;
			}
			return mDig[i].transform;
		}
		return null;
	}

	private void SetupDig(DigController controller, DigPointModel dit_point_model)
	{
		controller.transform.position = dit_point_model.Position;
		controller.Initialize(dit_point_model);
        // Initialize activates the object, so it is deactivated again here; a spot becomes visible
        // only through ActivateDig.
        SystemUtility.Deactivate(controller);
    }

    private void CreateDig(DigPointModel dig)
	{
		// A null result skips this point and the pool does not grow.
		var created = SingletonMonoBehaviour<MapFactory>.Instance.CreateDig(transform);
		if (created != null)
		{
			SetupDig(created, dig);
			mDig.Add(created);
		}
	}

	private void DiactivateDigs()
	{
		for (int i = 0; i < mDig.Count; ++i)
		{
            SystemUtility.Deactivate(mDig[i]);
        }
	}
}
