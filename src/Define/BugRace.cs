using UnityEngine;

namespace Define
{
	/// <summary>
	/// バグレース
	/// </summary>
	public static class BugRace 
	{
		/// <summary>
		/// キャラクターの種類
		/// </summary>
		public enum CharacterEnum
		{
			Ranti,

			Gyaian,

			Ken,

			Nobita,

			/// <summary>
			/// length equals the number of characters (4) and can size arrays. None = -1 is outside
			/// that range.
			/// </summary>
			length,
			None = -1,
		}
		
		/// <summary>
		/// ゲームの進行の状態
		/// </summary>
		public enum StateEnum
		{
			// カウントダウン
			CountDown,

			// プレイ中
			Play,

			// 結果
			Result,

			// 結果表示
			ResultUI,

			/// <summary>
			/// Length is the count of states before it (4). New states must go above it.
			/// </summary>
			Length,
			None = -1,
		};
		
		/// <summary>
		/// プレイヤーの状態
		/// </summary>
		public enum PlayerStateEnum
		{
			// 左足
			LeftLeg,

			// 右足
			RightLeg,
			
			// セットアップ
			Setup,

			// ターボ
			Turbo,

			// コマンド選択中
			Input,

			// できないとき
			Miss,
			
			Length,
			None = -1,
		}
		
		/// <summary>
		/// 相手の状態
		/// </summary>
		public enum EnemyStateEnum
		{
			// 入力した
			Input,
			
			// 移動
			Move,
			
			// ターボ
			Turbo,

			// 止まる
			Lock,

			// カウントダウン
			CountDown,

			// ゴール
			Goal,

			Length,
			None = -1,
		}
		
		/// <summary>
		/// 相手のAIの状態
		/// </summary>
		public enum EnemyAIStateEnum
		{
			Weak,

			Normal,

			Strong,

			Length,
			None = -1,
		}
	
		/// <summary>
		/// コマンドの種類
		/// </summary>
		public enum CommandPatternEnum
		{
			Pattern1,
			
			Pattern2,
			
			Pattern3,
			
			Pattern4,

			Pattern5,

			Pattern6,

			Pattern7,

			Pattern8,

			/// <summary>
			/// Length (8) must match the number of cases in GetCommandPattern.
			/// </summary>
			Length,

			None = -1,
		}

		// 走る時のコマンドの形
		public static readonly int[] LEG_COMMAND1 = new int[] { 3, 3, 7, 4 };
		/// <summary>
		/// Patterns 3 and 5 hold the same values, and so do patterns 4 and 6.
		/// </summary>
		public static readonly int[] LEG_COMMAND2 = new int[] { 4, 4, 8, 3 };
		public static readonly int[] LEG_COMMAND3 = new int[] { 4, 7, 3, 3 };
		public static readonly int[] LEG_COMMAND4 = new int[] { 3, 8, 4, 4 };
		public static readonly int[] LEG_COMMAND5 = new int[] { 4, 7, 3, 3 };
		public static readonly int[] LEG_COMMAND6 = new int[] { 3, 8, 4, 4 };
		public static readonly int[] LEG_COMMAND7 = new int[] { 3, 9, 8, 10 };
		public static readonly int[] LEG_COMMAND8 = new int[] { 8, 9, 7, 4 };

		/// <summary>
		/// コマンドパターンを取得する
		/// </summary>
		public static int[] GetCommandPattern(int pattern){
			// The shared static arrays are returned by reference, so a caller that writes into the
			// result changes the pattern for every later call.
			switch(pattern){

			case (int)CommandPatternEnum.Pattern1:
				return LEG_COMMAND1;

			case (int)CommandPatternEnum.Pattern2:
				return LEG_COMMAND2;

			case (int)CommandPatternEnum.Pattern3:
				return LEG_COMMAND3;

			case (int)CommandPatternEnum.Pattern4:
				return LEG_COMMAND4;

			case (int)CommandPatternEnum.Pattern5:
				return LEG_COMMAND5;

			case (int)CommandPatternEnum.Pattern6:
				return LEG_COMMAND6;

			case (int)CommandPatternEnum.Pattern7:
				return LEG_COMMAND7;

			case (int)CommandPatternEnum.Pattern8:
				return LEG_COMMAND8;


			// Any value outside 0..7, including None, returns null, so callers must check for it.
			default:
				return null;
			}

		}
		
		// バグレースの対戦相手
		public static readonly int RANTI_BUGRACE_PATTERN_ID = 100;
		public static readonly int GYAIAN_BUGRACE_PATTERN_ID = 101;
		public static readonly int KEN_BUGRACE_PATTERN_ID = 102;
				
		// キャラクター選択の絵に使うID
		public static readonly int NOBITA_SPRITE_ID = 201041000;
		public static readonly int RANTI_SPRITE_ID = 201041050;
		public static readonly int GYAIAN_SPRITE_ID = 201041030;
		public static readonly int KEN_SPRITE_ID = 201041100;
		
		
		/// <summary>
		/// 移動の早さ
		/// </summary>
		public static readonly float MOVE_SPEED = 0.2f;

