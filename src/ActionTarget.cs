/*
 * Lets a placed object offer one action command, such as sitting down. In Start it builds an
 * ActionTargetCommand from the serialized start, idle and end action ids, with an empty callback.
 * Commands is null until Start has run. The object reports itself as furniture with id 0 and no
 * unit or nav-mesh controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionTarget : MonoBehaviour, ICommandHolderObject
{
	[SerializeField]
	private Define.Action.Id mStartActionId;

	[SerializeField]
	private Define.Action.Id mIdleActionId;

	[SerializeField]
	private Define.Action.Id mEndActionId;

	[SerializeField]
	private GameObject mAnchor;

	private ICommand[] mCommands;

	public int Id
	{
		get
		{
			return 0;
		}
	}

	public Define.Object.TypeEnum Type
	{
		get
		{
			return Define.Object.TypeEnum.Furniture;
		}
	}

	public Vector3 LocalPosition
	{
		get
		{
			return base.transform.localPosition;
		}
	}

	public ICommand[] Commands
	{
		get
		{
			return this.mCommands;
		}
	}

	public IUnitController UnitController
	{
		get
		{
			return null;
		}
	}

	public INavMeshAgentController NavMeshAgentController
	{
		get
		{
			return null;
		}
	}

	public Define.Action.Id StartActionId
	{
		get
		{
			return this.mStartActionId;
		}
		set
		{
			this.mStartActionId = value;
		}
	}

	public Define.Action.Id IdleActionId
	{
		get
		{
			return this.mIdleActionId;
		}
		set
		{
			this.mIdleActionId = value;
		}
	}

	public Define.Action.Id EndActionId
	{
		get
		{
			return this.mEndActionId;
		}
		set
		{
			this.mEndActionId = value;
		}
	}

	public Transform Anchor
	{
		get
		{
			return (!(this.mAnchor == null)) ? this.mAnchor.transform : null;
		}
		set
		{
			// A null value is ignored, so this setter can replace the anchor but never clear it.
			if (value != null)
			{
				this.mAnchor = value.gameObject;
			}
		}
	}

	public void ShowOutline()
	{
	}

	public void HideOutline()
	{
	}

	private void Start()
	{
		List<ActionModel> list = new List<ActionModel>();
		if (this.mStartActionId != Define.Action.Id.None)
		{
			list.Add(new ActionModel(this.mStartActionId));
		}
		// Idle and end are added only as a pair. With a start of SitDown, an idle set and an end
		// of None, the list holds only SitDown.
		if (this.mIdleActionId != Define.Action.Id.None && this.mEndActionId != Define.Action.Id.None)
		{
			list.Add(new ActionModel(this.mIdleActionId));
			list.Add(new ActionModel(this.mEndActionId));
		}
		this.mCommands = new ICommand[]
		{
			new ActionTargetCommand(delegate
			{
			}, list.ToArray())
		};
	}
}
