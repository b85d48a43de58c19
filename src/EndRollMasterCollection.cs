/*
 * Loads two separate end-roll tables from two binary assets in a single Setup call, each into its
 * own dictionary keyed by ID. Each table is cleared right before its own load, so a repeated Setup
 * rebuilds both. The two getters return every row of their table; there is no lookup by ID.
 */
using System.Collections.Generic;

/// <summary>
/// EndRollMaster のコレクション。
/// </summary>
public class EndRollMasterCollection : IMasterCollection {
	//========================================
	// フィールド
	//========================================
	/// <summary>キーにIDを持つ情報。</summary>
	private Dictionary<int, EndRoll01MasterModel> mEndRoll01Datas = new Dictionary<int, EndRoll01MasterModel>( );
	/// <summary>
	/// The second end-roll table, filled from EndRoll02Data in the same Setup as the first.
	/// </summary>
	private Dictionary<int, EndRoll02MasterModel> mEndRoll02Datas = new Dictionary<int, EndRoll02MasterModel>( );

	//========================================
	// コンストラクタ
	//========================================
	public EndRollMasterCollection( ) { }

	//========================================
	// パブリックメソッド
	//========================================
	public EndRoll01MasterModel[] GetEndRoll01AllDatas( ) {
		return this.mEndRoll01Datas.ValueToArray( );
	}

	public EndRoll02MasterModel[] GetEndRoll02AllDatas( ) {
		return this.mEndRoll02Datas.ValueToArray( );
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		this.mEndRoll01Datas.Clear( );
		CEndRoll01Data.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/EndRoll01Data", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CEndRoll01Data.SEndRoll01Data[] tDatas = CEndRoll01Data.mEndRoll01DataStructDic.ValueToArray( );
		for( int i = 0; i < tDatas.Length; i++ ) {
			EndRoll01MasterModel tData = new EndRoll01MasterModel( tDatas[ i ] );
			this.mEndRoll01Datas.Add( tData.Id, tData );
		}
		// The second table goes through the same clear, load and fill steps as the first, using
		// its own static loader.
		this.mEndRoll02Datas.Clear( );
		CEndRoll02Data.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/EndRoll02Data", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CEndRoll02Data.SEndRoll02Data[] tDatas2 = CEndRoll02Data.mEndRoll02DataStructDic.ValueToArray( );
		for( int i = 0; i < tDatas2.Length; i++ ) {
			EndRoll02MasterModel tData = new EndRoll02MasterModel( tDatas2[ i ] );
			this.mEndRoll02Datas.Add( tData.Id, tData );
		}
	}

	public bool ShouldSetup( ) {
		return !CEndRoll01Data.IsSetupEnd( )&& !CEndRoll02Data.IsSetupEnd( );
	}
}
