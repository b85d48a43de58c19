/*
 * Single dig spot on the map. Initialize binds it to a DigPointModel, builds its one pick-up
 * command and activates it. PlayEffect spawns a dig effect at its position, and DestroyEffect
 * destroys that effect and deactivates the spot; the pick-up command calls DestroyEffect after a
 * successful pick-up.
 */
using UnityEngine;

public class DigController : MonoBehaviour, ICommandHolderObject
{
	private ICommand[] mCommands;
	private DigPointModel mDigPointModel;
	private GameObject mEffectObject;

	public int Id
	{
		// -1 stands for a spot not yet bound to a model by Initialize.
		get { return mDigPointModel != null ? mDigPointModel.Id : -1; }
	}

	public Define.Object.TypeEnum Type { get { return Define.Object.TypeEnum.DigItem; } }

	public Vector3 LocalPosition
	{
		get { return transform.localPosition; }
	}

	public ICommand[] Commands
	{
		get { return mCommands; }
	}

	public IUnitController UnitController
	{
		get { return null; }
	}

	public INavMeshAgentController NavMeshAgentController
	{
		get { return null; }
	}
	
	public void Initialize(DigPointModel dig_point_model)
	{
		mDigPointModel = dig_point_model;
		mCommands = new ICommand[]
		{
			new DigPickUpItemCommand(this, mDigPointModel.Id),
		};
		SystemUtility.Activate(gameObject);
	}

	public void ShowOutline()
	{
	}

	public void HideOutline()
	{
	}

	public void PlayEffect()
	{
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.DigDig, effect =>
		{
			if (effect == null)
			{
				return;
			}
			mEffectObject = effect.gameObject;
			effect.SetPosition(transform.position);
			effect.Play();
		}, false);
	}

	public void DestroyEffect()
	{
		Destroy(mEffectObject);
        SystemUtility.Deactivate(this);
    }
}
