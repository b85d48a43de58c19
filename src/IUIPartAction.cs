/// <summary>
/// The actions a UI screen forwards from the input to the part it controls.
/// </summary>
public interface IUIPartAction
{
    void MoveUpAction();

    void MoveDownAction();

    void MoveLeftAction();

    void MoveRightAction();

    void SubmitAction();

    void CancelAction();
}
