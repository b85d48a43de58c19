/*
 * Defines farm obstacle ids and kinds, and turns them into a prefab path, a break effect id and a
 * break action. Callers pass an Id cast to int for the path and a TypeEnum for the effect and the
 * action. Only the Tree case reads the main camera.
 */
using UnityEngine;

namespace Define
{
	/// <summary>
	/// 障害物.
	/// </summary>
	public static class Obstacle
	{
		//! 障害物コントローラリソースパス.
		public static readonly string CONTROLLER_RESOURCE_PATH	= "Prefabs/Farm/ObstacleController";


		/// <summary>
		/// 障害物ID.
		/// </summary>
		public enum Id
		{
			// ▼畑：枝・木・岩
			Branch		= 10000,
			ThinTree	= 10100,
			Tree		= 10200,
			ThickTree	= 10300,

			// ▼畑：果樹
			PlumTree	= 11000,	// ウメ.
			LoquatTree	= 11100,	// ビワ.
			ApricotTree	= 11200,	// アンズ.
			AlmondTree	= 11300,	// アーモンド.
			ChestnutTree= 11400,	// クリ.
			WalnutTree	= 11500,	// クルミ.
			AppleTree	= 11600,	// リンゴ.
			OrangeTree	= 11700,	// オレンジ.

			// ▼畑：岩
			Rock		= 20000,
			LargeRock    	= 20100,
			LargeBlackRock  = 20200,
		}


		/// <summary>
		/// 障害物の種類.
		/// LoadCommonの競合を避けるためEnumの【最後】に追記.
		/// </summary>
		public enum TypeEnum
		{
			Tree,		//木.
			FruitTree,	//フルーツの木.
			Rock,		//岩.
			Stump,  	//切り株.
			Branch, 	//枝.

			None = -1,
		}


		/// <summary>
		/// 障害物のリソースパスを返す.
		/// </summary>
		public static string GetResourcePath(int obstacle_id)
		{
			// The id is appended in decimal, e.g. 10200 gives Prefabs/Obstacle/pre_obstacle_10200.
			return "Prefabs/Obstacle/pre_obstacle_" + obstacle_id;
		}

		/// <summary>
		/// 破壊時のエフェクトIDを返す.
		/// </summary>
		public static int GetBrokenEffectId(TypeEnum type)
		{
			switch(type)
			{
			case TypeEnum.Tree:			return (int)Define.Effect.Id.TreeBroken;
			case TypeEnum.FruitTree:	return (int)Define.Effect.Id.TreeShaking;
			case TypeEnum.Rock:			return (int)Define.Effect.Id.RockBroken;
			// Stump shares Branch's break effect.
			case TypeEnum.Stump:		return (int)Define.Effect.Id.BranchBroken;
			case TypeEnum.Branch:		return (int)Define.Effect.Id.BranchBroken;
			// None and out-of-range values give -1.
			default:					return -1;
			}
		}

		/// <summary>
		/// 破壊時のアクションIDを返す.
		/// 木の場合はカメラから見た位置関係で左右を決める.
		/// </summary>
		public static Action.Id GetBreakActionId(TypeEnum type, Vector3 player_pos, Vector3 obstacle_pos)
		{
			if (type == TypeEnum.Tree)
			{
				// Both points are rotated by the camera's orientation only, since
				// TransformDirection ignores position, and are then compared on z. Camera.main
				// must exist here or this line throws.
				player_pos   = Camera.main.transform.TransformDirection(player_pos);
				obstacle_pos = Camera.main.transform.TransformDirection(obstacle_pos);
				if (player_pos.z < obstacle_pos.z)
				{
					return Action.Id.Break_L;
				}
				return Action.Id.Break_R;
			}
			return Action.Id.Break;
		}
	}
}
