/*
 * Takes off the tool gadget currently in use. The command is valid only while a gadget is in use,
 * runs in the Free state and reports priority 100.
 */
using UnityEngine;

public class RemoveToolGadgetCommand : AbstractCommand
{
  public RemoveToolGadgetCommand ()
  {
  }

  public override bool Execute (out ResponseModel response)
  {
    response = null;

    if (IsValid ()) {
      // Execute checks IsValid again, so the removal is skipped when nothing is in use.
      SingletonMonoBehaviour<UserManager>.Instance.User.RemoveUsingToolGadget ();
      return true;
    }

    return false;
  }

  public override int GetPriority ()
  {
    return 100;
  }

  public override string GetCommandName ()
  {
    // With no gadget in use, the command name is an empty string.
    if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget () == null) {
      return string.Empty;
    }

    // 装着中のアイテム取得
    ItemModel item = new ItemModel(SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget ().ItemId);
    // The item name of the gadget's ItemId is inserted into the command text at {0}.
    return string.Format (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (Define.Text.Command.ID_5053_0000), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText (item.Master.NameId));
  }

  public override int GetButton ()
  {
    return 18;
  }

  public override Define.Scene.Farm.StateEnum GetState ()
  {
    return Define.Scene.Farm.StateEnum.Free;
  }

  public override bool IsValid ()
  {
    return (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget () != null);
  }

  public override bool CanExecute ()
  {
    return true;
  }
}
