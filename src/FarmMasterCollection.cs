/*
 * Loads five farm tables in one Setup (crops, weather, obstacles, gatherings and gathering groups)
 * and serves lookups on each. Weather is looked up by an ID built from the season and the day of
 * the month, not by a stored key. Each gathering group gets a precomputed table of its gathering
 * IDs, split by season and then by rarity. Building that table reads the gathering dictionary, so
 * gatherings must load before groups. ShouldSetup is true while any of the five loaders has not
 * finished.
 */
using System.Collections.Generic;

/// <summary>
/// FarmMaster のコレクション。
/// </summary>
public class FarmMasterCollection : IMasterCollection {

    //========================================
    // フィールド
    //========================================
    
	/// <summary>キーにIDを持つ作物データ</summary>
	private Dictionary<int, CropMasterModel> mCrops = new Dictionary<int, CropMasterModel>();

    /// <summary>キーにIDを持つ天気データ</summary>
    private Dictionary<int, WeatherMasterModel> mWeatherTables = new Dictionary<int, WeatherMasterModel>();
    
	/// <summary>キーにIDを持つ障害物データ</summary>
	private Dictionary<int, ObstacleMasterModel> mObstacles = new Dictionary<int, ObstacleMasterModel>();

	/// <summary>キーにIDを持つ採取データ</summary>
	private Dictionary<int, GatheringMasterModel> mGatherings = new Dictionary<int, GatheringMasterModel> ();

	/// <summary>キーにIDを持つ採取グループ</summary>
	private Dictionary<int, GatheringGroupMasterModel> mGatheringGroups = new Dictionary<int, GatheringGroupMasterModel> ();

    //========================================
    // コンストラクタ
    //========================================
    public FarmMasterCollection( ) {
	}

	//========================================
	// プロパティ
	//========================================
	public int[] CropIds{
		get {
			return this.mCrops.KeyToArray ();
		}
	}

	//========================================
	// Crop
	//========================================
	/// <summary>
	/// 作物データを取得する。
	/// </summary>
	public CropMasterModel GetCrop(int id){
		return this.mCrops.GetValue (id);
	}

    //========================================
    // Weather
    //========================================
    /// <summary>
    /// 天気テーブルを取得する。
    /// </summary>
    public WeatherMasterModel GetWeatherTable(Define.Time.SeasonEnum season, int day)
    {
        // The ID is (season value + 1) times 100, plus 0, 1 or 2 depending on where the day falls
        // against the two day limits. For example, a season whose value is 1 and a day past
        // MIDDLE_OF_THE_MONTH give 202.
        int id = (int)(season + 1) * 100;
        if(day <= Define.Time.BEGINNING_OF_THE_MONTH) { id += 0; }
        else if (day <= Define.Time.MIDDLE_OF_THE_MONTH) { id += 1; }
        else { id += 2; }
        return this.mWeatherTables.GetValue(id);
    }

    //========================================
    // Obstacle
    //========================================
    public int[] ObstacleIds {
		get {
			return this.mObstacles.KeyToArray ();
		}
	}

	/// <summary>
	/// 障害物データを取得する
	/// </summary>
	public ObstacleMasterModel GetObstacle(int id){
		return this.mObstacles.GetValue (id);
	}

	//========================================
	// Gathering
	//========================================
	/// <summary>
	/// 採取データを取得する。
	/// </summary>
	public GatheringMasterModel GetGathering(int id){
		return this.mGatherings.GetValue (id);
	}

