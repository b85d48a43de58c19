using UnityEngine;

namespace Define{
	/// <summary>
	/// スイカ割りの定義値
	/// </summary>
	public static class Watermelon {
		/// <summary>
		/// ゲームの進行の状態
		/// </summary>
		public enum StateEnum
		{
			// カウントダウン
			CountDown,

			// プレイ中
			Play,
			
			// ボーナス中
			Bonus,

			// 結果
			Result,
			
			// 結果表示
			ResultUI,
			
			/// <summary>
			/// Length is 5. New states must be added above it.
			/// </summary>
			Length,
			None = -1,
		}

		/// <summary>
		/// スコア文字
		/// </summary>
		public static readonly string SCORE_TEXT = "SCORE:";

		/// <summary>
		/// 開始のカウントダウンの値
		/// </summary>
		public static readonly int COUNT_TIME = 4;

		/// <summary>
		/// スイカのアイテムID
		/// </summary>
		public static readonly int WATERMELON_ITEM_ID = 3000203;

		/// <summary>
		/// チャージ時間
		/// </summary>
		public static readonly int CHARGEING_TIME = 1;

		/// <summary>
		/// 順当にスイカを割れた場合の得点
		/// </summary>
		public static readonly int NORMAL_SCORE = 100;

		/// <summary>
		/// 金色のスイカを割れた場合の得点
		/// </summary>
		public static readonly int GOLD_SCORE = 1000;

		/// <summary>
		/// 割れた時にコンボが繋がるか
		/// </summary>
		public static readonly int COMBO_EXTEND = 2;

		/// <summary>
		/// 倍率の増加数
		/// </summary>
		public static readonly int MAGNIFICATION_UP = 20;

		/// <summary>
		/// コンボが開始したとみなす数
		/// </summary>
		public static readonly int COMBO_START = 2;

		/// <summary>
		/// 金色スイカが出る確率
		/// </summary>
		public static readonly int GOLD_WATERMELON_POP = 10;
		
		/// <summary>
		/// 金色スイカの抽選ID（一つだけあればいい）
		/// </summary>
		public static readonly int GOLD_WATERMELON_ID = 10;

		/// <summary>
		/// 爆弾の爆発時間
		/// </summary>
		public static readonly float EXPLOSION_TIME = 5f;

		/// <summary>
		/// 爆発範囲半径
		/// </summary>
		public static readonly float EXPLOSION_RADIUS = 3f;

		/// <summary>
		/// リポップ時間
		/// </summary>
		public static readonly float REPOP_TIME = 1f;

		/// <summary>
		/// プレイの時間
		/// </summary>
		public static readonly float PLAY_TIME = 120f;

		/// <summary>
		/// コンボが繋がる時間制限
		/// </summary>
		public static readonly float COMBO_TIME_LIMIT = 5f;

		/// <summary>
		/// 当たったと判定する距離
		/// </summary>
		public static readonly float DISTANCE = 2f;

		/// <summary>
		/// 爆弾の出現位置オフセット
		/// </summary>
		public static readonly float TIME_BOMB_OFFSET = 0.5f;

		/// <summary>
		/// 混乱時間
		/// </summary>
		public static readonly float CONFUSION_TIME = 3f;

		/// <summary>
		/// 爆発速度
		/// </summary>
		public static readonly float BOMB_SPEED = 3f;

		/// <summary>
		/// 止まる範囲の距離
		/// </summary>
		public static readonly float STOP_DISTANCE = 0.8f;

		/// <summary>
		/// 結果が良い時の値
		/// </summary>
		public static readonly int RESULE_GOOD_SCORE = 7000;

		/// <summary>
		/// 命中時スプラッシュエフェクトオフセット
		/// </summary>
		public static readonly float SPLASH_EFFECT_OFFSET = -20f;

		/// <summary>
		/// 命中時エフェクトID
		/// </summary>
		public static readonly int HIT_EFFECT_ID = 200500030;

		/// <summary>
		/// 金スイカ命中時舞うキラキラエフェクト
		/// </summary>
		public static readonly int SHINE_EFFECT_ID = 100010020;

		/// <summary>
		/// スピード変異の最大の状態
		/// </summary>
		public static readonly int SPEED_LEVEL_MAX = 3;

		/// <summary>
		/// ボーナス時間のスピードアップ効果のエフェクトID
		/// </summary>
		public static readonly int SPEED_UP_EFFECT_ID = 200500050;

		/// <summary>
		/// 混乱効果のエフェクトID
		/// </summary>
		public static readonly int CONFUSION_EFFECT_ID = 300140000;

		/// <summary>
		/// スピードアップの倍率
		/// </summary>
		public static readonly float SPEED_UP_RATE = 1.5f;
	}
}
