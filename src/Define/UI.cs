/*
 * Defines the UI layer's shared constants and lookups: prefab paths for each UI part, localized
 * font and logo resource paths, a cursor texture path, display colors and enums. GetResourcePath
 * turns a PartTypeEnum value into a prefab path under either a Farm or a MiniGame folder.
 * Menu.GetTabNames and Menu.GetTabIconDatas build two parallel arrays whose indexes must stay
 * aligned. Gallery maps thumbnail ids to numbers through two static dictionaries filled when the
 * class is first used. The Font and GameLogo helpers switch on exact language strings and fall
 * back to defaults.
 */
namespace Define
{
    public static class UI
    {
        /// <summary>
        /// Bボタンのアクション（キーコンフィグのアクション番号）
        /// </summary>
        public const int INPUT_B = Input.ActionButton.Basic_ChargeCancel;

        /// <summary>
        /// Each PartTypeEnum member from SplashScreen through KeyConfig has its own case returning
        /// a fixed relative path with no file extension; Length, None and any cast integer outside
        /// those cases fall through to the null return, so callers must handle null.
        /// </summary>
        public static string GetResourcePath(PartTypeEnum type)
        {
            // File names do not always follow the enum names (MiniMap maps to UI_Menu_Minimap,
            // StatusGrid to UI_StateGrid), so a path cannot be derived from a member's name and
            // each new member needs its own case here.
            switch (type)
            {
                case PartTypeEnum.SplashScreen:
                    return "Prefabs/UI/Farm/UI_Splash";
                case PartTypeEnum.TitleTop:
                    return "Prefabs/UI/Farm/UI_Title";
                case PartTypeEnum.LoadingWindow:
                    return "Prefabs/UI/Farm/UI_Loading";
                case PartTypeEnum.CurrentTime:
                    return "Prefabs/UI/Farm/UI_CurrentTime";
                case PartTypeEnum.TalkWindow:
                    return "Prefabs/UI/Farm/UI_TalkWindow";
                case PartTypeEnum.ButtonGrid:
                    return "Prefabs/UI/Farm/UI_ButtonGrid";
                case PartTypeEnum.ButtonInfo:
                    return "Prefabs/UI/Farm/UI_ButtonInfo";
                case PartTypeEnum.ItemSelect:
                    return "Prefabs/UI/Farm/UI_ItemSelect";
                case PartTypeEnum.ChoicesWindow:
                    return "Prefabs/UI/Farm/UI_ChoicesWindow";
                case PartTypeEnum.Dialog:
                    return "Prefabs/UI/Farm/UI_Dialog";
                case PartTypeEnum.Weather:
                    return "Prefabs/UI/Farm/UI_Weather";
                case PartTypeEnum.WeatherIcon01:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_01";
                case PartTypeEnum.WeatherIcon02:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_02";
                case PartTypeEnum.WeatherIcon03:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_03";
                case PartTypeEnum.WeatherIcon04:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_04";
                case PartTypeEnum.WeatherIcon05:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_05";
                case PartTypeEnum.WeatherIcon06:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_06";
                case PartTypeEnum.WeatherIcon07:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_07";
                case PartTypeEnum.WeatherIcon08:
                    return "Prefabs/UI/Farm/UI_WeatherIcon_08";
                case PartTypeEnum.EventLog:
                    return "Prefabs/UI/Farm/UI_EventLog";
                case PartTypeEnum.Inventory:
                    return "Prefabs/UI/Farm/UI_Inventory";
                case PartTypeEnum.InventoryCursor:
                    return "Prefabs/UI/Farm/UI_Inventory_Cursor";
                case PartTypeEnum.InventoryFinger:
                    return "Prefabs/UI/Farm/UI_Inventory_Finger";
                case PartTypeEnum.ItemBlock:
                    return "Prefabs/UI/Farm/UI_ItemBlock";
                case PartTypeEnum.Chest:
                    return "Prefabs/UI/Farm/UI_Chest";
                case PartTypeEnum.Menu:
                    return "Prefabs/UI/Farm/UI_Menu";
                // The minimap prefab sits among the Menu prefabs, which is why its file carries
                // the UI_Menu_ prefix.
                case PartTypeEnum.MiniMap:
                    return "Prefabs/UI/Farm/UI_Menu_Minimap";
                case PartTypeEnum.AnimalList:
                    return "Prefabs/UI/Farm/UI_Menu_AnimalList";
                case PartTypeEnum.VillagerList:
                    return "Prefabs/UI/Farm/UI_Menu_VillagerList";
                case PartTypeEnum.SystemMenu:
                    return "Prefabs/UI/Farm/UI_Menu_System";
                case PartTypeEnum.Volume:
                    return "Prefabs/UI/Farm/UI_Volume";
                case PartTypeEnum.SortList:
                    return "Prefabs/UI/Farm/UI_SortList";
                case PartTypeEnum.Cursor:
                    return "Prefabs/UI/Farm/UI_Cursor";
                case PartTypeEnum.EventTalkL01:
                    return "Prefabs/UI/Farm/UI_EventTalk_L01";
                case PartTypeEnum.EventTalkL02:
                    return "Prefabs/UI/Farm/UI_EventTalk_L02";
                case PartTypeEnum.EventTalkR01:
                    return "Prefabs/UI/Farm/UI_EventTalk_R01";
                case PartTypeEnum.EventTalkR02:
                    return "Prefabs/UI/Farm/UI_EventTalk_R02";
                case PartTypeEnum.EventImage:
                    return "Prefabs/UI/Farm/UI_EventImage";
                case PartTypeEnum.EventList:
                    return "Prefabs/UI/Farm/UI_EventList";
                case PartTypeEnum.Movie:
                    return "Prefabs/UI/Farm/UI_Movie";
                case PartTypeEnum.TalkSign01:
                    return "Prefabs/UI/Farm/UI_TalkSign_01";
                case PartTypeEnum.TalkSign02:
                    return "Prefabs/UI/Farm/UI_TalkSign_02";
                case PartTypeEnum.TalkSign03:
                    return "Prefabs/UI/Farm/UI_TalkSign_03";
                case PartTypeEnum.TalkSign04:
                    return "Prefabs/UI/Farm/UI_TalkSign_04";
                case PartTypeEnum.TalkSign05:
                    return "Prefabs/UI/Farm/UI_TalkSign_05";
                case PartTypeEnum.TalkSign06:
                    return "Prefabs/UI/Farm/UI_TalkSign_06";
                case PartTypeEnum.ShopList:
                    return "Prefabs/UI/Farm/UI_ShopList";
                case PartTypeEnum.SaveList:
                    return "Prefabs/UI/Farm/UI_SaveList";
                case PartTypeEnum.ShopWindow:
                    return "Prefabs/UI/Farm/UI_ShopWindow";
                case PartTypeEnum.CraftList:
                    return "Prefabs/UI/Farm/UI_CraftList";
                case PartTypeEnum.ShopTab:
                    return "Prefabs/UI/Farm/UI_ShopTab";
                case PartTypeEnum.FurnitureList:
                    return "Prefabs/UI/Farm/UI_FurnitureList";
                case PartTypeEnum.RecipeList:
                    return "Prefabs/UI/Farm/UI_RecipeList";
                case PartTypeEnum.MaterialList:
                    return "Prefabs/UI/Farm/UI_MaterialList";
                case PartTypeEnum.KitchenToolList:
                    return "Prefabs/UI/Farm/UI_KitchentoolList";
                case PartTypeEnum.GadgetGet:
                    return "Prefabs/UI/Farm/UI_GadgetGet";
                case PartTypeEnum.AreaName:
                    return "Prefabs/UI/Farm/UI_AreaName";
                case PartTypeEnum.PictureBookContents:
                    return "Prefabs/UI/Farm/UI_PictureBook_Contents";
                case PartTypeEnum.PictureBookList:
                    return "Prefabs/UI/Farm/UI_PictureBook_List";
                // The Shooting, MiniGame, BugRace, TreasureHunt, HorseRacing and result parts
                // resolve under Prefabs/UI/MiniGame, while the other parts resolve under
                // Prefabs/UI/Farm.
                case PartTypeEnum.ShootingScore:
                    return "Prefabs/UI/MiniGame/UI_Shooting_Score";
                case PartTypeEnum.ShootingDamage:
                    return "Prefabs/UI/MiniGame/UI_Shooting_Damage";
                case PartTypeEnum.MiniGameTime:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Time";
                case PartTypeEnum.MiniGameCountDown:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_CountDown";
                case PartTypeEnum.BugRaceRange:
                    return "Prefabs/UI/MiniGame/UI_BugRace_Range";
                case PartTypeEnum.BugRaceButton:
                    return "Prefabs/UI/MiniGame/UI_BugRace_Button";
                case PartTypeEnum.BugRaceButtonStatus:
                    return "Prefabs/UI/MiniGame/UI_BugRace_ButtonStatus";
                case PartTypeEnum.BugRaceRanking:
                    return "Prefabs/UI/MiniGame/UI_BugRace_Ranking";
                case PartTypeEnum.BugRaceTalkWindow:
                    return "Prefabs/UI/MiniGame/UI_BugRace_TalkWindow";
                case PartTypeEnum.BugRaceCharacterIcon:
                    return "Prefabs/UI/MiniGame/UI_BugRace_CharacterIcon";
                // GadgetVillagerList resolves to UI_VillagerList, whereas
                // PartTypeEnum.VillagerList resolves to UI_Menu_VillagerList, so the two enum
                // members load different prefabs.
                case PartTypeEnum.GadgetVillagerList:
                    return "Prefabs/UI/Farm/UI_VillagerList";
                case PartTypeEnum.GadgetVillagerListButton:
                    return "Prefabs/UI/Farm/UI_VillagerList_Button";
                case PartTypeEnum.HelperList:
                    return "Prefabs/UI/Farm/UI_Menu_HelperList";
                case PartTypeEnum.Register:
                    return "Prefabs/UI/Farm/UI_Register";
                case PartTypeEnum.MiniMapCharacterIcon:
                    return "Prefabs/UI/Farm/UI_Minimap_CharaIcon";
                case PartTypeEnum.MiniMapAreaName:
                    return "Prefabs/UI/Farm/UI_Minimap_AreaName";
                case PartTypeEnum.MiniGameScore:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Score";
                case PartTypeEnum.MiniGameCombo:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Combo";
                case PartTypeEnum.Calender:
                    return "Prefabs/UI/Farm/UI_Menu_Calendar";
                case PartTypeEnum.CalenderFrame:
                    return "Prefabs/UI/Farm/UI_Menu_CalendarFrame";
                case PartTypeEnum.ImportantList:
                    return "Prefabs/UI/Farm/UI_Menu_ImportantList";
                case PartTypeEnum.StatusGrid:
                    return "Prefabs/UI/Farm/UI_StateGrid";
                case PartTypeEnum.StatusInfo:
                    return "Prefabs/UI/Farm/UI_StateInfo";
                case PartTypeEnum.QuestList:
                    return "Prefabs/UI/Farm/UI_Menu_QuestList";
                case PartTypeEnum.SaveMark:
                    return "Prefabs/UI/Farm/UI_SaveMark";
                case PartTypeEnum.MenuStatus:
                    return "Prefabs/UI/Farm/UI_Menu_Status";
                case PartTypeEnum.TreasureIndicator:
                    return "Prefabs/UI/MiniGame/UI_TreasureHunt_Indicator";
                case PartTypeEnum.TreasureGet:
                    return "Prefabs/UI/MiniGame/UI_TreasureHunt_Get";
                // AchievementList resolves to a prefab whose file name uses Stamp rather than
                // Achievement.
                case PartTypeEnum.AchievementList:
                    return "Prefabs/UI/Farm/UI_Menu_Stamp";
                case PartTypeEnum.HorseRacingIndicator:
                    return "Prefabs/UI/MiniGame/UI_HorseRacing_Indicator";
                case PartTypeEnum.HorseRacingMinimap:
                    return "Prefabs/UI/MiniGame/UI_HorseRacing_Minimap";
                case PartTypeEnum.BulletinBoardBoard:
                    return "Prefabs/UI/Farm/UI_Board";
                case PartTypeEnum.BulletinBoardEventCard:
                    return "Prefabs/UI/Farm/UI_EventCard";
                case PartTypeEnum.NextDay:
                    return "Prefabs/UI/Farm/UI_NextDay";
                case PartTypeEnum.Siesta:
                    return "Prefabs/UI/Farm/UI_Siesta";
                case PartTypeEnum.GalleryList:
                    return "Prefabs/UI/Farm/UI_GalleryList";
                case PartTypeEnum.Gallery:
                    return "Prefabs/UI/Farm/UI_Gallery";
                case PartTypeEnum.EndRoll:
                    return "Prefabs/UI/Farm/UI_Endroll";
                case PartTypeEnum.BugRaceTurbo:
                    return "Prefabs/UI/MiniGame/UI_BugRace_Turbo";
                case PartTypeEnum.ResultTypeB:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Result_B";
                case PartTypeEnum.ResultTypeA:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Result_A";
                case PartTypeEnum.NewRecord:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_NewRecord";
                case PartTypeEnum.MiniGameTutorial:
                    return "Prefabs/UI/MiniGame/UI_MiniGame_Tutorial";
                case PartTypeEnum.ComponentList:
                    return "Prefabs/UI/Farm/UI_ComponentList";
                case PartTypeEnum.ParentalControl:
                    return "Prefabs/UI/Farm/UI_ParentalControl";
                case PartTypeEnum.EULA:
                    return "Prefabs/UI/Farm/UI_EULA";
                case PartTypeEnum.GraphicOption:
                    return "Prefabs/UI/Farm/UI_GraphicOption";
                case PartTypeEnum.KeyConfig:
                    return "Prefabs/UI/Farm/UI_KeyConfig";
            }

            // Reached only when no case matched, so null here signals an unmapped part type rather
            // than an empty path.
            return null;
        }

