using UnityEngine;

/// <summary>
/// Helpers for the game's own window (frame, position, minimised state).
/// This build runs on the engine stand-in, which has no native window: the monitor resolution is
/// the one the engine's Screen reports, the window is never minimised, and the calls that change
/// the frame or move the window have nothing to act on and do nothing.
/// </summary>
public static class Window
{
    /// <summary>
    /// Resolution of the monitor the game runs on.
    /// </summary>
    public static Vector2 GetCurrentMonitorResolution()
    {
        return new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
    }

    /// <summary>
    /// Whether the window is minimised; there is no window here, so never.
    /// </summary>
    public static bool IsIconic()
    {
        return false;
    }

    /// <summary>
    /// Minimises the window at once. No window here: nothing to do.
    /// </summary>
    public static void InstantMinimizeWindow()
    {
    }

    /// <summary>
    /// Removes the window frame (borderless mode). No window here: nothing to do.
    /// </summary>
    public static void SetFramelessWindow()
    {
    }

    /// <summary>
    /// Gives the window its frame back (windowed mode). No window here: nothing to do.
    /// </summary>
    public static void SetFramedWindow()
    {
    }

    /// <summary>
    /// Moves the window to position with the given client size. No window here: nothing to do.
    /// </summary>
    public static void MoveWindow(Vector2Int position, int width, int height)
    {
    }

    /// <summary>
    /// Moves the framed window to position, keeping a client area of the given size. No window
    /// here: nothing to do.
    /// </summary>
    public static void MoveWindowPos(Vector2Int position, int width, int height)
    {
    }
}
