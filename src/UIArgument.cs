/*
 * Empty abstract base type that declares no members and cannot be instantiated.
 */
using UnityEngine;

public abstract class UIArgument
{
}
