/*
 * Picks up a gathering item. Execute requires IsValid and CanExecute. It then adds the item at the
 * gathering's quality to the bag and resets the gathering. Finally it returns a message naming the
 * item with the item id attached, and invokes the callback, which GatheringController uses to
 * refresh its sprite.
 */
using UnityEngine;

public class GatheringGetCommand : AbstractCommand
{
  private GatheringModel mGathering;
  private System.Action mGotGatheringCallback;

  public GatheringGetCommand (GatheringModel gathering, System.Action got_gathering_callback)
  {
    mGathering = gathering;
    mGotGatheringCallback = got_gathering_callback;
  }

  public override bool Execute (out ResponseModel response)
  {
    response = null;

    if (IsValid () == true && CanExecute ()) {
      int item_id = mGathering.Master.ItemId;
      // バッグに入切れてから実行
      if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem (item_id, mGathering.Quality) == false) {
        return false;
      }

      // 採取物をリセット
      mGathering.Reset ();

      ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem (item_id);

      // The pick-up text is used as a format string, with the item's name at {0}.
      response = new ResponseModel (string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5030_0001), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (item.NameId)));
      response.SetItemId (item.Id);
      // Gathering更新
      if (mGotGatheringCallback != null) {
        mGotGatheringCallback.Invoke ();
      }
      return true;
    }
    return false;
  }

  public override string GetCommandName ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5030_0000);
  }

  public override int GetButton ()
  {
    return 13;
  }

  public override ActionModel[] GetActions ()
  {
    // The BagIn action carries the item id, so the animation can show that item at the bag node.
    return new ActionModel[]
    {
      new ActionModel (Define.Action.Id.BagIn, mGathering.Master.ItemId, true, UnitNodeHolder.TypeEnum.Bag_Item_loc)
    };
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    return Define.Scene.Farm.StateEnum.Action;
  }

  public override string GetWarningMessage ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Narration.ID_6000_0000);
  }

  public override bool IsValid ()
  {
    if (mGathering == null) {
      return false;
    }

    // A gathering that has been reset and no longer exists cannot be picked again.
    return mGathering.Exists;
  }

  public override bool CanExecute ()
  {
    // Bag room is checked for this item at this quality. A null gathering fails here.
    return mGathering != null && SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem (mGathering.Master.ItemId, mGathering.Quality);
  }
}
