/*
 * Holds item constants, ID constants and the lookups built on them: private sets and dictionaries
 * group the IDs, and static methods answer membership or map an ID to a season, weather, time
 * limit, node, prefab path, upgrade target or level. Most methods are pure table lookups that
 * return a fallback value for unknown IDs, while the category comes from the ID's leading digits.
 * Only CanSaleBell and GetMaxOwnToolLevel read live state, through UserManager.Instance's current
 * user. Static readonly initializers run in textual order, so every ID field must stay declared
 * above the sets and tables that read it, or those collections would capture 0.
 */
using System.Collections.Generic;

namespace Define
{
    /// <summary>
    /// アイテムに関する定数クラス
    /// </summary>
    public static class Item
    {


        /// <summary>最小クイックスロットの個数</summary>
        public static readonly int MIN_QUICK_SLOT_LENGTH = 4;

        /// <summary>カバンの初期の所持数</summary>
        public static readonly int INVENTORY_LENGTH = 8;

        /// <summary>カバンの最大レベル.この値を増やすと要アーキ相談</summary>
        public static readonly int MAX_INVENTORY_LEVEL = 3;

        /// <summary>大事なものスロットの個数</summary>
        public static readonly int IMPORTANT_ITEM_SLOT_LENGTH = 27;

        /// <summary>重ねれる最大数</summary>
        public static readonly int MAX_STACK = 99;
        /// <summary>重ねれる最大数,登録所の時は最大999まで重ねれる</summary>
        public static readonly int MAX_STACK_FOR_REGISTER = 999;

        /// <summary>インベントリの最大列数</summary>
        public static readonly int MAX_INVENTORY_ROW_COUNT = 3;

        /// <summary>アイテム品質初期値</summary>
        public static readonly int INITIAL_QUALITY = 30;
        public static readonly int MAX_QUALITY = 10;

        /// <summary>充電できる回数</summary>
        public static readonly int MAX_CHARGE_NUM = 3;


        /// <summary>固定でかかる充電時間</summary>
        public static readonly float FIXED_CHARGE_TIME = 0.34f;

        /// <summary>売値倍率</summary>
        public static readonly float SELLING_PRICE_RATE = 1.13f;


        /// <summary>
        /// Each value equals the two leading digits of an item ID, as computed by GetCategoryId, so
        /// the enum can be compared against that result after an int cast.
        /// </summary>
        public enum CategoryEnum
        {
            Tool = 10,     /// <summary>ツール</summary>
            ConsumptionTool = 11,     /// <summary>消費ツール</summary>
            /// <summary>
            /// With GetCategoryId dividing by 100000, a value of 20 covers IDs 2000000 to 2099999,
            /// which is where every ID_SEED_ constant lies; for example 2000204 / 100000 = 20.
            /// </summary>
            Seed = 20,     /// <summary>シード</summary>
            /// <summary>
            /// Value 30 covers IDs 3000000 to 3099999, such as ID_CROP_100 = 3000100 and ID_CORN =
            /// 3000200, but not ID_EGG = 3200100, which falls in 32.
            /// </summary>
            Crop = 30,     /// <summary>農作物</summary>
            Gather = 31,     /// <summary>植物</summary>
            AnimalProductFoods = 32,     /// <summary>動物性の食材</summary>
            Dish = 33,     /// <summary>料理</summary>
            ProcessedFoods = 34,     /// <summary>加工食材</summary>
            Mineral = 40,     /// <summary>鉱物</summary>
            AnimalProducts = 41,     /// <summary>動物性産物</summary>
            Fish = 50,     /// <summary>魚</summary>
            Bug = 60,     /// <summary>虫</summary>
            FarmFurniture = 71,     /// <summary>農場家具</summary>

            /// <summary>効果が続くガジェット（消費ツールのカテゴリ）</summary>
            EnableSustainInProgressItem = ConsumptionTool,
        }

        public enum SortTypeEnum
        {
            ID = 0,      /// <summary>アイテムID</summary>
        }

        /// <summary>クオリティの品質確率変更テーブル</summary>
        public static readonly int[] RANDOM_QUALITY_DEFAULT_RATES = {
		0,
		18,
		16,
		14,
		12,
		10,
		8,
		7,
		6,
		5,
		4
	};

        /// <summary>
        /// Like the default table it has 11 entries summing to 100 (40 + 30 + 20 + 10), but every
        /// weight here sits in indexes 1 to 4 and the rest are 0.
        /// </summary>
        public static readonly int[] RANDOM_QUALITY_CROP_RATES = {
        0,
        40,
        30,
        20,
        10,
        0,
        0,
        0,
        0,
        0,
        0
    };

