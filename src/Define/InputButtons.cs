namespace Define
{
	/// <summary>
	/// 入力ボタン（キーコンフィグのアクション番号）
	/// </summary>
	public enum InputButtons
	{
		Inventry = Input.ActionButton.Menu_OpenBag,	// インベントリを開く
	}
}
