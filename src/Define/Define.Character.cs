/*
 * Holds character ids, tuning values for the player, NPCs, stamina, quests, blinking and faces,
 * and small stateless lookups that turn a character id into sound, text, name and AI ids or prefab
 * paths. The lookups take plain ints, so callers cast Id values, and the switch-based ones return
 * -1 or AssistType.None for ids they don't list. The Korobokkur helpers chain together: an NPC id
 * picks an AssistType and its UI text id, the work AI id comes from a barn level on the current
 * user's farm, and a likability level sets the assist day count.
 */
using UnityEngine;

namespace Define
{
  /// <summary>
  /// キャラクター定義
  /// </summary>
  public static class Character
  {
    /// <summary>
    /// 全キャラクター
    /// </summary>
    public enum Id	// ここに入れるクラス名などは自動生成されるので編集しない事。
    {
      // プレイヤー
      Nobita    = 100,
      // ドラえもん
      Doraemon  = 101,
      // しずか
      Shizuka   = 102,
      // ジャイアン
      Gian      = 103,
      // スネ夫
      Suneo     = 104,
      // ランチ
      Ranch     = 105,
      // パシェ
      Pasche    = 106,
      // ベナ
      Vena      = 107,
      // ヘレン
      Helen     = 108,
      // チック
      Chick     = 109,
      // ケン
      Ken       = 110,
      // ブル
      Bull      = 111,
      // ヨーコ
      Yow       = 112,
      // ラム
      Ram       = 113,
      // ペンダー
      Penter    = 114,
      // スミック
      Smick     = 115,
      // バラス
      Buras     = 116,
      // エティ
      Ety       = 117,
      // ネラル
      Neral     = 118,
      // ティラル
      Tiral     = 119,
      // ユエルメイ
      Yermay    = 120,
      // ロコッド
      Rocod     = 121,
      // セルナ
      Seruna    = 122,
      // レスタ
      Restur    = 123,
      // トラン
      Tran      = 124,
      // シェフィア
      Schefir   = 125,
      // コロボックル赤
      KorobokkurRed = 126,
      // 名無し1
      MobChara1 = 131,
      // 名無し2
      MobChara2 = 132,
      // 名無し3
      MobChara3 = 133,
      // 袋 矢印用(季節操作で使用、小麦粉袋と集荷箱をまとめて下ろす用)
      Bag       = 200,
      // Pet
      Bear      = 601,
      // Rabbit
      Rabbit    = 602,
      // Pet
      Squirrel            = 603,
      /// <summary>
      /// Bear and Monkey are the only Ids the two cry lookups below map to sound ids; Rabbit,
      /// Squirrel and every other Id get -1 there.
      /// </summary>
      Monkey              = 604,
    }

    public static readonly string SHADOW_RESOURCE_PATH = "Prefabs/Common/pre_shadow"; // キャラクターの影リソースパス

    public static int GetTalkCrySoundId( int character_id ) 
    {
      switch( character_id ) 
      {
        case (int)Define.Character.Id.Bear:
          return 3100101;
        case (int)Define.Character.Id.Monkey:
          return 3100200;
        default:
          return -1;
      }
    }

    /// <summary>
    /// Same Bear and Monkey split as GetTalkCrySoundId, with is_positive choosing between two ids
    /// per animal; e.g. Bear with is_positive false gives 3100102, and any other id gives -1
    /// whatever is_positive is.
    /// </summary>
    public static int GetPresentCrySoundId( int character_id, bool is_positive ) 
    {
      switch( character_id ) 
      {
        case (int)Define.Character.Id.Bear:
          return is_positive ? 3100100 : 3100102;
        case (int)Define.Character.Id.Monkey:
          return is_positive ? 3100201 : 3100202;
        default:
          return -1;
      }
    }