        // 鍬
        public static readonly int ID_HOE = 1001000;         // 鍬
        /// <summary>
        /// The upgraded tiers follow the base ID with last digit 1 to 5. The tool sets below list
        /// them in this base-to-5 order, and GetMaxLevel takes the array index as the level, so a
        /// new tier must be added in the same order.
        /// </summary>
        public static readonly int ID_HOE_1 = 1001001;       // 鍬１
        public static readonly int ID_HOE_2 = 1001002;       // 鍬２
        public static readonly int ID_HOE_3 = 1001003;       // 鍬３
        public static readonly int ID_HOE_4 = 1001004;       // 鍬４
        public static readonly int ID_HOE_5 = 1001005;       // 鍬５
        // ハンマー
        public static readonly int ID_HAMMER = 1001010;      // ハンマー
        public static readonly int ID_HAMMER_1 = 1001011;    // ハンマー１
        public static readonly int ID_HAMMER_2 = 1001012;    // ハンマー２
        public static readonly int ID_HAMMER_3 = 1001013;    // ハンマー３
        public static readonly int ID_HAMMER_4 = 1001014;    // ハンマー４
        public static readonly int ID_HAMMER_5 = 1001015;    // ハンマー５
        // じょうろ
        public static readonly int ID_WATERING_CAN = 1001020;    // じょうろ
        public static readonly int ID_WATERING_CAN_1 = 1001021;  // じょうろ１
        public static readonly int ID_WATERING_CAN_2 = 1001022;  // じょうろ２
        public static readonly int ID_WATERING_CAN_3 = 1001023;  // じょうろ３
        public static readonly int ID_WATERING_CAN_4 = 1001024;  // じょうろ４
        public static readonly int ID_WATERING_CAN_5 = 1001025;  // じょうろ５
        // 鎌
        public static readonly int ID_SICKLE = 1001030;     // 鎌
        public static readonly int ID_SICKLE_1 = 1001031;   // 鎌１
        public static readonly int ID_SICKLE_2 = 1001032;   // 鎌２
        public static readonly int ID_SICKLE_3 = 1001033;   // 鎌３
        public static readonly int ID_SICKLE_4 = 1001034;   // 鎌４
        public static readonly int ID_SICKLE_5 = 1001035;   // 鎌５
        // 斧
        public static readonly int ID_AXE = 1001040;        // 斧
        public static readonly int ID_AXE_1 = 1001041;      // 斧１
        public static readonly int ID_AXE_2 = 1001042;      // 斧２
        public static readonly int ID_AXE_3 = 1001043;      // 斧３
        public static readonly int ID_AXE_4 = 1001044;      // 斧４
        public static readonly int ID_AXE_5 = 1001045;      // 斧５
        // ピッケル
        public static readonly int ID_PICKEL_0 = 1001050;   // ピッケル０
        /// <summary>
        /// The pickaxe base tier is named with _0, unlike the other tools, and WorstTools and the
        /// tables refer to it by that name.
        /// </summary>
        public static readonly int ID_PICKEL_1 = 1001051;   // ピッケル１
        public static readonly int ID_PICKEL_2 = 1001052;   // ピッケル２
        public static readonly int ID_PICKEL_3 = 1001053;   // ピッケル３
        public static readonly int ID_PICKEL_4 = 1001054;   // ピッケル４
        public static readonly int ID_PICKEL_5 = 1001055;   // ピッケル５
        // 釣竿
        public static readonly int ID_FISHING_ROD = 1001060;    // 釣竿
        public static readonly int ID_FISHING_ROD_1 = 1001061;  // 釣竿１
        public static readonly int ID_FISHING_ROD_2 = 1001062;  // 釣竿２
        public static readonly int ID_FISHING_ROD_3 = 1001063;  // 釣竿３
        public static readonly int ID_FISHING_ROD_4 = 1001064;  // 釣竿４
        public static readonly int ID_FISHING_ROD_5 = 1001065;  // 釣竿５
        /// <summary>
        /// This ID continues the rod numbering, but it is not in FishingItems, BestTools or
        /// UsingGradeupLiquidTable, so IsFishingItem, IsBestTool and GetUsingGradeupLiquidItemID do
        /// not treat it as a rod.
        /// </summary>
        public static readonly int ID_UNDERGROUND_FISHING_ROD = 1001066;  // 海底釣竿

        // ブラシ
        public static readonly int ID_BRUSH = 1001110;          // ブラシ
        // ミルカー
        public static readonly int ID_MILKER = 1001120;         // ミルカー
        // はさみ
        public static readonly int ID_SHEARS = 1001130;         // はさみ
        // 虫取り網
        public static readonly int ID_BUG_CATCHING_NET = 1001140;       // 虫取り網
        // 牛ベル
        public static readonly int ID_CATTLE_BELL = 1001150;            // 牛ベル
        // 羊ベル
        public static readonly int ID_SHEEP_BELL = 1001151;             // 羊ベル
        // にわとりベル
        public static readonly int ID_HEN_BELL = 1001152;               // にわとりベル
        // 子牛ベル
        public static readonly int ID_LEAD_BELL = 1001153;              // 子牛ベル
        // 木刀
        public static readonly int ID_WOOD_ROD = 1002140;               // 木刀
        // 空砲
        public static readonly int ID_AIR_CANNON = 1002070;             // 空砲
        // エアガン
        public static readonly int ID_AIR_GUN = 1002080;                // エアガン
        // 精霊召喚カード
        public static readonly int ID_CALL_SPIRIT_RING = 1002090;       // 精霊召喚カード

        // かぼちゃの種
        public static readonly int ID_SEED_100 = 2000100;
        // じゃがいもの種
        public static readonly int ID_SEED_101 = 2000101;
        // なすびの種
        public static readonly int ID_SEED_102 = 2000102;
        // たまねぎの種
        public static readonly int ID_SEED_106 = 2000106;
        // とうもろこしの種
        public static readonly int ID_SEED_108 = 2000108;
        // キャベツの種
        public static readonly int ID_SEED_200 = 2000200;
        // トマトの種
        public static readonly int ID_SEED_201 = 2000201;
        // イチゴの種
        public static readonly int ID_SEED_202 = 2000202;
        // にんじんの種
        public static readonly int ID_SEED_204 = 2000204;
        // サツマイモの種
        public static readonly int ID_SEED_210 = 2000210;
        // 大根の種
        public static readonly int ID_SEED_301 = 2000301;
        // ブロッコリーの種
        public static readonly int ID_SEED_304 = 2000304;
        // メロンの種
        public static readonly int ID_SEED_400 = 2000400;
        // ハーブの種
        public static readonly int ID_SEED_500 = 2000500;

