/*
 * Represents a ground tile covered by an obstacle: it spawns the obstacle object at the tile,
 * offers no commands, sprite, outline or range mark, and waits for the obstacle to be replaced.
 * When a replacement leaves no obstacle, it removes the obstacle from the tile's ground list in
 * the map and fires the grounds-updated callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 障害物が置かれている畑を扱うクラス。
/// </summary>
public class ObstacleGround : IGround
{
    /// <summary>
    /// 畑のデータ
    /// </summary>
    private GroundModel mGround;
    
    /// <summary>
    /// 障害物制御クラス
    /// </summary>
    private ObstacleController mObstacleController;

    /// <summary>
    /// 畑のデータを更新した際に通知するコールバック
    /// </summary>
    private Action mUpdatedGroundsCallback;

    /// <summary>
    /// 畑のデータを初期化する
    /// </summary>
    /// <param name="parent">生成したオブジェクトの親</param>
    /// <param name="ground">畑のデータ</param>
    /// <param name="change_type_callback">畑のタイプを変更する際に呼ばれるコールバック</param>
    /// <param name="spawned_gathering_callback">採取物を生成した際に呼ばれるコールバック</param>
    /// <param name="updated_grounds_callback">畑のデータを更新した際に通知するコールバック</param>
    /// <param name="executed_charge_command_callback">チャージコマンドを実行した際に通知するコールバック</param>
    public void Initialize(Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        mGround = ground;
        mUpdatedGroundsCallback = updated_grounds_callback;
        // The obstacle is created under the given parent, moved to the ground's position and bound
        // to the ground's obstacle data before the replacement handler is attached.
        mObstacleController = ObstacleFactory.Instance.CreateObstacle(parent);
        mObstacleController.transform.position = ground.Position;
        mObstacleController.Initialize(ground.Obstacle, spawned_gathering_callback);
        mObstacleController.ReplacedObstacleCallback += ReplacedObstacleCallback;
    }

    /// <summary>
    /// 畑の状態を終了する
    /// </summary>
    public void Dispose()
    {
        if (mObstacleController != null)
        {
            // Destroying the game object and clearing the field makes a second Dispose do nothing.
            GameObject.Destroy(mObstacleController.gameObject);
            mObstacleController = null;
        }
    }

    /// <summary>
    /// 畑のコマンド群を返す
    /// </summary>
    /// <returns>畑のコマンド群</returns>
    public ICommand[] GetCommands()
    {
        // No commands are offered while the obstacle stands.
        return null;
    }

    /// <summary>
    /// 畑のスプライトを更新する
    /// </summary>
    public void UpdateSprite()
    {

    }

    /// <summary>
    /// アウトラインを表示する
    /// </summary>
    public void ShowOutline()
    {

    }

    /// <summary>
    /// アウトラインを非表示にする
    /// </summary>
    public void HideOutline()
    {

    }

    /// <summary>
    /// 範囲ゲージを表示することができるかどうかを返すメソッド
    /// </summary>
    /// <returns>表示できるかどうか</returns>
    public bool CanActivateRangeMark()
    {
        return false;
    }

    /// <summary>
    /// 障害物を置き換えた際に呼ばれるコールバック
    /// </summary>
    private void ReplacedObstacleCallback()
    {
        // A replacement that still leaves an obstacle changes nothing here.
        if (mGround.Obstacle.Exists)
        {
            return;
        }

        MapModel map = UserManager.Instance.User.Farm.GetMap(mGround.MapId);
        if (map == null)
        {
            return;
        }

        // Missing area data, or an area id past the end of the map's areas, ends the handler
        // without firing the callback.
        if (map.GroundAreas == null || mGround.AreaId >= map.GroundAreas.Length)
        {
            return;
        }

        // The obstacle is removed from the ground with this id in its area before listeners are
        // notified.
        GroundUtility.DestroyObstacleOnGround(map.GroundAreas[mGround.AreaId].Grounds, mGround.Id);

        mUpdatedGroundsCallback();
    }
}
