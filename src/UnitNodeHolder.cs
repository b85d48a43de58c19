using UnityEngine;

/// <summary>
/// Finds a unit's named child nodes: the points where items, effects, the shadow and talk windows
/// are attached. A node is the child whose name equals the enum name.
/// </summary>
public class UnitNodeHolder : NodeHolder<UnitNodeHolder.TypeEnum>
{
	/// <summary>
	/// Length sizes the node table and must stay after the real entries. None stands for no node.
	/// </summary>
	public enum TypeEnum
	{
		Shadow_loc = 0,		// 影
		R_Item_loc,			// 右手のアイテム
		R_Item_hand_loc,	// 右手
		L_Item_hand_loc,	// 左手
		Bag_Item_loc,		// 鞄から出したアイテム
		Head_Item_loc,		// 頭に載せるアイテム
		Ring_loc,			// 指輪
		Gun_loc,			// 銃
		Cannon_loc,			// 大砲
		Ride_loc,			// 乗る位置
		Head,				// 頭
		Top_Fix,			// 頭上（会話ウィンドウなど）
		Hip_Fix,			// 腰
		msh_wool,			// 羊毛のモデル
		Length,
		None = -1
	}

	public UnitNodeHolder(GameObject target)
		: base(target, (int)TypeEnum.Length)
	{
	}
}
