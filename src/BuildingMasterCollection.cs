/*
 * Loads the building table from its binary asset and stores each row as a BuildingMasterModel
 * keyed by ID. It also keeps two ID arrays, split by each row's IsPermanent flag. Setup must run
 * before the getters return anything useful: until then the dictionary is empty and both ID
 * properties are null. ShouldSetup reports whether the static CBuildingData loader has finished,
 * so a caller can tell whether Setup is still needed.
 */
using System.Collections.Generic;

/// <summary>
/// BuildingMaster のコレクション。
/// </summary>
public class BuildingMasterCollection : IMasterCollection {
	//========================================
	// フィールド
	//========================================
	/// <summary>キーにIDを持つ施設のデータ。</summary>
	private Dictionary<int, BuildingMasterModel> mBuildingDatas = new Dictionary<int, BuildingMasterModel>( );

	/// <summary>常設施設のID。</summary>
	private int[] mPermanentBuildingIds = null;

	/// <summary>期間限定施設のID。</summary>
	private int[] mSeasonalBuildingIds = null;

	//========================================
	// コンストラクタ
	//========================================
	public BuildingMasterCollection( ) {
	}

	//========================================
	// プロパティ
	//========================================
	/// <summary>
	/// 施設データの全てのID。
	/// </summary>
	public int[] BuildingIds {
		get {
			return this.mBuildingDatas.KeyToArray( );
		}
	}

	/// <summary>
	/// 常設の施設のID。
	/// </summary>
	public int[] PermanentBuildingIds {
		get {
			// Returns the field itself, so every caller shares one array, and the next Setup
			// replaces it with a new one.
			return this.mPermanentBuildingIds;
		}
	}

	/// <summary>
	/// 期間限定の施設のID。
	/// </summary>
	public int[] SeasonalBuildingIds {
		get {
			return this.mSeasonalBuildingIds;
		}
	}

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// 全ての施設データを返します。
	/// </summary>
	public BuildingMasterModel[] GetAllBuildingDatas( ) {
		return this.mBuildingDatas.ValueToArray( );
	}

	/// <summary>
	/// ID に一致する施設データを返します。
	/// </summary>
	public BuildingMasterModel GetBuildingData( int id ) {
		return this.mBuildingDatas.GetValue( id );
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		// Cleared first so that a repeated Setup does not hit duplicate-key errors in Add.
		this.mBuildingDatas.Clear( );
		CBuildingData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/BuildingData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CBuildingData.SBuildingData[] tDatas = CBuildingData.mBuildingDataStructDic.ValueToArray( );
		List<int> tPermanentBuildingIds = new List<int>( );
		List<int> tSeasonalBuildingIds = new List<int>( );
		for( int i = 0; i < tDatas.Length; i++ ) {
			BuildingMasterModel tData = new BuildingMasterModel( tDatas[ i ] );
			this.mBuildingDatas.Add( tData.Id, tData );
			// Every building lands in exactly one of the two lists, in the loader's value order.
			if( tData.IsPermanent ) {
				tPermanentBuildingIds.Add( tData.Id );
			} else {
				tSeasonalBuildingIds.Add( tData.Id );
			}
		}
		this.mPermanentBuildingIds = tPermanentBuildingIds.ToArray( );
		this.mSeasonalBuildingIds = tSeasonalBuildingIds.ToArray( );
	}

	public bool ShouldSetup( ) {
		return !CBuildingData.IsSetupEnd( );
	}
}
