using UnityEngine;

/// <summary>
/// 射的のSceneController
/// </summary>
public class ShootingSceneController : SceneController
{
    /// <summary>
    /// ゲームのデータロード
    /// </summary>
    public override IMultipleLoadHelper LoadData(System.Action end_callback)
    {
        // The scene has no data to load, so the callback runs at once and no load helper is
        // returned.
        end_callback();
        return null;
    }
}