        // かぼちゃ
        public static readonly int ID_CROP_100 = 3000100;
        // なすび
        public static readonly int ID_CROP_102 = 3000102;
        // たまねぎ
        public static readonly int ID_CROP_108 = 3000108;
        // とうもろこし
        public const int ID_CORN = 3000200;
        // 小麦
        public const int ID_WHEAT = 3000501;
        // 小麦粉
        public const int ID_WHEAT_FLOUR = 3400105;
        // 黒焦げの食材
        public const int ID_FAILED_COOKING_ITEM = 3300900;


        // 肥料
        public static readonly int ID_FERTILIZER = 1103000;
        // 高肥料
        public static readonly int ID_HIGH_QUALITY_FERTILIZER = 1103001;


        // 収穫した作物
        public static readonly int ID_CROP_501 = ID_WHEAT;
        // 雑草
        public static readonly int ID_WEED = 4000900;

        // 飼い葉（餌）
        public static readonly int ID_ANIMAL_FEED_1 = 1101000;
        // 高級飼い葉
        public static readonly int ID_ANIMAL_FEED_2 = 1101010;
        // 薬
        public static readonly int ID_ANIMAL_MEDICINE = 1101020;
        // 繁殖の種（牛)
        public static readonly int ID_MATING_SEED_FOR_COW = 1101030;
        // 繁殖の種（羊)
        public static readonly int ID_MATING_SEED_FOR_SHEEP = 1101040;
        // 動物のおやつ
        public static readonly int ID_ANIMAL_SNACK = 1101050;


        // マヨネーズ
        public static readonly int ID_MAYONNAISE = 3400107;
        // ゴールデンマヨネーズ
        public static readonly int ID_GOLDEN_MAYONNAISE = 3400111;
        // 卵
        public static readonly int ID_EGG = 3200100;
        // ゴールデン卵
        public static readonly int ID_GOLDEN_EGG = 3200102;
        // 牛乳
        public static readonly int ID_MILK = 3200101;
        // ゴールデン牛乳
        public static readonly int ID_GOLDEN_MILK = 3200103;
        // チーズ
        public static readonly int ID_CHEESE = 3400103;
        // ゴールデンチーズ
        public static readonly int ID_GOLDEN_CHEESE = 3400109;
        // ヨーグルト
        public static readonly int ID_YOGURT = 3400104;
        // ゴールデンヨーグルト
        public static readonly int ID_GOLDEN_YOGURT = 3400110;
        // ウール
        public static readonly int ID_WOOL = 4100100;
        // ゴールデンウール
        public static readonly int ID_GOLDEN_WOOL = 4100102;
        // ヤーン
        public static readonly int ID_YARN = 4100101;
        // ゴールデンヤーン
        public static readonly int ID_GOLDEN_YARN = 4100103;
        // 蜜
        public static readonly int ID_HONEY = 3200104;


        // 集魚剤
        public static readonly int ID_GROUND_BAIT_1 = 1102000;
        // 集魚剤
        public static readonly int ID_GROUND_BAIT_2 = 1102001;



        // 鉄鉱石
        public static readonly int ID_IRON_ORE = 4001000;
        // 銅鉱
        public static readonly int ID_COPPER_ORE = 4001001;
        // 銀鉱石
        public static readonly int ID_SILVER_ORE = 4001002;
        // 金鉱石
        public static readonly int ID_GOLD_ORE = 4001003;
        // ルビー
        public static readonly int ID_RUBY = 4001004;
        // サファイア
        public static readonly int ID_SAPPHIRE = 4001005;
        // エメラルド
        public static readonly int ID_EMERALD = 4001006;
        // ダイヤモンド
        public static readonly int ID_DIAMOND = 4001007;


        // 石ころ
        public static readonly int ID_STONE = 7111010;


        // ポットセット
        public static readonly int ID_POT_SET = 9000100;
        // 泡だて器
        public static readonly int ID_EGGBEATER = 9000101;
        // オーブン
        public static readonly int ID_OVEN = 9000102;
        // 麺棒
        public static readonly int ID_ROLLING_PIN = 9000103;
        // フライパン
        public static readonly int ID_FRYING_PAN = 9000104;


        // カバン
        public const int ID_BAG = 1003000;
        // カバン（小）
        public const int ID_BAG_1 = 1003001;
        // カバン（大）
        public const int ID_BAG_2 = 1003002;



        // 季節記念品（春）
        public static readonly int ID_CANNED_SEASON_0 = 1104000;
        // 季節記念品（夏）
        public static readonly int ID_CANNED_SEASON_1 = 1104001;
        // 季節記念品（秋）
        public static readonly int ID_CANNED_SEASON_2 = 1104002;
        // 季節記念品（冬）
        public static readonly int ID_CANNED_SEASON_3 = 1104003;


        // 天気札（感謝）
        public static readonly int ID_CARD_WEATHER_0 = 1104010;
        // 天気札（応援）
        public static readonly int ID_CARD_WEATHER_1 = 1104011;
        // 天気札（喜び）
        public static readonly int ID_CARD_WEATHER_2 = 1104012;
        // アフターバーンガン
        public static readonly int ID_AFTER_GUN_GUN = 1104080;


