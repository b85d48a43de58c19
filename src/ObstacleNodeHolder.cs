/*
 * Names an obstacle object's node slots: six gathering spots and one effect spot, with Length as
 * their count.
 */
using UnityEngine;

public class ObstacleNodeHolder : NodeHolder<ObstacleNodeHolder.TypeEnum>
{
	public enum TypeEnum
	{
		gather_loc1 = 0,
		gather_loc2,
		gather_loc3,
		gather_loc4,
		gather_loc5,
		gather_loc6,
		effect_loc,
		Length,
		None = -1
	}

	public ObstacleNodeHolder(GameObject target)
		: base(target, (int)TypeEnum.Length)
	{
	}
}
