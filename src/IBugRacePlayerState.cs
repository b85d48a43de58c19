/// <summary>
/// State of the player's bug in the bug race.
/// </summary>
public interface IBugRacePlayerState
{
    void BeginCallback();

    void Update();

    void EndCallback();

    void InputButtonDownCallback(InputButtonModel buttons);
}
