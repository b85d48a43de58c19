/*
 * Builds and owns the scene object for a fruit tree obstacle, in the same way as the branch
 * obstacle but without a shaker. The controller is initialized with the TreeShaking effect and a
 * true final flag, and its sprite is tagged TREE. The only command is a shake command whose
 * breaking callback passes the Break action to that controller.
 */
using UnityEngine;

public class FruitTreeObstacle : IObstacle
{
    private ICommand[] mCommands;
    private ObstacleObjectController mObjectController;

    public FruitTreeObstacle()
    {

    }

    public void Initialize(Transform parent, ObstacleModel obstacle, System.Action broken_callback, System.Action spawned_gathering_callback)
    {
        // If the model is gone or the factory gives no object, mCommands stays null and the
        // outline and Dispose calls do nothing.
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
        mObjectController.Initialize(obstacle, (int)Define.Effect.Id.TreeShaking, broken_callback, spawned_gathering_callback, true);
        // The tag is set after Initialize, so the controller is already set up when it receives
        // the tag.
        mObjectController.SetSpriteTag(Define.Tag.TREE);
        mCommands = new ICommand[]
        {
            new ObstacleShakeTreeCommand(obstacle, BreakingCallback),
        };
    }

    public void Dispose()
    {
        if (mObjectController != null)
        {
            // Destroying the factory-made GameObject removes every component added here along with
            // it.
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
