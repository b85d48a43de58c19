/// <summary>
/// Harvests an animal with the held tool. IsValid requires the held item to be the master's
/// HarvestUseItemId. CanExecute checks that the animal is harvestable and that the inventory has
/// room, recording a warning text on failure. GetActions lists the tool action followed by bagging
/// the item, and Execute harvests the model, adds the item, plays the action and builds a reply.
/// </summary>
public class AnimalHarvestCommand : AbstractCommand {

    #region Privates
    AnimalModel mAnimal;
    AnimalController mAnimalController;
    string mCommandName;
    Define.Action.Id mActionId;
    System.Action mExecutedCallback;
    string mWarningMessage = string.Empty;
    #endregion

    public AnimalHarvestCommand(AnimalModel animal, AnimalController controller, string command_name, Define.Action.Id action_id, System.Action executed_callback) {
        this.mAnimal = animal;
        this.mAnimalController = controller;
        this.mCommandName = command_name;
        this.mActionId = action_id;
        this.mExecutedCallback = executed_callback;
    }

    public override bool Execute(out ResponseModel response) 
    {
        response = null;
        // Harvest changes the model before the inventory add. mExecutedCallback runs as soon as an
        // item comes back, whether or not TryAddItem then succeeds.
        var item_model = mAnimal.Harvest(SingletonMonoBehaviour<UserManager>.Instance.User.Time);
        if(item_model != null)
        {
            if(mExecutedCallback != null) mExecutedCallback();
            if(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(item_model.Id, item_model.Quality, item_model.Count))
            {
                // Auto movement is off while the action plays, and the completion callback passed
                // to PlayAction turns it back on.
                this.mAnimalController.IsAutoMoveAction = false;
                this.mAnimalController.UnitController.ClearEvent();
                this.mAnimalController.UnitController.PlayAction(mActionId, Define.Action.TRANSITION_DURATION, () => this.mAnimalController.IsAutoMoveAction = true);

                // The format string receives the nickname, then the item name.
                response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5017_0001), mAnimal.NickName, item_model.Name));
                response.SetItemId(item_model.Id);
                return true;
            }
        }
        return false;
    }

    public override string GetCommandName() {
        return mCommandName;
    }

    public override int GetButton() {
        // The same button value, 25, as the mating and snack commands.
        return 25;
    }

    public override ActionModel[] GetActions() {
        ItemModel item_model = this.mAnimal.GetHarvestItem();
        return new ActionModel[] {
            new ActionModel(mActionId, this.mAnimal.Master.HarvestUseItemId),
            new ActionModel(Define.Action.Id.BagIn, item_model.Id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc),
        };
    }

    public override Define.Scene.Farm.StateEnum GetState() {
        return Define.Scene.Farm.StateEnum.Action;
    }

    public override bool CanExecute() {
        if(mAnimal == null) return false;

        // 収穫できなければ
        if(!mAnimal.CanHarvest) {
            // mWarningMessage is never reset, so GetWarningMessage returns the most recent failure
            // text even after a later successful check.
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0001);
            return false;
        }

        // 所持品に収穫物を追加できなければ
        ItemModel item_model = this.mAnimal.GetHarvestItem();
        if(!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(item_model.Id, item_model.Quality, item_model.Count)) {
            mWarningMessage = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
            return false;
        }
        return true;
    }

    public override string GetWarningMessage() {
        return this.mWarningMessage;
    }

    public override bool IsValid() {
        // A null animal is invalid, as is any held item other than the harvest tool.
        return mAnimal != null && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == mAnimal.Master.HarvestUseItemId;
    }
}
