namespace Define
{
	/// <summary>
	/// 成績の大項目ID. An achievement whose parent id is NONE is itself a header (大項目).
	/// </summary>
	public enum EAchievementHeaderId
	{
		NONE = -1,
	}
}
