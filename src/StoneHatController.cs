/*
 * Gadget that only shows the stone hat item on the player's head node while it exists and hides it
 * in Destroy. Its update and map callbacks do nothing.
 */
using UnityEngine;

public class StoneHatController : MonoBehaviour, IGadgetController
{
  private FarmPlayerController mPlayerController;

  public void Initialize (FarmPlayerController player)
  {
    mPlayerController = player;
    // With no player the hat is not shown. Destroy checks mPlayerController for null too.
    if (mPlayerController != null)
    {
      mPlayerController.UnitController.ActivateItem(Define.Item.ID_STONE_HAT, false, UnitNodeHolder.TypeEnum.Head_Item_loc);
    }
  }

  public void GadgetUpdate ()
  {
  }

  public void GadgetLateUpdate ()
  {
  }

  public void Destroy ()
  {
    if (mPlayerController != null)
    {
      // Teardown happens only through Destroy, because this class has no OnDestroy hook.
      mPlayerController.UnitController.DeactivateItem(Define.Item.ID_STONE_HAT, false);
    }
    GameObject.Destroy(gameObject);
  }

  // マップ移動中
  public void MapMovementCallback ()
  {
  }

  // マップ移動完了
  public void CompleteCallback ()
  {
  }
}
