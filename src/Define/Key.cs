namespace Define
{
	/// <summary>
	/// キー
	/// </summary>
	public static class Key
	{
		/// <summary>
		/// アイコンを表示するキー. The values are the UnityEngine.KeyCode of the key, so a kind
		/// converts to its KeyCode by a cast.
		/// </summary>
		public enum Kind
		{
			KEYBOARD_LEFT_ARROW = (int)UnityEngine.KeyCode.LeftArrow,
			KEYBOARD_RIGHT_ARROW = (int)UnityEngine.KeyCode.RightArrow,
		}
	}
}