        /// <summary>
        /// Colors for shop entries; each channel is a byte value divided by 255 to fit
        /// UnityEngine.Color's 0 to 1 float range, and the three-argument constructor leaves alpha
        /// at 1.
        /// </summary>
        public static class Shop
        {
            /// <summary>
            /// Build is 0, SingleCraft 1 and MultipleCraft 2.
            /// </summary>
            public enum CraftShopItemTypeEnum
            {
                Build,
                SingleCraft,
                MultipleCraft,

                /// <summary>
                /// Ground is an alias with the same value as Build (0), so the two cannot both
                /// appear as labels in one switch, and a value of 0 prints as either name.
                /// </summary>
                Ground = Build,
            }

            public static readonly UnityEngine.Color DEFAULT_SPRITE_COLOR = UnityEngine.Color.white;
            /// <summary>
            /// 219 / 255 is about 0.859 for each channel, giving the same components as
            /// LIGHT_GRAY_SPRITE_COLOR below.
            /// </summary>
            public static readonly UnityEngine.Color CAN_NOT_BUY_SPRITE_COLOR = new UnityEngine.Color(219.0f / 255.0f, 219.0f / 255.0f, 219.0f / 255.0f);
            public static readonly UnityEngine.Color BASE1_SPRITE_COLOR = new UnityEngine.Color(249.0f / 255.0f, 205.0f / 255.0f, 108.0f / 255.0f);
            public static readonly UnityEngine.Color LIGHT_GRAY_SPRITE_COLOR = new UnityEngine.Color(219.0f / 255.0f, 219.0f / 255.0f, 219.0f / 255.0f);
            /// <summary>
            /// SHOTAGE_SPRITE_COLOR and SHOTAGE_TEXT_COLOR are both pure red, equal to (1, 0, 0,
            /// 1).
            /// </summary>
            public static readonly UnityEngine.Color SHOTAGE_SPRITE_COLOR = UnityEngine.Color.red;

