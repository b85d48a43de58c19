/*
 * Holds game-wide constants and small lookup helpers grouped into nested static classes: storage
 * tab counts and restricted item categories, save slot file names, key-config and volume indices,
 * camera parameters, asset file extensions, language codes and tag names. Nothing here holds
 * mutable state, so other code only reads these fields and calls the switch methods. Several
 * values come from other types (Item, Input.ActionButton, Sound.TypeEnum), so they change when
 * those types change.
 */
namespace Define
{
	/// <summary>
	/// ストレージ
	/// </summary>
	public static class Storage
	{
		/// <summary>
		/// ストレージ種類
		/// </summary>
		public enum TypeEnum
		{
			/// <summary>
			/// The members take 0 for Chest through 3 for ShippingBox. Both switch methods below
			/// list them by name, so a new member falls to their default branches until it is added
			/// there.
			/// </summary>
			Chest,
			Refrigerator,
			MaterialStoringSite,
			ShippingBox,
		}

		/// <summary>
		/// タブ作成数
		/// </summary>
		public static int GetInitialTabCount(TypeEnum storage_type)
		{
			// Any value outside the four members, such as a cast integer, gets 0 tabs.
			switch (storage_type)
			{
				case TypeEnum.Chest: return 3;
				case TypeEnum.Refrigerator: return 4;
				case TypeEnum.MaterialStoringSite: return 4;
				case TypeEnum.ShippingBox: return 5;
				default: return 0;
			}
		}

		/// <summary>
		/// 取れないアイテムカテゴリの取得（inventory_define.csv）
		/// </summary>
		public static int[] GetRestrictShiftItemCategories(TypeEnum storage_type)
		{
			// Only Refrigerator and MaterialStoringSite have restricted categories. Chest,
			// ShippingBox and any other value give null, not an empty array, so callers must check
			// for null before iterating.
			switch (storage_type)
			{
				// Each call allocates a new array, so a caller that changes the result does not
				// affect later calls.
				case TypeEnum.Refrigerator: return new int[6] { 30, 31, 32, 33, 34, 50 };
				case TypeEnum.MaterialStoringSite: return new int[6] { 10, 11, 20, 40, 41, 71 };
				default: return null;
			}
		}

		/// <summary>
		/// 各タブの最大スロット数
		/// </summary>
		public static readonly int MAX_SLOT_LENGTH_PER_TAB = Item.INVENTORY_LENGTH * Item.MAX_INVENTORY_ROW_COUNT;
	}


	/// <summary>
	/// システム
	/// </summary>
	public static class System
	{
		/// <summary>
		/// Steam
		/// </summary>
		public const int STEAM_APP_ID = 0;

		/// <summary>
		/// セーブ系
		/// </summary>
		public static class Save
		{
			/// <summary>
			/// セーブスロットの種類
			/// </summary>
			public enum SlotEnum
			{
				/// <summary>
				/// Quick through Save3 take 0 to 3, so Length and its alias Size both equal 4, the
				/// count of real slots. None is -1, which lies outside that range.
				/// </summary>
				Quick,
				Save1,
				Save2,
				Save3,
				Length,
				None = -1,
				Size = Length,
			}

			/// <summary>
			/// セーブスロット名からファイル名を取得する
			/// </summary>
			public static string SlotToFileName(SlotEnum slot)
			{
				// None, Length (and so Size), and any other value give an empty string instead of
				// a file name.
				switch (slot)
				{
					case SlotEnum.Quick: return "QuickSaveData";
					case SlotEnum.Save1: return "SaveData1";
					case SlotEnum.Save2: return "SaveData2";
					case SlotEnum.Save3: return "SaveData3";
					default: return string.Empty;
				}
			}

			/// <summary>
			/// ファイル名
			/// </summary>
			public static readonly string TITLE_FILE_NAME = "SaveTitle";
			public static readonly string OPTION_FILE_NAME = "Option";
		}

		/// <summary>
		/// キーコンフィグ
		/// </summary>
		public static class KeyConfig
		{
			/// <summary>
			/// コマンドが使うキーコンフィグのアクション番号（Input.ActionButton）
			/// </summary>
			public enum ConfigIndexEnum
			{
				/// <summary>
				/// Each member takes the numeric value of its Input.ActionButton member, so a cast
				/// back to the action type gives that action number.
				/// </summary>
				Inventory = Input.ActionButton.Menu_OpenBag,	// インベントリを開く
				Decision = Input.ActionButton.Basic_UseItem,	// 決定・使う
			}
		}

		/// <summary>
		/// 設定
		/// </summary>
		public static class Setting
		{
			/// <summary>
			/// 音量の設定（OptionModel.ArrayVolume の添字）
			/// </summary>
			public enum Id
			{
				/// <summary>
				/// VoiceMain reuses the integer of Sound.TypeEnum.Voice, so the volume slot and the
				/// sound type share one index.
				/// </summary>
				VoiceMain = (int)Sound.TypeEnum.Voice,
			}
		}

		/// <summary>
		/// カメラ
		/// </summary>
		public static class Camera
		{
			/// <summary>
			/// カメラの描画距離（カメラからの長さ）
			/// </summary>
			public static readonly float LENGTH = 40f;

			/// <summary>
			/// orthographicSizeの基本
			/// </summary>
			public static readonly float DEFAULT_ORTHO_SIZE = 5f;

