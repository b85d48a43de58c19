/*
 * Tree obstacle, set up like StumpObstacle but with a TreeShadowFadeController as well. Initialize
 * spawns the object for the current season, attaches the controller, shadow fader and shaker, and
 * builds one cut command. When that command breaks the tree, BreakingCallback picks a left or
 * right break action from the player's position relative to the tree, both rotated by the main
 * camera, then starts the shadow fade and reports the break.
 */
using UnityEngine;

/// <summary>
/// 木.
/// </summary>
public class TreeObstacle : IObstacle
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
    /// 影のフェードコントローラ.
    /// </summary>
    private TreeShadowFadeController mShadowFadeController;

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
            // Early returns leave mCommands, mObjectController and mShadowFadeController null.
            return;
        }

        // 3Dオブジェクトの作成
        GameObject game_object = SingletonMonoBehaviour<ObstacleFactory>.Instance.CreateObstacleObject(obstacle.Id, parent, SingletonMonoBehaviour<UserManager>.Instance.User.Time.Season);
        if (game_object == null)
        {
            return;
        }

        // オブジェクトの設定
        this.mObjectController = game_object.AddComponent<ObstacleObjectController>();
        this.mObjectController.Initialize(obstacle, (int)Define.Effect.Id.TreeBroken, broken_callback, spawned_gathering_callback, false);

        // 影のフェードコントローラの追加
        this.mShadowFadeController = game_object.AddComponent<TreeShadowFadeController>();

        // 揺れるスクリプトを追加
        var shaker = game_object.AddComponent<ObjectShaker>();

        // コマンド生成
        this.mCommands = new ICommand[]
        {
            new ObstacleCutTreeCommand(obstacle, shaker, this.BreakingCallback),
        };
    }

    /// <summary>
    /// 破棄処理.
    /// </summary>
    public void Dispose()
    {
        if (this.mObjectController != null)
        {
            Object.Destroy(this.mObjectController.gameObject);
            // Only the controller reference is cleared; the shadow fader is removed along with the
            // destroyed game object.
            this.mObjectController = null;
        }
    }

    /// <summary>
    /// コマンドの取得.
    /// </summary>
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
    /// 破る時のコールバック.
    /// </summary>
    private void BreakingCallback()
    {
        // カメラを基準とした、左右判定(倒す向きを決定するため)
        Vector3 map_position_relative_to_camera = Camera.main.transform.TransformDirection(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Position);
        // TransformDirection rotates both positions by the main camera's rotation, ignoring its
        // position and scale, and the resulting z values are compared.
        Vector3 tree_position_relative_to_camera = Camera.main.transform.TransformDirection(this.mObjectController.transform.position);

        // Example: a player z of 1.0 and a tree z of 3.0 give Break_L; equal values, or a player z
        // above the tree's, give Break_R.
        Define.Action.Id s = (map_position_relative_to_camera.z < tree_position_relative_to_camera.z) ? Define.Action.Id.Break_L : Define.Action.Id.Break_R;
        // The break action runs first, then the shadow fade, then the achievement check;
        // mShadowFadeController is set in Initialize before the command exists, so it is non-null
        // here.
        this.mObjectController.BreakingCallback(s);

        // 影のフェードを開始
        this.mShadowFadeController.FadeOut();

        // 木を壊した
        SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckBreakObstacle(Define.Obstacle.TypeEnum.Tree);
    }
}
