using UnityEngine;

namespace Define
{
	/// <summary>
	/// リソグラフィ
	/// </summary>
	public static class Lithography 
	{
		/// <summary>
		/// あり得る状態
		/// </summary>
		public enum StateEnum{
			/// <summary>
			/// Normal = 0 stays the default value for an uninitialized field.
			/// </summary>
			Normal = 0,
			Select,
			CompletionEvent,
			GiveupEvent,

			/// <summary>
			/// Length is 4 and None = -1.
			/// </summary>
			Length,
			None = -1,
		}

		/// <summary>
		/// ネタを置いた時のスケール
		/// </summary>
		public static readonly Vector3 SNAP_SCALE = Vector3.one;

		/// <summary>
		/// 通常時のスケール
		/// </summary>
		public static readonly Vector3 IDLE_SCALE = new Vector3(0.5f, 0.5f, 0.5f);

		/// <summary>
		/// プレハブを置いた時のオフセット
		/// </summary>
		public static readonly Vector3 SNAP_OFFSET = new Vector3(0f, 0.5f, 0f);
	}
}