			/// <summary>
			/// 拡大表示中のorthographicSize
			/// </summary>
			public static readonly float FORCED_ORTHO_SIZE = 3f;

			/// <summary>
			/// 振動のorthographicSizeの最大振れ幅
			/// </summary>
			public static readonly float ORTHO_SIZE_VARIATION = 6f;

			/// <summary>
			/// 強制拡大の移動にかかる時間
			/// </summary>
			public static readonly float FORCED_ZOOM_TIME = 1f;

			/// <summary>
			/// 固定カメラ回転
			/// </summary>
			public static readonly UnityEngine.Vector3 ROTATION = new UnityEngine.Vector3(30f, 45f, 0f);

			/// <summary>
			/// playerからのオフセット
			/// </summary>
			public static readonly UnityEngine.Vector3 LOOK_AT_OFFSET = new UnityEngine.Vector3(0f, 1.2f, 0f);
			/// <summary>
			/// The forced offset raises the look-at point 1 unit more than LOOK_AT_OFFSET (2.2
			/// against 1.2). FORCED_ORTHO_SIZE is 3 against the default of 5.
			/// </summary>
			public static readonly UnityEngine.Vector3 FORCED_LOOK_AT_OFFSET = new UnityEngine.Vector3(0f, 2.2f, 0f);
		}

		/// <summary>
		/// 拡張子
		/// </summary>
		public static class Extension
		{
			/// <summary>
			/// 読み込みの一次処理で使う場合もある都合上フォルダ名・拡張子のセットでなく分けておく必要がある
			/// </summary>
			public static readonly string PREFAB = "prefab";
			/// <summary>
			/// The values have no leading dot, only the bare extension text.
			/// </summary>
			public static readonly string ATLAS = "spriteatlas";
			public static readonly string SOUND = "wav";
			public static readonly string TEXTURE = "png";
			public static readonly string BYTES = "bytes";
			public static readonly string ANIM = "anim";
			public static readonly string FONT = "otf";
		}

		/// <summary>
		/// 言語
		/// </summary>
		public static class Language
		{
			/// <summary>
			/// この文字列はStreaming Assetsのフォルダ名になるため変更等はせず、追加のみ行うこと。
			/// </summary>
			public static readonly string JAPAN = "jp";
			/// <summary>
			/// These folder codes are not the same as the IETFTag forms below, for example kr
			/// against ko and sc against zh-Hans, so converting between them needs an explicit
			/// mapping.
			/// </summary>
			public static readonly string ENGLISH = "en";
			public static readonly string FRENCH = "fr";
			public static readonly string SPANISH = "es";
			public static readonly string NEUTRAL_SPANISH = "ns"; // ラテンアメリカスペイン語（スペイン国内のスペイン語は除く）
			public static readonly string GERMAN = "de";
			public static readonly string ITALIAN = "it";
			public static readonly string SIMPLIFIED_CHINESE = "sc";
			public static readonly string TRADITIONAL_CHINESE = "tc";
			public static readonly string KOREAN = "kr";

			/// <summary>
			/// IETFタグ（steamの言語設定と Application.systemLanguageから変換する際に使う。IETFに準拠した形式でないSystemLanguage.ChineseSimplifiedなどに対応するためにある）
			/// https://partner.steamgames.com/doc/store/localization#supported_languages
			/// </summary>
			public static class IETFTag
			{
				/// <summary>
				/// The values are const, so other assemblies copy them in at compile time.
				/// </summary>
				public const string AMERICAN_ENGLISH = "en-US";
				public const string FRENCH = "fr";
				public const string SPANISH = "es";
				public const string LATIN_AMERICAN_SPANISH = "es-419";
				public const string GERMAN = "de";
				public const string ITALIAN = "it";
				/// <summary>
				/// CHINESE is the bare zh tag with no script, next to the script-qualified zh-Hans
				/// and zh-Hant forms.
				/// </summary>
				public const string CHINESE = "zh"; // steamからの言語変換の際は（システムロケール）で略字体か繁体字かを決める
				public const string SIMPLIFIED_CHINESE = "zh-Hans";
				public const string TRADITIONAL_CHINESE = "zh-Hant";
				public const string KOREAN = "ko";
			}

			/// <summary>
			/// steamの言語API
			/// </summary>
			public static class SteamAPILanguage
			{
				/// <summary>
				/// Some API names differ from plain language words: Korean is koreana, Latin
				/// American Spanish is latam, and the Chinese variants are schinese and tchinese.
				/// </summary>
				public const string AMERICAN_ENGLISH = "english";
				public const string FRENCH = "french";
				public const string SPANISH = "spanish";
				public const string LATIN_AMERICAN_SPANISH = "latam";
				public const string GERMAN = "german";
				public const string ITALIAN = "italian";
				public const string SIMPLIFIED_CHINESE = "schinese";
				public const string TRADITIONAL_CHINESE = "tchinese";
				public const string KOREAN = "koreana";
			}
		}
	}


	/// <summary>
	/// タグ
	/// </summary>
	public static class Tag
	{
		/// <summary>
		/// These are readonly static fields, not const, so other assemblies read the current value
		/// at run time instead of a copied literal.
		/// </summary>
		public static readonly string CHARACTER = "Character";
		public static readonly string OBSTACLE = "Obstacle";
		public static readonly string TREE = "Tree";
		public static readonly string GROUND = "Ground";
	}
}
