using UnityEngine;

/// <summary>
/// The behaviour of one obstacle for its type. ObstacleController creates a new one through
/// ObstacleFactory whenever the obstacle changes.
/// </summary>
public interface IObstacle
{
    /// <summary>
    /// broken_callback asks the controller to rebuild the obstacle after it was broken.
    /// </summary>
    void Initialize(Transform parent, ObstacleModel obstacle, System.Action broken_callback, System.Action spawned_gathering_callback);

    void Dispose();

    ICommand[] GetCommands();

    void ShowOutline();

    void HideOutline();
}
