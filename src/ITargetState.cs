/// <summary>
/// State of a shooting gallery target: what happens when the target is hit.
/// </summary>
public interface ITargetState
{
    void TargetAction();
}
