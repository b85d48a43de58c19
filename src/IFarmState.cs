using UnityEngine;

/// <summary>
/// One state of the farm or event scene. The contents controller keeps one current state and
/// forwards the frame updates and the input to it.
/// </summary>
public interface IFarmState
{
    /// <summary>
    /// Called when the state becomes current. collided_obj and stacked_command are what the
    /// previous state handed over, or null.
    /// </summary>
    void BeginCallback(ICommandHolderObject collided_obj, ICommand stacked_command);

    void Update();

    void LateUpdate();

    /// <summary>
    /// Called when another state takes over.
    /// </summary>
    void EndCallback();

    void InputButtonDownCallback(InputButtonModel buttons);

    void InputButtonCallback(InputButtonModel buttons);

    void InputButtonUpCallback(InputButtonModel buttons);

    void InputAnalogStickLCallback(Vector2 state);

    void InputAnalogStickLReleaseCallback();

    void InputAnalogStickRCallback(Vector2 state);

    void InputAnalogStickRReleaseCallback();
}
