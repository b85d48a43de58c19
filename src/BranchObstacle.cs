/*
 * Builds and owns the scene object for a branch obstacle. Initialize gets a season-specific object
 * from ObstacleFactory under the given parent, then attaches an ObstacleObjectController and an
 * ObjectShaker to it. It exposes a single cut command whose breaking callback passes the Break
 * action to that controller. The outline and Dispose calls are forwarded to the controller and do
 * nothing if Initialize stopped early.
 */
using UnityEngine;

public class BranchObstacle : IObstacle
{
    private ICommand[] mCommands;
    private ObstacleObjectController mObjectController;

    public BranchObstacle()
    {

    }

    public void Initialize(Transform parent, ObstacleModel obstacle, System.Action broken_callback, System.Action spawned_gathering_callback)
    {
        // If the obstacle no longer exists or the factory returns no object, mCommands stays null,
        // so GetCommands returns null to its holder.
        if (obstacle.Exists == false)
        {
            return;
        }
        GameObject go = SingletonMonoBehaviour<ObstacleFactory>.Instance.CreateObstacleObject(obstacle.Id, parent, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
        if (go == null)
        {
            return;
        }
        mObjectController = go.AddComponent<ObstacleObjectController>();
        mObjectController.Initialize(obstacle, (int)Define.Effect.Id.BranchBroken, broken_callback, spawned_gathering_callback, false);

        // The shaker is handed to the cut command so the branch can be shaken when struck.
        ObjectShaker shaker = go.AddComponent<ObjectShaker>();
        mCommands = new ICommand[]
        {
            new ObstacleCutBranchCommand(obstacle, shaker, BreakingCallback),
        };
    }

    public void Dispose()
    {
        if (mObjectController != null)
        {
            // Destroying the whole GameObject also removes the ObjectShaker that was added next to
            // the controller.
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
