/*
 * Removes a placed furniture and puts its item back into the bag. Execute needs a callback and
 * IsValid. It then adds the item to the inventory and only after that calls the callback with the
 * floor id. CanExecute checks for bag room, and GetActions plays a BagIn action.
 */
using UnityEngine;
using System;

public class FurnitureRemoveCommand : AbstractCommand
{
  private int mItemId;
  private int mFloorId;
  private Func<int, bool> mExecuteCallback;
  private FloorChipModel mChipModel;

  public FurnitureRemoveCommand (int item_id, int floor_id, Func<int, bool> execute_callback, FloorChipModel chip_model)
  {
    mItemId = item_id;
    mFloorId = floor_id;
    mExecuteCallback = execute_callback;
    mChipModel = chip_model;
  }

  public override bool Execute (out ResponseModel response)
  {
    response = null;

    if (mExecuteCallback == null) {
      return false;
    }

    if (IsValid () == false) {
      return false;
    }

    // 撤去した家具はバッグに入れる
    if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem (mItemId) == false) {
      return false;
    }

    return mExecuteCallback (mFloorId);
  }

  public override string GetCommandName ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5036_0000);
  }

  public override int GetButton ()
  {
    return 35;
  }

  public override ActionModel[] GetActions ()
  {
    return new ActionModel[]
    {
      new ActionModel (Define.Action.Id.BagIn)
    };
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    return Define.Scene.Farm.StateEnum.Action;
  }

  public override bool IsValid ()
  {
    // 道路は置かれてる床がないこと
    ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem (mItemId);
    // Any item that is not a road can always be removed.
    if (FurnitureUtility.IsRoad (item.FurnitureId) == false)
    {
      return true;
    }

    // A road can be removed only when no furniture stands on its chip.
    if (mChipModel.HasFurniture == false)
    {
      return true;
    }

    return false;
  }

  public override bool CanExecute ()
  {
    // Bag room for this item decides whether the command can run. GetWarningMessage supplies the
    // text shown when it cannot.
    return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem (mItemId);
  }

  public override string GetWarningMessage ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Narration.ID_6000_0000);
  }
}