        // keronpa
        public const int ID_KERONPAS = 1105000;
        // SL煙突
        public static readonly int ID_SL_CHIMNEY = 1002010;
        // ナビヒゲ
        public static readonly int ID_SEARCH_STICK = 1002030;
        // 石帽
        public static readonly int ID_STONE_HAT = 1002100;
        // リズム計
        public static readonly int ID_LITHOGRAPHY = 1002180;
        // どこでもドア
        public static readonly int ID_DOKODEMO_DOOR = 1002120;
        // スーパー軍手
        public static readonly int ID_SUPER_GLOVES = 1002130;
        // 天気ボックス
        public static readonly int ID_WEATHER_BOX = 1002190;
        // はつメーカー
        public static readonly int ID_HATSUMAKER = 1002200;
        // フポーク
        public static readonly int ID_FORK = 1002280;
        // お小遣いポケット
        public static readonly int ID_SPARE_POCKET = 1002260;
        // インバートオイル
        public const int ID_INVERT_OIL = 1104060;
        // ボディポンプ
        public const int ID_BODY_PUMP = 1104070;
        // チアアップ爆弾
        public const int ID_CHEER_UP_BOMB = 1104020;
        // 幸運月
        public const int ID_GOODLUCK_MOON = 1104050;
        // 実らせ液
        public const int ID_GRADEUP_LIQUID = 1104040;

        /// <summary>
        /// 効果が続くガジェットのアイテムID（使用中ガジェットとして扱う）
        /// </summary>
        public enum ID
        {
            /// <summary>
            /// Enum members need constant values, which is why the six gadget IDs they copy are
            /// declared const rather than static readonly. Casting a member to int gives the item
            /// ID, so (int)ID.CROP_HANDY == ID_GRADEUP_LIQUID. All six IDs also appear in
            /// AnytimeUsableGadgets and TimeLimitTable.
            /// </summary>
            CROP_HANDY = ID_GRADEUP_LIQUID,     // 実らせ液
            FOUR_LEAVES = ID_GOODLUCK_MOON,     // 幸運月
            PUFLY_BRACELET = ID_KERONPAS,       // keronpa（スタミナが減らない）
            CURSE = ID_INVERT_OIL,              // インバートオイル
            BIG_MILLET = ID_BODY_PUMP,          // ボディポンプ（頭が大きくなる）
            RICECAKE = ID_CHEER_UP_BOMB,        // チアアップ爆弾（スタミナ回復）
        }

        // お金
        public static readonly int ID_MONEY = 9010000;


        /// <summary>
        /// DLC
        /// </summary>
        public static readonly int ID_DLC_1 = 1106000;
        /// <summary>
        /// The DLC IDs run consecutively from 1106000 to 1106010, eleven in all, and each one is
        /// listed in DLCItems, which IsDLCItem checks.
        /// </summary>
        public static readonly int ID_DLC_2 = 1106001;
        public static readonly int ID_DLC_3 = 1106002;
        public static readonly int ID_DLC_4 = 1106003;
        public static readonly int ID_DLC_5 = 1106004;
        public static readonly int ID_DLC_6 = 1106005;
        public static readonly int ID_DLC_7 = 1106006;
        public static readonly int ID_DLC_8 = 1106007;
        public static readonly int ID_DLC_9 = 1106008;
        public static readonly int ID_DLC_10 = 1106009;
        public static readonly int ID_DLC_11 = 1106010;

        /// <summary>
        /// Bee
        /// </summary>
        public static readonly int ID_BEE = 6000102;


        /// <summary>耕すアイテム一覧</summary>
        private static readonly HashSet<int> CultivatingItems = new HashSet<int>()
    {
		// 鍬
        ID_HOE, ID_HOE_1, ID_HOE_2, ID_HOE_3, ID_HOE_4, ID_HOE_5,
    };

        /// <summary>壊すアイテム一覧</summary>
        private static readonly HashSet<int> BreakingItems = new HashSet<int>()
    {
		// ハンマー
        ID_HAMMER, ID_HAMMER_1, ID_HAMMER_2, ID_HAMMER_3, ID_HAMMER_4, ID_HAMMER_5,
    };

        /// <summary>水やりアイテム一覧</summary>
        private static readonly HashSet<int> WateringItems = new HashSet<int>()
    {
		// じょうろ
        ID_WATERING_CAN, ID_WATERING_CAN_1, ID_WATERING_CAN_2, ID_WATERING_CAN_3, ID_WATERING_CAN_4, ID_WATERING_CAN_5,
    };

        /// <summary>刈るアイテム一覧</summary>
        private static readonly HashSet<int> MowingItems = new HashSet<int>()
    {
		// 鎌
        ID_SICKLE, ID_SICKLE_1, ID_SICKLE_2, ID_SICKLE_3, ID_SICKLE_4, ID_SICKLE_5,
    };

        /// <summary>伐採アイテム一覧</summary>
        private static readonly HashSet<int> CuttingItems = new HashSet<int>()
    {
		// 斧
		ID_AXE, ID_AXE_1, ID_AXE_2, ID_AXE_3, ID_AXE_4, ID_AXE_5,
    };

        /// <summary>採掘アイテム一覧</summary>
        private static readonly HashSet<int> MiningItems = new HashSet<int>()
    {
		// ピッケル
		ID_PICKEL_0, ID_PICKEL_1, ID_PICKEL_2, ID_PICKEL_3, ID_PICKEL_4, ID_PICKEL_5,
    };

        /// <summary>釣りアイテム一覧</summary>
        private static readonly HashSet<int> FishingItems = new HashSet<int>()
    {
		// 釣竿
	ID_FISHING_ROD, ID_FISHING_ROD_1, ID_FISHING_ROD_2, ID_FISHING_ROD_3, ID_FISHING_ROD_4, ID_FISHING_ROD_5,
    };

