using UnityEngine;

namespace Define
{
	/// <summary>
	/// 画面系.
	/// </summary>
	public static class Screen
	{
		//! アスペクト比 16 x 9.
		public static readonly float ASPECT = 16.0f / 9.0f;
		//! ワールド座標→スクリーン座標変換係数.
		public static readonly float WORLD_TO_SCREEN_X	= 1.59782f;
		//! ワールド座標→スクリーン座標変換係数.
		public static readonly float WORLD_TO_SCREEN_Y	= 5.5838294f;
		//! ワールド座標→スクリーン座標変換係数.
		public static readonly float WORLD_TO_SCREEN_Y2	= 2.3f;

		//! スクリーン幅.
		public static readonly float SCREEN_WIDTH = 1280.0f;
		//! スクリーン高さ.
		public static readonly float SCREEN_HEIGHT = 720.0f;

		//! スクリーン幅（ハーフ）.
		public static readonly float SCREEN_WIDTH_HALF = SCREEN_WIDTH * 0.5f;
		//! スクリーン高さ（ハーフ）.
		public static readonly float SCREEN_HEIGHT_HALF = SCREEN_HEIGHT * 0.5f;
	}
}
