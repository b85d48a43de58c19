namespace Define
{
	/// <summary>
	/// ガジェット
	/// </summary>
	public static class Gadget
	{
		/// <summary>
		/// 使用中ガジェットとして調べるアイテムID
		/// </summary>
		public enum ID
		{
			JUQJUQ_TAG = Item.ID_INVERT_OIL,		// 画面が上下反転する
			AS_EXPECTED_TAG = Item.ID_BODY_PUMP,	// 頭が大きくなる
		}
	}
}
