/// <summary>
/// The behaviour of a tool gadget while the player uses it, driven by FarmUsingGadgetState.
/// </summary>
public interface IGadgetController
{
    void Initialize(FarmPlayerController player);

    void GadgetUpdate();

    void GadgetLateUpdate();

    /// <summary>
    /// Ends the gadget and removes what it added to the player.
    /// </summary>
    void Destroy();

    /// <summary>
    /// Called when the player starts moving to another map while using the gadget.
    /// </summary>
    void MapMovementCallback();

    /// <summary>
    /// Called when that map move has completed.
    /// </summary>
    void CompleteCallback();
}
