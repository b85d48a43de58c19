/*
 * Holds carnival rows loaded from the binary carnival table, keyed by ID. It answers lookups
 * either by ID or by a season and day pair. Setup fills the dictionary from the static
 * CCarnivalData loader and must run before the getters. ShouldSetup is true while that loader has
 * not finished.
 */
using System.Collections.Generic;

/// <summary>
/// CarnivalMaster のコレクション。
/// </summary>
public class CarnivalMasterCollection : IMasterCollection {
	//========================================
	// フィールド
	//========================================
	/// <summary>キーにIDを持つカーニバルのデータ。</summary>
	private Dictionary<int, CarnivalMasterModel> mCarnivalDatas = new Dictionary<int, CarnivalMasterModel>( );

	//========================================
	// コンストラクタ
	//========================================
	public CarnivalMasterCollection( ) { }

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// ID に一致するカーニバルの情報を返します。
	/// </summary>
	public CarnivalMasterModel GetCarnivalData( int id ) {
		return this.mCarnivalDatas.GetValue( id );
	}

	public CarnivalMasterModel[] GetAllCarnivalData( ) {
		return this.mCarnivalDatas.ValueToArray( );
	}

	/// <summary>
	/// Scans every row in turn, and the first row whose Season and Day both match is returned. If
	/// two rows share a day, which one wins depends on the dictionary's value order. Returns null
	/// when nothing matches.
	/// </summary>
	public CarnivalMasterModel GetCarnivalData( Define.Time.SeasonEnum season , int day ) {
		CarnivalMasterModel[] datas = GetAllCarnivalData( );
		if( datas == null ) { return null; }

		for( int i = 0; i < datas.Length; i++ ) {
			if( datas[ i ].Season == season && datas[ i ].Day == day ) {
				return datas[ i ];
			}
		}
		return null;
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		// Clearing first lets Setup run again without duplicate-key errors from Add.
		this.mCarnivalDatas.Clear( );
		CCarnivalData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/CarnivalData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CCarnivalData.SCarnivalData[] tDatas = CCarnivalData.mCarnivalDataStructDic.ValueToArray( );
		for( int i = 0; i < tDatas.Length; i++ ) {
			CarnivalMasterModel tData = new CarnivalMasterModel( tDatas[ i ] );
			this.mCarnivalDatas.Add( tData.Id, tData );
		}
	}

	public bool ShouldSetup( ) {
		return !CCarnivalData.IsSetupEnd( );
	}
}
