using UnityEngine;

/// <summary>
/// An object that acts by itself when a character comes into or leaves its collider.
/// </summary>
public interface ICollisionExecuteObject
{
    void OnEnterExecute(Transform executor_tran, IUnitController executor_unit);

    void OnExitExecute(Transform executor_tran, IUnitController executor_unit);
}
