/*
 * Loads the map and restriction-map master tables and derives three id arrays from the maps. Setup
 * must run first. It stores each map by Id and buckets map Ids by Id / 10 to build MapIds and
 * SeasonalMapIds. It also collects permanent map Ids, then groups restriction records by MapId.
 * GetMap and GetRestrictionMapDatas read the resulting dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapMasterCollection : IMasterCollection {

    /// <summary>
    /// Holds one entry per group of ten map ids, stored as the group's base id (group × 10); it is
    /// null until Setup runs.
    /// </summary>
    int[] mMapIds;
    public int[] MapIds { get { return mMapIds; } }

    /// <summary>
    /// Holds the full Ids of maps flagged permanent, unlike the two group-based arrays.
    /// </summary>
    int[] mPermanentMapIds;
    public int[] PermanentMapIds { get { return mPermanentMapIds; } }

    int[] mSeasonalMapIds;
    public int[] SeasonalMapIds { get { return mSeasonalMapIds; } }

    Dictionary<int, MapMasterModel> mMaps = new Dictionary<int, MapMasterModel>();

    /// <summary>
    /// Restriction records grouped by the MapId they carry, so one map can have several.
    /// </summary>
    Dictionary<int, List<RestrictionMapMasterModel>> mRestrictionMapDatas = new Dictionary<int, List<RestrictionMapMasterModel>>();

    public MapMasterModel GetMap(int id) {
        return SystemUtility.GetValue( mMaps , id );
    }

    public RestrictionMapMasterModel[] GetRestrictionMapDatas(int id) {
        var datas = SystemUtility.GetValue(mRestrictionMapDatas, id);
        // Copies the stored list into a new array; a null lookup result is returned as null.
        return datas == null ? null : datas.ToArray();
    }

    public void Setup() {
        mMaps.Clear();
        CMapData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/MapData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CMapData.SMapData[] map_datas = SystemUtility.ValueToArray( CMapData.mMapDataStructDic );
        Dictionary< int , int > map_ids = new Dictionary<int , int>( );
        Dictionary< int , int > season_ids = new Dictionary<int , int>( );
        List<int> permanents = new List<int>();
        
        for (int i = 0; i < map_datas.Length; ++i) {
			MapMasterModel data = new MapMasterModel( map_datas[i] );
			mMaps.Add( data.Id , data );
            // Integer division groups ids by their tens. Ids 121 and 125 both give 12, so map_ids
            // receives the single value 120 the first time an id in that group is seen.
            int id = data.Id / 10;
            if ( !map_ids.ContainsKey(id) ) {
                map_ids.Add( id , id * 10 );
            }
            if (data.IsPermanent == true) {
                permanents.Add( data.Id );
            }
            else {
                // A group enters the seasonal array if any of its maps is not permanent, even when
                // other maps in the group are.
                if (!season_ids.ContainsKey(id)) {
                    season_ids.Add(id, id * 10);
                }
            }
		}
		mMapIds = SystemUtility.ValueToArray( map_ids );
        mSeasonalMapIds = SystemUtility.ValueToArray(season_ids);
        mPermanentMapIds = permanents.ToArray();


        // Cleared before regrouping so a repeated Setup does not append duplicates to existing
        // lists.
        mRestrictionMapDatas.Clear();

        CRestrictionMapData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>("Binary/RestrictionMapData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));
        CRestrictionMapData.SRestrictionMapData[] restriction_map_datas = SystemUtility.ValueToArray(CRestrictionMapData.mRestrictionMapDataStructDic);

        for (int i = 0; i < restriction_map_datas.Length; ++i) {
            RestrictionMapMasterModel data = new RestrictionMapMasterModel(restriction_map_datas[i]);
            
            if (!mRestrictionMapDatas.ContainsKey(data.MapId)) {
                mRestrictionMapDatas.Add(data.MapId, new List<RestrictionMapMasterModel>());
            }

            mRestrictionMapDatas[data.MapId].Add(data);
        }
    }

    public bool ShouldSetup() {
        return CMapData.IsSetupEnd() == false && CRestrictionMapData.IsSetupEnd() == false;
    }
}
