/// <summary>
/// State of a rival bug in the bug race. Rivals take no input.
/// </summary>
public interface IBugRaceEnemyState
{
    void BeginCallback();

    void Update();

    void EndCallback();
}
