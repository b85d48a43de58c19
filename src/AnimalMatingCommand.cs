/// <summary>
/// Mating command. It is valid when the animal can get pregnant and the held item is its mating
/// seed. CanExecute requires both a free confinement bed and a free animal slot, setting a warning
/// otherwise. Execute consumes one held item, and GetState reports AnimalPregnant.
/// </summary>
public class AnimalMatingCommand : AbstractCommand {

    #region Privates
    AnimalModel mAnimal;
    int mMatingSeedItemId;
    string mWarningMessage = string.Empty;
    #endregion

    public AnimalMatingCommand(AnimalModel animal) {
        this.mAnimal = animal;
        // Resolved once at construction. A value of -1 means this animal id has no seed, which
        // makes IsValid false.
        this.mMatingSeedItemId = Define.Animal.GetMatingSeedItemId(animal.AnimalId);
    }

    public override bool Execute(out ResponseModel response) {
        response = null;
        // Execute only consumes one held item. It returns false when TryReduceItemInHand fails,
        // and the response is always null.
        if(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1)) {
            return true;
        }
        return false;
    }

    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5020_0000);
    }

    public override int GetButton() {
        return 25;
    }

    public override ActionModel[] GetActions() {
        // BagOut of the currently held item, passing false where the snack command passes true.
        return new ActionModel[] {
            new ActionModel(Define.Action.Id.BagOut, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), false, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState() {
        return Define.Scene.Farm.StateEnum.AnimalPregnant;
    }

    public override bool CanExecute() {
        if(mAnimal == null) return false;

        // 出産用の寝床に空きがない場合
        if(!SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyConfinementBed(mAnimal.AnimalId)) {
            // The bed check runs first, so when neither a bed nor a slot is free, this bed warning
            // is the one shown.
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0002);
            return false;
        }

        // 動物の空き枠がない場合
        if(!SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyAnimal(mAnimal.AnimalId, false)) {
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0003);
            return false;
        }
        return true;
    }

    public override string GetWarningMessage() {
        return this.mWarningMessage;
    }

    public override bool IsValid() {
        // All four conditions must hold, and the held item is checked last.
        return mAnimal != null && mMatingSeedItemId != -1 && mAnimal.CanPregnant && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == mMatingSeedItemId;
    }
}
