using UnityEngine;

namespace Define
{
	/// <summary>
	/// 射撃の値定義
	/// </summary>
	public static class Shooting
	{
		/// <summary>
		/// ゲームの進行の状態
		/// </summary>
		public enum StateEnum
		{
			CountDown,
			
			Play,

			Bonus,
			
			Result,
			
			ResultUI,
			
			/// <summary>
			/// Length is the count of states (5) and None = -1 lies outside it.
			/// </summary>
			Length,
			None = -1,
		}

		/// <summary>
		/// ターゲットの種類
		/// </summary>
		public enum TargetEnum{
			Normal,
			Penalty,
			Bonus,
			BonusTime,
			Length,
			None = -1,
		}

		/// <summary>
		/// ターゲットにつかうボタンの種類
		/// </summary>
		public enum TargetButtonEnum{
			R,
			X,
			L,
			ZR,
			ZL,
			A,
			B,
			Y,
			Up,
			Down,
			Right,
			Left,
			/// <summary>
			/// None here is the last member (12), not -1 as in the other enums.
			/// </summary>
			None,
		}

		/// <summary>
		/// ポップの上限
		/// </summary>
		public static readonly int POP_UP_COUNT_MAX = 40;

		/// <summary>
		/// ターゲットIDのうちノーマルのもの(カード入りと衝突しないよう100から)
		/// </summary>
		public static readonly int TARGET_A_ID = 100;
		/// <summary>
		/// The normal target IDs run 100 to 102 so they stay clear of the lower IDs.
		/// </summary>
		public static readonly int TARGET_X_ID = 101;
		public static readonly int TARGET_Y_ID = 102;

		/// <summary>
		/// ボーナスターゲットのポップ数の最大
		/// </summary>
		public static readonly int BONUS_TARGET_MAX = 3;

		/// <summary>
		/// ターゲットの数(中央,クルクル左,クルクル右)
		/// </summary>
		public static readonly int TARGET_COUNT_MAX = 3;

		/// <summary>
		/// ボーナスターゲットのアトラス
		/// </summary>
		public static readonly int BONUS_TARGET_ATLASID = 20401;

		/// <summary>
		/// ボーナスターゲットのスプライトID
		/// </summary>
		public static readonly int BONUS_TARGET_SPRITEID = 4001003;

		/// <summary>
		/// 確率の最大と最小
		/// </summary>
		public static readonly int PROBABILITY_MIN = 1;
		/// <summary>
		/// Together with MIN this gives a 1..10 draw. For example, PENALTY_LOTTERY 2 means two
		/// draws for the penalty target.
		/// </summary>
		public static readonly int PROBABILITY_MAX = 10;

		/// <summary>
		/// 確率による各ターゲットのくじ引き回数
		/// </summary>
		public static readonly int PENALTY_LOTTERY = 2;			// ペナルティ
		public static readonly int BONUS_LOTTERY = 1;			// ボーナス

		/// <summary>
		/// ボーナス開始のポップ数
		/// </summary>
		public static readonly int BONUS_POP_START = 5;

		/// <summary>
		/// ボーナス時間の時の最大ポップ数
		/// </summary>
		public static readonly int BONUS_SHOOT_MAX = 5;
		
		/// <summary>
		/// 一定数の何Popにボーナス出現抽選をするか
		/// </summary>
		public static readonly int BONUS_TARGET_RANDOM_RANGE_MIN = 0;	// 最小値(この回数になったら途中に必ず出現する)
		/// <summary>
		/// The range 0..2 sets how many pops pass before the bonus target is drawn. The minimum 0
		/// means it can appear at once.
		/// </summary>
		public static readonly int BONUS_TARGET_RANDOM_RANGE_MAX = 2;	// 最大値
		
		/// <summary>
		/// ヒットエフェクトのID
		/// </summary>
		public static readonly int HIT_EFFECT_ID = 200500020;

		/// <summary>
		/// ボーナスターゲットのポップ秒数
		/// </summary>
		public static readonly float BONUS_TIME = 10f;

		/// <summary>
		/// ペナルティタイムの増えた時間(加算時間)
		/// </summary>
		public static readonly float PENALTY_TIME_INCREMENT = 3f;

		/// <summary>
		/// 何秒ごとにターゲットをポップさせるか
		/// </summary>
		public static readonly float POP_TIME = 2f;

		/// <summary>
		/// ボーナスターゲットのポップ時間
		/// </summary>
		public static readonly float BONUS_POP_TIME = 1f;
		
		/// <summary>
		/// ターゲットにぶつかった時に表示する時間
		/// </summary>
		public static readonly float DAMAGE_POP_TIME = 1f;

		/// <summary>
		/// プレイの時間
		/// </summary>
		public static readonly float PLAY_TIME = 60f;

		/// <summary>
		/// ターゲットの位置のランダムの倍率
		/// </summary>
		public static readonly float RANDOM_RANGE_MIN = 0.8f;
		/// <summary>
		/// The position is multiplied by a factor between 0.8 and 1.5.
		/// </summary>
		public static readonly float RANDOM_RANGE_MAX = 1.5f;

		/// <summary>
		/// どのターゲットもぶつからなかった場合に表示する着弾エフェクトのオフセット
		/// </summary>
		public static readonly Vector3 FIRE_EFFECT_OFFSET = new Vector3(0.4f, -0.25f, 0f);
		
		/// <summary>
		/// くるくる左着弾IDターゲット
		/// </summary>
		public static readonly int LEFTBACK_TARGET_ID = 2;
		/// <summary>
		/// IDs 0 to 4 are center, left front, left back, right back and right front. They are not
		/// in spatial order, so keep these pairings.
		/// </summary>
		public static readonly int LEFTFRONT_TARGET_ID = 1;

		/// <summary>
		/// 中央着弾IDターゲット
		/// </summary>
		public static readonly int CENTER_TARGET_ID = 0;

		/// <summary>
		/// くるくる右着弾IDターゲット
		/// </summary>
		public static readonly int RIGHTBACK_TARGET_ID = 3;
		public static readonly int RIGHTFRONT_TARGET_ID = 4;
	}
}
