/*
 * Holds the fixed rules for farm animals and pets. It declares the id enums and per-species
 * lookups that turn an animal id into its commands, feed trough, feed item, growth stage, home
 * map, allowed maps, sounds and tutorial events. It also holds tuning constants for affection,
 * stress and grazing. Most lookups are switches on the integer id from IdEnum and return -1 or
 * null for ids they do not list, so callers must check that sentinel. GetMaxFeedStorageStock and
 * GetBarnMapId read the user's farm through the UserManager singleton, so their answers change
 * with the buildings that exist and their levels.
 */
using UnityEngine;

namespace Define
{
    public static class Animal
    {
        /// <summary>
        /// Pets use 100–102 and livestock use 110–115. The switches below list members one by one,
        /// so a new species needs a case in each switch that should cover it.
        /// </summary>
        public enum IdEnum
        {
            Dog   = 100,
            Horse = 101,
            Cat   = 102,

            Cow   = 110,
            Calf  = 111,
            Sheep = 112,
            Lamb  = 113,
            Hen   = 114,
            Chick = 115,

        }

        /// <summary>
        /// Integer copies of the pet ids for callers that compare plain ints. They are readonly
        /// fields, not consts, so they cannot be used as switch case labels.
        /// </summary>
        public static readonly int ID_DOG   = (int)IdEnum.Dog;
        public static readonly int ID_HORSE = (int)IdEnum.Horse;
        public static readonly int ID_CAT   = (int)IdEnum.Cat;

        public enum PatrolPatternTypeEnum
        {
            // 未設定
            None = -1,
            // 移動
            Move = 0,
            // 待ち
            Interval = 1,
            // ランダム移動
            RandomMove = 2,
            // 移動後、非表示にして、一定時間停止
            Disappear = 3,
            // 移動後、アニメーションをスリープに変更し、一定時間停止（アニメーションは3分ごとに切り替わる）
            Sleep = 4,
        }

        /// <summary>
        /// Length evaluates to 2, the count of real troughs, because it follows Hen = 1. None is
        /// set to -1 explicitly after it, so it does not shift Length. GetFeedTroughId,
        /// GetFeedItemId and GetMaxFeedStorageStock pass these values around as plain ints.
        /// </summary>
        public enum FeedTroughIdEnum
        {
            CattleAndSheep = 0, // 牝牛、牡牛、子牛、羊、子羊
            Hen = 1, // にわとり、ひよこ
            Length,
            None = -1,
        }

        public enum EventTypeEnum
        {
            Dead,
            Sick,
            Confinement,
            HatchEgg,
            StayOnEggHen,
        }

        /// <summary>
        /// True only for the six ids 110–115 (cow, calf, sheep, lamb, hen, chick); dog, horse, cat
        /// and unknown ids give false.
        /// </summary>
        public static bool IsLiveStock(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Calf:
            case (int)Animal.IdEnum.Sheep:
            case (int)Animal.IdEnum.Lamb:
            case (int)Animal.IdEnum.Hen:
            case (int)Animal.IdEnum.Chick:
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hens and chicks get 0.03; every other id, unknown ones included, falls through to 0.5.
        /// </summary>
        public static float GetNavmeshAgentRadius(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Hen:
            case (int)Animal.IdEnum.Chick:
                return 0.03f;
            }
            return 0.5f;
        }

