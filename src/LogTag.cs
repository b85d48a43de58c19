/// <summary>
/// Area of the game a log message comes from.
/// </summary>
public enum LogTag
{
    MiniGame,
}
