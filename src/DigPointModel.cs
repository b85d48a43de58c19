/*
 * Records one dig spot on a map and decides its outcome from an affection rate of 0 to 10.
 * IsDigSuccess draws a pass/fail lottery whose success weight rises with the rate. DecideDigItem
 * maps the rate to one of three weight columns, draws among the dig master entries listed for
 * mPointId, and stores the winning entry's item id. Unlike the other fields, the item id is not
 * marked for serialization, so it is not kept with them in saved data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*====================================================================
 掘り返し情報
 =====================================================================*/
[System.Serializable]
public class DigPointModel : INullableModel
{
    [SerializeField]
    private int mId;
    [SerializeField]
    private int mPointId;
    [SerializeField]
    private bool mSearchDig;
    /// <summary>
    /// Not serialized; it holds only what DecideDigItem or the ItemId setter last wrote.
    /// </summary>
    private int mItemId;
    [SerializeField]
    private int mMapId;
    [SerializeField]
    private Vector3 mPosition = Vector3.zero;

    /// <summary>
    /// コンストレクター
    /// </summary>
    /// <param name="id"></param>
    /// <param name="point_id"></param>
    /// <param name="map_id"></param>
    /// <param name="position"></param>
    public DigPointModel(int id, int point_id, int map_id, Vector3 position)
    {
        // SearchDig and the item id start as false and 0 until set later.
        mId = id;
        mPointId = point_id;
        mMapId = map_id;
        mPosition = position;
    }

    /// <summary>
    /// 掘り返し情報テーブルID
    /// </summary>
    public int Id
    {
        get{ return mId; }
        set { mId = value; }
    }

    /// <summary>
    /// プレイヤーの行動により決定されたポイントデータID
    /// </summary>
    public int PointId
    {
        get { return mPointId; }
        set { mPointId = value; }
    }

    /// <summary>
    /// 掘り返ししてくれるキャラ呼べるか
    /// </summary>
    public bool SearchDig
    {
        get { return mSearchDig; }
        set { mSearchDig = value; }
    }

    /// <summary>
    /// 掘り返しアイテムID
    /// </summary>
    public int ItemId
    {
        get { return mItemId; ; }
        set { mItemId = value; }
    }

    /// <summary>
    /// マップID
    /// </summary>
    public int MapId
    {
        get { return mMapId; }
    }

    /// <summary>
    /// ポジション
    /// </summary>
    public Vector3 Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    /// <summary>
    /// ６、最初から生成しなおしたか
    /// （LocalSaveDataから読み込んだときの処理用）
    /// </summary>
    /// <returns></returns>
    public bool IsNull()
    {
       // Always false, so a loaded dig point is never treated as needing regeneration.
       return false;
    }

    public void CleanupNullModel()
    {
        // nop
    }

    // 掘り返し地点の判定
    public bool IsDigSuccess(int dog_affection_degree_rate)
    {
        List <int> weightList = new List<int>();
       
        // Index 0 is the failure weight and index 1 the success weight; success grows from 3 at
        // rate 0 to 33 at rate 10, and rates outside 0 to 10 match no case and pass an empty
        // array.
        switch(dog_affection_degree_rate)
        {
            case 0 :
                weightList.Add( 97 );
                weightList.Add( 3 );
                break;
            case 1 :
                weightList.Add( 93 );
                weightList.Add( 6 );
                break;
            case 2 :
                weightList.Add( 91 );
                weightList.Add( 9 );
                break;
            case 3 :
                weightList.Add( 88 );
                weightList.Add( 12 );
                break;
            case 4 :
                weightList.Add( 85 );
                weightList.Add( 15 );
                break;
            case 5 :
                weightList.Add( 82 );
                weightList.Add( 18 );
                break;
            case 6 :
                weightList.Add( 79 );
                weightList.Add( 21 );
                break;
            case 7 :
                weightList.Add( 76 );
                weightList.Add( 24 );
                break;
            case 8 :
                weightList.Add( 73 );
                weightList.Add( 27 );
                break;
            case 9 :
                weightList.Add( 70 );
                weightList.Add( 30 );
                break;
            case 10 :
                weightList.Add( 67 );
                weightList.Add( 33 );
                break;
        }

        int[] weights = weightList.ToArray();

        int lotteryNum = SystemUtility.GetLotteryIndex( weights );
    
        // 0以外の場合のみ成功
        return ( lotteryNum != 0 );
    }

    // アイテムの決定
    // 引数は幸犬好感度（0～10）
    public void DecideDigItem(int dog_affection_degree_rate)
    {
        // 基準値を基にして、どの色を掘り当てるか決定する
        int pointLevel = 0;
        // Rates 0-2 use Weight1, 3-6 Weight2 and 7-10 Weight3; any other rate leaves pointLevel at
        // 0, for which GetWeight returns -1.
        switch( dog_affection_degree_rate )
        {
            case 0 :
            case 1 :
            case 2 :
                pointLevel = 1;
                break;
            case 3 :
            case 4 :
            case 5 :
            case 6 :
                pointLevel = 2;
                break;
            case 7 :
            case 8 :
            case 9 :
            case 10 :
                pointLevel = 3;
                break;
        }

        int[] ids = SingletonMonoBehaviour<MasterManager>.Instance.DigMaster.GetDigPointIds(mPointId);
        // With no candidate list, mItemId keeps its previous value.
        if( ids == null )
        {
            return;
        }
        int[] weightArray = new int[ids.Length];

        for(int i=0; i<ids.Length; i++)
        {
            DigPointMasterModel model
                = SingletonMonoBehaviour<MasterManager>.Instance.DigMaster.GetDigData( ids[i] );
            // A missing master entry leaves that slot's weight at 0 while keeping indexes aligned
            // with ids.
            if( model == null ) continue;
            weightArray[i] = GetWeight(ref model,pointLevel);
        }

        int lotteryNum = SystemUtility.GetLotteryIndex(weightArray);

        // The drawn index is applied to ids, so weightArray must keep the same length and order as
        // ids.
        mItemId = SingletonMonoBehaviour<MasterManager>.Instance.DigMaster.GetDigData(ids[lotteryNum]).DigItemId;

        ItemModel itemModel
            = SingletonMonoBehaviour<MasterManager>.Instance.DigMaster.GetDigData(ids[lotteryNum]) == null ? null : new ItemModel(SingletonMonoBehaviour<MasterManager>.Instance.DigMaster.GetDigData(ids[lotteryNum]).DigItemId);
    }

    // 決定したポイントのレベルに対応した判定の値を取ってくる
    private static int GetWeight(ref DigPointMasterModel dig_master_model, int weight_index)
    {
        // weight_index is the 1-based level chosen in DecideDigItem.
        switch(weight_index)
        {
            case 1 :
                return dig_master_model.Weight1;
            case 2 :
                return dig_master_model.Weight2;
            case 3 :
                return dig_master_model.Weight3;

        }
        // Levels other than 1 to 3 yield -1.
        return -1;
    }
}
