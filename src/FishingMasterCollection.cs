/*
 * Loads the fish and fishing-point master tables from binary assets and indexes each by id. It
 * also groups fishing-point ids under the PointId they share. Setup must run before any getter
 * returns data: it parses each table through its loader, wraps every record in a model and fills
 * the dictionaries. GetFishingPointIds reads the grouping, and GetFishingPointData resolves each
 * id it returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishingMasterCollection : IMasterCollection {

    Dictionary<int, FishingPointMasterModel> mFishingPointDatas = new Dictionary<int, FishingPointMasterModel>();
    Dictionary<int, FishMasterModel> mFishDatas = new Dictionary<int, FishMasterModel>();
    /// <summary>
    /// Maps a PointId to the Ids of all fishing-point records that carry it, in the order the
    /// records were read during Setup.
    /// </summary>
    Dictionary<int, List<int>> mFishingPoints = new Dictionary<int, List<int>>();

    //fieldのどこに出現するかの配列
    public int[] GetFishingPointIds(int point_id) {
        List<int> point = SystemUtility.GetValue(mFishingPoints, point_id);
        if (point == null) {
            // A null result from GetValue for point_id is passed back as null rather than an empty
            // array, so callers must check for it.
            return null;
        }
        else {
            // ToArray builds a new array, so callers cannot change the stored list through the
            // result.
            return point.ToArray();
        }
    }

    public FishingPointMasterModel GetFishingPointData(int id) {
        return SystemUtility.GetValue(mFishingPointDatas, id);
    }

    public FishMasterModel GetFishData(int id) {
        return SystemUtility.GetValue(mFishDatas, id);
    }

    public void Setup() {
        // Clearing first lets Setup run again without Dictionary.Add throwing on ids that are
        // already stored; a duplicate Id inside the data itself would still throw.
        mFishDatas.Clear();
        CFishData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/FishData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CFishData.SFishData[] fish_datas = SystemUtility.ValueToArray( CFishData.mFishDataStructDic );
        for (int i = 0; i < fish_datas.Length; ++i) {
            FishMasterModel data = new FishMasterModel( fish_datas[i] );
            mFishDatas.Add(data.Id, data);
        }

        mFishingPoints.Clear();
        mFishingPointDatas.Clear();
        CFishingPoint.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/FishingPointData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CFishingPoint.SFishingPoint[] fishing_point_datas = SystemUtility.ValueToArray( CFishingPoint.mFishingPointStructDic );
        for (int i = 0; i < fishing_point_datas.Length; ++i) {
            FishingPointMasterModel data = new FishingPointMasterModel( fishing_point_datas[i] );
            mFishingPointDatas.Add(data.Id, data);

            //fieldFishingのデータの初期化
            if (mFishingPoints.ContainsKey( data.PointId ) == false) {
                mFishingPoints.Add( data.PointId, new List<int>() );
            }

            mFishingPoints[ data.PointId ].Add( data.Id );
        }
    }

    public bool ShouldSetup() {
        return CFishData.IsSetupEnd() == false && CFishingPoint.IsSetupEnd() == false;
    }
}