    /// <summary>
    /// Derived by arithmetic rather than a table: Nobita (100) gives 1100000000 + 100 × 100000 =
    /// 1110000000, Monkey (604) gives 1160400000. Ids above 10474 push the sum past int.MaxValue.
    /// </summary>
    public static int GetCharacterNameId( int chara_id )
    {
      return 1100000000 + chara_id * 100000;
    }

    /// <summary>
    /// キャラクターごとの、イベントアイテム未受け取りテキストIDを取得
    /// </summary>
    public static int GetEventItemNotReceivedTextId( int character_id )
    {
      // Only Ranch, Ken and Penter have a text id here; any other character id returns -1.
      switch( character_id )
      {
        case (int)Define.Character.Id.Ranch: return 1310560100;
        case (int)Define.Character.Id.Ken: return 1311060100;
        case (int)Define.Character.Id.Penter: return 1311460100;
        default: return -1; 
      }
    }

    /// <summary>
    /// キャラクターのリソースパスを出す
    /// </summary>
    /// <returns>The character resource path.</returns>
    /// <param name="resource_id">Resource i.</param>
    public static string GetCharacterResourcePath ( int resource_id )
    {
      // The int is appended to a fixed prefix, so 1021 gives "Prefabs/Character/pre_chara_1021";
      // nothing checks that such a prefab exists.
      return "Prefabs/Character/pre_chara_" + resource_id; 
    }

    public static readonly int[] PRELOAD_IDS = new int[]{
      1021,
      1131,
      1191,
      1221,
      1251,
      1310,
      1320,
      1330,
      1340,
      2000,
      2001,
      2002
    };

    /// <summary>
    /// プレイヤーピン
    /// </summary>
    public static class Player
    {
      public static readonly int INITIAL_MONEY = 2000; // 初期所持金
      public static readonly int MAX_MONEY = 9999999; // 所持金最大値
      public static readonly int MAX_MONEY_FOR_REGISTER = 99999999; // 所持金最大値 レジ表示用
      // 移動速度
      public static readonly float RUN_SPEED           = 7.0f;  // [m/s] [強走り]ランニング (9分)
      public static readonly float WALK_SPEED          = 3.0f;  // [m/s] [弱走り]ジョギング (20分)
      public static readonly float TIPTOE_SPEED        = 1.0f;  // [m/s] [素人さん歩き]散歩 (60分)
      public static readonly float GRAB_MODE_MOVE_SPEED= 1.0f;  // [m/s] 集荷物箱を掴んでいる時の速度
      public static readonly float APPROACH_MOVE_SPEED = 1.2f;  // [m/s] イベント中、PC が別のキャラクターにいる場合は、そちらに向けた早歩きとなる
      public static readonly float RUN_RATE = 0.95f;   //!< 強走り(スプリント)　速さ3
      public static readonly float WALK_RATE = 0.4f;   //!< 弱走り(ジョグ　もしくはキャンター)　速さ2
      /// <summary>
      /// These derived speeds read fields declared above, and static initializers run in textual
      /// order, so they must stay below RUN_SPEED, WALK_SPEED and TIPTOE_SPEED or they would read
      /// 0. Currently riding gives 10.5 and 4.5 m/s, and the USING_SLCHIMNEY speeds are 14, 6 and 2
      /// m/s.
      /// </summary>
      public static readonly float RIDE_RUN_SPEED    = RUN_SPEED * 1.5f; // [m/s] 馬に乗っている時の強走り
      public static readonly float RIDE_WALK_SPEED   = WALK_SPEED * 1.5f; // [m/s] 馬に乗っている時の弱走り
      public static readonly float USING_SLCHIMNEY_RUN_SPEED   = RUN_SPEED * 2f; // [m/s] SLチムに乗っている時の強走り
      public static readonly float USING_SLCHIMNEY_WALK_SPEED   = WALK_SPEED * 2f; // [m/s] SLチムに乗っている時の弱走り
      public static readonly float USING_SLCHIMNEY_TIPTOE_SPEED   = TIPTOE_SPEED * 2f; // [m/s] SLチムに乗っている時の歩き
      public static readonly Vector3 MAX_MOVEMENT = new Vector3( 1f, 0f, 0f ); // [m/s]
      /// <summary>
      /// TIRED_STAMINA_VALUES, TIRED_ACTIONS and TIRED_LOG_TEXT_IDS each hold four entries in
      /// matching order, from 50 with Tired00 and ID_6000_0031 down to 1 with Tired03 and
      /// ID_6000_0034; keep all three the same length and order when editing.
      /// </summary>
      public static readonly int[]    TIRED_STAMINA_VALUES = new int[]{ 50, 20, 5, 1 }; // 疲れる行動をした時のスタミナ値
      public static readonly Define.Action.Id[] TIRED_ACTIONS = new Define.Action.Id[]{ 
        Define.Action.Id.Tired00, Define.Action.Id.Tired01, Define.Action.Id.Tired02, Define.Action.Id.Tired03 }; // 疲れる行動
      public static readonly int[] TIRED_LOG_TEXT_IDS = new int[]{ // 疲れる行動をした時のログテキストID
        Text.Narration.ID_6000_0031, Text.Narration.ID_6000_0032, Text.Narration.ID_6000_0033, Text.Narration.ID_6000_0034 };

