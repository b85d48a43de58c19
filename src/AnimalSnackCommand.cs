/// <summary>
/// Snack command, valid while ID_ANIMAL_SNACK is in hand. Execute consumes one snack and calls
/// Snack on the model. Only if HasSnack is still false after that does it set the flag, fire the
/// callback, play Idle2 and build a reply; otherwise it still returns true, with a null response.
/// </summary>
public class AnimalSnackCommand : AbstractCommand {

    #region Privates
    AnimalModel mAnimal;
    AnimalController mAnimalController;
    System.Action mExecutedCallback;
    #endregion

    public AnimalSnackCommand(AnimalModel animal, AnimalController controller, System.Action executed_callback) {
        this.mAnimal = animal;
        this.mAnimalController = controller;
        this.mExecutedCallback = executed_callback;
    }

    public override bool Execute(out ResponseModel response)
    {
        response = null;
        // スナック消費に成功した場合
        if(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1))
        {
            // Snack runs before the HasSnack test, so the test sees whatever Snack left in the
            // flag.
            mAnimal.Snack();
            // スナック成功
            if(!mAnimal.HasSnack) {
                // The callback runs at most once per snacked state, because HasSnack is set to
                // true right after it.
                if(mExecutedCallback != null && !mAnimal.HasSnack) {
                    mExecutedCallback();
                }
                mAnimal.HasSnack = true;
                // Same pattern as harvesting: auto movement stays off until the Idle2 action
                // completes.
                this.mAnimalController.IsAutoMoveAction = false;
                this.mAnimalController.UnitController.ClearEvent();
                this.mAnimalController.UnitController.PlayAction(Define.Action.Id.Idle2, Define.Action.TRANSITION_DURATION, () => this.mAnimalController.IsAutoMoveAction = true);

                response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5050_0001), mAnimal.NickName));
                response.SetItemId(Define.Item.ID_ANIMAL_SNACK);
            }
            // Any successful item consumption returns true, even when no reaction played and the
            // response is null.
            return true;
        }
        return false;
    }

    public override string GetCommandName()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5050_0000);
    }

    public override int GetButton() {
        return 25;
    }

    public override ActionModel[] GetActions() {
        return new ActionModel[] {
            new ActionModel(Define.Action.Id.BagOut, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.Action;
    }

    public override bool IsValid()
    {
        // Only the snack item id counts; no other held item makes this command valid.
        return mAnimal != null && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_ANIMAL_SNACK;
    }
}
