/*
 * Gathers fixed furniture values: the type numbers that master data is compared with, placement
 * geometry, node names looked up on furniture objects, default IDs, beekeeping counts, and
 * resource paths built from an integer ID. Every member is static and read-only, so there is no
 * shared mutable state and no call order. The chained name strings do depend on C# running static
 * initializers from top to bottom.
 */
using UnityEngine;

namespace Define {

	public static class Furniture {

		#region Enums

		/// <summary>
		/// 家具の種類（FurnitureMasterModel.Type, E_FURNITURE_TYPE）. The numbers the code
		/// compares as literals keep their meaning: 2 the bed (FloorController offers sleep), 3 the
		/// chest, 4 a kitchen gimmick, 9 the gate, 10 the arch, 12 road parts.
		/// </summary>
		public enum Type {
			CHAIR = 1,
			BED = 2,
			FIELD_OBJECT_FARM_WATER_SPRINKLER = 7,
			FIELD_OBJECT_FARM_SCREAME_SPRINKLER = 8,
			OUTDOOR = 9,
			EATABLES = 11,
			ROAD_PARTS = 12,
			EATABLES_CHAIR = 13,
			LANTERN = 14,
			OUTDOOR_CHAIR = 15,
			JUKEBOX = 16,
			JUKEBOX_OUTDOOR = 17,
			MAGIC_CRAFT_BED = 18,
			EXTERIOR_CHAIR = 19,
		}

		/// <summary>
		/// 家具の種類（FurnitureMasterModel.Type と比べる int）
		/// </summary>
		public static class TypeEnum {
			/// <summary>
			/// Integer copies of the two sprinkler values (7 and 8), so they can be compared with
			/// an int type field, or used as case labels, without a cast.
			/// </summary>
			public const int FieldObjectFarmWaterSprinkler = (int)Type.FIELD_OBJECT_FARM_WATER_SPRINKLER;
			public const int FieldObjectFarmScreameSprinkler = (int)Type.FIELD_OBJECT_FARM_SCREAME_SPRINKLER;
		}

		#endregion

		#region Static Variables

		/// <summary>
		/// Left plus back is (-1, 0, -1); halved, the offset is (-0.5, 0, -0.5), half a unit along
		/// each negative horizontal axis.
		/// </summary>
		public static readonly Vector3 OFFSET_BASE = (Vector3.left + Vector3.back) * 0.5f;
		public static readonly Quaternion ROTATE = Quaternion.Euler( -30.0f, -135.0f, 0.0f );
		public static readonly float BILLBOARD_THRESHOLD_Z = 0.1f;
		public static readonly int DEFAULT_ROTATE_COUNT = 4;
		public static readonly int MEDIUM_SIZE = 3;
		public static readonly int LARGE_SIZE = 8;
		public static readonly float NAV_OBSTACLE_MARGIN = 0.01f;

		public static readonly string ROOT_NAME = "furniture_root";
		public static readonly string ROTATE_NODE_NAME = "rotate_";
		/// <summary>
		/// Static readonly fields initialize in textual order, so ROTATE_NODE_NAME must stay above
		/// this line; it yields "rotate_01" here, and ANCHOR_NODE_NAME builds "rotate_01/anchor"
		/// from it in turn.
		/// </summary>
		public static readonly string FIRST_ROTATE_NODE_NAME = ROTATE_NODE_NAME + "01";
		public static readonly string CONNECT_BODY_NODE_NAME = "connect_body";
		public static readonly string CONNECT_X_NODE_NAME = "connect_x";
		public static readonly string CONNECT_Z_NODE_NAME = "connect_z";
		public static readonly string EFFECT_NODE_NAME = "effect_loc";
		public static readonly string ANCHOR_NODE_NAME = FIRST_ROTATE_NODE_NAME + "/anchor";

		public static readonly int DEFAULT_FLOOR_ID_01 = 4752;
		public static readonly int DEFAULT_FLOOR_ID_02 = 5151;

		public static readonly int DEFAULT_FURNITURE_ID_01 = 10020;
		public static readonly int DEFAULT_FURNITURE_ID_02 = 10060;

		public static readonly int DEFAULT_WALL_FURNITURE_ID = 10080;
		public static readonly int DEFAULT_FLOOR_FURNITURE_ID = 10090;

		public static readonly int BEEKEEPING_INTERVAL_FIRST = 2880;
		/// <summary>
		/// 24 * 60 is 1440, half of the 2880 used for the first interval.
		/// </summary>
		public static readonly int BEEKEEPING_INTERVAL_SECOND = 24 * 60;

		public static readonly int COLLECTABLE_HONEY_COUNT = 5;

		public static readonly int OUTDOOOR_FURNITURE_SHOP_START_ID = 2000000;

		public static readonly int MAX = 1000;

		public static readonly string NAV_OBSTACLE_ROOT_NAME = "FurnitureNavMeshObstacleList";
		public static readonly string NAV_OBSTACLE_OBJECT_NAME = "FurnitureNavMeshObstacle";

		public static readonly int REMOVE_ROAD_PRIORITY = 10;

		#endregion

		public static string GetResourcePath( int id ) {
			return "Prefabs/Furniture/pre_furniture_" + id;
		}

		public static string GetTexturePath( int id ) {
			// Integer division picks the folder: id 10020 gives
			// "Furniture/furniture_10/fbx/Textures/tex_furniture_10020", and ids 10000 to 10999
			// all share furniture_10.
			return "Furniture/furniture_" + ( id / 1000 ) + "/fbx/Textures/tex_furniture_" + id;
		}

		public static string GetPutAnimClipPath() {
			return "Furniture/Motion/furniture_puton_00";
		}

	}
}