      public static readonly Vector3 HOME_POINT_POSITION = new Vector3( 21.0f, 0, 5.0f ); // 帰宅ポイント位置
      public static readonly Quaternion HOME_POINT_ROTATION = Quaternion.Euler( 0f, -90f, 0f ); // 帰宅ポイント回転
      public static readonly float USING_SLCHIMNEY_ANIM_SPEED = 2.0f; //SLチムに乗っている時アニメーション速度
      public static readonly float NORMAL_ANIM_SPEED = 1.0f; // 通常アニメーション速度
      public static readonly Vector3 HUGE_HEAD_SCALE = new Vector3( 2f, 2f, 2f ); // 大頭のときのスケール
      public static readonly int[] LOOK_BUTTONS = new int[]{ 
        47, 
        49, 
        48, 
        46
      };
    }

    /// <summary>
    /// NPC
    /// </summary>
    public static class Npc
    {
      /// <summary>
      /// AI
      /// </summary>
      public static class AI
      {
        /// <summary>
        /// AIの行動パターン（！！！PropertyWindowで参照しているので移動禁止！！！）
        /// </summary>
        public enum TypeEnum
        {
          /// <summary>
          /// Members take implicit values by position, Sleep 0 through Private 8, so inserting or
          /// reordering one renumbers every member after it; None is pinned at -1.
          /// </summary>
          Sleep,            // 睡眠
          Work,             // 作業
          Move,             // 移動
          Nap,              // 昼寝
          Eat,              // 食事
          Carnival,         // カーニバル
          Disappear,        // 消える
          MoveImmediately,  // 即座に移動
          Private,          // プライベート（自宅）
          None = -1,
        }

        /// <summary>
        /// AIステータス
        /// </summary>
        [global::System.Flags]
        public enum StatusEnum
        {
          /// <summary>
          /// Each member is one bit, so statuses combine with |. Stop is Sleep|Nap|Eat|Sit =
          /// 1+8+16+32 = 57, and a status overlaps it when (status &amp; Stop) != 0; e.g. Eat|Move
          /// = 20, and 20 &amp; 57 = 16.
          /// </summary>
          None            = 0,             // なし
          Sleep           = 1 << 0,        // 睡眠
          Work            = 1 << 1,        // 作業
          Move            = 1 << 2,        // 移動
          Nap             = 1 << 3,        // 昼寝
          Eat             = 1 << 4,        // 食事
          Sit             = 1 << 5,        // 着席
          Carnival        = 1 << 6,        // カーニバル
          Disappear       = 1 << 7,        // 消える
          Reject          = 1 << 8,        // 拒否
          Stroke          = 1 << 9,        // なでる
          Pause           = 1 << 10,       // 一時的に行動を停止する
          Stop            = Sleep | Nap | Eat | Sit, // 動けない状態
        }