        /// <summary>使用後に更新するツールマップ</summary>
        private static readonly Dictionary<int, int> UsingGradeupLiquidTable = new Dictionary<int, int>()
    {
		// 鍬
        { ID_HOE, ID_HOE_1 }, { ID_HOE_1, ID_HOE_2 }, { ID_HOE_2, ID_HOE_3 }, { ID_HOE_3, ID_HOE_4 }, { ID_HOE_4, ID_HOE_4 }, { ID_HOE_5, ID_HOE_5 },
		// ハンマー
        { ID_HAMMER, ID_HAMMER_1 }, { ID_HAMMER_1, ID_HAMMER_2 }, { ID_HAMMER_2, ID_HAMMER_3 }, { ID_HAMMER_3, ID_HAMMER_4 }, { ID_HAMMER_4, ID_HAMMER_4 }, { ID_HAMMER_5, ID_HAMMER_5 },
		 // じょうろ
        { ID_WATERING_CAN, ID_WATERING_CAN_1 }, { ID_WATERING_CAN_1, ID_WATERING_CAN_2 }, { ID_WATERING_CAN_2, ID_WATERING_CAN_3 }, { ID_WATERING_CAN_3, ID_WATERING_CAN_4 }, { ID_WATERING_CAN_4, ID_WATERING_CAN_4 }, { ID_WATERING_CAN_5, ID_WATERING_CAN_5 },
		 // 鎌
        { ID_SICKLE, ID_SICKLE_1 }, { ID_SICKLE_1, ID_SICKLE_2 }, { ID_SICKLE_2, ID_SICKLE_3 }, { ID_SICKLE_3, ID_SICKLE_4 }, { ID_SICKLE_4, ID_SICKLE_4 }, { ID_SICKLE_5, ID_SICKLE_5 },
		// 斧
        { ID_AXE, ID_AXE_1 }, { ID_AXE_1, ID_AXE_2 }, { ID_AXE_2, ID_AXE_3 }, { ID_AXE_3, ID_AXE_4 }, { ID_AXE_4, ID_AXE_4 }, { ID_AXE_5, ID_AXE_5 },
		// ピッケル
        { ID_PICKEL_0, ID_PICKEL_1 }, { ID_PICKEL_1, ID_PICKEL_2 }, { ID_PICKEL_2, ID_PICKEL_3 }, { ID_PICKEL_3, ID_PICKEL_4 }, { ID_PICKEL_4, ID_PICKEL_4 }, { ID_PICKEL_5, ID_PICKEL_5 },
		 // 釣竿
        { ID_FISHING_ROD, ID_FISHING_ROD_1 }, { ID_FISHING_ROD_1, ID_FISHING_ROD_2 }, { ID_FISHING_ROD_2, ID_FISHING_ROD_3 }, { ID_FISHING_ROD_3, ID_FISHING_ROD_4 }, { ID_FISHING_ROD_4, ID_FISHING_ROD_4 }, { ID_FISHING_ROD_5, ID_FISHING_ROD_5 },
    };


        /// <summary>虫取り網を使えるアイテム一覧</summary>
        private static readonly HashSet<int> BugCatchingItems = new HashSet<int>()
    {
		// 虫取り網
	ID_BUG_CATCHING_NET,
    };

        /// <summary>肥料に関する一覧</summary>
        private static readonly HashSet<int> Fertilizers = new HashSet<int>()
    {
		// 肥料
		ID_FERTILIZER, ID_HIGH_QUALITY_FERTILIZER,
    };

        /// <summary>集魚に関する一覧</summary>
        private static readonly HashSet<int> GroundBaits = new HashSet<int>()
    {
		// 集魚剤
		ID_GROUND_BAIT_1, ID_GROUND_BAIT_2,
    };

        /// <summary>季節缶詰の一覧</summary>
        private static readonly HashSet<int> CannedSeasons = new HashSet<int>()
    {
		// 季節缶詰
		ID_CANNED_SEASON_0, ID_CANNED_SEASON_1, ID_CANNED_SEASON_2, ID_CANNED_SEASON_3,
    };
        /// <summary>
        /// Its keys are exactly the four IDs in CannedSeasons, so any ID that passes IsCannedSeason
        /// gets a real season from CannedSeasonToSeasonEnum.
        /// </summary>
        private static readonly Dictionary<int, Time.SeasonEnum> CannedSeasonTable = new Dictionary<int, Time.SeasonEnum>()
    {
		// 季節缶詰
		{ ID_CANNED_SEASON_0, Time.SeasonEnum.Spring },
        { ID_CANNED_SEASON_1, Time.SeasonEnum.Summer },
        { ID_CANNED_SEASON_2, Time.SeasonEnum.Autumn },
        { ID_CANNED_SEASON_3, Time.SeasonEnum.Winter },
    };

        /// <summary>天気フセンの一覧</summary>
        private static readonly HashSet<int> CardWeather = new HashSet<int>()
    {
		// 天気札
		ID_CARD_WEATHER_0, ID_CARD_WEATHER_1, ID_CARD_WEATHER_2,
    };
        /// <summary>
        /// Its keys match the three IDs in CardWeather; card 0 maps to Sunny, which is also the
        /// fallback that CardWeatherToWeatherTypeEnum uses for unknown IDs.
        /// </summary>
        private static readonly Dictionary<int, Weather.TypeEnum> CardWeatherTable = new Dictionary<int, Weather.TypeEnum>()
    {
		// 天気札
		{ ID_CARD_WEATHER_0, Weather.TypeEnum.Sunny },
        { ID_CARD_WEATHER_1, Weather.TypeEnum.Cloudy },
        { ID_CARD_WEATHER_2, Weather.TypeEnum.Rainy },
    };

