/*
 * Keeps today's-word records from one binary table in a dictionary keyed by ID, and filters them
 * by season. Setup empties the dictionary, loads CTodaysWordData through the asset bundle manager
 * and wraps each struct as a model. ShouldSetup reports whether that table still needs loading,
 * and the getters read the filled dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class TodaysWordMasterCollection : IMasterCollection
{
	// =================================================================================
	// フィールドプロパティ
	// =================================================================================
	private Dictionary<int, TodaysWordMasterModel> mTodaysWordDatas = new Dictionary<int, TodaysWordMasterModel>();

	// =================================================================================
	// [ public ] : 関数
	// =================================================================================
	/// <summary>
	/// 今日の一言データを取得する
	/// </summary>
	public TodaysWordMasterModel GetTodaysWordData( int id )
	{
		return mTodaysWordDatas.GetValue( id );
	}

	/// <summary>
	/// すべての今日の一言データを取得する
	/// </summary>
	public TodaysWordMasterModel[] GetAllTodaysWordData()
	{
		return mTodaysWordDatas.ValueToArray();
	}

	/// <summary>
	/// 設定を行う
	/// </summary>
	public void Setup()
	{
		mTodaysWordDatas.Clear();
		{// 今日の一言
			CTodaysWordData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/TodaysWordData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CTodaysWordData.STodaysWordData[] structArray = CTodaysWordData.mTodaysWordDataStructDic.ValueToArray();
			for( int i = 0; i < structArray.Length; ++i )
			{
				TodaysWordMasterModel		data = new TodaysWordMasterModel( structArray[ i ] );
				// Dictionary.Add throws if two records share an Id.
				mTodaysWordDatas.Add( data.Id , data );
			}
		}
	}

	/// <summary>
	/// 設定が必要かどうか
	/// </summary>
	public bool ShouldSetup()
	{
		// Depends only on the state of the CTodaysWordData table, not on this collection's
		// dictionary.
		return	!CTodaysWordData.IsSetupEnd();
	}

	/// <summary>
	/// 該当季節の今日の一言リストを全て返す
	/// </summary>
	/// <param name="season">季節</param>
	/// <returns>今日の一言リスト</returns>
	public TodaysWordMasterModel[] GetSeasonTodaysWordData( Define.Time.SeasonEnum season )
	{
		List<TodaysWordMasterModel>	data_list = new List<TodaysWordMasterModel>();
		foreach( KeyValuePair<int, TodaysWordMasterModel> pair in mTodaysWordDatas )
		{
			// Records with Season None match every season, so they appear in each season's list
			// alongside that season's own records.
			if( pair.Value.Season == Define.Time.SeasonEnum.None ||
				pair.Value.Season == season )
			{
				data_list.Add( pair.Value );
			}
		}
		// The order follows the dictionary's enumeration; the list is not sorted.
		return data_list.ToArray();
	}
}