        /// <summary>
        /// 汎用AIを取得
        /// </summary>
        public static int GetAIId( int npc_id, int ai_index ) { return npc_id * 1000 + ai_index; }
      }

      /// <summary>
      /// コンディション
      /// </summary>
      public static class Condition
      {
        /// <summary>
        /// コンディション（！！！PropertyWindowで参照しているので移動禁止！！！）
        /// </summary>
        public enum TypeEnum
        {
          Hunger,   // 腹減り度
          Energy,   // 元気度
          /// <summary>
          /// Length is 2, the count of members before it; a new condition added above it keeps
          /// Length equal to that count.
          /// </summary>
          Length,
        }
        public static readonly int MAX = 100;       // コンディション最大値
        public static readonly int MIN = 0;       // コンディション最小値
      }

      /// <summary>
      /// 好感度
      /// </summary>
      public static class LikabilityDegree
      {
        /// <summary>
        /// 好感度と、好感度レベルを変換するレート
        /// </summary>
        public static readonly int MIN = 0;
        public static readonly int MAX = 10000;
        public static readonly int MAX_RATE = 10;
        /// <summary>
        /// Gives 10000 / 10 = 1000 likability points per level. MAX and MAX_RATE must stay above
        /// this line, since initializers run in textual order and a MAX_RATE still at 0 would make
        /// this a divide by zero.
        /// </summary>
        public static readonly int CONVERSION_RATE = Define.Character.Npc.LikabilityDegree.MAX / Define.Character.Npc.LikabilityDegree.MAX_RATE;

        /// <summary>
        /// イベント発生レート（！！！PropertyWindowで参照しているので移動禁止！！！）
        /// </summary>
        public static readonly int QUEST_OCCURRENCE_RATE = 3;

        /// <summary>
        /// 好感度隔離値（0～9）
        /// </summary>
        public static readonly int[] THRESHOLDS = new[]{ 0, 100, 400, 900, 1700, 2800, 4200, 5900, 7900, 10000 }; //※好感度レベルは10段階

        /// <summary>
        /// 友好度（！！！PropertyWindowで参照しているので移動禁止！！！）
        /// </summary>
        public static class IncreaseValue
        {
          public static readonly int GREET          = 25;  // あいさつ
          public static readonly int TALK           = 125; // 話しかける
          public static readonly int PRESENT        = 25;  // プレゼント
          public static readonly int GOOD_PRESENT   = 125; // vs 好きなもの
          public static readonly int FAVORITE_PRESENT = 300; // vs 大好きなもの
          /// <summary>
          /// BAD_PRESENT is the only negative entry, so it is the one value here that lowers
          /// likability.
          /// </summary>
          public static readonly int BAD_PRESENT    = -50; // vs 嫌いなもの
          public static readonly int PARTICIPATE_FESTIVAL = 50; //「げろ玉探し」参加
        }

        /// <summary>
        /// 隔離値(野生動物用)
        /// </summary>
        public static readonly int[] WILD_ANIMAL_THRESHOLDS = new[]{ 0, 100, 200, 400, 700, 1100, 1700, 2600, 3800, 5000 }; //※好感度レベルは10段階
      }
    }

    /// <summary>
    /// コロボックル小人
    /// </summary>
    public static class Korobokkur
    {
      /// <summary>
      /// After KorobokkurRed (126) come plain numbers 127 to 130 with no Id member; GetAssistType
      /// and GetAssistWorkAIId list the same five ids in the same order.
      /// </summary>
      public static readonly int[] NPC_IDS = new int[]
      {
        (int)Define.Character.Id.KorobokkurRed,
        127,
        128,
        129,
        130,
      };

