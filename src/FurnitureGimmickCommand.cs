/*
 * Command offered on a gimmick furniture. Execute checks for a callback and for IsValid, then
 * passes the stored floor id to the callback and returns its result. GetCommandName picks a text
 * by gimmick type and state and fills in the item's name.
 */
using UnityEngine;
using System;

public class FurnitureGimmickCommand : AbstractCommand
{
  private FurnitureModel mFurnitureModel;
  private int mFloorId;
  private Func<int, bool> mExecuteCallback;

  public FurnitureGimmickCommand (FurnitureModel furniture_model, int floor_id, Func<int, bool> execute_callback)
  {
    mFurnitureModel = furniture_model;
    mFloorId = floor_id;
    mExecuteCallback = execute_callback;
  }

  public override bool Execute (out ResponseModel response)
  {
    response = null;

    // With no callback there is nothing to run, so the command fails before validation.
    if (mExecuteCallback == null) {
      return false;
    }

    if (IsValid () == false) {
      return false;
    }

    return mExecuteCallback (mFloorId);
  }

  public override string GetCommandName ()
  {
    string command_text;

    // ギミックの種類に応じてメッセージを変える
    if (mFurnitureModel.Master.GimmickType == 1 || mFurnitureModel.Master.GimmickType == 3) {
      if (mFurnitureModel.IsActiveGimmick == true) {
        command_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5068_0003);
      }
      else {
        command_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5068_0002);
      }
    }
    else {
      command_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5068_0001);
    }

    ItemMasterModel item = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem (mFurnitureModel.Master.ItemId);
    // The chosen text is used as a format string, with the furniture item's name inserted at {0}.
    command_text = string.Format (command_text, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (item.NameId));

    return command_text;
  }

  public override int GetButton ()
  {
    return 12;
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    return Define.Scene.Farm.StateEnum.Action;
  }

  public override bool IsValid ()
  {
    // A negative GimmickType makes the command invalid, so Execute returns false without calling
    // the callback.
    if (mFurnitureModel.Master.GimmickType < 0)
    {
      return false;
    }

    return true;
  }
}