        /// <summary>いつでも使えるガジェット一覧</summary>
        private static readonly HashSet<int> AnytimeUsableGadgets = new HashSet<int>()
    {
        ID_KERONPAS,
        ID_INVERT_OIL,
        ID_SEARCH_STICK,
        ID_SL_CHIMNEY,
        ID_BODY_PUMP,
        ID_STONE_HAT,
        ID_GRADEUP_LIQUID,
        ID_CHEER_UP_BOMB,
		ID_GOODLUCK_MOON,
    };

        /// <summary>効果時間を持つアイテムのテーブル</summary>
        private static readonly Dictionary<int, int> TimeLimitTable = new Dictionary<int, int>()
    {
		// keronpa
        { ID_KERONPAS, 2 },
		// インバートオイル
		{ ID_INVERT_OIL, 1 },
		// ナビヒゲ
		{ ID_SEARCH_STICK, -1 },
		// SL煙突
		{ ID_SL_CHIMNEY, -1 },
		// 石帽
		{ ID_STONE_HAT, -1 },
		// 実らせ液
		{ ID_GRADEUP_LIQUID, 1 },

		// ボディポンプ
		{ ID_BODY_PUMP, 2 },
		// チアアップ爆弾
		{ ID_CHEER_UP_BOMB, -1 },
		// 幸運月
		{ ID_GOODLUCK_MOON, 3 },
    };

        /// <summary>ガジェットをもつユニットのノードテーブル</summary>
        private static readonly Dictionary<int, UnitNodeHolder.TypeEnum> GadgedNodeTable = new Dictionary<int, UnitNodeHolder.TypeEnum>()
    {
		// ナビヒゲ
		{ ID_SEARCH_STICK, UnitNodeHolder.TypeEnum.None },
		// SL煙突
		{ ID_SL_CHIMNEY, UnitNodeHolder.TypeEnum.Head_Item_loc },
		// 石帽
		{ ID_STONE_HAT, UnitNodeHolder.TypeEnum.Head_Item_loc },
    };

        /// <summary>ガジェットの挙動クラスのパスのテーブル</summary>
        private static readonly Dictionary<int, string> ToolGadgetControllerPathTable = new Dictionary<int, string>()
    {
		// ナビヒゲ
		{ ID_SEARCH_STICK, "Prefabs/Farm/VilleagerSearchController" },
		// SL煙突
		{ ID_SL_CHIMNEY, "Prefabs/Farm/SLChimneyController" },
		// 石帽
		{ ID_STONE_HAT, "Prefabs/Farm/StoneHatController" },
    };

        /// <summary>
        /// Each predicate is a single set lookup that covers every tier, so ID_HOE_3 gives true for
        /// IsCultivatingItem, and an ID outside all the sets, such as ID_BRUSH, gives false for all
        /// seven.
        /// </summary>
        public static bool IsCultivatingItem(int item_id) { return CultivatingItems.Contains(item_id); }
        public static bool IsBreakingItem(int item_id) { return BreakingItems.Contains(item_id); }
        public static bool IsWateringItem(int item_id) { return WateringItems.Contains(item_id); }
        public static bool IsMowingItem(int item_id) { return MowingItems.Contains(item_id); }
        public static bool IsCuttingItem(int item_id) { return CuttingItems.Contains(item_id); }
        public static bool IsMiningItem(int item_id) { return MiningItems.Contains(item_id); }
        public static bool IsFishingItem(int item_id) { return FishingItems.Contains(item_id); }

        /// <summary>同じ種類のツールのID一覧を返す</summary>
        public static int[] GetSameTypeItems(int item_id)
        {
            // The seven tool sets share no ID, so at most one check below matches; even though
            // none of them stops the chain, the order of the checks does not change the result.
            HashSet<int> same_type_items = null;
            if (IsCultivatingItem(item_id)) { same_type_items = CultivatingItems; }
            if (IsBreakingItem(item_id)) { same_type_items = BreakingItems; }
            if (IsWateringItem(item_id)) { same_type_items = WateringItems; }
            if (IsMowingItem(item_id)) { same_type_items = MowingItems; }
            if (IsCuttingItem(item_id)) { same_type_items = CuttingItems; }
            if (IsMiningItem(item_id)) { same_type_items = MiningItems; }
            if (IsFishingItem(item_id)) { same_type_items = FishingItems; }

            // An ID outside every tool set, such as a seed, yields an empty array rather than
            // null, so callers can iterate the result without a null check.
            if (same_type_items == null)
            {
                return new int[0];
            }

            // CopyTo writes into a new array, so callers get the six IDs of that kind without
            // being able to change the private set.
            int[] id_array = new int[same_type_items.Count];
            same_type_items.CopyTo(id_array);
            return id_array;
        }

        /// <summary>
        /// This follows one step of the upgrade chain: ID_HOE gives ID_HOE_1 and ID_HOE_3 gives
        /// ID_HOE_4. ID_HOE_4 and ID_HOE_5 each map to themselves, so repeated calls starting from
        /// the base stop at tier 4. Any ID outside the table returns -1.
        /// </summary>
        public static int GetUsingGradeupLiquidItemID(int item_id)
        {
            // ContainsKey runs first so that a missing key yields -1 instead of the exception the
            // indexer throws.
            return UsingGradeupLiquidTable.ContainsKey(item_id) ? UsingGradeupLiquidTable[item_id] : -1;
        }