      /// <summary>
      /// GetAssistDayCount compares with &lt;=, so level 5 is still stage 1 and level 8 still stage
      /// 2.
      /// </summary>
      public static readonly int ASSIST_STAGE1_LIKABILITY_RATE = 5;    //!< アシストステージ1好感度レベル
      public static readonly int ASSIST_STAGE2_LIKABILITY_RATE = 8;  //!< アシストステージ2好感度レベル

      public static readonly int ASSIST_STAGE1_DAY_COUNT = 2;  //!< アシストステージ1日数
      public static readonly int ASSIST_STAGE2_DAY_COUNT = 4;  //!< アシストステージ2日数
      public static readonly int ASSIST_STAGE3_DAY_COUNT = 7;  //!< アシストステージ3日数
      
      public static readonly int REDUCE_ASSIST_LIKABILITY_VALUE = 120;  // アシスト中に農場から出た時、好感度から下がる値

      /// <summary>
      /// Each of the five Korobokkur ids gets its own AssistType; any other id returns
      /// AssistType.None.
      /// </summary>
      public static AssistType GetAssistType( int npc_id )
      {
        switch( npc_id ) {
          case (int)Define.Character.Id.KorobokkurRed         : return AssistType.CropWork;                 // 畑の世話
          case 127                                            : return AssistType.FeedingToHen;             // 鶏のエサやり
          case 128                                            : return AssistType.HarvestWorkOfHen;         // 鶏の収穫作業
          case 129                                            : return AssistType.FeedingToCowAndSheep;     // 牛・羊のエサやり
          case 130                                            : return AssistType.HarvestWorkOfCowAndSheep; // 牛・羊の収穫作業
          default: return AssistType.None;
        }
      }
      
      /// <summary>
      /// Every listed id starts at work index 2; ids 127 and 128 add the level of building 122, ids
      /// 129 and 130 the level of building 121, and KorobokkurRed reads no building. Those four ids
      /// go through UserManager.Instance.User.Farm, which therefore has to be set up before the
      /// call.
      /// </summary>
      public static int GetAssistWorkAIId( int npc_id )
      {
        int work_index = 0;
        BuildingModel barn_model = null;
        
        switch( npc_id ) 
        {
          case (int)Define.Character.Id.KorobokkurRed:
          {
            work_index = 2;
            break;
          }
          case 127:
          {
            work_index = 2;
            barn_model = UserManager.Instance.User.Farm.GetBuildingModel( 122 );
            break;
          }
          case 128:
          {
            work_index = 2;
            barn_model = UserManager.Instance.User.Farm.GetBuildingModel( 122 );
            break;
          }
          case 129: 
          {
            work_index = 2;
            barn_model = UserManager.Instance.User.Farm.GetBuildingModel( 121 );
            break;
          }
          case 130: 
          {
            work_index = 2;
            barn_model = UserManager.Instance.User.Farm.GetBuildingModel( 121 );
            break;
          }
          default:
            // Unlisted ids return -1 before any farm access.
            return -1;
        }
        
        // A null building model leaves the index at 2.
        if( barn_model != null )
        {
          // 建物のレベルを AI に加算
          work_index += barn_model.Level;
        }
        
        // E.g. npc 129 with building 121 at level 3 gives index 5 and AI id 129 × 1000 + 5 =
        // 129005; the index part stays distinct only while below 1000.
        return Character.Npc.AI.GetAIId( npc_id, work_index );
      }

      /// <summary>
      /// AssistType.None and any undefined cast value return -1.
      /// </summary>
      public static int GetAssistTypeTextId( Character.Korobokkur.AssistType type )
      {
        switch( type )
        {
          case Character.Korobokkur.AssistType.CropWork:                    return Text.UI.ID_1207_0001;
          case Character.Korobokkur.AssistType.FeedingToHen:                return Text.UI.ID_1207_0002;
          case Character.Korobokkur.AssistType.HarvestWorkOfHen:            return Text.UI.ID_1207_0003;
          case Character.Korobokkur.AssistType.FeedingToCowAndSheep:        return Text.UI.ID_1207_0004;
          case Character.Korobokkur.AssistType.HarvestWorkOfCowAndSheep:    return Text.UI.ID_1207_0005;
          default: return -1;
        }
      }
      
