using System;

/// <summary>
/// One step of a command's custom action sequence, run by the custom action state: Setup, Begin,
/// then Update each frame until IsEnd, then End.
/// </summary>
public interface ICustomAction
{
    /// <summary>
    /// moving_map_callback moves the player to another map; it may be null where no step moves
    /// the player.
    /// </summary>
    void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback);

    void Begin();

    void Update();

    void End();

    bool IsEnd();
}
