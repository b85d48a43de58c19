using System.Collections.Generic;

namespace Define
{
	/// <summary>
	/// 成績（スタンプ）
	/// </summary>
	/// <remarks>
	/// Achievement ids are the ids of Binary/AchievementData and run from 0 without gaps, as
	/// AchievementMasterCollection counts them. Each header (大項目, parent id -1) is followed by
	/// its sub items (小項目), whose parent id is the header's id.
	/// </remarks>
	public static class Achievement
	{
		//! 好感度（親密度）のレベルがこれ以上で達成.
		public static readonly int CLEAR_LIKABILLITY = Character.Npc.LikabilityDegree.MAX_RATE;

		#region 農作業（大項目 0）
		private const int FARM_WORK_HEADER_ID = 0;
		public const int CULTIVATE_ID = 1;			// 畑を耕す
		public const int SOW_SEED_ID = 2;			// 種をまく
		public const int WET_ID = 3;				// 水をまく
		public const int SHIPPINGBOX_ID = 4;		// 作物を出荷箱に入れる
		public const int CUT_WOOD = 5;				// 木を切る
		public const int CUT_STUMP = 6;				// 切り株を壊す
		public const int MINE_ID = 7;				// 鉱石を掘る
		#endregion

		#region あそび（大項目 8）
		private const int PLAY_HEADER_ID = 8;
		public const int FISHING_ID = 9;			// 魚を釣る
		public const int BUG_CATCH_ID = 10;			// 虫を捕まえる
		public const int GET_LITHOGRAPHY_ID = 11;	// リソグラフを手に入れる
		public const int COOKING_ID = 12;			// 料理をする
		#endregion

		#region 動物（大項目 13）
		private const int ANIMAL_HEADER_ID = 13;
		public const int BUY_COW_ID = 14;			// 牛を買う
		public const int BUY_SHEEP_ID = 15;			// 羊を買う
		public const int BUY_HEN_ID = 16;			// にわとりを買う
		public const int CONFINEMENT_COW_ID = 17;	// 子牛が生まれる
		public const int CONFINEMENT_SHEEP_ID = 18;	// 子羊が生まれる
		public const int CONFINEMENT_HEN_ID = 19;	// ひよこが生まれる
		#endregion

		#region お店（大項目 20）
		private const int SHOP_HEADER_ID = 20;
		public const int CHICKEN_SHOP_ID = 21;		// にわとり屋（108）
		public const int ANIMAL_SHOP_ID = 22;		// 牛・羊屋（112）
		public const int SMITH_SHOP_ID = 23;		// 鍛冶屋（115）
		public const int VARIETY_SHOP_ID = 24;		// 雑貨屋（117）
		public const int COOKING_SHOP_ID = 25;		// 料理屋（123）
		public const int HOSPITAL_SHOP_ID = 26;		// 病院（121）
		#endregion

		private const int VILLAGER_HEADER_ID = 27;		// 村人（大項目 27）
		private const int PET_HEADER_ID = 36;			// ペット（大項目 36）
		private const int PLACE_HEADER_ID = 40;			// 場所（大項目 40）
		private const int SECRET_TOOL_HEADER_ID = 44;	// ひみつ道具（大項目 44）
		private const int FURNITURE_HEADER_ID = 51;		// 家具（大項目 51）
		private const int EVENT_HEADER_ID = 56;			// イベント（大項目 56）

		/// <summary>
		/// 達成を調べるイベント
		/// </summary>
		public static readonly int[] EVENT_IDS = new int[]
		{
			10000001,
			10000009,
			10000010,
			10000012,
			10000014,
		};

