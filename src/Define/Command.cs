namespace Define
{
	/// <summary>
	/// コマンド
	/// </summary>
	public static class Command
	{
		/// <summary>
		/// コマンドのボタン（キーコンフィグのアクション番号）
		/// </summary>
		public enum Button
		{
			X = Input.ActionButton.Basic_Harvest,
		}
	}
}