	/// <summary>
	/// 採取グループデータを取得する。
	/// </summary>
	public GatheringGroupMasterModel GetGatheringGroup(int id){
		return this.mGatheringGroups.GetValue (id);
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		// 作物
		this.mCrops.Clear();
		CCropData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/CropData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CCropData.SCropData[] tCropDatas = CCropData.mCropDataStructDic.ValueToArray();
		for (int i = 0; i < tCropDatas.Length; i++) {
			CropMasterModel tCrop = new CropMasterModel(tCropDatas[i]);
			this.mCrops.Add(tCrop.Id, tCrop);
		}
        // 天気テーブル.
        this.mWeatherTables.Clear();
        CWeatherData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>("Binary/WeatherData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
        CWeatherData.SWeatherData[] tWeatherDatas = CWeatherData.mWeatherDataStructDic.ValueToArray();
        for (int i = 0; i < tWeatherDatas.Length; i++)
        {
            WeatherMasterModel tWeatherTable = new WeatherMasterModel(tWeatherDatas[i]);
            this.mWeatherTables.Add(tWeatherTable.Id, tWeatherTable);
        }
		// 障害物
		this.mObstacles.Clear();
		CObstacleData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/ObstacleData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CObstacleData.SObstacleData[] tObstacleDatas = CObstacleData.mObstacleDataStructDic.ValueToArray();
		for( int i = 0; i < tObstacleDatas.Length; i++) {
			ObstacleMasterModel tObstacle = new ObstacleMasterModel(tObstacleDatas[i]);
			this.mObstacles.Add(tObstacle.Id, tObstacle);
		}

		// 採取
		this.mGatherings.Clear();
		// Gatherings are loaded before groups because building each group's table looks them up.
		CGatheringData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/GatheringData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CGatheringData.SGatheringData[] tGatherings = CGatheringData.mGatheringDataStructDic.ValueToArray();
		for( int i = 0; i < tGatherings.Length; i++ ) {
			GatheringMasterModel tGathering = new GatheringMasterModel( tGatherings[i] );
			this.mGatherings.Add( tGathering.Id, tGathering );
		}
		// 採取グループ
		this.mGatheringGroups.Clear();
		CGatheringGroupData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/GatheringGroupData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CGatheringGroupData.SGatheringGroupData[] tGatheringGroupDatas = CGatheringGroupData.mGatheringGroupDataStructDic.ValueToArray();
		for( int i = 0; i < tGatheringGroupDatas.Length; i++ ) {
			GatheringGroupMasterModel tGatheringGroup = new GatheringGroupMasterModel( tGatheringGroupDatas[i] );
			// Each group's season and rarity table is computed once here and stored on the model.
			tGatheringGroup.SetGatheringTable( CreateGatheringTable( tGatheringGroup.Gatherings ) );
			this.mGatheringGroups.Add( tGatheringGroup.Id, tGatheringGroup );
		}
	}

	public bool ShouldSetup()
	{
		return !CCropData.IsSetupEnd() || !CWeatherData.IsSetupEnd() || !CObstacleData.IsSetupEnd() || !CGatheringData.IsSetupEnd() || !CGatheringGroupData.IsSetupEnd();
	}

	/// <summary>
	/// 採取物を季節ごと、レアリティごとに分ける。
	/// </summary>
	private Dictionary<int , int[][]> CreateGatheringTable( int[] gatherings ) {
		//戻り値にするデータ
		//キーは季節一覧
		Dictionary<int , int[][]> tTable = new Dictionary<int, int[][]>();
		//仕分け用のデータ季節ごとに作っておく
		Dictionary<int,List<GatheringMasterModel>> tClasified = new Dictionary<int, List<GatheringMasterModel>>();
		//データだけを仕分けしていく
		for( int i = 0; i < gatherings.Length; i++ ) {
			// Every ID in the group must exist in the gathering table, because Season is read from
			// the result directly.
			GatheringMasterModel tGathering = GetGathering( gatherings[ i ] );
			List<GatheringMasterModel> tDatas = tClasified.GetValue( tGathering.Season );
			if( tDatas != null ) {
				tDatas.Add( tGathering );
			} else {
				tDatas = new List<GatheringMasterModel>();
				tDatas.Add( tGathering );
				tClasified.Add( tGathering.Season , tDatas );
			}
		}
		//季節-1のデータは全ての季節に追加。
		List<GatheringMasterModel> tDatasComplete = tClasified.GetValue( -1 );
		if( tDatasComplete != null ) {
			for( int i = 0; i < 4; i++ ) {
				List<GatheringMasterModel> tDatas = tClasified.GetValue( i );
				if( tDatas != null ) {
					tDatas.AddRange( tDatasComplete );
				} else {
					tDatas = new List<GatheringMasterModel>();
					tDatas.AddRange( tDatasComplete );
					tClasified.Add( i , tDatas );
				}
			}
		}
		//季節ごとにデータを作る
		for( int i = 0; i < 4; i++ ) {
			tTable.Add( i , CreateGatheringRarityTable( tClasified.GetValue( i ) ) );
		}
		return tTable;
	}

	/// <summary>
	/// 採取物をレアリティごとに分ける
	/// </summary>
	private int[][] CreateGatheringRarityTable( List<GatheringMasterModel> gatherings ) {
		// Null in gives null out, which is how a season with no rows is represented.
		if( gatherings == null ) { return null; }
		Dictionary<int,List<int>> tClasified = new Dictionary<int, List<int>>();
		for( int i = 0; i < gatherings.Count; i++ ) {
			List<int> tDatas = tClasified.GetValue( gatherings[i].Rarity );
			if( tDatas != null ) {
				tDatas.Add( gatherings[i].Id );
			} else {
				tDatas = new List<int>();
				tDatas.Add( gatherings[i].Id );
				tClasified.Add( gatherings[i].Rarity , tDatas );
			}
		}
		// There are five slots: slots 0 to 3 hold rarities 0 to 3, and slot 4 holds rarity -1.
		// Other rarities are dropped, and a rarity with no rows leaves its slot null. For example,
		// rarities 0, 0, -1 put two IDs in slot 0, one ID in slot 4 and null everywhere else.
		int[][] tDatas2 = new int[5][];
		for( int i = 0; i < tDatas2.Length; i++ ) {
			int tKey = i == 4 ? -1 : i;
			List<int> tGroup = tClasified.GetValue( tKey );
			if( tGroup != null ){
				tDatas2[i] = tGroup.ToArray();
			}
		}
		return tDatas2;
	}
}
