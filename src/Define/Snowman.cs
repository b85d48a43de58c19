/*
 * Holds snowman and snowball settings and turns a SizeEnum into a scale, a size-up rate or a break
 * particle index through private per-size tables. Each getter reads one table through
 * SystemUtility.GetValue and passes its own value for sizes the table lacks. Only Small, Middle
 * and Large have entries, so None and Length never match. Break particle indices come from
 * separate tables for the player and for others.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Define
{
	/// <summary>
	/// 雪だるまの定義
	/// </summary>
	public static class Snowman
	{
		//! サイズの種類.
		public enum SizeEnum
		{
			/// <summary>
			/// Sizes start at 1, so Length comes out as 4 rather than the count of three sizes.
			/// </summary>
			Small  = 1,
			Middle = 2,
			Large  = 3,

			Length,
			/// <summary>
			/// None at -1 has no entry in any of the tables.
			/// </summary>
			None = -1,
		}
		//! 雪だるまのスケーリング
		private static readonly Dictionary<SizeEnum, Vector3> ScaleTable = new Dictionary<SizeEnum, Vector3> {
			{SizeEnum.Small,  new Vector3(0.5f, 0.5f, 0.5f)},
			{SizeEnum.Middle, new Vector3(1f, 1f, 1f)},
			{SizeEnum.Large,  new Vector3(1.5f, 1.5f, 1.5f)},
		};
		//! 雪だるまの大きさの変化レート
		private static readonly Dictionary<SizeEnum, int> SizeUpRateTable = new Dictionary<SizeEnum, int> {
			{SizeEnum.Small,  240},
			{SizeEnum.Middle, 480},
			{SizeEnum.Large,  600},
		};
		//! 雪だるまの破壊パーティクルインデックス（プレイヤー用）
		private static readonly Dictionary<SizeEnum, BreakEffectIndexEnum> PlayerEffectIndexTable = new Dictionary<SizeEnum, BreakEffectIndexEnum> {
			{SizeEnum.Small,  BreakEffectIndexEnum.PlayerSmall},
			{SizeEnum.Middle, BreakEffectIndexEnum.PlayerMiddle},
			{SizeEnum.Large,  BreakEffectIndexEnum.PlayerLarge},
		};
		//! 雪だるまの破壊パーティクルインデックス（その他用）
		private static readonly Dictionary<SizeEnum, BreakEffectIndexEnum> OtherEffectIndexTable = new Dictionary<SizeEnum, BreakEffectIndexEnum> {
			{SizeEnum.Small,  BreakEffectIndexEnum.OtherSmall},
			{SizeEnum.Middle, BreakEffectIndexEnum.OtherMiddle},
			{SizeEnum.Large,  BreakEffectIndexEnum.OtherLarge},
		};

		//! 破壊用パーティクルのインデックス.
		public enum BreakEffectIndexEnum
		{
			/// <summary>
			/// Indices interleave player and other for each size: size n gives player 2(n-1) and
			/// other 2(n-1)+1. For example, Middle (2) gives 2 for the player and 3 for others.
			/// </summary>
			PlayerSmall  = 0,
			OtherSmall   = 1,
			PlayerMiddle = 2,
			OtherMiddle  = 3,
			PlayerLarge  = 4,
			OtherLarge   = 5,

			/// <summary>
			/// Length is 6, one past OtherLarge, so it can size an array holding the six break
			/// particles.
			/// </summary>
			Length,
			None = -1,
		}

		//! 雪だるま.
		public static readonly string SNOWMAN_PREFAB_PATH   = "Prefabs/Farm/SnowmanController";
		//! 雪玉.
		public static readonly string SNOWBALL_PREFAB_PATH   = "Prefabs/Farm/SnowballController";

		//! 雪だるまのモデル.
		public static readonly string SNOWMAN_MODEL_PATH    = "Prefabs/Build/Winter/pre_build_";
		//! 雪だるまモデルのIDリスト.
		public static readonly string[] SNOWMAN_MODEL_NAMES = {"90100", "90101", "90102", "90103", "90104"};
		//! 雪玉のモデル.
		public static readonly string SNOWBALL_MODEL_PATH    = "Prefabs/Item/pre_item_3000";
		//! 雪玉のモデル名.
		public static readonly string SNOWBALL_PREFAB_NAME   = "pre_item_3000";

		//! 制限時間（時間単位）.
		public static readonly int TIME_LIMIT_HOUR = 3;

		//! 雪玉のサイズアップ時のパーティクルID.
		public static readonly int SNOWBALL_SIZEUP_EFFECT_ID = 200600000;
		//! 小サイズの雪玉が壊れた時のパーティクルID.
		public static readonly int SMALL_SNOWBALL_BREAK_EFFECT_ID = 200600010;
		//! 中サイズの雪玉が壊れた時のパーティクルID.
		public static readonly int MIDDLE_SNOWBALL_BREAK_EFFECT_ID = 200600011;
		//! 大サイズの雪玉が壊れた時のパーティクルID.
		public static readonly int LARGE_SNOWBALL_BREAK_EFFECT_ID = 200600012;
		//! 雪だるまが出現した時のパーティクルID.
		public static readonly int SNOWMAN_CREATE_EFFECT_ID = 200600020;
		//! 雪だるまが壊れた時のパーティクルID.
		public static readonly int SNOWMAN_BREAK_EFFECT_ID = 200600030;

		//! 転がるレート.
		public static readonly float ROTATE_RATE = 90.0f;

		//! 雪玉や雪だるまの配置が可能な場所.
		public static readonly int PERMISSION_AREA =
				NavMeshArea.MASK_GRASS |
				NavMeshArea.MASK_ROAD_GRASS |
				NavMeshArea.MASK_NO_ANIMAL_GRASS |// おみくる進入不可.
				NavMeshArea.MASK_NO_ANIMAL_CAN_PET_GRASS |// おみくる進入不可だが撫でれる.
				NavMeshArea.MASK_NO_HORSE_GRASS;// 馬進入不可.

		/// <summary>
		/// サイズに応じたスケールを取得.
		/// </summary>
		public static Vector3 GetScaleTable(SizeEnum size)
		{
			// Small gives half scale and Large one and a half. The zero vector is the value handed
			// to the lookup for sizes without an entry.
			return SystemUtility.GetValue(Snowman.ScaleTable, size, new Vector3());
		}

		/// <summary>
		/// サイズ変化レートを取得.
		/// </summary>
		public static int GetSizeUpRateTable(SizeEnum size)
		{
			// Returns 240, 480 or 600 for Small, Middle or Large, with 0 passed for other sizes.
			return SystemUtility.GetValue(Snowman.SizeUpRateTable, size, 0);
		}

		/// <summary>
		/// サイズに応じたプレイヤー用エフェクトのインデックスを取得.
		/// </summary>
		public static int GetPlayerEffectIndex(SizeEnum size)
		{
			// The enum result is cast to int, e.g. Large gives 4.
			return (int) SystemUtility.GetValue(Snowman.PlayerEffectIndexTable, size, BreakEffectIndexEnum.PlayerSmall);
		}

		/// <summary>
		/// サイズに応じたその他用エフェクトのインデックスを取得.
		/// </summary>
		public static int GetOtherEffectIndex(SizeEnum size)
		{
			// Middle gives 3 and Large gives 5 after the cast.
			return (int) SystemUtility.GetValue(Snowman.OtherEffectIndexTable, size, BreakEffectIndexEnum.PlayerSmall);
		}
	}
}
