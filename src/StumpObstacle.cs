/*
 * Initialize spawns the stump's object for the current season and attaches an
 * ObstacleObjectController and an ObjectShaker. It then builds one cut command whose callback
 * plays the break action and reports a stump break to the achievement checker. The outline calls
 * and Dispose go through the controller and do nothing when Initialize stopped early.
 */
using UnityEngine;

/// <summary>
/// 切り株.
/// </summary>
public class StumpObstacle : IObstacle
{
    /// <summary>
    /// コマンド.
    /// </summary>
    private ICommand[] mCommands;

    /// <summary>
    /// オブジェクトコントローラ.
    /// </summary>
    private ObstacleObjectController mObjectController;

    /// <summary>
    /// 開始処理.
    /// </summary>
    /// <param name="parent">親トランスフォーム</param>
    /// <param name="obstacle">障害</param>
    /// <param name="broken_callback">破った時に呼ばれるコールバック関数</param>
    /// <param name="spawned_gathering_callback">採取対象が生成された時に呼ばれるコールバック関数</param>
    public void Initialize(Transform parent, ObstacleModel obstacle, System.Action broken_callback, System.Action spawned_gathering_callback)
    {
        if (obstacle.Exists == false)
        {
            // Returning here or at the null check below leaves mCommands null, so GetCommands
            // returns null for this obstacle.
            return;
        }

        // 3Dオブジェクトを生成
        GameObject game_object = SingletonMonoBehaviour<ObstacleFactory>.Instance.CreateObstacleObject(obstacle.Id, parent, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
        if (game_object == null)
        {
            return;
        }

        // オブジェクトの設定
        this.mObjectController = game_object.AddComponent<ObstacleObjectController>();
        // Passes the StumpBroken effect id together with both of the caller's callbacks.
        this.mObjectController.Initialize(obstacle, (int)Define.Effect.Id.StumpBroken, broken_callback, spawned_gathering_callback, false);

        // 揺れるスクリプトを追加
        var shaker = game_object.AddComponent<ObjectShaker>();

        // コマンド生成
        this.mCommands = new ICommand[]
        {
            new ObstacleCutStumpCommand(obstacle, shaker, this.BreakingCallback),
        };
    }

    /// <summary>
    /// 破棄処理.
    /// </summary>
    public void Dispose()
    {
        if (this.mObjectController != null)
        {
            // Destroying the game object also removes the controller and shaker added to it.
            Object.Destroy(this.mObjectController.gameObject);
            this.mObjectController = null;
        }
    }

    /// <summary>
    /// コマンドの取得.
    /// </summary>
    /// <returns>コマンド配列</returns>
    public ICommand[] GetCommands()
    {
        return this.mCommands;
    }

    /// <summary>
    /// アウトラインを表示.
    /// </summary>
    public void ShowOutline()
    {
        if (this.mObjectController != null)
        {
            this.mObjectController.ShowOutline();
        }
    }

    /// <summary>
    /// アウトラインを非表示.
    /// </summary>
    public void HideOutline()
    {
        if (this.mObjectController != null)
        {
            this.mObjectController.HideOutline();
        }
    }

    /// <summary>
    /// 破る時のコールバック関数.
    /// </summary>
    private void BreakingCallback()
    {
        // mObjectController is set before the command holding this callback is built, so it is
        // non-null here unless Dispose has run.
        this.mObjectController.BreakingCallback(Define.Action.Id.Break);

        // 切り株を壊した
        SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckBreakObstacle(Define.Obstacle.TypeEnum.Stump);
    }
}
