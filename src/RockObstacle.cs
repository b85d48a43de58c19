/*
 * Builds and owns a rock obstacle's scene object. It spawns the seasonal model and attaches an
 * object controller with the rock-broken effect, along with a shaker used by its single break
 * command. That command's breaking callback plays the Break animation through the controller.
 */
using UnityEngine;

public class RockObstacle : IObstacle
{
	private ICommand[] mCommands;
	private ObstacleObjectController mObjectController;

	public RockObstacle()
	{
	}

	public void Initialize(Transform parent, ObstacleModel obstacle, System.Action broken_callback, System.Action spawned_gathering_callback)
	{
		// When the obstacle no longer exists or the factory returns no model, nothing is built and
		// GetCommands returns null.
		if (!obstacle.Exists)
		{
			return;
		}

		GameObject model = SingletonMonoBehaviour<ObstacleFactory>.Instance.CreateObstacleObject(obstacle.Id, parent, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
		if (model == null)
		{
			return;
		}

		mObjectController = model.AddComponent<ObstacleObjectController>();
		mObjectController.Initialize(obstacle, (int)Define.Effect.Id.RockBroken, broken_callback, spawned_gathering_callback);

		ObjectShaker shaker = model.AddComponent<ObjectShaker>();
		mCommands = new ICommand[]{
			new ObstacleBreakRockCommand(obstacle, shaker, BreakingCallback),
		};
	}

	public void Dispose()
	{
		if (mObjectController != null)
		{
			// Destroying the model's game object also removes the controller and shaker attached
			// to it.
			Object.Destroy(mObjectController.gameObject);
			mObjectController = null;
		}
	}

	public ICommand[] GetCommands()
	{
		return mCommands;
	}

	public void ShowOutline()
	{
		if (mObjectController != null)
		{
			mObjectController.ShowOutline();
		}
	}

	public void HideOutline()
	{
		if (mObjectController != null)
		{
			mObjectController.HideOutline();
		}
	}

	private void BreakingCallback()
	{
		mObjectController.BreakingCallback(Define.Action.Id.Break);
	}
}
