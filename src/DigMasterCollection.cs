/*
 * Loads dig rows into a dictionary keyed by dig ID and also groups those IDs by their PointId.
 * This lets callers list every dig entry that belongs to one point. Both maps are rebuilt together
 * in Setup and must stay in step. AverageDigWeight is a separate pass over the loaded models and
 * only has an effect after Setup has filled the dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// DigMaster のコレクション。
/// </summary>
public class DigMasterCollection : IMasterCollection {
	//========================================
	// 変数
	//========================================
	/// <summary>キーにIDを持つ情報。</summary>
	private Dictionary<int, DigPointMasterModel> mDigDatas = new Dictionary<int, DigPointMasterModel>();
	/// <summary>
	/// Maps each PointId to the dig IDs under it, in load order.
	/// </summary>
	private Dictionary<int, List<int>> mDigPoints = new Dictionary<int, List<int>>();

	//========================================
	// コンストラクタ
	//========================================
	public DigMasterCollection( ) { }

	//========================================
	// プロパティ
	//========================================
	/// <summary>
	/// キーの一覧。
	/// </summary>
	public int[] DigIds {
		get {
			return this.mDigDatas.KeyToArray( );
		}
	}

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// POINT_ID に一致する。掘る地点 ID 配列を返します。
	/// </summary>
	public int[] GetDigPointIds( int point_id ) {
		// Returns null for an unknown point; otherwise it returns a new array built from the
		// stored list.
		List<int> tDigDatas = this.mDigPoints.GetValue( point_id );
		if( tDigDatas == null ) return null;
		return tDigDatas.ToArray();
	}

	/// <summary>
	/// 全ての掘る地点情報を返します。
	/// </summary>
	public DigPointMasterModel[] GetAllDigData() {
		return this.mDigDatas.ValueToArray();
	}

	/// <summary>
	/// ID に一致する掘る地点情報を返します。
	/// </summary>
	public DigPointMasterModel GetDigData( int id ) {
		return this.mDigDatas.GetValue( id );
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		this.mDigDatas.Clear( );
		this.mDigPoints.Clear();
		CDigPointData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/DigPointData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CDigPointData.SDigPointData[] tDatas = CDigPointData.mDigPointDataStructDic.ValueToArray( );
		for( int i = 0; i < tDatas.Length; i++ ) {
			DigPointMasterModel tData = new DigPointMasterModel( tDatas[ i ] );
			this.mDigDatas.Add( tData.Id, tData );
			// The first row seen for a point creates its list, and later rows append to it. For
			// example, rows 1 and 2 with PointId 5 give 5 -> [1, 2].
			if (!mDigPoints.ContainsKey(tData.PointId))
			{
				mDigPoints.Add(tData.PointId, new List<int>());
			}
			mDigPoints[tData.PointId].Add(tData.Id);
		}
	}

	public bool ShouldSetup( ) {
		return !CDigPointData.IsSetupEnd( );
	}

	/// <summary>
	/// 堀り当て確率平均化
	/// </summary>
	public void AverageDigWeight() {
		// Calls AvarageDigWeight on each stored model, so every later GetDigData or GetAllDigData
		// returns the changed models.
		foreach(var tDigPoint in mDigDatas) {
			tDigPoint.Value.AvarageDigWeight();
		}
	}
}
