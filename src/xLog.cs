using UnityEngine;

/// <summary>
/// Log output marked with the area it comes from.
/// </summary>
public static class xLog
{
    public static void Error(LogTag tag, string message)
    {
        Debug.LogError("[" + tag + "] " + message);
    }
}
