/*
 * Constants and small lookups for shop and helper NPC dialogue. Each shop has fixed text IDs,
 * maker tool IDs map to tutorial events, and the restaurant has item ID ranges and stock caps. The
 * Korobokkur text getters compute BASE_TEXT_ID + npc_id * CORRECT_NPC_ID_VALUE + a fixed suffix,
 * which gives each NPC its own block of 100000 text IDs. CookingShop reuses Restaurant's sold-out
 * text IDs as aliases.
 */
using UnityEngine;
using AssistType = Define.Character.Korobokkur.AssistType;

namespace Define
{
    /// <summary>
    /// ワークを定めた定数クラス
    /// </summary>
    public static class Work
    {
        /// <summary>
        /// The starting point for every computed NPC text ID.
        /// </summary>
        private static readonly int BASE_TEXT_ID = 1300000000;

        /// <summary>
        /// The stride between NPC blocks. Results stay within int range for npc_id up to 8474;
        /// larger IDs exceed int.MaxValue and, in an unchecked context, wrap to wrong values.
        /// </summary>
        private static readonly int CORRECT_NPC_ID_VALUE = 100000;

        /// <summary>
        /// 牛と羊屋クラス
        /// </summary>
        public static class CattleAndSheepShop
        {
            /// <summary>
            /// 動物の名前を登録するテキストID
            /// </summary>
            public static readonly int NAMING_ANIMAL_START_TEXT_ID = 1311282020;

            /// <summary>
            /// 動物の名前が空ですテキストID
            /// </summary>
            public static readonly int EMPTY_ANIMAL_NAME_WARNING_TEXT_ID = 1311282021;

            /// <summary>
            /// 動物の名前はよろしいですか？テキストID
            /// </summary>
            public static readonly int CONFIRM_ANIMAL_NAME_TEXT_ID = 1311282022;

            /// <summary>
            /// 動物の名前登録終了テキストID
            /// </summary>
            public static readonly int NAMING_ANIMAL_END_TEXT_ID = 1311282023;
        }

        /// <summary>
        /// 鶏屋クラス
        /// </summary>
        public static class ChickenShop
        {
            /// <summary>
            /// 鶏の名前を登録するテキストID
            /// </summary>
            public static readonly int NAMING_ANIMAL_START_TEXT_ID = 1310882020;

            /// <summary>
            /// 鶏の名前が空ですテキストID
            /// </summary>
            public static readonly int EMPTY_ANIMAL_NAME_WARNING_TEXT_ID = 1310882021;

            /// <summary>
            /// 鶏の名前はよろしいですか？テキストID
            /// </summary>
            public static readonly int CONFIRM_ANIMAL_NAME_TEXT_ID = 1310882022;

            /// <summary>
            /// 鶏の名前登録終了テキストID
            /// </summary>
            public static readonly int NAMING_ANIMAL_END_TEXT_ID = 1310882023;
        }

        /// <summary>
        /// 建築屋クラス
        /// </summary>
        public static class CarpenterShop
        {
            /// <summary>
            /// 建てられる建築物がないときのテキストID
            /// </summary>
            public static readonly int NOTHING_BUILD_TEXT_ID = 1311482020;
        }

        /// <summary>
        /// 鍛冶屋クラス
        /// </summary>
        public static class BlackSmith
        {
            /// <summary>
            /// 道具IDに対するチュートリアルイベントIDを求める
            /// 該当しなければ-1
            /// </summary>
            public static int GetMakerTutorialEventId(int id)
            {
                // Only tool IDs 130 through 135 have a maker tutorial, one event for each ID.
                switch (id)
                {
                    case 130:
                        return Define.Event.SEED_MAKER_TUTORIAL_EVENT_ID;
                    case 131:
                        return Define.Event.FLOUR_MILL_TUTORIAL_EVENT_ID;
                    case 132:
                        return Define.Event.MAYONNAISE_MAKER_TUTORIAL_EVENT_ID;
                    case 133:
                        return Define.Event.YOGURT_MAKER_TUTORIAL_EVENT_ID;
                    case 134:
                        return Define.Event.CHEESE_MAKER_TUTORIAL_EVENT_ID;
                    case 135:
                        return Define.Event.KNITTINGWOOL_MAKER_TUTORIAL_EVENT_ID;
                    // -1 means no tutorial, for any other tool ID, including negative and zero.
                    default:
                        return -1;
                }
            }

