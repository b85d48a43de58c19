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
			// The tool's button (the sickle mows weed gatherings with it, as on weedy ground);
			// picking a gathering up is Basic_Harvest.
			X = Input.ActionButton.Basic_UseItem,
		}
	}
}
