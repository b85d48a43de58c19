/*
 * Gadget that puts a chimney item on the player's head node and sets the chimney flags on the
 * player and the footstep controller. It also creates an effect that follows the head. The effect
 * arrives through a factory callback, and until then GadgetLateUpdate does nothing. Every late
 * update the effect is moved to the head node and turned with the player. Map movement stops the
 * effect and completion plays it again. Destroy undoes the flags and the item, then removes the
 * effect and the object.
 */
using UnityEngine;

public class SLChimneyController : MonoBehaviour, IGadgetController
{
  private EffectController mHeadEffectController;
  private FarmPlayerController mPlayerController;
  private Transform mHeadTran;
  private FootStepController mFootStepController;

  public void Initialize (FarmPlayerController player)
  {
    mPlayerController = player;
    mPlayerController.UnitController.ActivateItem(Define.Item.ID_SL_CHIMNEY, false, UnitNodeHolder.TypeEnum.Head_Item_loc);
    mPlayerController.IsUsingSLChimney = true;
    mPlayerController.EnableSLChimney();

    // The footstep controller is optional. Without it, only the player's own flag changes.
    mFootStepController = mPlayerController.gameObject.GetComponent<FootStepController>();
    if (mFootStepController != null)
    {
      mFootStepController.IsUsingSLChimney = true;
    }

    // The effect and mHeadTran are both set in this callback. Code that uses mHeadTran checks
    // mHeadEffectController first.
    SingletonMonoBehaviour<EffectFactory>.Instance.Create ((int)Define.Effect.Id.ID_0290000, (EffectController effect) => {
      mHeadTran = mPlayerController.UnitController.GetNode(UnitNodeHolder.TypeEnum.Head_Item_loc);
      effect.SetLocalPosition (mHeadTran.position);
      effect.SetLocalRotation (gameObject.transform.localRotation);
      mHeadEffectController = effect;
    });
  }

  public void GadgetUpdate ()
  {
  }

  public void GadgetLateUpdate ()
  {
    if(mHeadEffectController == null)
    {
      return;
    }

    mHeadEffectController.SetLocalPosition(mHeadTran.position);
    // The rotation follows the player's stored rotation rather than this object's rotation.
    mHeadEffectController.SetLocalRotation(SingletonMonoBehaviour<UserManager>.Instance.User.Player.Rotation);
  }

  public void Destroy ()
  {
    if (mPlayerController != null)
    {
      mPlayerController.UnitController.DeactivateItem(Define.Item.ID_SL_CHIMNEY, false);
      mPlayerController.IsUsingSLChimney = false;
      mPlayerController.DisableSLChimney();
    }

    if (mFootStepController != null)
    {
      mFootStepController.IsUsingSLChimney = false;
    }

    if (mHeadEffectController != null)
    {
      mHeadEffectController.Remove();
      // The field is cleared because GameObject.Destroy later triggers OnDestroy, which runs
      // Destroy again. The null check then keeps the effect from being removed twice.
      mHeadEffectController = null;
    }
    GameObject.Destroy(gameObject);
  }

  /// <summary>
  /// Teardown also runs when the object is destroyed by other means than Destroy.
  /// </summary>
  void OnDestroy ()
  {
    Destroy ();
  }

  // マップ移動中
  public void MapMovementCallback ()
  {
    if (mHeadEffectController != null)
    {
      mHeadEffectController.Stop (false);
    }
  }

  // マップ移動完了
  public void CompleteCallback ()
  {
    if (mHeadEffectController != null)
    {
      mHeadEffectController.Play ();
    }
  }
}
