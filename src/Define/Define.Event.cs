/*
 * Gathers the event system's fixed values: event ids, menu tab indexes, text placeholders,
 * collision and speed tuning, controller prefab paths, and enums for commands, UI screens,
 * movement, generators and conditions. Its methods are stateless lookups: IsExceptionEvent tests
 * membership in a two-entry set, DLCItemIdToEventId reads a dictionary built from the
 * DLC_n_EVENT_ID constants, and the path methods append an id to a fixed prefix. Most values are
 * const, so they are compiled into the code that reads them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Define
{
  /// <summary>
  /// イベント定義
  /// </summary>
  public static class Event
  {
    /// <summary>
    /// イベントの種類の別名
    /// </summary>
    public static class EventType
    {
      /// <summary>
      /// As a const alias it compares equal to TypeEnum.Once, value 0.
      /// </summary>
      public const TypeEnum SINGLETON = TypeEnum.Once; // 一回だけ（完了済みリストに残る）
    }

    public const int MENU_MAP_TAB_INDEX    = 0; // メニューを開いた時に表示するMAPタブインデックス
    public const int MENU_STATUS_TAB_INDEX = 1; // メニューを開いた時に表示するSTATUSタブインデックス
    public const int MENU_CALENDAR_TAB_INDEX = 8; // メニューを開いた時に表示するCALENDARタブインデックス

    public const char MASTER_DATA_MAJOR_SEPARATE_CHAR = ',';  // マスターデータ要素区切り用
    public const char MASTER_DATA_MIDDLE_SEPARATE_CHAR = ':'; // マスターデータ要素区切り用

    public const string REPLACE_INPUT_TEXT_MARK = "{InputName}"; // 入力テキスト置き換えマーク
    public const string REPLACE_EXHIBIT_NAME_MARK = "{ExhibitName}"; // お披露目名置き換えマーク
    public const string REPLACE_HOURSE_NAME_MARK = "{HorseName}"; // 馬名置き換えマーク

    #region 衝突パラメータ

    public const float COLLIDE_RANGE = 2.0f; // イベント衝突距離
    /// <summary>
    /// Must equal COLLIDE_RANGE squared (2 × 2 = 4); change the two together.
    /// </summary>
    public const float COLLIDE_RANGE2 = 4.0f; //イベント衝突距離（二乗値）

    #endregion

    #region キャラクターの移動速度倍率

    public const float CHARACTER_WALK_SPEED_RATE = 1.0f;
    public const float CHARACTER_RUN_SPEED_RATE = 2.0f;		//!< 1 * 2
    public const float CHARACTER_TIPTOE_SPEED_RATE = 0.3f;	//!< 1 * 0.3

    #endregion

    #region イベントID

    // プロローグイベント開始時
    public const int OPENING_EVENT_ID = 10000001;

    // プロローグイベント終了(シエラ加入イベント)
    public const int AFTER_OPENING_MOVIE_EVENT_ID = 10000002;

    // オーバーワークイベント
    public const int OVERWORK_EVENT_ID = 80000001;

    // オーバーワークイベント 徹夜通知
    public const int OVERWORK_ALL_NIGHT_EVENT_ID = 80000002;

    // 牛を買った時のチュートリアルイベント。{牛}
    public const int BUY_COW_TUTORIAL_EVENT_ID = 81140003;

    // 羊を買った時のチュートリアルイベント。{羊}
    public const int BUY_SHEEP_TUTORIAL_EVENT_ID = 81140002;

    // 鶏を買った時のチュートリアルイベント。{鶏}
    public const int BUY_HEN_TUTORIAL_EVENT_ID = 81150002;

    // 牛が産んだ時のチュートリアルイベント。{牛のたまご}
    public const int BORN_COW_TUTORIAL_EVENT_ID = 81140007;

    // 羊が産んだ時のチュートリアルイベント。{羊のたまご}
    public const int BORN_SHEEP_TUTORIAL_EVENT_ID = 81140006;

    // 鶏が産んだ時のチュートリアルイベント。{鶏のたまご}
    public const int BORN_HEN_TUTORIAL_EVENT_ID = 81150005;

    // 牛、もしくは羊が死んだときのチュートリアルイベント。{牛、羊}
    public const int DEAD_COW_OR_SHEEP_TUTORIAL_EVENT_ID = 81140005;

    // 鶏が死んだときのチュートリアルイベント。{鶏}
    public const int DEAD_HEN_TUTORIAL_EVENT_ID = 81150004;

    // チュートリアル終了イベントID。終了したかどうかのフラグだけを立てる
    public const int TUTORIAL_END_EVENT_ID = 81001003;

    // シエラの加入イベント
    public const int SIERRA_JOIN_EVENT_ID = 20007005;

    // シエラの離脱
    public const int SIERRA_DEFECTION_EVENT_ID = 20007009;

    // シエラ最後のイベント
    public const int SIERRA_END_EVENT_ID = 20007010;

    // ベナの登場イベントID。0600_ベナイベント に対応
    public const int VENA_DEBUT_EVENT_ID = 10000005;
    // クマの登場イベントID。ミライ鉱山街道に対応
    public const int BEAR_DEBUT_EVENT_ID = 40005001;
    // ウサギの登場イベントID。ランチの丘に対応
    public const int RABBIT_DEBUT_EVENT_ID = 40006001;
    // リスの登場イベントID。ティラルロード・ショートカットに対応
    public const int SQUIRREL_DEBUT_EVENT_ID = 40007001;
    // サルの登場イベントID。ペンダー写生周辺に対応
    public const int MONKEY_DEBUT_EVENT_ID = 40004001;


    // 石版のアイテムをすべて獲得しているかイベント
    public const int GETABLE_LITHOGRAPHY_EVENT_ID = 20010002;
    // 石版取得イベント終了イベント
    public const int END_LITHOGRAPHY_EVENT_ID = 20010003;
    /// <summary>
    /// 石版の総数
    /// </summary>
    public const int LITHOGRAPHY_COUNT = 7; // 石版の総数

    public const int KOROBOKKUR_START_ASSIST_EVENT_ID = 10005005;

    /// <summary>
    /// コロボックルのツールチュートリアル
    /// </summary>
    public const int KOROBOKKUR_TOOL_TUTORIAL_START_EVENT_ID = 30005001;  // 開始
    public const int KOROBOKKUR_TOOL_TUTORIAL_END_EVENT_ID = 30005011;  // 終了

    /// <summary>
    /// 宅動加工チュートリアル
    /// </summary>
    public const int SEED_MAKER_TUTORIAL_EVENT_ID = 81170010; // タネメーカー
    public const int FLOUR_MILL_TUTORIAL_EVENT_ID = 81170011; // フラワーミル
    public const int MAYONNAISE_MAKER_TUTORIAL_EVENT_ID = 81170012; // マヨネーズメーカー
    public const int YOGURT_MAKER_TUTORIAL_EVENT_ID = 81170013; // ヨーグルトメーカー
    public const int CHEESE_MAKER_TUTORIAL_EVENT_ID = 81170014; // チーズメーカー
    public const int KNITTINGWOOL_MAKER_TUTORIAL_EVENT_ID = 81170015; // ニットウールメーカー

    /// <summary>
    /// チャージチュートリアル
    /// </summary>
    public const int CHARGE_TUTORIAL_EVENT_ID = 81170002;

    // イベント報酬イベント
    public const int START_REWARD_EVENT_CONDITION_EVENT_ID = 20004002;
    
    // 天気置きチュートリアルイベント
    public const int GET_WEATHERBOX_EVENT_ID = 20014006;

    /// <summary>
    /// DLC取得時イベント
    /// </summary>
    public const int DLC_1_EVENT_ID  = 81120001;
    /// <summary>
    /// The DLC event ids run consecutively from 81120001 to 81120011, each paired in DLCEventTable
    /// with the Item.ID_DLC_ constant of the same number.
    /// </summary>
    public const int DLC_2_EVENT_ID  = 81120002;
    public const int DLC_3_EVENT_ID  = 81120003;
    public const int DLC_4_EVENT_ID  = 81120004;
    public const int DLC_5_EVENT_ID  = 81120005;
    public const int DLC_6_EVENT_ID  = 81120006;
    public const int DLC_7_EVENT_ID  = 81120007;
    public const int DLC_8_EVENT_ID  = 81120008;
    public const int DLC_9_EVENT_ID  = 81120009;
    public const int DLC_10_EVENT_ID = 81120010;
    public const int DLC_11_EVENT_ID = 81120011;
    #endregion

    // 歌詞が上手く処理されないイベントリスト
    private static readonly HashSet<int> EXCEPTION_EVENT = new HashSet<int>
    {
      1140,   // サプライズ・チキン！よーこ
      4140,   // サプライズ・チキン！ケン
    };

    /// <summary>
    /// DLCアイテムのIDをイベントIDに対応させるテーブル
    /// </summary>
    private static readonly Dictionary<int, int> DLCEventTable = new Dictionary<int, int>()
    {
      {Item.ID_DLC_1 , DLC_1_EVENT_ID },
      {Item.ID_DLC_2 , DLC_2_EVENT_ID },
      {Item.ID_DLC_3 , DLC_3_EVENT_ID },
      {Item.ID_DLC_4 , DLC_4_EVENT_ID },
      {Item.ID_DLC_5 , DLC_5_EVENT_ID },
      {Item.ID_DLC_6 , DLC_6_EVENT_ID },
      {Item.ID_DLC_7 , DLC_7_EVENT_ID },
      {Item.ID_DLC_8 , DLC_8_EVENT_ID },
      {Item.ID_DLC_9 , DLC_9_EVENT_ID },
      {Item.ID_DLC_10, DLC_10_EVENT_ID},
      {Item.ID_DLC_11, DLC_11_EVENT_ID},
    };

    /// <summary>
    /// 指定イベントIDが処理が上手く処理されないイベントか判定
    /// </summary>
    /// <param name="id">判定する対象のイベントID</param>
    public static bool IsExceptionEvent( int id )
    {
      // True only for ids 1140 and 4140; every other id, including the event id constants above,
      // gives false.
      return EXCEPTION_EVENT.Contains( id );
    }
      
    public static string GetResourcePath(int id)
    {
      // E.g. 10000001 gives "Event/event_10000001".
      return "Event/event_" + id.ToString();
    }

    /// <summary> 
    /// イベント画像ファイル名
    /// </summary>
    /// <param name="id">イベントID</param>
    public static string GetEventImageResourcePath(int id)
    {
      // Unlike the other paths this folder is lower case, e.g. id 5 gives
      // "ui/texture/eventimage/EventImage_5".
      return "ui/texture/eventimage/" + "EventImage_" + id.ToString();
    }

    /// <summary>
    /// DLCアイテムIDからイベントIDを取得（対応がなければ -1）
    /// </summary>
    public static int DLCItemIdToEventId( int item_id )
    {
      // Passes -1 as the fallback for item ids not in DLCEventTable. That table is built with a
      // collection initializer, which calls Add for each entry, so two Item.ID_DLC_ constants
      // sharing a value would make the type initializer throw.
      return SystemUtility.GetValue( DLCEventTable, item_id, -1 );
    }


    public const string CHARACTER_CONTROLLER_RESOURCE_PATH = "Prefabs/Event/EventCharacterController"; // Pathリソース パス
    public const string ANIMAL_CONTROLLER_RESOURCE_PATH = "Prefabs/Event/EventAnimalController"; // 動物リソース パス
    public const string BUG_CONTROLLER_RESOURCE_PATH = "Prefabs/Event/EventBugController"; // Pathリソース パス

    /// <summary>
    /// コマンド
    /// </summary>
    public enum CommandType
    {
      /// <summary>
      /// Commands number from 0 by position after None (-1), so inserting a member renumbers all
      /// later ones.
      /// </summary>
      None = -1,
      CultivateGround,
      SowSeed,
      DrawWater,
      WetGround,
      HarvestCrop,
      TutorialPresent,
      FertilizeGround, // 肥料をまく
      EatItem, // アイテムを食べる
      ShippingAll,
      ShippingSelectQuantity,
      OpenChest,
      GatheringGet,
      UseCannedSeason,
      PlaceFurniture,
      TutorialTalk,
      GetWeed,
      MowWeed,
      BreakRock,
      CutTree,
      CutBranch,
    }

    public enum OpenUIType
    {
      /// <summary>
      /// Values are explicit from 0 to 13, so reordering members leaves their numbers unchanged.
      /// </summary>
      MaterialList = 0,
      RecipeList = 1,
      Chest = 2,
      Inventory = 3,
      ShippingBox = 4,
      Map = 5,
      Calendar = 6,
      BuildingShop = 7,
      FurnitureShop = 8,
      Register = 9,
      CropPictureBook = 10,
      BulletinBoard = 11,
      Status = 12,
      MissingPerson = 13,

    }

    /// <summary>
    /// キャラクターが移動する行動種別
    /// </summary>
    public enum CharacterMovePattern
    {
      Walk,   // 歩く
      Run,    // 走る
      TipToe, // 素人さん歩き
    }

    /// <summary>
    /// ジェネレーター種別
    /// </summary>
    public enum TypeEnum
    {
      Once,       //!< 一回
      Infinite,   //!< 無限
    }

    /// <summary>
    /// 条件の種類
    /// </summary>
    public enum ConditionEnum
    {
      /// <summary>
      /// None is 1, not 0, so every member including None is its own bit and members combine with |
      /// without overlap; e.g. Map | Weather = 2 + 2048 = 2050.
      /// </summary>
      None            = 1,
      Map             = 1 << 1,
      Position        = 1 << 2,
      EventFinished   = 1 << 3,
      StartDate       = 1 << 4,
      EndDate         = 1 << 5,
      StartTime       = 1 << 6,
      EndTime         = 1 << 7,
      Npc             = 1 << 8,
      NpcLikability   = 1 << 9,
      NpcTotalLikability = 1 << 10,
      Weather         = 1 << 11,
      PetLikability   = 1 << 12,
    }
  }
}
