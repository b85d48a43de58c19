using UnityEngine;

namespace Define
{
	/// <summary>
	/// ミニゲーム共通
	/// </summary>
	public static class MiniGameCommon
	{
		/// <summary>
		/// ミニゲームの種類
		/// </summary>
		public enum MiniGameEnum
		{
			// かけっこ
			BugRace,
			
			// 射撃
			Shooting,
			
			// スイカ
			Watermelon,
			
			// トレジャー
			Treasure,

			// パジャマレース
			HorseRace,

			/// <summary>
			/// length counts the real games (5) because members count up from 0. None = -1 sits
			/// outside 0..length-1.
			/// </summary>
			length,
			None = -1,
		}
		
		/// <summary>
		/// カウントダウンの値
		/// </summary>
		public static readonly int COUNT_DOWN_MAX = 4;

		/// <summary>
		/// おわり後の待機時間
		/// </summary>
		public static readonly float END_STAY_TIME = 2f;

		/// <summary>
		/// 説明画面の再生時間
		/// </summary>
		public static readonly float TUTORIAL_PLAY_TIME = 30f;

		/// <summary>
		/// ランキングの人数（デフォルト値）
		/// </summary>
		public static readonly int RANKING_LENGTH = 3;

		/// <summary>
		/// 移動のコマンドIDﾃｰﾌﾞﾙ
		/// </summary>
		public static readonly int[] MOVE_UP = new int[]{ 43, 47 };
		/// <summary>
		/// Each row holds two command IDs. Only column 0 is used by GetMovementButtons.
		/// </summary>
		public static readonly int[] MOVE_DOWN = new int[]{ 44, 48 };
		public static readonly int[] MOVE_RIGHT = new int[]{ 45, 49 };
		public static readonly int[] MOVE_LEFT = new int[]{ 42, 46 };

		/// <summary>
		/// かけっこで使うボタン
		/// </summary>
		public static int[] GetMovementButtons(){
			// The order is right, down, up, left, which gives 45, 44, 43, 42. Callers that index
			// by position depend on this order.
			return new int[]{MOVE_RIGHT[0], MOVE_DOWN[0], MOVE_UP[0], MOVE_LEFT[0]};
		}

		/// <summary>
		/// 説明画像のリソースパスを取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>リソースパス</returns>
		public static string GetTutorialImageResourcePath(int id){
			// The ID is zero-padded to four digits, so 7 gives "MGTutorialImage_0007". Values over
			// 9999 print in full.
			return string.Format("ui/texture/MiniGameTutorialImage/MGTutorialImage_{0:0000}", id);
		}
	}
}
