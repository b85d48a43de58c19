using UnityEngine;

/// <summary>
/// An object in the field that offers commands to the player standing next to it.
/// </summary>
public interface ICommandHolderObject
{
    int Id { get; }

    Define.Object.TypeEnum Type { get; }

    Vector3 LocalPosition { get; }

    /// <summary>
    /// May be null when the object offers nothing.
    /// </summary>
    ICommand[] Commands { get; }

    /// <summary>
    /// Null for objects without a unit of their own.
    /// </summary>
    IUnitController UnitController { get; }

    /// <summary>
    /// Null for objects that do not move.
    /// </summary>
    INavMeshAgentController NavMeshAgentController { get; }

    void ShowOutline();

    void HideOutline();
}