		/// <summary>
		/// 移動量
		/// </summary>
		public static readonly float MOVEMENT = 0.2f;

		/// <summary>
		/// ターボ移動の早さ
		/// </summary>
		public static readonly float TURBO_SPEED = 1.0f;

		/// <summary>
		/// バグが進める限界
		/// </summary>
		public static readonly float MOVE_LIMIT = 2.4f;
		
		/// <summary>
		/// 相手の移動量
		/// </summary>
		public static readonly float ENEMY_MOVEMENT = 0.5f;

		/// <summary>
		/// 移動のベクトル
		/// </summary>
		public static readonly Vector3 MOVE_VECTOR = new Vector3(1f, 0f, 0f);

		/// <summary>
		/// コマンドの最大数
		/// </summary>
		public static readonly int COMMAND_MAX = 4;

		/// <summary>
		/// ターボの使用回数
		/// </summary>
		public static readonly int TURBO_COUNT = 3;
		
		/// <summary>
		/// コース距離
		/// </summary>
		public static readonly float COURSE_LENGTH = 200f;

		/// <summary>
		/// コマンドの範囲
		/// </summary>
		public static readonly int PATTERN_RANGE_MIN = 0;
		/// <summary>
		/// Together with MIN this gives the range 0..3, which covers only Pattern1 to Pattern4.
		/// </summary>
		public static readonly int PATTERN_RANGE_MAX = 3;

		/// <summary>
		/// 使えるボタンの色と使えないボタンの色
		/// </summary>
		public static readonly Color ACTIVE_BUTTON_COLOR = Color.white;
		/// <summary>
		/// 128/255 is about 0.502, a mid grey at full alpha.
		/// </summary>
		public static readonly Color DEACTIVE_BUTTON_COLOR = new Color(128 / 255f, 128 / 255f, 128 / 255f, 1f);

		/// <summary>
		/// トークランダムの範囲
		/// </summary>
		public static readonly int RANDOM_RANGE_MIN = 1;
		/// <summary>
		/// A 1..100 range lets talk chances be read as percentages.
		/// </summary>
		public static readonly int RANDOM_RANGE_MAX = 100;

		/// <summary>
		/// トーク種類
		/// </summary>
		public enum TalkTypeEnum{
			Normal,
			Turbo,
			Miss,
			Length,
			None = -1,
		}

		/// <summary>
		/// 応援ウィンドウを表示する間隔
		/// </summary>
		public static readonly float TALK_WINDOW_POP_TIME = 1.0f;

		/// <summary>
		/// パターンのランダム範囲
		/// </summary>
		public static readonly int TALK_PATTERN_MIN = 0;
		/// <summary>
		/// Together with MIN this gives patterns 0..2.
		/// </summary>
		public static readonly int TALK_PATTERN_MAX = 2;

		/// <summary>
		/// アイコンの上下する位置
		/// </summary>
		public static readonly Vector3 ICON_OFFSET = new Vector3(0f, 0.15f, 0f);
		public static readonly float ICON_SPEED = 2f;
		public static readonly float ICON_MOVE_WIDTH = 0.1f;

		/// <summary>
		/// コマンドミスくじ
		/// </summary>
		public static readonly int COMMAND_MISS_LOTTERY_COUNT = 3;

		/// <summary>
		/// カメラオフセット
		/// </summary>
		public static readonly Vector3 CAMERA_OFFSET = new Vector3(0f, 1f, 0f);

		/// <summary>
		/// ミスして滞在する時間
		/// </summary>
		public static readonly float MISS_STAY_TIME = 1.0f;

		/// <summary>
		/// カウントダウンが始まる時間
		/// </summary>
		public static readonly float BEGIN_START_TIME = 2f;
		
		/// <summary>
		/// 説明画面の開始位置のオフセット
		/// </summary>
		public static readonly Vector3 TUTORIAL_START_POSITION_OFFSET = new Vector3(10.25f, 0f, 0f);
		
		/// <summary>
		/// 説明画面のコース長さ
		/// </summary>
		public static readonly float TUTORIAL_COURSE_LENGTH = 100f;

		/// <summary>
		/// 移動していない事を示す値
		/// </summary>
		public static readonly float MOVE_ANIMATION_OFFSET = 0.01f;

		/// <summary>
		/// 移動アニメーションの回転の角度
		/// </summary>
		public static readonly float MOVE_ANIMATION_ANGLE = 1f;

		/// <summary>
		/// ターボUIのアニメーションの早さ
		/// </summary>
		public static readonly float TURBO_UI_ANIMATION_SPEED = 3f;

		/// <summary>
		/// ゴールできなかった時のターン数の追加時間
		/// </summary>
		public static readonly float COULD_NOT_GOAL_ENEMY_TIME_EXTEND = 0.125f;
		
		/// <summary>
		/// ゴールできなかった時のゴールまでの距離の追加時間
		/// </summary>
		public static readonly float COULD_NOT_GOAL_DISTANCE_EXTEND = 0.25f;
	}
}
