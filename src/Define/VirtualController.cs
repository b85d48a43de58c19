namespace Define
{
	/// <summary>
	/// 仮想コントローラー
	/// </summary>
	public static class VirtualController
	{
		/// <summary>
		/// パッドのボタン名ごとのアクション番号（キーコンフィグ）
		/// </summary>
		public enum ButtonType
		{
			X = Input.ActionButton.Basic_Harvest,
		}
	}
}