            /// <summary>
            /// 60/255, 38/255 and 20/255 are about 0.235, 0.149 and 0.078;
            /// ComponentList.DEFAULT_TEXT_COLOR holds the same components.
            /// </summary>
            public static readonly UnityEngine.Color DEFAULT_TEXT_COLOR = new UnityEngine.Color(60f / 255f, 38f / 255f, 20f / 255f);
            public static readonly UnityEngine.Color SHOTAGE_TEXT_COLOR = UnityEngine.Color.red;
        }

        /// <summary>
        /// Outline colors for storage tabs, one per storage kind named by each field.
        /// </summary>
        public static class Tab
        {
            /// <summary>
            /// For example, 91/255 is about 0.357 and 139/255 about 0.545, with blue at 0.
            /// </summary>
            public static readonly UnityEngine.Color CHEST_OUTLINE_COLOR = new UnityEngine.Color(91.0f / 255.0f, 139.0f / 255.0f, 0.0f / 255.0f);
            public static readonly UnityEngine.Color REFRIGERATOR_OUTLINE_COLOR = new UnityEngine.Color(39.0f / 255.0f, 100.0f / 255.0f, 199.0f / 255.0f);
            public static readonly UnityEngine.Color MATERIAL_STORING_SITE_OUTLINE_COLOR = new UnityEngine.Color(199.0f / 255.0f, 76.0f / 255.0f, 39.0f / 255.0f);
            public static readonly UnityEngine.Color SHIPPING_BOX_OUTLINE_COLOR = new UnityEngine.Color(135.0f / 255.0f, 82.0f / 255.0f, 34.0f / 255.0f);
        }

