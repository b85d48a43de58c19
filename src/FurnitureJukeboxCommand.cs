/*
 * Command that opens the jukebox screen. It is always valid and executable. Execute only returns a
 * UI response that carries the furniture controller and the BGM callback; the callback itself is
 * not called here.
 */
using UnityEngine;

public class FurnitureJukeboxCommand : AbstractCommand
{
  private FurnitureController mFurnitureController;
  private System.Action<int, int> mBgmSetCallback;

  public FurnitureJukeboxCommand (FurnitureController furniture_controller, System.Action<int, int> bgm_set_callback)
  {
    mFurnitureController = furniture_controller;
    mBgmSetCallback = bgm_set_callback;
  }

  public override bool Execute (out ResponseModel response)
  {
    response = null;

    if (IsValid ()) {
      response = new ResponseModel (Define.UI.TypeEnum.Jukebox, new JukeboxUIController.Argument(mFurnitureController, mBgmSetCallback));
      return true;
    }

    return false;
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    // Unlike the Action state used by the other furniture commands, this one reports CustomAction.
    return Define.Scene.Farm.StateEnum.CustomAction;
  }

  public override string GetCommandName ()
  {
    return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5034_0000);
  }

  public override int GetButton ()
  {
    return 12;
  }

  public override bool CanExecute ()
  {
    return true;
  }

  public override bool IsValid ()
  {
    return true;
  }
}