            /// <summary>
            /// 道具を強化した時のテキストID
            /// </summary>
            public static readonly int UPGRADED_TOOL_TEXT_ID = 1311582020;

            /// <summary>
            /// 道具を強化しない時のテキストID
            /// </summary>
            public static readonly int NOTHING_UPGRADE_TOOL_TEXT_ID = 1311582021;

            /// <summary>
            /// 道具を作った時のテキストID
            /// </summary>
            public static readonly int BOUGHT_MAKER_TEXT_ID = 1311582022;

            /// <summary>
            /// 作れる道具がない時のテキストID
            /// </summary>
            public static readonly int NOTHING_SALE_MAKER_TEXT_ID = 1311582023;

            /// <summary>
            /// 作れる鉱石がない時のテキストID
            /// </summary>
            public static readonly int NOTHING_SALE_MINERAL_TEXT_ID = 1311582024;

        }

        /// <summary>
        /// コロボックル
        /// </summary>
        public static class Korobokkur
        {
            /// <summary>
            /// プレイヤーがショップ化する時にアイテムを出す先のアイテムID
            /// </summary>
            public const int SHOP_TRADE_ITEM_ID = 4001100;

            /// <summary>
            /// 受け入れテキストIDの変換を補正する値
            /// </summary>
            private static readonly int ASSIST_POSITIVE_RESPONSE_TEXT_ID_SUFFIX = 82000;
            /// <summary>
            /// 拒否テキストIDの変換を補正する値
            /// </summary>
            private static readonly int ASSIST_NEGATIVE_RESPONSE_TEXT_ID_SUFFIX = 82001;
            /// <summary>
            /// お手伝いできないテキストIDの変換を補正する値
            /// </summary>
            private static readonly int CANT_ASSIST_RESPONSE_TEXT_ID_SUFFIX = 82002;
            /// <summary>
            /// お売りできないテキストIDの変換を補正する値
            /// </summary>
            private static readonly int NOTHING_SALE_ITEM_TEXT_ID_SUFFIX = 82003;
            /// <summary>
            /// お手伝い応答テキストIDを求める
            /// </summary>
            /// <param name="npc_id"></param>
            /// <returns></returns>
            public static int GetAssistPositiveResponseTextId(int npc_id)
            {
                // Example: npc_id 114 gives 1300000000 + 11400000 + 82000 = 1311482000.
                return BASE_TEXT_ID + npc_id * CORRECT_NPC_ID_VALUE + ASSIST_POSITIVE_RESPONSE_TEXT_ID_SUFFIX;
            }
            /// <summary>
            /// お手伝い拒否テキストIDを求める
            /// </summary>
            /// <param name="npc_id"></param>
            /// <returns></returns>
            public static int GetAssistNegativeResponseTextId(int npc_id)
            {
                // Same block as the positive response, one higher. Example: npc_id 114 gives
                // 1311482001.
                return BASE_TEXT_ID + npc_id * CORRECT_NPC_ID_VALUE + ASSIST_NEGATIVE_RESPONSE_TEXT_ID_SUFFIX;
            }
            /// <summary>
            /// お手伝いできないテキストIDを求める
            /// </summary>
            /// <param name="npc_id"></param>
            /// <returns></returns>
            public static int GetCantAssistResponseTextId(int npc_id)
            {
                // Suffix 82002. Example: npc_id 114 gives 1311482002.
                return BASE_TEXT_ID + npc_id * CORRECT_NPC_ID_VALUE + CANT_ASSIST_RESPONSE_TEXT_ID_SUFFIX;
            }
            /// <summary>
            ///お売りできないアイテムの時のテキストIDを求める
            /// </summary>
            /// <param name="npc_id"></param>
            /// <returns></returns>
            public static int GetNothingSellItemTextId(int npc_id)
            {
                // Suffix 82003, the last of the four consecutive response IDs in each NPC's block.
                return BASE_TEXT_ID + npc_id * CORRECT_NPC_ID_VALUE + NOTHING_SALE_ITEM_TEXT_ID_SUFFIX;
            }
            /// <summary>
            /// Maps each of the five assist types to a UI text ID, in the same order as the
            /// consecutive ID_1207_0100 to ID_1207_0104 constants.
            /// </summary>
            public static int GetAssistLogTextId(AssistType type)
            {
                switch (type)
                {
                    //畑
                    case AssistType.CropWork:
                        return Define.Text.UI.ID_1207_0100;
                    //ニワトリ世話
                    case AssistType.FeedingToHen:
                        return Define.Text.UI.ID_1207_0101;
                    //ニワトリ回収
                    case AssistType.HarvestWorkOfHen:
                        return Define.Text.UI.ID_1207_0102;
                    //牛＆羊世話
                    case AssistType.FeedingToCowAndSheep:
                        return Define.Text.UI.ID_1207_0103;
                    //牛＆羊回収
                    case AssistType.HarvestWorkOfCowAndSheep:
                        return Define.Text.UI.ID_1207_0104;
                    // -1 for any assist type not listed, the same not-found value used by
                    // GetMakerTutorialEventId.
                    default:
                        return -1;
                }
            }
            /// <summary>
            ///「お手伝いの思い出」テキストID
            /// </summary>
            public static readonly int END_OF_ASSIST_LOG_TEXT_ID = Define.Text.UI.ID_1207_0105;
        }
        /// <summary>
        /// 料理屋の売り切れのテキストID（Restaurant と同じ）
        /// </summary>
        public static class CookingShop
        {
            /// <summary>
            /// A const may refer to another class's const, so these four take Restaurant's values
            /// at compile time. Declaration order does not matter.
            /// </summary>
            public const int NOTHING_ON_SALE_RECIPE_TEXT_ID = Restaurant.NOTHING_SALE_COOKING_RECIPE_ITEM_TEXT_ID;
            public const int NOTHING_ON_SALE_DISH_TEXT_ID = Restaurant.NOTHING_SALE_DISH_ITEM_TEXT_ID;
            public const int NOTHING_ON_SALE_CROP_TEXT_ID = Restaurant.NOTHING_SALE_CROP_ITEM_TEXT_ID;
            public const int NOTHING_ON_SALE_COOKING_TOOL_TEXT_ID = Restaurant.NOTHING_SALE_COOKING_TOOL_ITEM_TEXT_ID;
        }