        public static class PictureBook
        {
            /// <summary>
            /// Crop through MiniGameTutorial take values 0 to 4.
            /// </summary>
            public enum PictureBookTypeEnum
            {
                Crop,
                Bug,
                Fish,
                Cooking,
                MiniGameTutorial,
                /// <summary>
                /// Length equals 5, the count of the members before it, so it can size arrays
                /// indexed by this enum; members added before Length move its value.
                /// </summary>
                Length,
                /// <summary>
                /// None is -1, outside the 0 to Length - 1 range, so it never collides with a valid
                /// index.
                /// </summary>
                None = -1,

                /// <summary>
                /// Food shares Crop's value 0; it is given explicitly because a member after None =
                /// -1 with no initializer would also get 0 implicitly.
                /// </summary>
                Food = Crop,
            }

            /// <summary>
            /// 238, 230 and 221 over 255 come to about 0.933, 0.902 and 0.867; OPEN_COLOR below is
            /// plain white.
            /// </summary>
            public static readonly UnityEngine.Color NOT_OPEN_COLOR = new UnityEngine.Color(238.0f / 255.0f, 230.0f / 255.0f, 221.0f / 255.0f);
            public static readonly UnityEngine.Color OPEN_COLOR = UnityEngine.Color.white;
        }
        public static class Menu
        {
            /// <summary>
            /// メニューのタブ（GetTabIconDatas と同じ順の添字）
            /// </summary>
            public enum TabTypeEnum
            {
                /// <summary>
                /// Each tab value comes from a constant on Event, so the tab indexes are set there
                /// and not by the order of these members.
                /// </summary>
                SimpleMap = Event.MENU_MAP_TAB_INDEX,        // マップ
                Player = Event.MENU_STATUS_TAB_INDEX,        // ステータス
                Calender = Event.MENU_CALENDAR_TAB_INDEX,    // カレンダー
            }

            /// <summary>
            /// Fetches the text master from the MasterManager singleton on every call and builds a
            /// fresh 11-element array, so callers may change the result without affecting later
            /// calls.
            /// </summary>
            public static string[] GetTabNames()
            {
                TextMasterCollection textMasterCollection = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster;

                // Index order must match GetTabIconDatas one to one; indexes 2 and 3 both use text
                // ID_1200_0001 but pair with the cow/sheep and hen icons respectively.
                string[] tabNames = new string[]
                {
                    textMasterCollection.GetText(Text.UI.ID_1200_0000), // マップ
                    textMasterCollection.GetText(Text.UI.ID_1200_0010), // ステータス
                    textMasterCollection.GetText(Text.UI.ID_1200_0001), // 動物
                    textMasterCollection.GetText(Text.UI.ID_1200_0001), // 動物
                    textMasterCollection.GetText(Text.UI.ID_1200_0002), // 村人
                    textMasterCollection.GetText(Text.UI.ID_1200_0003), // 助っ人
                    textMasterCollection.GetText(Text.UI.ID_1200_0004), // クエスト
                    textMasterCollection.GetText(Text.UI.ID_1200_0008),
                    textMasterCollection.GetText(Text.UI.ID_1200_0005), // カレンダー
                    textMasterCollection.GetText(Text.UI.ID_1200_0007), // スタンプ
                    textMasterCollection.GetText(Text.UI.ID_1200_0006),
                };

                return tabNames;
            }

