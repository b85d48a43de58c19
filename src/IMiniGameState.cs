using UnityEngine;

/// <summary>
/// One state of a minigame. The minigame's contents controller keeps one current state and
/// forwards the frame update and the input to it.
/// </summary>
public interface IMiniGameState
{
    void BeginCallback();

    void Update();

    void EndCallback();

    void InputButtonDownCallback(InputButtonModel buttons);

    void InputButtonUpCallback(InputButtonModel buttons);

    void InputAnalogStickLCallback(Vector2 state);

    void InputAnalogStickLReleaseCallback();
}
