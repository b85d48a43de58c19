using System.Collections.Generic;

namespace Define{
	/// <summary>
	/// Ore types are stored as int keys, so the enum values must stay equal to the keys used in
	/// OreItemIdTable.
	/// </summary>
	public static class Mine{
		/// <summary>
		/// 鉱石の種類
		/// </summary>
		public enum OreTypeEnum{
			/// <summary>
			/// Blank stays 0 and maps to item -1 in the table, which separates it from the fallback
			/// value 0 used by GetOreItemId.
			/// </summary>
			Blank = 0,
			Stone,
			IronOre,
			CopperOre,
			SilverOre,
			GoldOre,
			Ruby,
			Sapphire,
			Emerald,
			Diamond,
		}

		/// <summary>
		/// 鉱石のアイテムIDﾃｰﾌﾞﾙ
		/// </summary>
		private static readonly Dictionary<int, int> OreItemIdTable = new Dictionary<int, int>{
			{ (int)OreTypeEnum.Blank,		-1 },										// 空白
			{ (int)OreTypeEnum.Stone,		Item.ID_STONE },							// 石
			{ (int)OreTypeEnum.IronOre,		Item.ID_IRON_ORE },							// 鉄鉱石
			{ (int)OreTypeEnum.CopperOre,	Item.ID_COPPER_ORE },						// 銅鉱石
			{ (int)OreTypeEnum.SilverOre,	Item.ID_SILVER_ORE },						// 銀鉱石
			{ (int)OreTypeEnum.GoldOre,		Item.ID_GOLD_ORE },							// 金鉱石
			{ (int)OreTypeEnum.Ruby,		Item.ID_RUBY },								// ルビー
			{ (int)OreTypeEnum.Sapphire,	Item.ID_SAPPHIRE },							// サファイア
			{ (int)OreTypeEnum.Emerald,		Item.ID_EMERALD },							// エメラルド
			{ (int)OreTypeEnum.Diamond,		Item.ID_DIAMOND },							// ダイアモンド
		};

		/// <summary>
		/// 鉱石の種類からアイテムIDを取得する
		/// </summary>
		/// <param name="type">鉱石の種類</param>
		/// <returns>アイテムID</returns>
		public static int GetOreItemId(OreTypeEnum type){
			// Every enum member has a table entry, so only an out-of-range cast reaches the
			// fallback value 0.
			return SystemUtility.GetValue<int, int>(OreItemIdTable, (int)type, 0);
		}

		/// <summary>
		/// パワーの最大値
		/// </summary>
		public static readonly int MAX_POWER = 4;

		/// <summary>
		/// ダメージ値の最大値
		/// </summary>
		public static readonly int MAX_DAMAGE = 100;

		/// <summary>
		/// 幸運の月の鉱山に入るフロア（幸運の月で挑戦）
		/// </summary>
		public static readonly int GOOD_LUCK_MOON_MINE_FLOOR = 300108;
	}
}