        /// <summary>
        /// Builds a new array for the species in model.Master.Id, passing the same model,
        /// controller and callback to each command that takes them; LiftUp, Grab and Mating take
        /// only the model, and RideHorse gets no callback. An id with no case gives null, not an
        /// empty array. The cow and sheep lists differ only in the harvest action, Milk for the cow
        /// and Cut for the sheep. Only those two get mating, and only the horse gets riding.
        /// </summary>
        public static ICommand[] GetAnimalCommands(AnimalModel model, AnimalController controller, global::System.Action executed_callback)
        {
            switch (model.Master.Id)
            {
            case (int)Animal.IdEnum.Dog:
            case (int)Animal.IdEnum.Cat:
                return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalLiftUpCommand(model),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
    				new AnimalSnackCommand(model, controller, executed_callback),
                };
            case (int)Animal.IdEnum.Horse:
                return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalBrushCommand(model, controller, executed_callback),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
    				new AnimalSnackCommand(model, controller, executed_callback),
    				new RideHorseCommand(model, controller),
                };
            case (int)Animal.IdEnum.Calf: // 子牛に「持ち上げ」がないのでブラシが出る
            case (int)Animal.IdEnum.Lamb:
            	return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalGrabCommand(model),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
                    new AnimalBrushCommand(model, controller, executed_callback),
                    new AnimalSnackCommand(model, controller, executed_callback),
                };
            case (int)Animal.IdEnum.Cow:
                return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalGrabCommand(model),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
                    new AnimalBrushCommand(model, controller, executed_callback),
                    new AnimalHarvestCommand(model, controller, TextUtility.AnimalIdToHarvestCommandText(model.Master.Id), Action.Id.Milk, executed_callback),
                    new AnimalMatingCommand(model),
                    new AnimalSnackCommand(model, controller, executed_callback),
                };
            case (int)Animal.IdEnum.Sheep:
            	return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalGrabCommand(model),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
                    new AnimalBrushCommand(model, controller, executed_callback),
                    new AnimalHarvestCommand(model, controller, TextUtility.AnimalIdToHarvestCommandText(model.Master.Id), Action.Id.Cut, executed_callback),
                    new AnimalMatingCommand(model),
                    new AnimalSnackCommand(model, controller, executed_callback),
                };
            case (int)Animal.IdEnum.Hen:
            case (int)Animal.IdEnum.Chick:
                return new ICommand[]
                {
                    new AnimalTalkCommand(model, controller, executed_callback),
                    new AnimalLiftUpCommand(model),
    				new AnimalUseMedicineCommand(model, controller, executed_callback),
    				new AnimalSnackCommand(model, controller, executed_callback),
                };
            }
            return null;
        }

        /// <summary>
        /// Cattle and sheep of both ages share trough 0, and hen and chick share trough 1. Pets and
        /// unknown ids give -1, the same value as FeedTroughIdEnum.None.
        /// </summary>
        public static int GetFeedTroughId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Calf:
            case (int)Animal.IdEnum.Sheep:
            case (int)Animal.IdEnum.Lamb:
                return (int)Animal.FeedTroughIdEnum.CattleAndSheep;
            case (int)Animal.IdEnum.Hen:
            case (int)Animal.IdEnum.Chick:
                return (int)Animal.FeedTroughIdEnum.Hen;
            }
            return -1;
        }

        /// <summary>
        /// Goes from a trough to the feed item stocked in it; any other value, including
        /// FeedTroughIdEnum.Length and None, gives -1.
        /// </summary>
        public static int GetFeedItemId(int feed_trough_id)
        {
            switch (feed_trough_id)
            {
            case (int)Animal.FeedTroughIdEnum.CattleAndSheep:
            	return Item.ID_ANIMAL_FEED_1;
            case (int)Animal.FeedTroughIdEnum.Hen:
                return Item.ID_ANIMAL_FEED_2;
            }
            return -1;
        }

        public const int MAX_FEED_TROUGH_NUM = 20;

        /// <summary>
        /// The cap depends on that trough's silo: 99 while the silo model is missing or at level 0,
        /// and 999 from level 1 up. For example, a barn silo (parent 126) at level 1 gives the
        /// cattle-and-sheep trough 999. Unlisted trough ids give -1.
        /// </summary>
        public static int GetMaxFeedStorageStock(int feed_trough_id)
        {
            switch (feed_trough_id)
            {
            case (int)Animal.FeedTroughIdEnum.CattleAndSheep:
                var barn = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(Define.Animal.BARN_SILO_BUILDING_PARENT_ID);
                return barn == null || barn.Level == 0 ? 99 : 999;
            case (int)Animal.FeedTroughIdEnum.Hen:
                var hencoop = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(Define.Animal.HENCOOP_SILO_BUILDING_PARENT_ID);
                return hencoop == null || hencoop.Level == 0 ? 99 : 999;
            }
            return -1;
        }

        /// <summary>
        /// GetGrowUpAnimalId and GetBornAnimalId are inverses over the pairs calf–cow, lamb–sheep
        /// and chick–hen. Each returns -1 for ids outside its side of a pair, so an adult has no
        /// grow-up id and a young animal has no born id.
        /// </summary>
        public static int GetGrowUpAnimalId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Calf:
                return (int)Animal.IdEnum.Cow;
            case (int)Animal.IdEnum.Lamb:
                return (int)Animal.IdEnum.Sheep;
            case (int)Animal.IdEnum.Chick:
                return (int)Animal.IdEnum.Hen;
            }
            return -1;
        }

        /// <summary>
        /// Only the three adult livestock ids map to offspring; pets, young animals and unknown ids
        /// give -1.
        /// </summary>
        public static int GetBornAnimalId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
                return (int)Animal.IdEnum.Calf;
            case (int)Animal.IdEnum.Sheep:
                return (int)Animal.IdEnum.Lamb;
            case (int)Animal.IdEnum.Hen:
                return (int)Animal.IdEnum.Chick;
            }
            return -1;
        }

        /// <summary>
        /// Pets resolve to fixed maps without touching save data: dog and cat to the farm map, and
        /// the horse to HORSE_BARN_MAP_ID. Livestock instead look up their housing building (barn
        /// 121 for cattle and sheep, hen coop 122 for hens and chicks) and return that building
        /// model's Id. The result is therefore -1 until the building exists. Unknown ids also give
        /// -1.
        /// </summary>
        public static int GetBarnMapId(int animal_id)
        {
            int parentId;
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Dog:
            case (int)Animal.IdEnum.Cat:
            	return Map.ID_FARM;
            case (int)Animal.IdEnum.Horse:
            	return Define.Animal.HORSE_BARN_MAP_ID;
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Calf:
            case (int)Animal.IdEnum.Sheep:
            case (int)Animal.IdEnum.Lamb:
                parentId = Define.Animal.BARN_BUILDING_PARENT_ID;
                break;
            case (int)Animal.IdEnum.Hen:
            case (int)Animal.IdEnum.Chick:
                parentId = Define.Animal.HENCOOP_BUILDING_PARENT_ID;
                break;
            default:
                return -1;
             }
            // parentId is always assigned by this point, because every other case returns.
            var model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(parentId);
            if (model == null)
            {
                return -1;
            }
            return model.Id;
        }
        
        /// <summary>
        /// Dog and cat share one list, which adds the 12000-series maps to the horse's list; all
        /// three include the horse barn. Each call returns a new array.
        /// </summary>
        public static int[] GetAllowedMapIds(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Dog:
                return new int[] {
                    10000, 10100, 10200, 10300, 10400, 10500, 10600, 10700, 10800, 10900, 
                    11200, 11300, 11500, 11600, 11700,
                    12000, 12010, 12020, 12100, 12110, 12120, 12200, 12210, 12220, 12300,
                    Define.Animal.HORSE_BARN_MAP_ID
                };
            case (int)Animal.IdEnum.Horse:
                return new int[] {
                    10000, 10100, 10200, 10300, 10400, 10500, 10600, 10700, 10800, 10900, 
                    11200, 11300, 11500, 11600, 11700, 
                    Define.Animal.HORSE_BARN_MAP_ID
                };
            case (int)Animal.IdEnum.Cat:
                return new int[] {
                    10000, 10100, 10200, 10300, 10400, 10500, 10600, 10700, 10800, 10900, 
                    11200, 11300, 11500, 11600, 11700,
                    12000, 12010, 12020, 12100, 12110, 12120, 12200, 12210, 12220, 12300,
                    Define.Animal.HORSE_BARN_MAP_ID
                };
            }
            // Livestock and unknown ids fall back to the farm map plus their barn map. When
            // GetBarnMapId finds no building, the second entry is -1; a hen before the hen coop
            // exists, for example, gets {Map.ID_FARM, -1}.
            return new int[] {Map.ID_FARM, Define.Animal.GetBarnMapId(animal_id)};
        }

        /// <summary>
        /// True for dog and cat only; the horse, livestock and unknown ids give false.
        /// </summary>
        public static bool IsTalkToStrokeAction(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Dog:
            case (int)Animal.IdEnum.Cat:
            	return true;
            }
            return false;
        }

        public static readonly Vector3 TEST_INITIALIZE_POS = new Vector3(19.0f, 0.0f, -25.0f);
        public static readonly Vector3 MAP_12100_POS = new Vector3(-103.25f, 0.0f, -100.0f);
        public static readonly Vector3 MAP_12200_POS = new Vector3(-80.0f, 0.0f, -120.0f);

        public static readonly int[] WANDER_MAP_IDS = new int[] {Map.ID_FARM, 11200, 11300, 11500};

        /// <summary>
        /// Three days in minutes. NOT_TALK_PENALTY_DAY_COUNT is a const, so this field does not
        /// depend on the order in which the class's static fields are initialized.
        /// </summary>
        public static readonly int NOT_TALK_PENALTY_MINUTES = Define.Animal.NOT_TALK_PENALTY_DAY_COUNT * Time.CALC_DAY_MINUTES;

        public static readonly int LOVE_EFFECT_ID = 300010000;
        public static readonly int BAD_CONDITION_EFFECT_ID = 300130010;

        /// <summary>
        /// The two entries sum to 100.
        /// </summary>
        public static readonly int[] SIERRA_ACTIVATE_RATES = new int[]{ 90, 10 }; // 出現確率

        public static readonly int AFFECTION_DEGREE_CONVERSION_RATE = 50; // 裏パラから表示パラに換算する割合

        public const string PATROL_ANIMAL_ASSET_FILE_PATH = "PatrolAnimal/PatrolAnimalData";
        public const string PATROL_PATTERN_ASSET_FILE_PATH = "PatrolAnimal/PatrolPatternData";

        public const int MAX_NICKNAME_LENGTH = 8;

        /// <summary>
        /// Same value as Building.MY_HOME_PARENT_BUILD_ID. The barn, hen coop and silo ids below
        /// likewise equal their Building counterparts (121, 122, 126, 125). GetBarnMapId and
        /// GetMaxFeedStorageStock pass them to GetBuildingModel, so changing one side alone makes
        /// the two classes name different buildings.
        /// </summary>
        public const int HOME_BUILDING_PARENT_ID = 120; // 母屋

        public const int HORSE_BARN_MAP_ID = 12400;

        public const int BARN_BUILDING_PARENT_ID = 121; // 納屋
        public const int HENCOOP_BUILDING_PARENT_ID = 122; // にわとり小屋
        public const int BARN_SILO_BUILDING_PARENT_ID = 126; // 納屋 サイロ
        public const int HENCOOP_SILO_BUILDING_PARENT_ID = 125; // にわとり小屋 サイロ

        public const int MAX_HATCHERY_NUM = 2; // 孵卵器の最大数

        public const int NOT_TALK_PENALTY_DAY_COUNT = 3; // xx日も構ってくれないと好感度が下がる
        public const float BORNED_AFFECTION_DIVIDE_VALUE = 3.0f; // 産まれた場合

        /// <summary>
        /// Hours on a 24-hour clock; the sleep span runs from 22 past midnight to 5, so it wraps
        /// the day boundary.
        /// </summary>
        public const int START_SLEEP_TIME = 22; // 22時
        public const int END_SLEEP_TIME = 5; // 5時
        public const int PREGNANT_SLEEP_DURATION = 3; // 3時間

        public const int RETURN_HOME_HOUR = 20; // 20時に帰宅する

        public const int GRAZING_CATLE_AND_SHEEP_HOOK_ID = 1000010;
        public const int GRAZING_HEN_HOOK_ID = 1000011;

        public const float CRY_MIN_INTERVAL_TIME = 10.0f; // シエラが鳴き始める確率更新の秒数
        public const float CRY_MAX_INTERVAL_TIME = 60.0f;

        public const int PATROL_ANIMAL_ID_SIERRA = 900; // シエラ

        public const int CAT_NICKNAME_TEXT_ID = 1210200001; // かたま

        public const float HARVEST_QUALITY_DIVISION = 2.0f; // 減衰量

        public const int INITIAL_COW_AND_SHEEP_MAX_COUNT = 5;
        public const int INITIAL_HEN_MAX_COUNT = 5;

        //好感度上限
        public const int MAX_AFFECTION_DEGREE = 1000; // 好感度上限

        //好感度の上がり幅
        public const int MAX_AFFECTION_DEGREE_RATE = 20; //基本的な最大値

        public const int ADD_AFFECTION_DEGREE_TALK = 2; // 話しかけた場合
        public const int ADD_AFFECTION_DEGREE_BRUSH = 2; // ブラシをかけた場合
        public const int ADD_AFFECTION_DEGREE_HARVEST = 2; // 収穫した場合
        public const int ADD_AFFECTION_DEGREE_FEED = 2; //エサを食べさせた場合
        public const int ADD_AFFECTION_DEGREE_SNACK = 1; //おやつをあげた場合

       //好感度の減少幅
        public const int ADD_AFFECTION_DEGREE_NO_FEED = -5; // エサをあげなかった場合
        public const int ADD_AFFECTION_DEGREE_NOT_TALK = -1; // 話しかけなかった場合
        public const int ADD_AFFECTION_DEGREE_USE_MEDICINE = 1; //薬を使用した場合

        // 好感度マスタに依存しない
        public const int ADD_AFFECTION_DEGREE_TALK_CAT = 4; // 猫
        public const int ADD_AFFECTION_DEGREE_SNACK_CAT = 4; //　猫
        public const int ADD_AFFECTION_DEGREE_NOT_TALK_CAT = -1; //　猫

        public const int ADD_AFFECTION_DEGREE_DISASTER_GRAZING = -20; // 放牧禁止になった場合
        public const int ADD_AFFECTION_DEGREE_SICK = 0; // 病気になった場合

        //ストレスMMax
        public const int MAX_STRESS_VALUE = 500;

        //ストレスの減少幅        
        public const int ADD_STRESS_VALUE_TALK = -4; // 話しかけた場合
        public const int ADD_STRESS_VALUE_TALK_TO_HEN = -12; // HENだけ、変わる
        public const int ADD_STRESS_VALUE_BRUSH = -4; // ブラシをかけた場合
        public const int ADD_STRESS_VALUE_HARVEST = -4; // 収穫した場合
        public const int ADD_STRESS_VALUE_FEED = -4; // エサを食べさせた場合
        public const int ADD_STRESS_VALUE_SNACK = -4; //おやつをあげた場合

        //ストレスの上がり幅
        public const int ADD_STRESS_VALUE_NO_FEED = 50; // エサをあげなかった場合
        public const int ADD_STRESS_VALUE_NOT_TALK = 4; // 話しかけなかった場合
        public const int ADD_STRESS_VALUE_USE_MEDICINE = -50; // 薬を使用した場合

        public const int ADD_STRESS_VALUE_DISASTER_GRAZING = 20; // 放牧禁止になった場合
        public const int ADD_STRESS_VALUE_SICK = 1; // 病気になった場合

        /// <summary>
        /// On the 0–500 stress scale these thresholds rise from NOT_HARVEST (50) through SICK (60)
        /// to DEATH (500), which equals MAX_STRESS_VALUE. RECOVER_SICK (49) sits one below
        /// NOT_HARVEST.
        /// </summary>
        public const int NOT_HARVEST_STRESS_VALUE = 50; // 収穫できないか
        public const int SICK_STRESS_VALUE = 60; // 病気になるか（こちらも以上なので注意）
        public const int DEATH_STRESS_VALUE = 500; // 死んでしまうときのストレス
        public const int RECOVER_SICK_STRESS_VALUE = 49; // 病気が治るか（この値以下なので注意）

        /// <summary>
        /// Each of these eight tables is indexed by grazing window, matching GRAZING_START_HOURS:
        /// index 0 is 6–19, 1 is 19–24 and 2 is 0–6. For example, a cow grazing in rain at 20:00
        /// takes index 1: affection -1 and stress 0.
        /// </summary>
        public static readonly int[] ADD_AFFECTION_DEGREE_GRAZING = new int[] { 1, 0, -2}; // 好感度の変化(牛、羊)
        public static readonly int[] ADD_AFFECTION_DEGREE_RAINY_GRAZING = new int[] { -1, -1, -3}; // 雨のとき好感度の変化(牛、羊)
        public static readonly int[] ADD_AFFECTION_DEGREE_GRAZING_PET = new int[] { 1, 0, 0}; // 好感度の変化(犬、馬、猫
        public static readonly int[] ADD_AFFECTION_DEGREE_RAINY_GRAZING_PET = new int[] { 0, 0, 0}; // 好感度の変化(犬、馬、猫

        public static readonly int[] ADD_STRESS_VALUE_GRAZING = new int[] {-1, 0, 2}; // ストレス度の変化（牛、羊）
        public static readonly int[] ADD_STRESS_VALUE_RAINY_GRAZING = new int[] {0, 0, 3}; // 雨のときストレス度の変化(牛、羊)
        public static readonly int[] ADD_STRESS_VALUE_GRAZING_PET = new int[] { -1, 0, 1}; // ストレス度の変化(犬、馬、猫
        public static readonly int[] ADD_STRESS_VALUE_RAINY_GRAZING_PET = new int[] { 1, 1, 1}; // 雨のときストレス度の変化(犬、馬、猫


        /// <summary>
        /// The three windows are 6:00–19:00, 19:00–24:00 and 0:00–6:00. The minute arrays stay all
        /// zero, so every boundary falls on the hour. GetGrazingAddValue reads the start, end and
        /// effect arrays with one shared index, so they must all keep length 3.
        /// </summary>
        public static readonly int[] GRAZING_START_HOURS = new int[] {6, 19, 0 };
        public static readonly int[] GRAZING_START_MINUTES = new int[3];
        public static readonly int[] GRAZING_END_HOURS = new int[] {19, 24, 6 };
        public static readonly int[] GRAZING_END_MINUTES = new int[3];

        public const int GRAZING_UPDATE_MINUTE = 60; // 何分経つと、updateしにいくか
        public const int GRAZING_COUNT_UP_MINUTE = 10;// 何分経つと、放牧の時間を１分足す
        /// <summary>
        /// Equals GRAZING_UPDATE_MINUTE divided by GRAZING_COUNT_UP_MINUTE (60 / 10 = 6).
        /// </summary>
        public const int UPDATE_COUNT_INTERVAL = 6; // ６回おきに一回updateにいく


        /// <summary>
        /// Scans the windows in order and stops at the first one whose start and end checks through
        /// TimeModel.GetDiffTimeMinutes both pass. For that window it takes the livestock or pet
        /// table, in its rainy or dry variant, at the same index. If no window passes, both outputs
        /// stay 0. Because the loop stops at the first match, a time passing two windows' checks,
        /// such as a shared boundary hour, takes the earlier index.
        /// </summary>
        public static void GetGrazingAddValue(TimeModel time, bool is_rainy, bool is_livestock, out int affection, out int stress)
        {
            affection = 0;
            stress = 0;
            for (int i = 0; i < Define.Animal.GRAZING_START_HOURS.Length; i++)
            {
                var startTime = new TimeModel(Define.Animal.GRAZING_START_HOURS[i], Define.Animal.GRAZING_START_MINUTES[i]);
                if (time.GetDiffTimeMinutes(startTime) > 0)
                {
                    continue;
                }
                var endTime = new TimeModel(Define.Animal.GRAZING_END_HOURS[i], Define.Animal.GRAZING_END_MINUTES[i]);
                if (time.GetDiffTimeMinutes(endTime) < 0)
                {
                    continue;
                }
                // For example, a dog at 10:00 in dry weather takes index 0 of the pet tables,
                // giving affection +1 and stress -1; in rain the same window gives 0 and +1.
                if (is_livestock)
                {
                    affection = is_rainy ? Define.Animal.ADD_AFFECTION_DEGREE_RAINY_GRAZING[i] : Define.Animal.ADD_AFFECTION_DEGREE_GRAZING[i];
                    stress = is_rainy ? Define.Animal.ADD_STRESS_VALUE_RAINY_GRAZING[i] : Define.Animal.ADD_STRESS_VALUE_GRAZING[i];
                }
                else
                {
                    affection = is_rainy ? Define.Animal.ADD_AFFECTION_DEGREE_RAINY_GRAZING_PET[i] : Define.Animal.ADD_AFFECTION_DEGREE_GRAZING_PET[i];
                    stress = is_rainy ? Define.Animal.ADD_STRESS_VALUE_RAINY_GRAZING_PET[i] : Define.Animal.ADD_STRESS_VALUE_GRAZING_PET[i];
                }
                return;
            }
        }

        /// <summary>
        /// Only cow and sheep have a mating item, matching the two species that get
        /// AnimalMatingCommand; every other id gives -1.
        /// </summary>
        public static int GetMatingSeedItemId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
                return Item.ID_MATING_SEED_FOR_COW;
            case (int)Animal.IdEnum.Sheep:
                return Item.ID_MATING_SEED_FOR_SHEEP;
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the animal master has no entry for the id; otherwise returns the
        /// TextMaster text for the entry's NameId.
        /// </summary>
        public static string GetAnimalName(int animal_id)
        {
            var animalMaster = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.GetAnimal(animal_id);
            if(animalMaster == null)
            {
                return null;
            }

            return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(animalMaster.NameId);
        }

        /// <summary>
        /// The chick has two ids and each other listed species has three. Calf and lamb share the
        /// adult's list, while pets and unknown ids get null.
        /// </summary>
        public static int[] GetCrySoundIds(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Calf:
                return new int[] {
                    3000000,
                    3000001,
                    3000002,
                };
            case (int)Animal.IdEnum.Sheep:
            case (int)Animal.IdEnum.Lamb:
                return new int[] {
                    3000200,
                    3000201,
                    3000202,
                };
            case (int)Animal.IdEnum.Hen:
                return new int[] {
                    3000500,
                    3000501,
                    3000502,
                };
            case (int)Animal.IdEnum.Chick:
                return new int[] {
                    3000600,
                    3000601,
                    };
            }
            return null;
        }

        /// <summary>
        /// For cows, sheep and hens the health flag picks the first or second id of that species'
        /// GetCrySoundIds list. Chick, dog, cat and horse ignore the flag, and unknown ids give -1.
        /// </summary>
        public static int GetTalkCrySoundId(int animal_id, bool is_good_health)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Dog:
                return 3000300;
            case (int)Animal.IdEnum.Cat:
                return 3000400;
            case (int)Animal.IdEnum.Horse:
                return 3000100;
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Calf:
                return is_good_health ? 3000000 : 3000001;
            case (int)Animal.IdEnum.Sheep:
            case (int)Animal.IdEnum.Lamb:
                return is_good_health ? 3000200 : 3000201;
            case (int)Animal.IdEnum.Hen:
                return is_good_health ? 3000500 : 3000501;
            case (int)Animal.IdEnum.Chick:
                return 3000600;
            }
            return -1;
        }

        /// <summary>
        /// The three tutorial lookups cover adult livestock only. The death event is shared by cow
        /// and sheep, and young animals, pets and unknown ids give -1.
        /// </summary>
        public static int GetBuyTutorialEventId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
                return Define.Event.BUY_COW_TUTORIAL_EVENT_ID;
            case (int)Animal.IdEnum.Sheep:
                return Define.Event.BUY_SHEEP_TUTORIAL_EVENT_ID;
            case (int)Animal.IdEnum.Hen:
                return Define.Event.BUY_HEN_TUTORIAL_EVENT_ID;
            }
            return -1;
        }

        public static int GetBornTutorialEventId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
                return Define.Event.BORN_COW_TUTORIAL_EVENT_ID;
            case (int)Animal.IdEnum.Sheep:
                return Define.Event.BORN_SHEEP_TUTORIAL_EVENT_ID;
            case (int)Animal.IdEnum.Hen:
                return Define.Event.BORN_HEN_TUTORIAL_EVENT_ID;
            }
            return -1;
        }

        public static int GetDeadTutorialEventId(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Animal.IdEnum.Cow:
            case (int)Animal.IdEnum.Sheep:
                return Define.Event.DEAD_COW_OR_SHEEP_TUTORIAL_EVENT_ID;
            case (int)Animal.IdEnum.Hen:
                return Define.Event.DEAD_HEN_TUTORIAL_EVENT_ID;
            }
            return -1;
        }

        /// <summary>
        /// Hen and chick both use the hen value of -12, three times the -4 that every other id
        /// gets, pets and unknown ids included.
        /// </summary>
        public static int GetTalkAddStressValue(int animal_id)
        {
            switch (animal_id)
            {
            case (int)Define.Animal.IdEnum.Hen:
            case (int)Define.Animal.IdEnum.Chick:
                return Define.Animal.ADD_STRESS_VALUE_TALK_TO_HEN;
            }
            return Define.Animal.ADD_STRESS_VALUE_TALK;
        }

        /// <summary>
        /// Appends the raw id; for example, 110 gives "Prefabs/Animal/pre_animal_110".
        /// </summary>
        public static string GetResourcePath(int animal_id)
        {
            return "Prefabs/Animal/pre_animal_" + animal_id;
        }
    }
}
