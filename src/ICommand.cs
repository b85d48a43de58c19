/// <summary>
/// A command that the player can run on an object or on their own, shown as a button prompt.
/// AbstractCommand gives every member a default.
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Runs the command. The response, when there is one, is read out by the state that follows.
    /// </summary>
    bool Execute(out ResponseModel response);

    void ExecuteAtOnce(int charge_num);

    void Charge();

    void CancelCharging();

    /// <summary>
    /// Among valid commands bound to the same button the higher priority is chosen.
    /// </summary>
    int GetPriority();

    string GetCommandName();

    int GetButton();

    ActionModel[] GetActions();

    ActionModel GetChargingAction();

    ActionModel[] GetAdditionalActions();

    ActionModel GetEndAction();

    Define.Scene.Farm.StateEnum GetState();

    string GetWarningMessage();

    int GetChargeNum();

    /// <summary>
    /// Whether the command is offered at all in the current situation.
    /// </summary>
    bool IsValid();

    /// <summary>
    /// Whether the command is offered while the tutorial is running.
    /// </summary>
    bool IsValidForTutorial();

    /// <summary>
    /// Whether an offered command can run now; if not, its warning message is shown instead.
    /// </summary>
    bool CanExecute();

    bool CanCharge();

    bool CanExecuteInRange();
}
