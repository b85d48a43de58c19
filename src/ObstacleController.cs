/*
 * Holds an obstacle's model and the IObstacle built for it. ObstacleFactory picks the IObstacle
 * from the model's master type. ReplaceObstacle disposes the old IObstacle, creates and
 * initializes a new one, notifies subscribers, and shows or hides the GameObject according to
 * Exists. It runs from Initialize and UpdateObstacle, and it is also passed to the IObstacle as
 * its broken callback.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour, ICommandHolderObject
{
    private ObstacleModel mObstacleModel;
    private IObstacle mObstacle;
    private System.Action mSpawnedGatheringCallback;

    public event System.Action ReplacedObstacleCallback;

    public int Id
    {
        // Returns -1 before Initialize has supplied a model.
        get { return (mObstacleModel != null) ? mObstacleModel.Id : -1; }
    }

    public Define.Object.TypeEnum Type
    {
        get { return Define.Object.TypeEnum.Obstacle; }
    }

    public Vector3 LocalPosition
    {
        get { return transform.localPosition; }
    }

    public ICommand[] Commands
    {
        // Returns null until an obstacle is created, or when its Initialize exits early.
        get { return (mObstacle != null) ? mObstacle.GetCommands() : null; }
    }

    public IUnitController UnitController
    {
        // Obstacles expose no unit or navigation controller, so both of these return null.
        get { return null; }
    }

    public INavMeshAgentController NavMeshAgentController
    {
        get { return null; }
    }

    public void Initialize(ObstacleModel model, System.Action spawned_gathering_callback)
    {
        mObstacleModel = model;
        mSpawnedGatheringCallback = spawned_gathering_callback;
        UpdateObstacle();
    }

    public void UpdateObstacle()
    {
        if (mObstacleModel == null)
        {
            return;
        }

        ReplaceObstacle();
    }

    public void ShowOutline()
    {
        if (mObstacle != null)
        {
            mObstacle.ShowOutline();
        }
    }

    public void HideOutline()
    {
        if (mObstacle != null)
        {
            mObstacle.HideOutline();
        }
    }

    private void ReplaceObstacle()
    {
        // 作り直し前に破棄
        if (mObstacle != null)
        {
            mObstacle.Dispose();
        }

        // Modelの内容に従って作り直し
        mObstacle = SingletonMonoBehaviour<ObstacleFactory>.Instance.Create(mObstacleModel.Master.Type);
        if (mObstacle != null)
        {
            // Passing ReplaceObstacle as the broken callback lets a broken obstacle be rebuilt
            // from the updated model.
            mObstacle.Initialize(transform, mObstacleModel, ReplaceObstacle, mSpawnedGatheringCallback);
        }

        // 外部登録のCallback発火
        if (ReplacedObstacleCallback != null)
        {
            ReplacedObstacleCallback();
        }

        // 表示非表示
        gameObject.SetActive(mObstacleModel.Exists);
    }
}
