/// <summary>
/// What differs between the save screen and the load screen, which share one slot list.
/// </summary>
public interface ISaveUIBehaviour
{
    int GetOpenAnimationHash();

    string GetTitle();

    /// <summary>
    /// Whether the quick save slot is shown.
    /// </summary>
    bool ShouldActivateQuickSaveRoot();

    /// <summary>
    /// The first slot index the cursor may stand on.
    /// </summary>
    int GetTopCursorIndex();

    void ExecuteDecisionProcess(Define.System.Save.SlotEnum slot);

    bool CanExecuteDecisionProcess(Define.System.Save.SlotEnum slot);

    /// <summary>
    /// The question asked before ExecuteDecisionProcess runs.
    /// </summary>
    string GetConfirmationText();
}