            /// <summary>
            /// Returns a new 11-element array on each call; every entry takes its sprite from the
            /// same tab icon atlas, and only the sprite id differs by position.
            /// </summary>
            public static ScrollableTabsController.IconData[] GetTabIconDatas()
            {
                ScrollableTabsController.IconData[] iconDatas = new ScrollableTabsController.IconData[]
                {
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_MINIMAP_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_STATUS_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_COW_SHEEP_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_HEN_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_VILLAGER_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_HELPER_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_QUEST_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_IMPORTANT_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_CALENDER_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_STAMP_ICON),
                    new ScrollableTabsController.IconData(Sprite.Menu.ID_TAB_ICON_ATLAS, Sprite.Menu.ID_SYSTEM_ICON),
                };

                return iconDatas;
            }
        }

        public static class VillagerList
        {
            /// <summary>
            /// 219/255 is about 0.859 in each channel; KNOWN_SPRITE_COLOR has the same components
            /// as AchievementList.CLEAR_SUB_ITEM_COLOR and ComponentList.DEFAULT_BASE_SPRITE_COLOR.
            /// </summary>
            public static readonly UnityEngine.Color UNKNOWN_SPRITE_COLOR = new UnityEngine.Color(219.0f / 255.0f, 219.0f / 255.0f, 219.0f / 255.0f);
            public static readonly UnityEngine.Color KNOWN_SPRITE_COLOR = new UnityEngine.Color(255.0f / 255.0f, 239.0f / 255.0f, 199.0f / 255.0f);
        }

        public static class HelperList
        {
            /// <summary>
            /// For example, 251/255 is about 0.984, 146/255 about 0.573 and 33/255 about 0.129.
            /// </summary>
            public static readonly UnityEngine.Color NO_ASSIST_SPRITE_COLOR = new UnityEngine.Color(244.0f / 255.0f, 225.0f / 255.0f, 172.0f / 255.0f);
            public static readonly UnityEngine.Color ASSISTING_SPRITE_COLOR = new UnityEngine.Color(251.0f / 255.0f, 146.0f / 255.0f, 33.0f / 255.0f);
        }

        public static class Cooking
        {
            /// <summary>
            /// readonly fixes only the array reference; its five elements can still be reassigned
            /// through this field, and every reader would see the change.
            /// </summary>
            public static readonly int[] MATERIAL_ITEM_IDS = new int[]
            {
                30,
                31,
                32,
                34,
                50,
            };
        }

        public static class AchievementList
        {
            /// <summary>
            /// NOT_CLEAR_SUB_ITEM_COLOR matches the gray used for the shop's cannot-buy state and
            /// the villager list's unknown state.
            /// </summary>
            public static readonly UnityEngine.Color NOT_CLEAR_SUB_ITEM_COLOR = new UnityEngine.Color(219.0f / 255.0f, 219.0f / 255.0f, 219.0f / 255.0f);
            public static readonly UnityEngine.Color CLEAR_SUB_ITEM_COLOR = new UnityEngine.Color(255.0f / 255.0f, 239.0f / 255.0f, 199.0f / 255.0f);
        }