        /// <summary>
        /// Item ID ranges, sold-out texts, stock caps and quality values for the restaurant's four
        /// item categories.
        /// </summary>
        public static class Restaurant
        {
            /// <summary>
            /// Each category spans one block of 100000 IDs from START to END: recipes 100000 to
            /// 199999, dishes 200000 to 299999, crops 300000 to 399999 and cooking tools 400000 to
            /// 499999, with no gaps between them.
            /// </summary>
            public const int COOKING_RECIPE_START_ID = 100000;

            public const int COOKING_RECIPE_END_ID = 199999;

            public const int DISH_START_ID = 200000;

            public const int DISH_END_ID = 299999;

            public const int CROP_START_ID = 300000;

            public const int CROP_END_ID = 399999;

            public const int COOKING_TOOL_START_ID = 400000;

            public const int COOKING_TOOL_END_ID = 499999;

            /// <summary>
            /// The sold-out text IDs run consecutively from 1312382020 to 1312382023, in the same
            /// category order as the ID ranges.
            /// </summary>
            public const int NOTHING_SALE_COOKING_RECIPE_ITEM_TEXT_ID = 1312382020;

            public const int NOTHING_SALE_DISH_ITEM_TEXT_ID = 1312382021;

            public const int NOTHING_SALE_CROP_ITEM_TEXT_ID = 1312382022;

            public const int NOTHING_SALE_COOKING_TOOL_ITEM_TEXT_ID = 1312382023;

            /// <summary>
            /// Caps come in seasonal and non-seasonal pairs for recipes, dishes and crops. All six
            /// are 5.
            /// </summary>
            public const int MAX_NONE_SEASONABLE_COOKING_RECIPE_ITEM_COUNT = 5;

            public const int MAX_SEASONABLE_COOKING_RECIPE_ITEM_COUNT = 5;

            public const int MAX_NONE_SEASONABLE_DISH_ITEM_COUNT = 5;

            public const int MAX_SEASONABLE_DISH_ITEM_COUNT = 5;

            public const int MAX_NONE_SEASONABLE_CROP_ITEM_COUNT = 5;

            public const int MAX_SEASONABLE_CROP_ITEM_COUNT = 5;

            /// <summary>
            /// Only dishes and crops have a quality constant, 6 and 1.
            /// </summary>
            public const int DISH_ITEM_QUALITY = 6;

            public const int CROP_ITEM_QUALITY = 1;
        }
    }
}
