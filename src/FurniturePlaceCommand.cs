/*
 * Places the furniture item held in hand onto a floor chip. IsValid requires a chip, a held item
 * with a non-negative FurnitureId, and a match between the item's outdoor flag and the current
 * map's. The final say goes to the caller's validity callback. Execute repeats these checks, takes
 * one item from the hand, and then passes the furniture id to the execute callback.
 */
using UnityEngine;
using System;

public class FurniturePlaceCommand : AbstractCommand
{
  private FloorChipModel mFloorChipModel;
  private Func<int, bool> mExecuteCallback;
  private Func<FloorChipModel, int, bool> mIsValidCallback;

  public FurniturePlaceCommand (FloorChipModel floor_chip, Func<int, bool> execute_callback, Func<FloorChipModel, int, bool> is_valid_callback)
  {
    mFloorChipModel = floor_chip;
    mExecuteCallback = execute_callback;
    mIsValidCallback = is_valid_callback;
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

    // 持っているものを取得
    ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand ();

    // 手に持っているものがなければ失敗する
    if (item == null)
    {
      // Execute reads the held item again rather than trusting the earlier IsValid call.
      return false;
    }

    // 家具を配置したので、減らす
    if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand (1) == false) {
      return false;
    }

    return mExecuteCallback (item.Master.FurnitureId);
  }

  public override string GetCommandName ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5035_0000);
  }

  public override int GetButton ()
  {
    return 34;
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    return Define.Scene.Farm.StateEnum.Action;
  }

  public override string GetWarningMessage ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Narration.ID_6000_0056);
  }

  public override bool IsValid ()
  {
    if (mFloorChipModel == null) {
      return false;
    }

    // 家具を配置できるか
    ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand ();

    if (item == null) {
      return false;
    }

    // A negative FurnitureId marks a held item that cannot be placed.
    if (item.Master.FurnitureId < 0) {
      return false;
    }

    MapMasterModel map = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);

    // Outdoor furniture may be placed only on outdoor maps, and indoor furniture only on indoor
    // ones.
    if (map.IsOutdoorFurniture != FurnitureUtility.IsOutdoorFurniture(item.Master.FurnitureId)) {
      return false;
    }

    // Placement rules tied to the chip itself are left to the caller, which receives the chip and
    // the furniture id.
    return mIsValidCallback (mFloorChipModel, item.Master.FurnitureId);
  }

  public override bool  CanExecute ()
  {
    // Whether the button can be used at all depends on the current map, not on the held item.
    return SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.CanPlaceFurniture ();
  }
}
