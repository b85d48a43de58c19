/*
 * Describes ground tiles: each detailed TypeEnum value, the coarser InterfaceTypeEnum it collapses
 * to, deposit hit points and power limits, the cell offsets a charged action covers, and the
 * prefab path for a map's ground. Lookups read private static tables or switch statements. Nothing
 * is mutable apart from the arrays GetRange hands out, and no call order is needed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Define {

	public static class Ground {
		#region ENUM

		public enum TypeEnum {
			Flat = 0,
			Cultivated = 1,
			Wet = 2,
			Weedy = 3,
			Obstacle = 4,
			SoftDeposit = 5,
			HardDeposit = 6,
			BlackDeposit = 7,
			MinedDeposit = 8,
			Hole = 9,
			Rope = 10,
			Filled = 11,
			MiniGameHole = 12,
			/// <summary>
			/// Length follows MiniGameHole, so it is 13, the count of tile types; None is set to -1
			/// after it and does not shift that count.
			/// </summary>
			Length,
			None = -1,
		}

		public enum InterfaceTypeEnum {
			Flat = 0,
			Cultivated = 1,
			Weedy = 2,
			Obstacle = 3,
			Deposit = 4,

			Length,
			None = -1,
		}

		#endregion

		#region Static Variables

		public static readonly float GRID_SIZE = 1.5f;
		public static readonly int GROW_WEED_CYCLE = 5;
		public static readonly int MAX_NEGLECT_DAYS = 3;
		public static readonly int SCATTER_PROBABILITY = 3;

		public static readonly float CHIP_SHIFT = 0.0001f;

		public static readonly string RANGE_MARK_RESOURCE_PATH = "Prefabs/Common/pre_ground_range";
		public static readonly string ROPE_RESOURCE_PATH = "Prefabs/Common/pre_rope_100";
		public static readonly string RESOURCE_DIRECTORY_PATH = "Prefabs/Ground/";
		public static readonly string RESOURCE_NAME_PREFIX = "pre_ground_";

		/// <summary>
		/// Only three deposit kinds have entries: SoftDeposit 1, HardDeposit 2 and BlackDeposit 4
		/// for hit points, and 1, 2 and 3 in the power table below; MinedDeposit and every other
		/// type have no key.
		/// </summary>
		private static readonly Dictionary<int, int> DepositHPTable = new Dictionary<int, int>() {
			{ ( int )TypeEnum.SoftDeposit, 1 }, { ( int )TypeEnum.HardDeposit, 2 }, { ( int )TypeEnum.BlackDeposit, 4 },
		};

		private static readonly Dictionary<int, int> DepositPowerLimitTable = new Dictionary<int, int>() {
			{ ( int )TypeEnum.SoftDeposit, 1 }, { ( int )TypeEnum.HardDeposit, 2 }, { ( int )TypeEnum.BlackDeposit, 3 },
		};

		private static readonly Vector3[] CHARGE_RANGE_1 = new Vector3[] { new Vector3( 0, 0, 1 ) };

		private static readonly Vector3[] CHARGE_RANGE_2 = new Vector3[] { new Vector3( 0, 0, 1 ), new Vector3( 0, 0, 2 ) };

		/// <summary>
		/// Eight offsets forming the 3 by 3 block x -1..1, z 0..2, with the origin cell (0, 0, 0)
		/// left out.
		/// </summary>
		private static readonly Vector3[] CHARGE_RANGE_3 = new Vector3[] {
			new Vector3( 0, 0, 1 ), new Vector3( 0, 0, 2 ), new Vector3( -1, 0, 0 ), new Vector3( -1, 0, 1 ),
			new Vector3( -1, 0, 2 ), new Vector3( 1, 0, 0 ), new Vector3( 1, 0, 1 ), new Vector3( 1, 0, 2 ),
		};

		#endregion

		public static int GetDepositHP( Ground.TypeEnum type ) {
			return SystemUtility.GetValue( Ground.DepositHPTable, ( int )type );
		}

		public static int GetDepositPowerLimit( Ground.TypeEnum type ) {
			return SystemUtility.GetValue( Ground.DepositPowerLimitTable, ( int )type );
		}

		/// <summary>
		/// Hands back the shared static array itself, so writing into the result changes it for
		/// every later caller; any charge count other than 1, 2 or 3 returns null.
		/// </summary>
		public static Vector3[] GetRange( int charge_num ) {
			switch( charge_num ) {
			case 1:
				return CHARGE_RANGE_1;
			case 2:
				return CHARGE_RANGE_2;
			case 3:
				return CHARGE_RANGE_3;
			}

			return null;
		}

		public static string GetResourcePath( int map_id ) {
			return RESOURCE_DIRECTORY_PATH + RESOURCE_NAME_PREFIX + map_id;
		}

		/// <summary>
		/// For example, Wet maps to Cultivated, and Hole and Rope map to Deposit; Filled,
		/// MiniGameHole, Length and None match no case and return None.
		/// </summary>
		public static Ground.InterfaceTypeEnum TypeToInterfaceType( Ground.TypeEnum type ) {
			switch( type ) {
				case Ground.TypeEnum.Flat: {
					return Ground.InterfaceTypeEnum.Flat;
				}
				case Ground.TypeEnum.Cultivated:
				case Ground.TypeEnum.Wet: {
					return Ground.InterfaceTypeEnum.Cultivated;
				}
				case Ground.TypeEnum.Weedy: {
					return Ground.InterfaceTypeEnum.Weedy;
				}
				case Ground.TypeEnum.Obstacle: {
					return Ground.InterfaceTypeEnum.Obstacle;
				}
				case Ground.TypeEnum.SoftDeposit:
				case Ground.TypeEnum.HardDeposit:
				case Ground.TypeEnum.BlackDeposit:
				case Ground.TypeEnum.MinedDeposit:
				case Ground.TypeEnum.Hole:
				case Ground.TypeEnum.Rope: {
					return Ground.InterfaceTypeEnum.Deposit;
				}
			}

			return InterfaceTypeEnum.None;
		}
	}

}
