namespace Define
{
	/// <summary>
	/// マスターデータの値
	/// </summary>
	public static class Master
	{
		/// <summary>
		/// 家具の種類（FurnitureMasterModel.Type と比べる）
		/// </summary>
		public static class FurnitureTypeEnum
		{
			public const int Bed = (int)Furniture.Type.BED;						// ベッド
			public const int MagicCraftBed = (int)Furniture.Type.MAGIC_CRAFT_BED;	// マジッククラフトベッド
		}
	}
}