		/// <summary>
		/// 村人のID → 好感度の成績ID
		/// </summary>
		private static readonly Dictionary<int, int> NPC_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ 107, 28 },
			{ 108, 29 },
			{ 112, 30 },
			{ 114, 31 },
			{ 115, 32 },
			{ 117, 33 },
			{ 121, 34 },
			{ 123, 35 },
		};

		/// <summary>
		/// 動物のID → 親密度の成績ID
		/// </summary>
		private static readonly Dictionary<int, int> ANIMAL_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ (int)Animal.IdEnum.Dog, 37 },
			{ (int)Animal.IdEnum.Horse, 38 },
			{ (int)Animal.IdEnum.Cat, 39 },
		};

		/// <summary>
		/// マップID → 訪れた場所の成績ID
		/// </summary>
		private static readonly Dictionary<int, int> MAP_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ Map.ID_WEST_TOWN, 41 },
			{ Map.ID_DEEP_MINING_SITE, 42 },
			{ Map.ID_UNDERGROUND_LAKE, 43 },
		};

		/// <summary>
		/// アイテムID → 手に入れたアイテムの成績ID
		/// </summary>
		private static readonly Dictionary<int, int> ITEM_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ Item.ID_SL_CHIMNEY, 45 },
			{ Item.ID_SEARCH_STICK, 46 },
			{ Item.ID_STONE_HAT, 47 },
			{ Item.ID_DOKODEMO_DOOR, 48 },
			{ Item.ID_SUPER_GLOVES, 49 },
			{ Item.ID_WEATHER_BOX, 50 },
		};

		/// <summary>
		/// 家具のカテゴリ → 家具の成績ID
		/// </summary>
		private static readonly Dictionary<int, int> FURNITURE_CATEGORY_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ 1, 52 },
			{ 2, 53 },
			{ 3, 54 },
			{ 4, 55 },
		};

		/// <summary>
		/// イベントID → 見たイベントの成績ID（EVENT_IDSの順）
		/// </summary>
		private static readonly Dictionary<int, int> EVENT_ACHIEVEMENT_TABLE = new Dictionary<int, int>
		{
			{ 10000001, 57 },
			{ 10000009, 58 },
			{ 10000010, 59 },
			{ 10000012, 60 },
			{ 10000014, 61 },
		};

		/// <summary>
		/// 大項目の成績ID → 達成時のイベントID（ACHIEVEMENT_EVENT_BASE_ID + 大項目ID）
		/// </summary>
		private const int ACHIEVEMENT_EVENT_BASE_ID = 50000000;
		private static readonly HashSet<int> HEADER_IDS = new HashSet<int>
		{
			FARM_WORK_HEADER_ID, PLAY_HEADER_ID, ANIMAL_HEADER_ID, SHOP_HEADER_ID, VILLAGER_HEADER_ID,
			PET_HEADER_ID, PLACE_HEADER_ID, SECRET_TOOL_HEADER_ID, FURNITURE_HEADER_ID, EVENT_HEADER_ID,
		};

		/// <summary>村人の成績ID（なければ-1）</summary>
		public static int GetNpcAchievementId(int npc_id)
		{
			return SystemUtility.GetValue(NPC_ACHIEVEMENT_TABLE, npc_id, -1);
		}

		/// <summary>動物の成績ID（なければ-1）</summary>
		public static int GetAnimalAchievementId(int animal_id)
		{
			return SystemUtility.GetValue(ANIMAL_ACHIEVEMENT_TABLE, animal_id, -1);
		}

		/// <summary>マップの成績ID（なければ-1）</summary>
		public static int GetMapAchievementId(int map_id)
		{
			return SystemUtility.GetValue(MAP_ACHIEVEMENT_TABLE, map_id, -1);
		}

		/// <summary>アイテムの成績ID（なければ-1）</summary>
		public static int GetItemAchievementId(int item_id)
		{
			return SystemUtility.GetValue(ITEM_ACHIEVEMENT_TABLE, item_id, -1);
		}

		/// <summary>家具カテゴリの成績ID（なければ-1）</summary>
		public static int GetFurnitureCategoryAchievementId(int category)
		{
			return SystemUtility.GetValue(FURNITURE_CATEGORY_ACHIEVEMENT_TABLE, category, -1);
		}

		/// <summary>イベントの成績ID（なければ-1）</summary>
		public static int GetEventAchievementId(int event_id)
		{
			return SystemUtility.GetValue(EVENT_ACHIEVEMENT_TABLE, event_id, -1);
		}

		/// <summary>
		/// 大項目を達成した時のイベントID. -1 for a sub item, which has no event of its own.
		/// </summary>
		public static int GetAchievementEventId(int achievement_id)
		{
			return HEADER_IDS.Contains(achievement_id) ? ACHIEVEMENT_EVENT_BASE_ID + achievement_id : -1;
		}
	}
}
