using System;
using UnityEngine;

/// <summary>
/// Tracks the command holders that a character is touching.
/// </summary>
public interface ICollisionDetector
{
    /// <summary>
    /// The holders of the object touched last, or null when nothing is touched.
    /// </summary>
    ICommandHolderObject[] CollidedObjects(bool is_exclude_road_obj = false);

    /// <summary>
    /// Raised when the touched objects have changed.
    /// </summary>
    event Action UpdatedCollisionCallback;

    /// <summary>
    /// Asked whether an animal's collider may be counted as touched.
    /// </summary>
    event Func<Collider, bool> AnimalRaycastCallback;

    void Clear();

    void ForceExecuteColidedObjects();
}