        public static bool IsBugCatchingItems(int item_id) { return BugCatchingItems.Contains(item_id); }
        public static bool IsFertilizer(int item_id) { return Fertilizers.Contains(item_id); }
        public static bool IsGroundBait(int item_id) { return GroundBaits.Contains(item_id); }
        public static bool IsCannedSeason(int item_id) { return CannedSeasons.Contains(item_id); }
        /// <summary>
        /// Non-can IDs get Time.SeasonEnum.None as the fallback, so callers can test that result
        /// without calling IsCannedSeason first.
        /// </summary>
        public static Time.SeasonEnum CannedSeasonToSeasonEnum(int item_id)
        {
            return SystemUtility.GetValue<int, Time.SeasonEnum>(CannedSeasonTable, item_id, Time.SeasonEnum.None);
        }
        public static bool IsCardWeather(int item_id) { return CardWeather.Contains(item_id); }
        /// <summary>
        /// The fallback is Sunny, which is also what ID_CARD_WEATHER_0 maps to, so only
        /// IsCardWeather can tell an unknown ID apart from that card.
        /// </summary>
        public static Weather.TypeEnum CardWeatherToWeatherTypeEnum(int item_id)
        {
            return SystemUtility.GetValue<int, Weather.TypeEnum>(CardWeatherTable, item_id, Weather.TypeEnum.Sunny);
        }
        public static bool IsAnytimeUsableGadget(int item_id) { return AnytimeUsableGadgets.Contains(item_id); }
        /// <summary>
        /// The fallback -1 is also the value stored for ID_SEARCH_STICK, ID_SL_CHIMNEY,
        /// ID_STONE_HAT and ID_CHEER_UP_BOMB, so a -1 result does not show whether the ID is in the
        /// table. ID_GOODLUCK_MOON, for example, gives 3.
        /// </summary>
        public static int GetTimeLimit(int item_id)
        {
            return SystemUtility.GetValue<int, int>(TimeLimitTable, item_id, -1);
        }
        /// <summary>
        /// Returns TypeEnum.None both for IDs outside the table and for ID_SEARCH_STICK, which is
        /// stored as None. Only ID_SL_CHIMNEY and ID_STONE_HAT give Head_Item_loc.
        /// </summary>
        public static UnitNodeHolder.TypeEnum GetNode(int item_id)
        {
            return SystemUtility.GetValue<int, UnitNodeHolder.TypeEnum>(GadgedNodeTable, item_id, UnitNodeHolder.TypeEnum.None);
        }
        /// <summary>
        /// Only the three gadgets in the path table get a non-empty path; every other ID, including
        /// the other anytime gadgets, gets string.Empty.
        /// </summary>
        public static string GetGadgetPath(int item_id)
        {
            return SystemUtility.GetValue<int, string>(ToolGadgetControllerPathTable, item_id, string.Empty);
        }


        public static class Resource
        {
            /// <summary>
            /// -1 selects a single shared sprite prefab. Any other value is appended to a fixed
            /// prefix, so 5 gives "Prefabs/Item/pre_item_5", and no check is made that such a
            /// prefab exists.
            /// </summary>
            public static string GetResourcePath(int resource_id)
            {
                if (resource_id == -1)
                {
                    return "Prefabs/Farm/ItemSprite";
                }
                else
                {
                    return "Prefabs/Item/pre_item_" + resource_id;
                }
            }
        }

        private static readonly HashSet<int> Bags = new HashSet<int>()
    {
        ID_BAG, ID_BAG_1, ID_BAG_2
    };
        public static bool IsBag(int item_id) { return Bags.Contains(item_id); }
        /// <summary>
        /// Bag levels run 1 to 3, matching MAX_INVENTORY_LEVEL, and an ID that is not a bag returns
        /// -1. A switch case label must be a constant, which is why the three bag IDs are declared
        /// const.
        /// </summary>
        public static int GetBagLevel(int item_id)
        {
            switch (item_id)
            {
                case ID_BAG:
                    return 1;
                case ID_BAG_1:
                    return 2;
                case ID_BAG_2:
                    return 3;
            }

            return -1;
        }

        /// <summary>
        /// Only the two larger bags have a narration text ID. The basic ID_BAG, like any other ID,
        /// returns -1.
        /// </summary>
        public static int GetBagNarrationTextId(int item_id)
        {
            switch (item_id)
            {
                case ID_BAG_1:
                    return Text.Narration.ID_6000_0027;
                case ID_BAG_2:
                    return Text.Narration.ID_6000_0028;
            }

            return -1;
        }

        private static readonly HashSet<int> Bells = new HashSet<int>()
    {
        ID_CATTLE_BELL, ID_SHEEP_BELL, ID_HEN_BELL, ID_LEAD_BELL
    };
        public static bool IsBell(int item_id) { return Bells.Contains(item_id); }
        /// <summary>
        /// Reads the current user's farm through UserManager.Instance, so a user must be loaded
        /// before this is called. A missing building model always gives false, and !(Level &lt; n)
        /// is the same test as Level &gt;= n.
        /// </summary>
        public static bool CanSaleBell(int item_id)
        {
            // Cattle and sheep bells need building model 121 at level 1 or higher.
            if (item_id == ID_CATTLE_BELL || item_id == ID_SHEEP_BELL)
            {
                BuildingModel building = UserManager.Instance.User.Farm.GetBuildingModel(121);
                return building != null && !(building.Level < 1);
            }
            else if (item_id == ID_HEN_BELL)
            {
                // The hen bell needs building model 122 at level 1 or higher.
                BuildingModel building = UserManager.Instance.User.Farm.GetBuildingModel(122);
                return building != null && !(building.Level < 1);
            }
            else if (item_id == ID_LEAD_BELL)
            {
                // The lead bell needs both buildings at level 2 or higher. For example, 121 at
                // level 2 with 122 at level 1 fails at the second check and returns false.
                BuildingModel building;
                building = UserManager.Instance.User.Farm.GetBuildingModel(121);
                if (building == null || building.Level < 2) { return false; }

                building = UserManager.Instance.User.Farm.GetBuildingModel(122);
                return building != null && !(building.Level < 2);
            }
            // Any ID that is not one of the four bells returns false.
            return false;
        }

