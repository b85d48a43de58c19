using UnityEngine;

namespace Define{
	/// <summary>
	/// LineNum has no Length or None. Its three values, 0 to 2, map to the starting lanes.
	/// </summary>
	public static class HorseRace {

		/// <summary>
		/// 最初の馬の位置
		/// </summary>
		public enum LineNum{
			Left = 0,
			Center,
			Right,
		}

		/// <summary>
		/// プレイヤーの状態
		/// </summary>
		public enum PlayerStateEnum{
			Idle = 0,

			Run,

			Accelerate,

			Decelerate,

			Jump,

			MoveRight,
			
			MoveLeft,

			Stop,

			Length,

			None = -1,
		}

		/// <summary>
		/// 馬の状態（PlayerStateEnum と同じ値）
		/// </summary>
		public enum HorseStateEnum{
			Idle = (int)PlayerStateEnum.Idle,
			Run = (int)PlayerStateEnum.Run,
			Acc = (int)PlayerStateEnum.Accelerate,
			Dec = (int)PlayerStateEnum.Decelerate,
			Jump = (int)PlayerStateEnum.Jump,
			MoveR = (int)PlayerStateEnum.MoveRight,
			MoveL = (int)PlayerStateEnum.MoveLeft,
			Stop = (int)PlayerStateEnum.Stop,
		}

		/// <summary>
		/// 馬の状態の遷移先（PlayerStateEnum と同じ値）. Caught in the crowd the horse slows down,
		/// a carrot speeds it up, and at the goal it stops.
		/// </summary>
		public enum AnimalState{
			Run = (int)PlayerStateEnum.Run,
			InTheCrowd = (int)PlayerStateEnum.Decelerate,
			BoostStatusUp = (int)PlayerStateEnum.Accelerate,
			Jump = (int)PlayerStateEnum.Jump,
			MoveRight = (int)PlayerStateEnum.MoveRight,
			MoveLeft = (int)PlayerStateEnum.MoveLeft,
			Result = (int)PlayerStateEnum.Stop,
		}

		/// <summary>
		/// ゲームの状態
		/// </summary>
		public enum StateEnum{
			Difficulty = 0,

			CountDown,

			Play,

			Result,

			ResultUI,

			/// <summary>
			/// Difficulty comes first (0), before CountDown, unlike the other games' state enums.
			/// </summary>
			Length,

			None = -1,

		}

		/// <summary>
		/// 邪魔馬の強さ
		/// </summary>
		public enum StrengthEnum{
			Weak = 0,

			Normal,

			Strong,

			Length,

			None = -1,
		}

		/// <summary>
		/// 当たった時のエフェクトID
		/// </summary>
		public static readonly int HIT_EFFECT_ID = 500020000;
	}
}
