using UnityEngine;
using System.Collections.Generic;

namespace Define
{
	/// <summary>
	/// トレジャー関連の定義値
	/// </summary>
	public static class Treasure
	{
		/// <summary>
		/// ゲームの進行の状態
		/// </summary>
		public enum StateEnum
		{
			/// <summary>カウントダウン状態</summary>
			CountDown = 1 << 0,
			/// <summary>プレイ中状態</summary>
			Play = 1 << 1,
			/// <summary>結果表示状態</summary>
			Result = 1 << 2,
			/// <summary>発掘中状態</summary>
			Interval = 1 << 3,
			/// <summary>発掘状態</summary>
			Dig = 1 << 4,
			/// <summary>ホイッスル状態</summary>
			Whistle = 1 << 5,
			/// <summary>アイテム表示状態</summary>
			Show = 1 << 6,
			/// <summary>結果UI表示状態</summary>
			ResultUI = 1 << 7,
			/// <summary>レングス</summary>
			Length = (1 << 7) + 1,

			/// <summary>
			/// None = -1 has every bit set, so it matches any mask test. Check for it before
			/// testing flags.
			/// </summary>
			None = -1,
		}


		/// <summary>
		/// 出現アイテムの種類
		/// </summary>
		public enum BornEnum
		{
			/// <summary>どんぐり</summary>
			Common,
			/// <summary>銅アクセサリー</summary>
			Copper,
			/// <summary>銀アクセサリー</summary>
			Silver,
			/// <summary>金アクセサリー</summary>
			Gold,
			/// <summary>レングス</summary>
			Length,
			
			/// <summary>
			/// Length is the count of item kinds (4), and None has its own entry in the sprite and
			/// score tables.
			/// </summary>
			None = -1,
		}

		/// <summary>
		/// アイテムアイコンスプライトIDテーブル
		/// </summary>
		private static readonly Dictionary<BornEnum, int> BornItemSpriteIDTable = new Dictionary<BornEnum, int>
		{
			/// <summary>どんぐり</summary>
			{ BornEnum.Common, 201160010},
			/// <summary>銅片</summary>
			{ BornEnum.Copper, 201160020},
			/// <summary>銀片</summary>
			{ BornEnum.Silver, 201160030},
			/// <summary>金片</summary>
			{ BornEnum.Gold, 201160040},
			/// <summary>エラー</summary>
			{ BornEnum.None, -1},
		};

		/// <summary>
		/// アイテムスコアｱｲｺﾝ選択処理
		/// </summary>
		public static int GetBornItemSpriteID(BornEnum key){
			// Every member, including None, has a table entry, so the fallback 0 is reached only
			// by undefined casts.
			return SystemUtility.GetValue<BornEnum, int>(BornItemSpriteIDTable, key, 0);
		}

		/// <summary>
		/// 出現アイテムにより出るスコアの値
		/// </summary>
		private static readonly Dictionary<BornEnum, int> BornScoreTable = new Dictionary<BornEnum, int>
		{
			/// <summary>どんぐり</summary>
			{ BornEnum.Common, 10},
			/// <summary>銅片</summary>
			{ BornEnum.Copper, 20},
			/// <summary>銀片</summary>
			{ BornEnum.Silver, 50},
			/// <summary>金片</summary>
			{ BornEnum.Gold, 250},
			/// <summary>エラー</summary>
			{ BornEnum.None, 0},
		};

		/// <summary>
		/// アイテムスコア選択処理
		/// </summary>
		public static int GetBornScore(BornEnum key){
			// The scores are 10, 20, 50 and 250, with None giving 0.
			return SystemUtility.GetValue<BornEnum, int>(BornScoreTable, key, 0);
		}

		/// <summary>
		/// 出現アイテムSEﾃｰﾌﾞﾙ
		/// </summary>
		private static readonly Dictionary<BornEnum, int> BornSeTable = new Dictionary<BornEnum, int>
		{
			/// <summary>通常アイテム</summary>
			{ BornEnum.Common, -1},
			/// <summary>銅製アイテム</summary>
			{ BornEnum.Copper, 9000500},
			/// <summary>銀製アイテム</summary>
			{ BornEnum.Silver, 9000600},
			/// <summary>金製アイテム</summary>
			{ BornEnum.Gold, 2004100},
		};
		
		/// <summary>
		/// 出現アイテムSE選択処理
		/// </summary>
		public static int GetBornSe(BornEnum key){			
			// None has no SE entry, so it returns -1 through the ContainsKey check, the same as
			// Common's stored -1.
			return BornSeTable.ContainsKey(key) ? SystemUtility.GetValue<BornEnum, int>(BornSeTable, key, 0) : -1;
		}

