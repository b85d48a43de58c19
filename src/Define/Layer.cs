/*
 * Turns the project's physics layer names into layer indices and one-bit masks when the class is
 * first used, then ORs the character and obstacle masks into one combined mask.
 */
using UnityEngine;

namespace Define
{
	/// <summary>
	/// レイヤー
	/// </summary>
	public static class Layer
	{
		/// <summary>
		/// 地面
		/// </summary>
		public static readonly string NAME_GROUND = "Ground";
		/// <summary>
		/// NameToLayer returns -1 for a name missing from the project's layer settings, and 1
		/// &lt;&lt; -1 then gives 1 &lt;&lt; 31, because C# uses only the low five bits of an int
		/// shift count.
		/// </summary>
		public static readonly int INDEX_GROUND = LayerMask.NameToLayer(NAME_GROUND);
		public static readonly int MASK_GROUND = 1 << INDEX_GROUND;

		/// <summary>
		/// キャラクター
		/// </summary>
		public static readonly string NAME_CHARACTER = "Character";
		public static readonly int INDEX_CHARACTER = LayerMask.NameToLayer(NAME_CHARACTER);
		public static readonly int MASK_CHARACTER = 1 << INDEX_CHARACTER;

		/// <summary>
		/// 障害物
		/// </summary>
		public static readonly string NAME_OBSTACLE = "Obstacle";
		public static readonly int INDEX_OBSTACLE = LayerMask.NameToLayer(NAME_OBSTACLE);
		public static readonly int MASK_OBSTACLE = 1 << INDEX_OBSTACLE;

		/// <summary>
		/// 障害物の影
		/// </summary>
		public static readonly string NAME_SHADOW = "ObstacleShadow";
		public static readonly int INDEX_SHADOW = LayerMask.NameToLayer(NAME_SHADOW);
		public static readonly int MASK_SHADOW = 1 << INDEX_SHADOW;

		/// <summary>
		/// 参照オブジェクト・マスク
		/// </summary>
		public static readonly int MASK_REF_OBJ = MASK_CHARACTER | MASK_OBSTACLE;
	}
}
