/*
 * Loads cooking tool rows from the binary tool table into a dictionary keyed by ID and returns
 * them one at a time or all together. Setup fills the table from the static CCookingToolData
 * loader and must run before the getters return data. ShouldSetup is true until that loader
 * reports it has finished.
 */
using System.Collections.Generic;

/// <summary>
/// CookingToolMaster のコレクション。
/// </summary>
public class CookingToolMasterCollection : IMasterCollection {
	//========================================
	// 変数
	//========================================

	/// <summary>キーにIDを持つ情報。</summary>
	private Dictionary<int, CookingToolMasterModel> mCookingToolDatas = new Dictionary<int, CookingToolMasterModel>( );

	//========================================
	// コンストラクタ
	//========================================
	public CookingToolMasterCollection() { }

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// ID に一致する調理器具情報を返します。
	/// </summary>
	public CookingToolMasterModel GetCookingToolData( int id ) {
		return this.mCookingToolDatas.GetValue( id );
	}

	public CookingToolMasterModel[] GetAllCookingToolDatas() {
		return this.mCookingToolDatas.ValueToArray();
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup() {
		// Cleared before filling, so Setup can be repeated without duplicate keys.
		this.mCookingToolDatas.Clear();
		CCookingToolData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/CookingToolData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CCookingToolData.SCookingToolData[] tDatas = CCookingToolData.mCookingToolDataStructDic.ValueToArray();
		for( int i = 0; i < tDatas.Length; i++ ) {
			CookingToolMasterModel tData = new CookingToolMasterModel( tDatas[ i ] );
			this.mCookingToolDatas.Add( tData.Id , tData );
		}
	}

	public bool ShouldSetup() {
		return !CCookingToolData.IsSetupEnd();
	}
}
