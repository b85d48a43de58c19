/*
 * Derives building ids, prefab paths and construction event ids from a parent building id and a
 * level. It also decides whether a maker building may be built, based on the farm's current
 * buildings. GetResourcePath relies on GetDirectoryName to choose a season or permanent folder
 * from the id's digits. CheckBuildableMaker reads the user's farm through the UserManager
 * singleton, so its answer changes as buildings are added or upgraded.
 */
using UnityEngine;

namespace Define
{
    public static class Building
    {
        /// <summary>
        /// For example, id 90110 when not permanent gives "Prefabs/Build/Winter/pre_build_90110",
        /// because 90110 / 100 is 901.
        /// </summary>
        public static string GetResourcePath(int id, bool is_permanent)
        {
            return "Prefabs/Build/" + Building.GetDirectoryName(id, is_permanent) + "/pre_build_" + id;
        }

        public static string GetParentResourcePath(int id)
        {
            return "Prefabs/Build/Parent/pre_parent_build_" + id;
        }

        /// <summary>
        /// Level -1 means not built and maps to -1. Otherwise the level lands in the tens digit and
        /// the ones digit is always 0; parent 121 at level 2, for example, gives 12120.
        /// </summary>
        public static int GetBuildingId(int parent_id, int level)
        {
            if (level == -1) // no construction
            {
                return -1;
            }
            return parent_id * 100 + level * 10;
        }

        private const int CONSTRUCTION_EVENT_BASE_ID = 10000000;
        /// <summary>
        /// Start and end ids share one base. For parent 121 at level 1, the start is 10000000 +
        /// 121000 + 100 = 10121100 and the end is 10121101. Parents and levels stay apart only
        /// while the level is 0–9.
        /// </summary>
        public static int GetConstructionStartEventId(int parent_building_id, int level)
        {
            return CONSTRUCTION_EVENT_BASE_ID + parent_building_id * 1000 + level * 100;
        }

        public static int GetConstructionEndEventId(int parent_building_id, int level)
        {
            return CONSTRUCTION_EVENT_BASE_ID + parent_building_id * 1000 + level * 100 + 1;
        }

        /// <summary>
        /// Returns false at once if the building already exists. The cheese, yogurt and knitting
        /// makers then need the barn (121) at level 2 or higher, and the mayonnaise maker needs the
        /// hen coop (122) at level 2 or higher. Any other unbuilt parent id is buildable.
        /// </summary>
        public static bool CheckBuildableMaker(int parent_building_id)
        {
            var buildingModel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(parent_building_id);
            if (buildingModel != null)
            {
                return false;
            }
            switch(parent_building_id)
            {
            case Define.Building.CHEESE_MAKER_PARENT_BUILD_ID:
            case Define.Building.YOGURT_MAKER_PARENT_BUILD_ID:
            case Define.Building.KNITTINGWOOL_MAKER_PARENT_BUILD_ID:
                buildingModel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(Define.Building.BARN_PARENT_BUILD_ID);
                return buildingModel != null && buildingModel.Level >= 2;
            case Define.Building.MAYONNAISE_MAKER_PARENT_BUILD_ID:
                buildingModel = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(Define.Building.CHICK_COOP_BUILD_ID);
                return buildingModel != null && buildingModel.Level >= 2;
            }
            return true;
        }

        public static bool IsFarmBuilding(int parent_building_id)
        {
            // The range is half-open: 120 through 139 count and 140 does not, so the maker ids
            // 130–135 are farm buildings too.
            return parent_building_id >= Define.Building.MY_HOME_PARENT_BUILD_ID && parent_building_id < 140;
        }

        public static int[] GetInitialHideIds()
        {
            return new int[] {101, 10500, 14000, 90200, 90201, 90300, 90310, 90320, 90330};
        }