        /// <summary>
        /// The set holds the tier 5 ID of each of the seven upgradable tool kinds and no other ID.
        /// </summary>
        private static readonly HashSet<int> BestTools = new HashSet<int>()
    {
        ID_HOE_5, ID_HAMMER_5, ID_WATERING_CAN_5, ID_SICKLE_5, ID_AXE_5, ID_PICKEL_5, ID_FISHING_ROD_5
    };
        public static bool IsBestTool(int item_id) { return BestTools.Contains(item_id); }

        /// <summary>
        /// The set holds the base ID of each of the seven tool kinds; for the pickaxe that base is
        /// ID_PICKEL_0.
        /// </summary>
        private static readonly HashSet<int> WorstTools = new HashSet<int>()
    {
        ID_HOE, ID_HAMMER, ID_WATERING_CAN, ID_SICKLE, ID_AXE, ID_PICKEL_0, ID_FISHING_ROD
    };
        public static bool IsWorstTool(int item_id) { return WorstTools.Contains(item_id); }

        private static readonly HashSet<int> DLCItems = new HashSet<int>()
        {
            ID_DLC_1,
            ID_DLC_2,
            ID_DLC_3,
            ID_DLC_4,
            ID_DLC_5,
            ID_DLC_6,
            ID_DLC_7,
            ID_DLC_8,
            ID_DLC_9,
            ID_DLC_10,
            ID_DLC_11,
        };
        public static bool IsDLCItem(int item_id) { return DLCItems.Contains(item_id); }

        /// <summary>カテゴリIDを取りたいときはこの関数を使って取る</summary>
        ///<param name="item_id">アイテムID</param>
        ///<returns>カテゴリID</returns>
        public static int GetCategoryId(int item_id)
        {
            return (item_id / 100000);
        }

        /// <summary>
        /// シードかどうかを返す
        /// </summary>
        ///<param name="item_id">アイテムID</param>
        ///<returns>true:シード/false:シードじゃない</returns>
        public static bool IsSeed(int item_id)
        {
            // Only the leading digits count, not the name: ID_MATING_SEED_FOR_COW = 1101030 gives
            // 11 and is not a seed, while ID_SEED_500 = 2000500 gives 20 and is one.
            return (GetCategoryId(item_id) == (int)CategoryEnum.Seed);
        }

        /// <summary>
        /// 栽培物かどうかを返す
        /// </summary>
        ///<param name="item_id">アイテムID</param>
        ///<returns>true:栽培物/false:栽培物じゃない</returns>
        public static bool IsCrop(int item_id)
        {
            // Only category 30 passes, so ID_CORN = 3000200 is a crop, but ID_WHEAT_FLOUR =
            // 3400105 (34) and ID_EGG = 3200100 (32) are not.
            return (GetCategoryId(item_id) == (int)CategoryEnum.Crop);
        }

        ///<summary> 所持しているツールの中でレベルが最大のものを返します </summary>
        public static int GetMaxOwnToolLevel()
        {
            // Each GetMaxLevel call checks the user's inventory and storage counts, so this makes
            // up to 42 item-count queries per call.
            int level = GetMaxLevel(CultivatingItems);
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(BreakingItems));
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(WateringItems));
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(MowingItems));
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(CuttingItems));
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(MiningItems));
            level = UnityEngine.Mathf.Max(level, GetMaxLevel(FishingItems));
            return level;
        }
        //HashSetはforeachで処理を行うとnewやboxing処理が発生するためfor文で回して処理を行う
        private static int GetMaxLevel(HashSet<int> id_hashset)
        {
            // The index of each ID is taken as its level, so this relies on CopyTo returning the
            // IDs in the base-to-tier-5 order in which each set was built.
            int[] id_array = new int[id_hashset.Count];
            id_hashset.CopyTo(id_array);

            // レベルが高い順
            for (int i = id_array.Length - 1; i >= 0; i--)
            {
                //インベントリに入っているか保管庫に入っているか
                if (UserManager.Instance.User.GetItemCountFromInventory(id_array[i]) > 0
                    || UserManager.Instance.User.GetStorageItemCount(id_array[i]) > 0)
                {
                    // Scanning from the end means the first ID found is the highest tier owned;
                    // owning ID_AXE_2 in the inventory and ID_AXE_4 in storage returns 4.
                    return i;
                }
            }
            // Reached when nothing is owned, and also when only the base tool is owned, because
            // index 0 is never returned by the loop.
            return 0;
        }

        /// <summary>作物データのパス取得</summary>
        ///<param name="crop_id">作物ID</param>
        ///<returns>作物のパス</returns>
        public static string GetCropResourcePath(int crop_id)
        {
            // The crop ID appears twice, as folder and as file stem: 3000100 gives
            // "Crop/crop_3000100/crop_3000100_Control".
            return "Crop/crop_" + crop_id + "/crop_" + crop_id + "_Control";
        }
    }
}
