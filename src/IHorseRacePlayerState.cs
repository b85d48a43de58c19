using UnityEngine;

/// <summary>
/// State of a horse in the horse race, shared by the player's horse and the rival horses. The
/// horse controller asks the current state how to react to hurdles, other horses and carrots.
/// </summary>
public interface IHorseRacePlayerState
{
    void BeginCallback();

    void Update();

    void EndCallback();

    void InputButtonDownCallback(InputButtonModel buttons);

    void TryAvoidHurdle();

    void TryAvoidHorse();

    /// <summary>
    /// Returns true when the horse slowed down.
    /// </summary>
    bool Decelerate();

    void SetJumpSuccessArea();

    void SetJumpCheckArea();

    void HorseCollision(Collider other);

    /// <summary>
    /// Returns true when the carrot was taken.
    /// </summary>
    bool CarrotCollision(Collider other);
}