		/// <summary>
		/// プレイの時間
		/// </summary>
		public static readonly float PLAY_TIME = 50f;

		/// <summary>
		/// 発掘アイテム
		/// </summary>
		public static readonly int DIG_ITEM_ID = Item.ID_HOE;

		/// <summary>
		/// 呼び笛アイテムID
		/// </summary>
		public static readonly int WHISTLE_ITEM_ID = Item.ID_CATTLE_BELL;

		/// <summary>
		/// フェードする時間
		/// </summary>
		public static readonly float FADE_TIME = 0.5f;

		/// <summary>
		/// カウントダウンを行う状態
		/// </summary>
		public static readonly int COUNT_TIME_STATE
			= (int)(StateEnum.Play)
			| (int)(StateEnum.Dig)
			| (int)(StateEnum.Whistle);

		/// <summary>
		/// 主人公の移動終了位置へのオフセット
		/// </summary>
		public static readonly Vector3 DESTINATION_OFFSET = new Vector3(0.5f, 0f, 0.5f);

		/// <summary>
		/// 各アイテム出現確率
		/// </summary>
		public static readonly int GOLD_BORN_MAX = 1;
		/// <summary>
		/// These maxima give 1 gold, 3 silver, 5 copper and 30 common, for 39 items on a field of
		/// 300 chips.
		/// </summary>
		public static readonly int SILVER_BORN_MAX = 3;
		public static readonly int COPPER_BORN_MAX = 5;
		public static readonly int COMMON_BORN_MAX = 30;

		/// <summary>
		/// 探知半径（対銀アクセサリー）
		/// </summary>
		public static readonly int SILVER_RADIUS = 2;

		/// <summary>
		/// 探知半径（対銅アクセサリー）
		/// </summary>
		public static readonly int COPPER_RADIUS = 3;

		/// <summary>
		/// 探知半径
		/// </summary>
		public static readonly int MAXIMUM_RADIUS = 3;
		/// <summary>
		/// The radii shrink from 3 to 1. Silver uses 2 and copper uses 3, matching MEDIUM and
		/// MAXIMUM.
		/// </summary>
		public static readonly int MEDIUM_RADIUS = 2;
		public static readonly int MINIMUM_RADIUS = 1;

		/// <summary>
		/// プレイヤーの初期位置
		/// </summary>
		public static readonly Vector3 PLAYER_DEFAULT_POS = new Vector3(-26.7f, 0f, -29.8f);

		/// <summary>
		/// ポチの初期位置
		/// </summary>
		public static readonly Vector3 DOG_DEFAULT_POS = new Vector3(-24.6f, 0f, -31f);		

		/// <summary>
		/// 発掘エフェクトID
		/// </summary>
		public static readonly int DIG_EFFECT_ID = 200010000;

		/// <summary>
		/// フィールド幅
		/// </summary>
		public static readonly int FIELD_WIDTH = 20;

		/// <summary>
		/// フィールド高さ
		/// </summary>
		public static readonly int FIELD_HEIGHT = 15;

		/// <summary>
		/// グラウンド最大チップ数
		/// </summary>
		public static readonly int GROUND_CHIP_MAX = FIELD_WIDTH * FIELD_HEIGHT;

		/// <summary>
		/// 好感度のレベル
		/// </summary>
		public static readonly int AFFECTION_LOW = 5;
		/// <summary>
		/// LOW 5 and MID 10 act as thresholds on the affection value.
		/// </summary>
		public static readonly int AFFECTION_MID = 10;

		/// <summary>
		/// 発掘を行うのに必要なチェーン数
		/// </summary>
		public static readonly int USE_HOE_AND_SUBMIT_BUTTON = 12;

		/// <summary>
		/// ホイッスルを行うのに必要なチェーン数
		/// </summary>
		public static readonly int USE_WHISTLE_BUTTON = 29;

		/// <summary>
		/// インターバルの時間
		/// </summary>
		public static readonly float INTERVAL_TIME = 1.5f;

		/// <summary>
		/// 発掘効果音ID
		/// </summary>
		public static readonly int DIG_SE_ID = 2000100;

		/// <summary>
		/// ホイッスル効果音ID
		/// </summary>
		public static readonly int WHISTLE_SE_ID = 2003800;

		/// <summary>
		/// 獲得アイテム表示時間
		/// </summary>
		public static readonly float GET_ICON_SHOW_TIME = 2f;
	}
}
