/*
 * Keeps a pool of obstacle controllers in step with the obstacles of the current map.
 * SetupObstacles hides the whole pool, then reuses pooled controllers by index and asks the
 * factory for more when the map has more obstacles than the pool holds. UpdateObstacles forwards
 * the per-frame update only to controllers that are active and enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleGroupController : MonoBehaviour
{
	//==============================================================================
	// private
	//==============================================================================
	private List<ObstacleController> mObstacles = new List<ObstacleController>();


	//==============================================================================
	// event
	//==============================================================================
	public event System.Action SpawnedGatheringCallback;


	//==============================================================================
	// public
	//==============================================================================
	public void SetupObstacles()
	{
		// Hiding everything first means controllers past the new obstacle count stay hidden; with
		// a null obstacle array all of them stay hidden.
		DiactivateObstacles();
		ObstacleModel[] obstacles = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.Obstacles;
		if (obstacles == null)
		{
			return;
		}

		// With 5 pooled and 3 obstacles, slots 0 to 2 are reused and 3 to 4 stay hidden; with 2
		// pooled and 4 obstacles, two new controllers are created.
		for (int i = 0; i < obstacles.Length; ++i)
		{
			if (i < mObstacles.Count)
			{
				SetupObstacle(mObstacles[i], obstacles[i]);
			}
			else
			{
				CreateObstacle(obstacles[i]);
			}
		}
	}

	public void UpdateObstacles()
	{
		for (int i = 0; i < mObstacles.Count; ++i)
		{
			if (mObstacles[i].isActiveAndEnabled)
			{
				mObstacles[i].UpdateObstacle();
			}
		}
	}


	//==============================================================================
	// private
	//==============================================================================
	private void SetupObstacle(ObstacleController controller, ObstacleModel obstacle)
	{
		SystemUtility.Activate(controller);
		controller.transform.position = obstacle.Position;
		// The event's current handlers are passed as a delegate value, so handlers added after
		// this call do not reach this controller.
		controller.Initialize(obstacle, SpawnedGatheringCallback);
	}

	private void CreateObstacle(ObstacleModel obstacle)
	{
		ObstacleController controller = SingletonMonoBehaviour<ObstacleFactory>.Instance.CreateObstacle(transform);
		// If the factory returns null, the obstacle gets no controller and the pool is unchanged.
		if (controller != null)
		{
			SetupObstacle(controller, obstacle);
			mObstacles.Add(controller);
		}
	}

	private void DiactivateObstacles()
	{
		for (int i = 0; i < mObstacles.Count; ++i)
		{
			SystemUtility.Deactivate(mObstacles[i]);
		}
	}
}