      /// <summary>
      /// Up to level 5 gives 2 days, 6 to 8 gives 4, and 9 or more gives 7; e.g. 8 gives 4 and 9
      /// gives 7, and negative input falls into the first branch.
      /// </summary>
      public static int GetAssistDayCount( int likability_rate )
      {
        if( likability_rate <= ASSIST_STAGE1_LIKABILITY_RATE ) {
          return ASSIST_STAGE1_DAY_COUNT;
        } 
        else if( likability_rate <= ASSIST_STAGE2_LIKABILITY_RATE ) {
          return ASSIST_STAGE2_DAY_COUNT;
        }
        return ASSIST_STAGE3_DAY_COUNT;
      }
      
      public enum AssistType
      {
        /// <summary>
        /// With None at -1, CropWork is 0 and the rest follow by position.
        /// </summary>
        None = -1,
        CropWork,  // 畑の世話
        FeedingToHen,  // 鶏のエサやり
        HarvestWorkOfHen,  // 鶏の収穫作業
        FeedingToCowAndSheep,  // 牛・羊のエサやり
        HarvestWorkOfCowAndSheep,  // 牛・羊の収穫作業
      }
    }

    /// <summary>
    /// スタミナ
    /// </summary>
    public static class Stamina
    {
      public static readonly int DEFAULT_MAX      = 100;
      public static readonly float TIREDNESS_RATE = 0.4f;
      public static readonly int RECOVERY_SLEEP_PER_HOUR = 100; // 1時間睡眠時の回復量

      /// <summary>
      /// 回復レート
      /// </summary>
      public static class RecoveryRate
      {
        public static readonly float LATE_NIGHT = 1.0f;
        public static readonly float MIDNIGHT = 1.0f;
        public static readonly float DAWN = 1.0f;
      }
    }

    /// <summary>
    /// クエスト
    /// </summary>
    public static class Quest
    {
      public static readonly int MAX = 3; // クエスト一のNPCあたり最大数
      public static readonly int VALID_TERM = 14; // クエスト指定日までの日数
      public static readonly int INTERVAL = 7; // クエスト再依頼までの指定的期間（この期間は再依頼されない）
      public static readonly int OCCURRENCE_PROBABILTY = 5; // クエスト発生確率
    }

    /// <summary>
    /// まばたきの定数
    /// </summary>
    public static class Blink
    {
      public static readonly float TO_OPEN_TIME_MIN = 0.05f; // 開く状態に遷移する秒数(最小)
      public static readonly float TO_OPEN_TIME_MAX = 0.2f; // 開く状態に遷移する秒数(最大)
      public static readonly float TO_CLOSE_TIME_MIN = 2.0f; // 閉じる状態に遷移する秒数(最小)
      public static readonly float TO_CLOSE_TIME_MAX = 5.0f; // 閉じる状態に遷移する秒数(最大)
      public static readonly float FAST_BLINK_PROBABILITY = 20.0f; // 開く状態に遷移するときにランダムで早く開く確率 (0.0f〜100.0f)
      public static readonly float CLOSED_TEXTURE_OFFSET = 0.5f; // 目を閉じているUV座標をスキンメッシュに適用する時の差分
      public static readonly string EYE_MESH_NAME = "msh_eye"; // 目テクスチャの腱モデル名
    }

    /// <summary>
    /// 表情
    /// </summary>
    public static class Face
    {
      public enum TypeEnum
      {
        Default,    //!< デフォルト
        Angry,      //!< 怒り
        Free1,
        Free2,
        /// <summary>
        /// Length is 4, the count of expression members before it.
        /// </summary>
        Length,
      }
      public static readonly string MOUTH_MESH_NAME = "msh_mouth"; // 口テクスチャのモデル名
    }
  }
}
