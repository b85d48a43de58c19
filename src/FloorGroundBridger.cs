/*
 * Links each floor chip to the ground chip on the same GameObject by installing delegates on both
 * models, so each side can ask about the other without holding a reference. Bridge scans every
 * FloorChipObject under the root and wires only objects that carry both controllers with non-null
 * models. The delegates read live model state each time they are invoked, not when they are wired.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorGroundBridger
{
	/// <summary>
	/// Maps floor id to ground model for each bridged chip, and is rebuilt from empty on every
	/// Bridge call that finds chips.
	/// </summary>
	private Dictionary<int, GroundModel> mDicFloorGround;

	public FloorGroundBridger()
	{
	}

	public void Bridge(GameObject ground_root)
	{
		if (ground_root == null)
		{
			return;
		}
		FloorChipObject[] componentsInChildren = ground_root.GetComponentsInChildren<FloorChipObject>();
		if (componentsInChildren == null || componentsInChildren.Length == 0)
		{
			return;
		}
		this.mDicFloorGround = new Dictionary<int, GroundModel>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// ground and floor are declared inside the loop, so each lambda captures the pair from
			// its own iteration.
			GroundChipController ground = componentsInChildren[i].gameObject.GetComponent<GroundChipController>();
			FloorChipController floor = componentsInChildren[i].gameObject.GetComponent<FloorChipController>();
			if (!(ground == null) && ground.GroundModel != null)
			{
				if (!(floor == null))
				{
					if (floor.ChipModel != null)
					{
						// Add throws if two chips report the same floor id.
						this.mDicFloorGround.Add(floor.Id, ground.GroundModel);
						// The floor counts as filled when its original type is Filled or it has a
						// road.
						ground.GroundModel.IsFilledFloor = delegate()
						{
							bool flag = floor.ChipModel.OriginalType == Define.Floor.TypeEnum.Filled;
							bool hasRoad = floor.ChipModel.HasRoad;
							return flag || hasRoad;
						};
						// Returns false for no ground, or for cultivated or wet ground without a
						// crop; any other type, or a crop, gives true.
						floor.ChipModel.IsFilledGround = delegate()
						{
							Define.Ground.TypeEnum originalType = ground.GroundModel.OriginalType;
							bool result;
							if (originalType == Define.Ground.TypeEnum.None || (originalType == Define.Ground.TypeEnum.Cultivated && !ground.GroundModel.HasCrop))
							{
								result = true;
							}
							else
							{
								result = (originalType == Define.Ground.TypeEnum.Wet && !ground.GroundModel.HasCrop);
							}
							return !result;
						};
						floor.ChipModel.SetGroundFlat = delegate()
						{
							// The model is flattened first, then the chip's view is refreshed to
							// show the change.
							ground.GroundModel.Flatten();
							ground.UpdateGround();
						};
					}
				}
			}
		}
	}
}
