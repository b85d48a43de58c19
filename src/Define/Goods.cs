/*
 * Holds goods ID constants, the anchor name prefix and the prefab path built from a goods ID.
 */
using UnityEngine;

namespace Define {
	public static class Goods {

		#region Static Variables

		public static readonly string ANCHOR_NAME_PREFIX = "GoodsAnchor_";

		#endregion

		public const int ID_SPRING_SEED_BAG = 20700;
		public const int ID_SUMMER_SEED_BAG = 20710;
		public const int ID_AUTUMN_SEED_BAG = 20720;
		public const int ID_WINTER_SEED_BAG = 20730;
		public const int ID_WEATHER_BOX = 12060;

		public static int[] GetInitialHideIds() {
			// A new array is built on every call, so a caller may sort or change the result
			// without affecting later calls.
			return new int[]
			{
				11800,
				ID_WEATHER_BOX, // 天気予測の小箱
				20000,

				20750,
				21200,
				21340,
				21300,
				21310,
				21320,
				21330,
			};
		}

		public static string GetResourcePath( int id ) {
			return "Prefabs/Goods/pre_goods_" + id;
		}
	}
}
