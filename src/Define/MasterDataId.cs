namespace Define
{
	/// <summary>
	/// マスターデータのID
	/// </summary>
	public static class MasterDataId
	{
		/// <summary>
		/// SE（tbl/csv/sound/UI_se_pose_dance.csv）
		/// </summary>
		public const int SOUND_SE_1001000 = (int)Sound.SEEnum.ID_1001000;
	}
}
