/*
 * Scene object for one gathering spot, exposed as a command holder with a Get command and a Mow
 * command. Initialize rebuilds both commands, each with a callback that calls UpdateSprite. It
 * creates the sprite child only on the first call, so a pooled controller that is initialized
 * again reuses it. UpdateSprite shows or hides the sprite and this object according to the model's
 * Exists flag.
 */
using UnityEngine;

public class GatheringController : MonoBehaviour, ICommandHolderObject
{
  private GatheringModel mGatheringModel;
  private ICommand[] mCommands;
  private GatheringSpriteController mSpriteController;
  private OutlineObjectController mOutlineObjectController;

  /// <summary>
  /// With no model yet, Id reports -1.
  /// </summary>
  public int Id { get { return mGatheringModel != null ? mGatheringModel.Id : -1; } }
  public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.Gathering; } }
  public Vector3 LocalPosition { get { return this.transform.localPosition; } }
  public ICommand[] Commands { get { return mCommands; } }
  public IUnitController UnitController { get { return null; } }
  public INavMeshAgentController NavMeshAgentController { get { return null; } }

  public void Initialize(GatheringModel gathering)
  {
    mGatheringModel = gathering;
    mCommands = new ICommand[2];
    mCommands[0] = new GatheringGetCommand (mGatheringModel, () =>
    {
      UpdateSprite ();
    });
    mCommands[1] = new GatheringMowCommand (mGatheringModel, () =>
    {
      UpdateSprite ();
    });
    // The sprite and its outline controller are created once, and later calls to Initialize keep
    // them.
    if (mSpriteController == null)
    {
      mSpriteController = SingletonMonoBehaviour<GatheringFactory>.Instance.CreateGatheringSprite(this.transform);
      // The sprite is turned to face the main camera only when it is created.
      mSpriteController.transform.rotation = Camera.main.transform.rotation;
      mOutlineObjectController = mSpriteController.GetComponent<OutlineObjectController>();
    }
    UpdateSprite();
  }

  public void UpdateSprite()
  {
    // A missing model or a gathering that no longer exists hides both the sprite and this object.
    // As a result, a gathered spot disappears through the command callbacks.
    if (mGatheringModel == null || mGatheringModel.Exists == false) {
      SystemUtility.Deactivate (mSpriteController);
      SystemUtility.Deactivate (this.gameObject);
      return;
    }

    SystemUtility.Activate (this.gameObject);
    SystemUtility.Activate(mSpriteController);
    mSpriteController.UpdateSprite(mGatheringModel.Id, true);
  }

  public void ShowOutline()
  {
    if (mOutlineObjectController != null)
    {
      // The outline component is enabled before Show. HideOutline only calls Hide and leaves the
      // component enabled.
      mOutlineObjectController.enabled = true;
      mOutlineObjectController.Show();
    }
  }

  public void HideOutline()
  {
    if (mOutlineObjectController != null)
    {
      mOutlineObjectController.Hide();
    }
  }
}
