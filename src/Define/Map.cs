namespace Define{
	/// <summary>
	/// マップデファイン
	/// </summary>
	public static class Map
	{
		/// <summary>
		/// 置き換え農場名テキストマーク
		/// </summary>
		public const string REPLACE_FAEM_NAME_TEXT_MARK = "{FarmName}";

		/// <summary>
		/// マップの親ID取得
		/// </summary>
		/// <param name="map_id">マップID</param>
		/// <returns>親ID</returns>
		static public int GetParentMapId(int map_id){
			// The parent ID drops the last digit. For example, 11200 gives 1120 and 10000 gives
			// 1000.
			return map_id / 10;
		}

		/// <summary>
		/// 親マップのリソースのパスを取得
		/// </summary>
		/// <param name="parent_id">親ID</param>
		/// <returns></returns>
		static public string GetPrarentResourcePath(int parent_id){
			return "Prefabs/BG/Parent/pre_parent_bg_" + parent_id;
		}

		/// <summary>
		/// MAPのリソースのパスを取得
		/// </summary>
		/// <param name="map_id">マップID</param>
		/// <param name="is_permanent">パーマネントかどうか</param>
		/// <returns></returns>
		static public string GetResourcePath(int map_id, bool is_permanent){
			// For example, map 11201 that is not permanent gives "Prefabs/BG/Summer/pre_bg_11201".
			return "Prefabs/BG/" + GetDirectoryName(map_id, is_permanent) + "/pre_bg_" + map_id;
		}

		/// <summary>
		/// ディレクトリ名を取得する
		/// </summary>
		/// <param name="map_id">マップID</param>
		/// <param name="is_permanent">パーマネントかどうか</param>
		/// <returns></returns>
		static public string GetDirectoryName(int map_id, bool is_permanent){
			// Permanent maps ignore the last digit and always use the "Permanent" folder.
			if (!is_permanent){
				// The last digit picks the season. Digits 4 to 9, and negative IDs (whose
				// remainder is negative), fall through to "Permanent".
				int month = map_id % 10;
				switch (month){
				case 0 : return "Spring";
				case 1 : return "Summer";
				case 2 : return "Autumn";
				case 3 : return "Winter";
				}
			}
			return "Permanent";
		}

		/// <summary>
		/// 農場のマップID
		/// </summary>
		public static readonly int ID_FARM = 10000;

		/// <summary>
		/// 西町のマップID
		/// </summary>
		public static readonly int ID_WEST_TOWN = 11200;

		/// <summary>
		/// 99900（Mapの最終ID)
		/// </summary>
		public static readonly int ID_99900 = 99900;

		/// <summary>
		/// 地面
		/// </summary>
		public static readonly string FLOOR_NODE_NAME = "pre_bg_{0}/bg_{0}/floor";

		/// <summary>
		/// 壁
		/// </summary>
		public static readonly string WALL_NODE_NAME = "pre_bg_{0}/bg_{0}/wall";

		/// <summary>
		/// マップ切り替えのフェードの時間
		/// </summary>
		public static readonly float CHANGE_MAP_FADE_TIME = 0.5f;

		/// <summary>
		/// 深部採掘場のマップID
		/// </summary>
		public static readonly int ID_DEEP_MINING_SITE = 30010;

		/// <summary>
		/// 地下湖のマップID
		/// </summary>
		public static readonly int ID_UNDERGROUND_LAKE = 30020;

		/// <summary>
		/// イベント農作物が受け取れないチェック用エリアID
		/// </summary>
		public static readonly int[] EVENT_ITEM_NOT_RECEIVED_AREA_IDS = new int[]{50, 63};

		/// <summary>
		/// 夏祭りがまだ始まっていない場合にアクティベートされないマップID
		/// </summary>
		public static readonly int[] BEGAN_CARNIVAL_NOT_ACTIVATE_EVENT_MAP_IDS = new int[]{11500, 10800};
	}
}
