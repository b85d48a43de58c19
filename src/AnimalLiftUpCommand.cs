/// <summary>
/// Lift-up command for any non-null animal. Execute changes nothing and always succeeds with a null
/// response. Its effect comes only from the AnimalLiftUp state returned by GetState.
/// </summary>
public class AnimalLiftUpCommand : AbstractCommand
{
    #region Privates
    AnimalModel mAnimal;
    #endregion
    public AnimalLiftUpCommand(AnimalModel animal)
    {
        mAnimal = animal;
    }

    public override bool Execute(out ResponseModel response) {
        response = null;
        // アクション無しのステート移行なので常に成功
        return true;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5019_0000);
    }

    public override int GetButton() {
        return 27;
    }

    public override Define.Scene.Farm.StateEnum GetState() {
        return Define.Scene.Farm.StateEnum.AnimalLiftUp;
    }

    public override bool IsValid()
    {
        return mAnimal != null;
    }
}
