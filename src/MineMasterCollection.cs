/*
 * Loads the mine, mine-floor and mine-item master tables from binary assets. Mines and floors are
 * stored one record per Id. Mine items are grouped into lists by TableId, so GetMineItems returns
 * every item row that shares a table id. Setup fills the three tables in order, clearing each one
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MineMasterCollection : IMasterCollection {

    Dictionary<int, MineMasterModel> mMines = new Dictionary<int, MineMasterModel>();
    Dictionary<int, MineFloorMasterModel> mMineFloors = new Dictionary<int, MineFloorMasterModel>();

    /// <summary>
    /// Maps a TableId to all item records with that TableId, in load order, so one table id can
    /// hold many rows.
    /// </summary>
    Dictionary<int, List< MineItemMasterModel >> mMineItems = new Dictionary<int, List<MineItemMasterModel>>();//個別のデーター


    public MineMasterModel GetMine(int id) {
        return SystemUtility.GetValue( mMines , id );
    }
    public MineFloorMasterModel GetMineFloor(int id) {
		return SystemUtility.GetValue( mMineFloors , id );
    }
    /// <summary>
    /// Returns the grouped list for table_id; an id with no item rows has no entry in the
    /// dictionary.
    /// </summary>
    public List< MineItemMasterModel > GetMineItems(int table_id) {
		return SystemUtility.GetValue( mMineItems , table_id );
    }

    public void Setup() {
        // Clearing before reload keeps Dictionary.Add from throwing on ids left over from an
        // earlier Setup.
        mMines.Clear();
        CMineData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Mine/MineData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CMineData.SMineData[] mine_datas = SystemUtility.ValueToArray(CMineData.mMineDataStructDic);
        for (int i = 0; i < mine_datas.Length; ++i) {
            MineMasterModel data = new MineMasterModel( mine_datas[i] );
            mMines.Add(data.Id, data);
        }

        mMineFloors.Clear();
        CMineFloorData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Mine/MineFloorData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CMineFloorData.SMineFloorData[] mineFloorDatas = SystemUtility.ValueToArray( CMineFloorData.mMineFloorDataStructDic );
        for (int i = 0; i < mineFloorDatas.Length; ++i) {
            MineFloorMasterModel data = new MineFloorMasterModel( mineFloorDatas[i] );
            mMineFloors.Add(data.Id, data);
        }

        mMineItems.Clear();
        CMineItemData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Mine/MineItemData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CMineItemData.SMineItemData[] mine_items = SystemUtility.ValueToArray( CMineItemData.mMineItemDataStructDic );
        for (int i = 0; i < mine_items.Length; ++i) {
            MineItemMasterModel data = new MineItemMasterModel( mine_items[i] );
            // The first row seen for a TableId creates its list. For example, two rows with
            // TableId 3 become one list holding both rows in read order.
            if (mMineItems.ContainsKey( data.TableId ) == false) {
                mMineItems.Add( data.TableId , new List<MineItemMasterModel>() );
            }
            mMineItems[ data.TableId ].Add( data );
        }
    }
    public bool ShouldSetup() {
        return CMineData      .IsSetupEnd() == false &&
               CMineFloorData.IsSetupEnd() == false &&
               CMineItemData .IsSetupEnd() == false;
    }
}
