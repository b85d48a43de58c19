namespace Define
{
	/// <summary>
	/// スプライト
	/// </summary>
	/// <remarks>
	/// AtlasFactory caches every sprite by its sprite id alone, whichever atlas it came from, so
	/// sprite ids are unique across atlases. UI sprite ids are 201GGNNNN: 201, a two digit group,
	/// then a four digit index (the character icons 2010410x0 and the tab icons 2011100x0 follow
	/// it). Item sprites use the 7 digit item id in the item atlases the item master names.
	/// </remarks>
	public static class Sprite
	{
		/// <summary>
		/// アトラスのリソースパス（{0}にアトラスID）
		/// </summary>
		public const string ATLAS_RESOURCE_PATH = "UI/Atlas/atlas_{0}";

		//! タイトル用UIアトラスID.
		public const int UI_ATLAS_ID = 20100;
		//! 共通アトラスID（ボタン、ハート、会話ウィンドウ、天気、ギャラリーなど）.
		public const int COMMON_ATLAS_ID = 20101;
		//! キャラクターアイコンのアトラスID.
		public const int CHARACTER_ATLAS_ID = 20104;
		//! 動物アイコンのアトラスID.
		public const int ANIMAL_ATLAS_ID = 20105;
		//! 地面のアトラスID.
		public const int GROUND_ATLAS_ID = 20107;
		//! タブのアトラスID.
		public const int TAB_ATLAS_ID = 20111;
		//! 建物のアトラスID.
		public const int BUILDING_ATLAS_ID = 20112;
		//! 調理器具のアトラスID.
		public const int COOKING_TOOL_ATLAS_ID = 20113;
		//! レシピのアトラスID.
		public const int COOKING_RECIPE_ATLAS_ID = 20114;
		//! アイテムのアトラスID（アイテムマスターの AtlasId）.
		public const int ITEM_ATLAS_ID = 20120;
		//! 作物のアトラスID.
		public const int CROP_ATLAS_ID = 20121;
		//! 採取物のアトラスID.
		public const int GATHERING_ATLAS_ID = 20122;

		/// <summary>
		/// 全シーン共通で読み込むアトラス. The other atlases are loaded on their first LoadSprite.
		/// </summary>
		public static readonly int[] ATLAS_IDS = new int[]
		{
			COMMON_ATLAS_ID,
			CHARACTER_ATLAS_ID,
			ANIMAL_ATLAS_ID,
			TAB_ATLAS_ID,
			BUILDING_ATLAS_ID,
			COOKING_TOOL_ATLAS_ID,
			COOKING_RECIPE_ATLAS_ID,
			ITEM_ATLAS_ID,
			GROUND_ATLAS_ID,
			CROP_ATLAS_ID,
			GATHERING_ATLAS_ID,
		};

		/// <summary>
		/// 利用規約の画像のリソースパス
		/// </summary>
		public static string GetEULAImageResourcePath(int num)
		{
			return "UI/Texture/EULA/tex_ui_eula_" + num;
		}

		/// <summary>
		/// プライバシーポリシーの画像のリソースパス
		/// </summary>
		public static string GetPPImageResourcePath(int num)
		{
			return "UI/Texture/PP/tex_ui_pp_" + num;
		}

		/// <summary>
		/// ボタンアイコン（共通アトラス）
		/// </summary>
		public static class Button
		{
			private const int KEYBOARD_KEY_SPRITE_ID = 201010000;	// + KeyCode
			private const int MOUSE_BUTTON_SPRITE_ID = 201011000;	// + マウスのエレメントID
			private const int JOYSTICK_BUTTON_SPRITE_ID = 201012000;	// + ゲームパッドのエレメントID
			private const int PS4_JOYSTICK_BUTTON_OFFSET = 100;

			/// <summary>
			/// アクションに割り当てられているボタンのアイコン. The joystick icon is used while the
			/// option shows joystick icons, otherwise the keyboard key, or the mouse button when the
			/// action has no key. -1 when nothing is assigned.
			/// </summary>
			public static int GetSpriteId(int action_button)
			{
				OptionModel option = SingletonMonoBehaviour<UserManager>.Instance.Option;

				if (option.IsUseJoystickButtonIcon)
				{
					return GetJoystickButtonSpriteId(option.GetAssignmentJoystickButton(action_button));
				}

				int sprite_id = GetKeyboardKeySpriteId(option.GetAssignmentKeyboardKey(action_button));
				if (sprite_id != -1)
				{
					return sprite_id;
				}

				return GetMouseButtonSpriteId(option.GetAssignmentMouseButton(action_button));
			}

			/// <summary>
			/// キーボードのキーのアイコン
			/// </summary>
			public static int GetSpriteId(Key.Kind kind)
			{
				return GetKeyboardKeySpriteId((UnityEngine.KeyCode)kind);
			}

			/// <summary>
			/// キーボードのキーのアイコン（KeyCode.Noneは-1）
			/// </summary>
			public static int GetKeyboardKeySpriteId(UnityEngine.KeyCode key_code)
			{
				if (key_code == UnityEngine.KeyCode.None)
				{
					return -1;
				}
				return KEYBOARD_KEY_SPRITE_ID + (int)key_code;
			}

			/// <summary>
			/// マウスのボタンのアイコン（マウスのエレメントID以外は-1）
			/// </summary>
			public static int GetMouseButtonSpriteId(int mouse_button_id)
			{
				if (mouse_button_id < Input.MOUSE_ACTION_ELEMENT_START_ID || mouse_button_id > Input.MOUSE_ACTION_ELEMENT_END_ID)
				{
					return -1;
				}
				return MOUSE_BUTTON_SPRITE_ID + mouse_button_id;
			}

			/// <summary>
			/// ゲームパッドのボタンのアイコン（ゲームパッドのエレメントID以外は-1）. PS4 pads have
			/// their own set of icons; every other pad shows the Xbox One ones.
			/// </summary>
			public static int GetJoystickButtonSpriteId(int joystick_button_id)
			{
				if (joystick_button_id < Input.JOYSTICK_ACTION_ELEMENT_START_ID || joystick_button_id > Input.JOYSTICK_ACTION_ELEMENT_END_ID)
				{
					return -1;
				}

				int sprite_id = JOYSTICK_BUTTON_SPRITE_ID + joystick_button_id;
				if (SingletonMonoBehaviour<UserManager>.Instance.Option.ConnectedGamepadType == Input.GamepadType.PS4)
				{
					sprite_id += PS4_JOYSTICK_BUTTON_OFFSET;
				}
				return sprite_id;
			}
		}

		/// <summary>
		/// 好感度のハート（共通アトラス）
		/// </summary>
		public static class Heart
		{
			private const int SPRITE_ID = 201020000;

			/// <summary>
			/// 好感度レベル（1～10）のハート. 0 for a level outside that range, which hides the
			/// heart.
			/// </summary>
			public static int GetSpriteId(int likability_degree_rate)
			{
				if (likability_degree_rate < 1 || likability_degree_rate > Character.Npc.LikabilityDegree.MAX_RATE)
				{
					return 0;
				}
				return SPRITE_ID + likability_degree_rate * 10;
			}
		}

		/// <summary>
		/// 会話ウィンドウ（共通アトラス）
		/// </summary>
		public static class Talk
		{
			private const int SPRITE_ID = 201030000;

			public static readonly int ID_LEFT_NORMAL = GetWindowSpriteId(UI.Talk.WindowTypeEnum.Normal, UI.Talk.WindowLocationTypeEnum.NormalLeft);
			public static readonly int ID_LEFT_SURPRISE = GetWindowSpriteId(UI.Talk.WindowTypeEnum.Surprise, UI.Talk.WindowLocationTypeEnum.NormalLeft);

			/// <summary>
			/// ウィンドウの種類と位置のスプライト（種類×100＋位置×10）
			/// </summary>
			public static int GetWindowSpriteId(UI.Talk.WindowTypeEnum window_type, UI.Talk.WindowLocationTypeEnum location_type)
			{
				return SPRITE_ID + (int)window_type * 100 + (int)location_type * 10;
			}
		}

		/// <summary>
		/// 動物アイコン（動物アトラス）と、ログ用の顔アイコン（キャラクターアトラス）
		/// </summary>
		public static class Animal
		{
			private const int SPRITE_ID = 201050000;
			/// <summary>
			/// The faces follow the character icons (201040000 + character id × 10) in the character
			/// atlas, from 201042000 on, so an animal id never lands on a character's icon.
			/// </summary>
			private const int FACE_SPRITE_ID = 201042000;

			public const int FACE_ID_DOG = FACE_SPRITE_ID + (int)Define.Animal.IdEnum.Dog * 10;
			public const int FACE_ID_HORSE = FACE_SPRITE_ID + (int)Define.Animal.IdEnum.Horse * 10;

			/// <summary>
			/// 動物IDのアイコン
			/// </summary>
			public static int GetSpriteId(int animal_id)
			{
				return SPRITE_ID + animal_id * 10;
			}
		}

		/// <summary>
		/// 天気アイコン（共通アトラス）
		/// </summary>
		public static class Weather
		{
			private const int SPRITE_ID = 201060000;

			/// <summary>
			/// The values index the eight weather icon parts, UI_WeatherIcon_01 to _08. Sunny and
			/// Sunny2 (the clear night sky) count as sunny.
			/// </summary>
			public enum TypeEnum
			{
				Sunny = 0,	// 晴れ
				Sunny2,		// 晴れ（夜）
				Cloudy,		// くもり
				Rainy,		// 雨
				Shower,		// 夕立
				Snowy,		// 雪
				HeavySnow,	// 大雪
				Storm,		// 嵐
			}

			/// <summary>
			/// 季節と時刻から天気アイコンの種類を取得. Rain falls as snow in winter, and a clear
			/// sky at night shows Sunny2.
			/// </summary>
			public static TypeEnum GetType(Time.SeasonEnum season, Define.Weather.TypeEnum weather, int hour, int minute)
			{
				bool is_winter = season == Time.SeasonEnum.Winter;

				switch (weather)
				{
				case Define.Weather.TypeEnum.Cloudy:
					return TypeEnum.Cloudy;
				case Define.Weather.TypeEnum.Rainy:
					return is_winter ? TypeEnum.Snowy : TypeEnum.Rainy;
				case Define.Weather.TypeEnum.Shower:
					return is_winter ? TypeEnum.HeavySnow : TypeEnum.Shower;
				case Define.Weather.TypeEnum.Disaster:
					return is_winter ? TypeEnum.HeavySnow : TypeEnum.Storm;
				}

				Time.Zone.TypeEnum zone = TimeUtility.ConvertTimeToTimeZoneType(season, hour, minute);
				if (zone == Time.Zone.TypeEnum.Night || zone == Time.Zone.TypeEnum.LateNight)
				{
					return TypeEnum.Sunny2;
				}
				return TypeEnum.Sunny;
			}

			/// <summary>
			/// 季節、天気、時刻（正時）のアイコン
			/// </summary>
			public static int GetSpriteId(Time.SeasonEnum season, Define.Weather.TypeEnum weather, int hour)
			{
				return SPRITE_ID + (int)GetType(season, weather, hour, 0) * 10;
			}
		}

		/// <summary>
		/// 地面（地面アトラス）
		/// </summary>
		public static class Ground
		{
			private const int SPRITE_ID = 201070000;

			/// <summary>
			/// 地面の種類（×10）と肥料（通常＋1、高品質＋2）のスプライト. -1 for the ground types
			/// drawn by something else (flat ground, weeds, obstacles), whose sprite is hidden.
			/// </summary>
			public static int GetSpriteId(Define.Ground.TypeEnum type, int fertilizer_id)
			{
				switch (type)
				{
				case Define.Ground.TypeEnum.Cultivated:
				case Define.Ground.TypeEnum.Wet:
				case Define.Ground.TypeEnum.SoftDeposit:
				case Define.Ground.TypeEnum.HardDeposit:
				case Define.Ground.TypeEnum.BlackDeposit:
				case Define.Ground.TypeEnum.MinedDeposit:
				case Define.Ground.TypeEnum.Hole:
				case Define.Ground.TypeEnum.Rope:
				case Define.Ground.TypeEnum.Filled:
				case Define.Ground.TypeEnum.MiniGameHole:
					break;
				default:
					return -1;
				}

				int sprite_id = SPRITE_ID + (int)type * 10;
				if (fertilizer_id == Item.ID_FERTILIZER)
				{
					sprite_id += 1;
				}
				else if (fertilizer_id == Item.ID_HIGH_QUALITY_FERTILIZER)
				{
					sprite_id += 2;
				}
				return sprite_id;
			}
		}

		/// <summary>
		/// 作物（枯れた作物は地面アトラス）
		/// </summary>
		public static class Crop
		{
			public const int ID_WITHER_ATLAS = GROUND_ATLAS_ID;
			public const int ID_WITHER_SPRITE = 201080000;
		}

		/// <summary>
		/// ギャラリーのサムネイル（共通アトラス）
		/// </summary>
		public static class Gallery
		{
			/// <summary>
			/// Each thumbnail is 201090000 plus the id of the gallery image it shows (the image ids
			/// of UI.Gallery, in the same order).
			/// </summary>
			public static readonly int[] GALLERY_THUMBNAIL_IDS = new int[]
			{
				201091000, 201091001, 201091002, 201091003, 201091004, 201091005, 201091006,
				201091007, 201091008, 201091009, 201091010, 201091011, 201091012, 201091013,
				201091500, 201091501, 201091502, 201091503, 201091504,
				201092000, 201092100, 201092200, 201092300, 201092400, 201092500, 201092600,
				201092700, 201092800,
				201093000, 201093001, 201093002, 201093003, 201093004, 201093005, 201093006,
				201094001, 201094101, 201094201,
			};
		}

		/// <summary>
		/// メニューのタブアイコン（タブアトラス）
		/// </summary>
		public static class Menu
		{
			public const int ID_TAB_ICON_ATLAS = TAB_ATLAS_ID;

			public const int ID_MINIMAP_ICON = 201100010;	// マップ
			public const int ID_STATUS_ICON = 201100020;	// ステータス
			public const int ID_COW_SHEEP_ICON = 201100030;	// 牛・羊
			public const int ID_HEN_ICON = 201100040;		// にわとり
			public const int ID_VILLAGER_ICON = 201100050;	// 村人
			public const int ID_HELPER_ICON = 201100060;	// 助っ人
			public const int ID_QUEST_ICON = 201100070;		// クエスト
			public const int ID_IMPORTANT_ICON = 201100080;	// だいじなもの
			public const int ID_CALENDER_ICON = 201100090;	// カレンダー
			public const int ID_STAMP_ICON = 201100100;		// スタンプ
			public const int ID_SYSTEM_ICON = 201100110;	// システム
		}

		/// <summary>
		/// 倉庫のタブ（タブアトラス、オフ・オン）
		/// </summary>
		public static class Tab
		{
			public const int ID_CHEST_OFF = 201110060;
			public const int ID_CHEST_ON = 201110061;
			public const int ID_REFRIGERATOR_OFF = 201110070;
			public const int ID_REFRIGERATOR_ON = 201110071;
			public const int ID_MATERIAL_STORING_SITE_OFF = 201110080;
			public const int ID_MATERIAL_STORING_SITE_ON = 201110081;
			public const int ID_SHIPPING_BOX_OFF = 201110090;
			public const int ID_SHIPPING_BOX_ON = 201110091;
		}

		/// <summary>
		/// イベント会話の立ち絵（キャラクターごとのアトラス）
		/// </summary>
		public static class EventTalk
		{
			private const int ATLAS_ID = 30000;		// + キャラクターID
			private const int SPRITE_ID = 202000000;	// + キャラクターID×1000 + 表情ID

			public static int GetCharacterAtlasId(int character_id)
			{
				return ATLAS_ID + character_id;
			}

			public static int GetCharacterSpriteId(int character_id, int emotion_type_id)
			{
				return SPRITE_ID + character_id * 1000 + emotion_type_id;
			}
		}
	}
}