        /// <summary>
        /// Two lookup tables keyed by the same 38 thumbnail ids, read through the two methods
        /// below.
        /// </summary>
        public static class Gallery
        {
            #region Private Fields
            /// <summary>
            /// Built in the static initializer from indexes 0 to 37 of
            /// Sprite.Gallery.GALLERY_THUMBNAIL_IDS, so that array needs at least 38 entries and no
            /// repeated id among them, otherwise the collection initializer throws while this class
            /// is being initialized.
            /// </summary>
            private static readonly global::System.Collections.Generic.Dictionary<int, int> GALLERY_ICON_TABLE = new global::System.Collections.Generic.Dictionary<int, int>
            {
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[0], 10000001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[1], 10000001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[2], 10000001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[3], 10000010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[4], 10004004},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[5], 10000012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[6], 10000012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[7], 10000012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[8], 10000012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[9], 10000012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[10], 10000009},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[11], 10000009},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[12], 10000009},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[13], 10000009},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[14], 10000014},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[15], 10000014},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[16], 10000014},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[17], 10000014},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[18], 10000014},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[19], 20003010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[20], 20002010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[21], 20001010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[22], 20005010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[23], 20008010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[24], 20004006},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[25], 20006010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[26], 20007010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[27], 20010004},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[28], 40001004},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[29], 40002002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[30], 40003002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[31], 40004002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[32], 40005002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[33], 40006002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[34], 40007002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[35], 81140007},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[36], 81140006},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[37], 81150005},
            };

            /// <summary>
            /// Unlike the icon table, every value here is different, so each thumbnail has its own
            /// image id; for example index 14 maps to 1500.
            /// </summary>
            private static readonly global::System.Collections.Generic.Dictionary<int, int> GALLERY_IMAGE_TABLE = new global::System.Collections.Generic.Dictionary<int, int>
            {
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[0], 1000},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[1], 1001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[2], 1002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[3], 1003},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[4], 1004},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[5], 1005},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[6], 1006},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[7], 1007},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[8], 1008},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[9], 1009},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[10], 1010},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[11], 1011},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[12], 1012},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[13], 1013},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[14], 1500},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[15], 1501},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[16], 1502},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[17], 1503},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[18], 1504},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[19], 2000},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[20], 2100},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[21], 2200},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[22], 2300},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[23], 2400},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[24], 2500},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[25], 2600},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[26], 2700},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[27], 2800},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[28], 3000},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[29], 3001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[30], 3002},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[31], 3003},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[32], 3004},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[33], 3005},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[34], 3006},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[35], 4001},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[36], 4101},
                { Sprite.Gallery.GALLERY_THUMBNAIL_IDS[37], 4201},
            };
            #endregion

            #region Public Methods
            /// <summary>
            /// ギャラリー表示用のアイコンIDに対応するイベントIDを取得
            /// </summary>
            public static int GetGalleryIconEventId(int id)
            {
                // Unknown ids return -1 without calling SystemUtility.GetValue; known ids are
                // passed to it with 0 as its last argument.
                return (GALLERY_ICON_TABLE.ContainsKey(id) == true) ? SystemUtility.GetValue(GALLERY_ICON_TABLE, id, 0) : -1;
            }

            /// <summary>
            /// ギャラリー表示用のアイコンIDに対する立ち絵IDを取得
            /// </summary>
            public static int GetGalleryImageId(int id)
            {
                // For example, the id at GALLERY_THUMBNAIL_IDS[35] returns 4001, while an id not
                // among the 38 keys returns -1.
                return (GALLERY_IMAGE_TABLE.ContainsKey(id) == true) ? SystemUtility.GetValue(GALLERY_IMAGE_TABLE, id, 0) : -1;
            }
            #endregion

        }

        public static class MiniGameResult
        {
            /// <summary>
            /// These use the four-argument constructor; 150/255 gives alpha about 0.588 and 192/255
            /// about 0.753, so the base colors are partly transparent while the rank colors are
            /// opaque.
            /// </summary>
            public static readonly UnityEngine.Color RESULT_BASE_BLACK = new UnityEngine.Color(0f / 255f, 0f / 255f, 0f / 255f, 150f / 255f);
            public static readonly UnityEngine.Color RESULT_BASE_ORANGE = new UnityEngine.Color(255f / 255f, 90f / 255f, 0f / 255f, 192f / 255f);
            public static readonly UnityEngine.Color RESULT_RANK_BLACK = new UnityEngine.Color(101f / 255f, 101f / 255f, 101f / 255f, 255f / 255f);
            public static readonly UnityEngine.Color RESULT_RANK_ORANGE = new UnityEngine.Color(248f / 255f, 128f / 255f, 0f / 255f, 255f / 255f);
        }

        public static class ComponentList
        {
            /// <summary>
            /// 255, 206, 206 over 255 come to 1.0, about 0.808 and about 0.808.
            /// </summary>
            public static readonly UnityEngine.Color DEFAULT_BASE_SPRITE_COLOR = new UnityEngine.Color(255f / 255f, 239f / 255f, 199f / 255f);
            public static readonly UnityEngine.Color SHORTAGE_BASE_SPRITE_COLOR = new UnityEngine.Color(255f / 255f, 206f / 255f, 206f / 255f);

            public static readonly UnityEngine.Color DEFAULT_TEXT_COLOR = new UnityEngine.Color(60f / 255f, 38f / 255f, 20f / 255f);
            /// <summary>
            /// 255/255 and two zeros give pure red, equal to Shop.SHOTAGE_TEXT_COLOR.
            /// </summary>
            public static readonly UnityEngine.Color SHORTAGE_TEXT_COLOR = new UnityEngine.Color(255f / 255f, 0f / 255f, 0f / 255f);
        }

        public static class Dialog
        {
            /// <summary>
            /// 255, 198, 137 over 255 come to 1.0, about 0.776 and about 0.537.
            /// </summary>
            public static readonly UnityEngine.Color DEFAULT_PRICE_BASE_SPRITE_COLOR = new UnityEngine.Color(255f / 255f, 198f / 255f, 137f / 255f);
            public static readonly UnityEngine.Color SHORTAGE_PRICE_BASE_SPRITE_COLOR = new UnityEngine.Color(253f / 255f, 195f / 255f, 195f / 255f);
        }

        public static class Font
        {
            #region Public Fields
            /// <summary>
            /// The literal "Fonts/" here repeats the value of RESOURCE_DIR below, so changing one
            /// does not change the other.
            /// </summary>
            public static readonly string ORIGINAL1_RESOURCE_PATH = "Fonts/" + "FOT-SkipStd-D";
            public static readonly string ORIGINAL2_RESOURCE_PATH = "Fonts/" + "FOT-KurokaneStd-EB";
            #endregion

            #region Private Fields
            private const string RESOURCE_DIR = "Fonts/";
            #endregion

            #region Public Methods
            /// <summary>
            /// 言語に応じたファイル名 を取得
            /// </summary>
            /// <returns>言語に応じたファイル名</returns>
            public static string GetReplaceFont1ResourcePath(string language)
            {
                // Switch matching is exact and case-sensitive, so values such as "zh-CN", "ko-KR"
                // or null fall to the default branch.
                string fileName;

                switch (language)
                {
                    case "zh-Hans":
                        // For example, "zh-Hans" returns RESOURCE_DIR plus the font name,
                        // "Fonts/FOTC-ARCuheiGBBold".
                        fileName = RESOURCE_DIR + "FOTC-ARCuheiGBBold";
                        break;

                    case "zh-Hant":
                        fileName = RESOURCE_DIR + "FOTC-aryuanb5extrabold";
                        break;

                    case "ko":
                        fileName = RESOURCE_DIR + "FOTK-YDGothic120";
                        break;

                    // Any language not listed keeps the first original font path.
                    default:
                        fileName = ORIGINAL1_RESOURCE_PATH;
                        break;
                }

                return fileName;
            }

            /// <summary>
            /// 言語に応じたファイル名 を取得
            /// </summary>
            /// <returns>言語に応じたファイル名</returns>
            public static string GetReplaceFont2ResourcePath(string language)
            {
                // Mirrors GetReplaceFont1ResourcePath with the same three language keys, but
                // selects the second set of fonts and falls back to ORIGINAL2_RESOURCE_PATH.
                string fileName;

                switch (language)
                {
                    case "zh-Hans":
                        fileName = RESOURCE_DIR + "FOTC-ARTeyuanGBHeavy";
                        break;

                    case "zh-Hant":
                        fileName = RESOURCE_DIR + "FOTC-aryuanb5ultra";
                        break;

                    case "ko":
                        fileName = RESOURCE_DIR + "FOTK-YDHeadRoundB";
                        break;

                    default:
                        fileName = ORIGINAL2_RESOURCE_PATH;
                        break;
                }

                return fileName;
            }

            /// <summary>
            /// Returns 1 for "zh-Hans", "zh-Hant" and "ko" and -1 for any other value, including
            /// null, using the same exact-match keys as the font lookups.
            /// </summary>
            public static int GetLineSpacing(string language)
            {
                int lineSpacing;

                switch (language)
                {
                    case "zh-Hans":
                        lineSpacing = 1;
                        break;

                    case "zh-Hant":
                        lineSpacing = 1;
                        break;

                    case "ko":
                        lineSpacing = 1;
                        break;

                    default:
                        lineSpacing = -1;
                        break;
                }

                return lineSpacing;
            }
            #endregion
        }

        public static class GameLogo
        {
            #region Private Fields
            /// <summary>
            /// GameLogo builds names as RESOURCE_DIR + BASE_FILE_NAME + a language suffix, a
            /// separate folder from the Fonts directory above.
            /// </summary>
            private const string RESOURCE_DIR = "UI/Texture/"; 
            private const string BASE_FILE_NAME = "tex_ui_GameLogo_";
            #endregion

            #region Public Methods
            /// <summary>
            /// 言語に応じたファイル名 を取得
            /// </summary>
            /// <returns>言語に応じたファイル名</returns>
            public static string GetResourceName(string language)
            {
                string fileName;

                // Both Chinese variants share the "zh" suffix, so "zh-Hans" and "zh-Hant" each
                // return "UI/Texture/tex_ui_GameLogo_zh".
                switch (language)
                {
                    case "zh-Hans":
                    case "zh-Hant":
                        fileName = RESOURCE_DIR + BASE_FILE_NAME + "zh";
                        break;

                    case "ko":
                        fileName = RESOURCE_DIR + BASE_FILE_NAME + "ko";
                        break;

                    // Every other language, including null, yields null, so callers must check for
                    // it before loading.
                    default:
                        fileName = null;
                        break;
                }

                return fileName;
            }
            #endregion
        }

        public static class Cursor
        {
            #region Public Methods
            /// <summary>
            /// カーソルをリソースから読み込むためのパスを取得する。
            /// </summary>
            public static string GetResourcePath()
            {
                // Returns the same fixed relative path on every call, with no language switch.
                return "UI/Texture/cursor";
            }

            #endregion
        }

        public static class EventTalk
        {
            #region Public Enums
            /// <summary>
            /// TopLeft starts at 0, so BottomLeft is 1, TopRight 2 and BottomRight 3.
            /// </summary>
            public enum FrameLocationTypeEnum
            {
                TopLeft = 0,
                BottomLeft,
                TopRight,
                BottomRight,
                /// <summary>
                /// Length is 4, the number of locations, and stays correct only while new locations
                /// are added above it.
                /// </summary>
                Length,
            }

            /// <summary>
            /// None is 0 here rather than -1, so a default-initialized value means no sign; Smile
            /// is 6.
            /// </summary>
            public enum SignTypeEnum
            {
                None,
                Note,
                Anger,
                Sad,
                Sweat,
                Surprise,
                Smile,
            }
            #endregion
        }
        /// <summary>
        /// SplashScreen is pinned at 0 and the following members count up one by one, so reordering
        /// or inserting members shifts every later value.
        /// </summary>
        public enum PartTypeEnum
        {
            SplashScreen = 0,
            TitleTop,
            LoadingWindow,
            CurrentTime,
            TalkWindow,
            ButtonGrid,
            ButtonInfo,
            ItemSelect,
            ChoicesWindow,
            Dialog,
            Weather,
            WeatherIcon01,
            WeatherIcon02,
            WeatherIcon03,
            WeatherIcon04,
            WeatherIcon05,
            WeatherIcon06,
            WeatherIcon07,
            WeatherIcon08,
            EventLog,
            Inventory,
            InventoryCursor,
            InventoryFinger,
            ItemBlock,
            Chest,
            Menu,
            MiniMap,
            AnimalList,
            VillagerList,
            SystemMenu,
            Volume,
            SortList,
            Cursor,
            EventTalkL01,
            EventTalkL02,
            EventTalkR01,
            EventTalkR02,
            EventImage,
            EventList,
            Movie,
            TalkSign01,
            TalkSign02,
            TalkSign03,
            TalkSign04,
            TalkSign05,
            TalkSign06,
            ShopList,
            SaveList,
            ShopWindow,
            CraftList,
            ShopTab,
            FurnitureList,
            RecipeList,
            MaterialList,
            KitchenToolList,
            GadgetGet,
            AreaName,
            PictureBookContents,
            PictureBookList,
            ShootingScore,
            ShootingDamage,
            MiniGameTime,
            MiniGameCountDown,
            BugRaceRange,
            BugRaceButton,
            BugRaceButtonStatus,
            BugRaceRanking,
            BugRaceTalkWindow,
            BugRaceCharacterIcon,
            GadgetVillagerList,
            GadgetVillagerListButton,
            HelperList,
            Register,
            MiniMapCharacterIcon,
            MiniMapAreaName,
            MiniGameScore,
            MiniGameCombo,
            Calender,
            CalenderFrame,
            ImportantList,
            StatusGrid,
            StatusInfo,
            QuestList,
            SaveMark,
            MenuStatus,
            TreasureIndicator,
            TreasureGet,
            AchievementList,
            HorseRacingIndicator,
            HorseRacingMinimap,
            BulletinBoardBoard,
            BulletinBoardEventCard,
            NextDay,
            Siesta,
            GalleryList,
            Gallery,
            EndRoll,
            BugRaceTurbo,
            ResultTypeB,
            ResultTypeA,
            NewRecord,
            MiniGameTutorial,
            ComponentList,
            ParentalControl,
            EULA,
            GraphicOption,
            KeyConfig,
            /// <summary>
            /// Length equals 107, the count of members from SplashScreen through KeyConfig, and has
            /// no case in GetResourcePath.
            /// </summary>
            Length,
            /// <summary>
            /// None is -1 and also has no case, so GetResourcePath returns null for it; a member
            /// added after None without an initializer would get 0, the same as SplashScreen.
            /// </summary>
            None = -1,
        }
        public static class Talk
        {
            #region Public Enums
            /// <summary>
            /// NormalLeft is 0, EventLeft 1, Right 2 and Center 3.
            /// </summary>
            public enum WindowLocationTypeEnum
            {
                NormalLeft = 0,
                EventLeft,
                Right,
                Center,
            }

            /// <summary>
            /// Normal is 0, so a default-initialized value selects the normal window.
            /// </summary>
            public enum WindowTypeEnum
            {
                Normal = 0,
                Surprise,
                Think,
            }
            #endregion
        }
        /// <summary>
        /// Separate from PartTypeEnum and with different members, so a value from one enum does not
        /// name the same UI in the other.
        /// </summary>
        public enum TypeEnum
        {
            SplashScreen = 0,
            TitleTop,
            FarmTop,
            TalkWindow,
            ChoicesWindow,
            Inventory,
            Chest,
            Menu,
            EventTalk,
            EventImage,
            EventList,
            Movie,
            ShopList,
            BuyAnimal,
            Save,
            Volume,
            TextDialog,
            ItemDescriptionDialog,
            SelectItemCountDialog,
            SelectNumDialog,
            SortListDialog,
            ShopListTradeDialog,
            CraftList,
            CraftListTradeDialog,
            FurnitureList,
            RecipeList,
            CookingDialog,
            MaterialList,
            KitchenToolList,
            GadgetGet,
            SoftwareKeyboard,
            DokodemoDoor,
            PictureBookList,
            PictureBookContents,
            BugRaceUI,
            ShootingUI,
            TreasureUI,
            WatermelonUI,
            HorseRaceUI,
            GadgetVillagerList,
            RegisterUI,
            SelectAnimal,
            LithographyUI,
            BulletinBoard,
            NextDay,
            Siesta,
            GalleryList,
            Gallery,
            CalenderDialog,
            EndRoll,
            Jukebox,
            MiniGameTutorial,
            ParentalControl,
            EULA,
            PP,
            EventTop,
            GraphicOption,
            SelectLanguage,
            KeyConfig,
            /// <summary>
            /// Length equals 59, the count of members from SplashScreen through KeyConfig.
            /// </summary>
            Length,
            /// <summary>
            /// None is -1, below the 0 to Length - 1 range; as in the other enums, a member added
            /// after it without a value would get 0.
            /// </summary>
            None = -1,
        }
    }
}
