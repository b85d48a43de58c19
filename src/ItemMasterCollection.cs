/*
 * Loads the item and tool master tables from binary assets into two id-keyed dictionaries. Setup
 * fills them in turn. GetItem and GetTool each look up one record, while ItemIds and Items expose
 * the whole item table. ShouldSetup is true while either loader is unfinished, and Setup then
 * reloads both tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemMasterCollection : IMasterCollection {

    Dictionary<int, ItemMasterModel> mItems = new Dictionary<int, ItemMasterModel>();
    public int[] ItemIds { get { return SystemUtility.KeyToArray( mItems ); } }
    public ItemMasterModel[] Items { get { return SystemUtility.ValueToArray( mItems ); } }

    /// <summary>
    /// Tool records are kept apart from items and can be reached only through GetTool, not through
    /// ItemIds or Items.
    /// </summary>
    Dictionary<int, ToolMasterModel> mTools = new Dictionary<int, ToolMasterModel>();//個別のデーター


    public ItemMasterModel GetItem( int id ) {
        return SystemUtility.GetValue( mItems , id );
    }
    public ToolMasterModel GetTool( int id ) {
        return SystemUtility.GetValue( mTools , id );
    }


    public void Setup() {
        // Clearing before each load keeps a repeated Setup from calling Dictionary.Add on an
        // existing id, which would throw.
        mItems.Clear();
        CItemData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/ItemData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CItemData.SItemData[] item_datas = SystemUtility.ValueToArray( CItemData.mItemDataStructDic );
        for (int i = 0; i < item_datas.Length; ++i) {
            ItemMasterModel data = new ItemMasterModel( item_datas[i] );
            mItems.Add( data.Id , data );
        }

        mTools.Clear();
        CToolData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/ToolData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
        CToolData.SToolData[] tool_datas = SystemUtility.ValueToArray( CToolData.mToolDataStructDic );
        for (int i = 0; i < tool_datas.Length; ++i) {
            ToolMasterModel data = new ToolMasterModel( tool_datas[i] );
            mTools.Add( data.Id , data );
        }
    }

    public bool ShouldSetup() {
        return CItemData.IsSetupEnd() == false || CToolData.IsSetupEnd() == false;
    }
}