        public static string GetDirectoryName(int building_id, bool is_permanent)
        {
            if (is_permanent)
            {
                return "Permanent";
            }
            else
            {
                // Ids from 90100 to 90199 are winter ones whatever their last digit. Other ids go
                // by their ones digit compared with the Time.SeasonEnum values, and a digit that
                // matches no season falls back to Permanent. Ids built by GetBuildingId always end
                // in 0, so their folder depends on which season, if any, has the value 0.
                int dkid = building_id / 100;
                if (dkid == 901)
                {
                    return "Winter";
                }
                int minor_id = building_id % 10;
                if (minor_id == (int)Time.SeasonEnum.Spring)
                {
                    return "Spring";
                }
                else if (minor_id == (int)Time.SeasonEnum.Summer)
                {
                    return "Summer";
                }
                else if (minor_id == (int)Time.SeasonEnum.Autumn)
                {
                    return "Autumn";
                }
                else if (minor_id == (int)Time.SeasonEnum.Winter)
                {
                    return "Winter";
                }
                else
                {
                    return "Permanent";
                }
            } //else is_permanent
        } //GetDirectoryName()

        public const int MY_HOME_PARENT_BUILD_ID = 120; // 母屋
        public const int BARN_PARENT_BUILD_ID = 121; // 納屋
        public const int CHICK_COOP_BUILD_ID = 122; // にわとり小屋
        public const int GREENHOUSE_PARENT_BUILD_ID = 123; // 温室
        public const int FARM_SILO_PARENT_BUILD_ID = 126; // 納屋 サイロ
        public const int CHICK_SILO_PARENT_BUILD_ID = 125; // にわとり小屋 サイロ
        public const int STAPLE_PARENT_BUILD_ID = 124; // 食品貯蔵庫
        public const int MATERIALSTORAGE_PARENT_BUILD_ID = 129;

        // 工場系
        public const int SEEDS_MAKER_PARENT_BUILD_ID = 130; // スプラウトメーカー
        public const int FLOUR_MILL_PARENT_BUILD_ID = 131; // 小麦粉ミル
        public const int MAYONNAISE_MAKER_PARENT_BUILD_ID = 132; // マヨネーズメーカー
        public const int YOGURT_MAKER_PARENT_BUILD_ID = 133; // ヨーグルトメーカー
        public const int CHEESE_MAKER_PARENT_BUILD_ID = 134; // チーズメーカー
        public const int KNITTINGWOOL_MAKER_PARENT_BUILD_ID = 135; // 編み物マシーン

        // 増築後
        public const int BARN_LEVEL3_BUILD_ID = Define.Building.BARN_PARENT_BUILD_ID * 100 + 20;
        /// <summary>
        /// These follow GetBuildingId: 12210 is hen coop level 1 and 12220 is level 2, and the barn
        /// id above is 12120, level 2.
        /// </summary>
        public const int CHICK_COOP_LEVEL2_BUILD_ID = Define.Building.CHICK_COOP_BUILD_ID * 100 + 10;
        public const int CHICK_COOP_LEVEL3_BUILD_ID = Define.Building.CHICK_COOP_BUILD_ID * 100 + 20;
        public const int GREENHOUSE_BUILD_ID = Define.Building.GREENHOUSE_PARENT_BUILD_ID * 100 + 10;

        // ドコデモ扉
        public const int DOKODEMO_DOOR_BUILD_ID = 90000;

        /// <summary>
        /// イベントで作る建物
        /// </summary>
        public enum ID
        {
            DOKODEMO = DOKODEMO_DOOR_BUILD_ID, // ドコデモ扉
            /// <summary>
            /// 孵卵器. HatcheryController takes it as the parent animal of its eggs, the hen, as
            /// FarmManager.SetupHatchery gives.
            /// </summary>
            HATCHERY = (int)Animal.IdEnum.Hen,
        }

        public readonly static string ANCHOR_NAME_PREFIX = "BuildingAnchor_";
        public readonly static string DOKODEMO_DOOR_ANCHOR_NAME_PREFIX = "AnywhereDoor_";
        
        public const int INIT_LEVEL = 0;
    }
}
