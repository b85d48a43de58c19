/*
 * Loads three furniture master tables from binary assets (furniture, furniture types and furniture
 * categories) and keeps each in its own id-keyed dictionary. Each table has an id-array property
 * and a getter by id that read its dictionary. Setup must run before these return data: it clears,
 * parses and fills the three tables one after another. ShouldSetup reports true while any of the
 * three loaders has not finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class FurnitureMasterCollection : IMasterCollection {

    Dictionary<int, FurnitureMasterModel> mFurniture = new Dictionary<int, FurnitureMasterModel>();
    /// <summary>
    /// Reads mFurniture on every access, so it reflects whatever the last Setup stored.
    /// </summary>
    public int[] FurnitureIds { get { return SystemUtility.KeyToArray( mFurniture ); } }
    public FurnitureMasterModel GetFurniture(int id) {
        return SystemUtility.GetValue( mFurniture , id );
    }


    Dictionary<int, FurnitureTypeMasterModel> mFurnitureType = new Dictionary<int, FurnitureTypeMasterModel>();
    public int[] FurnitureTypeIds { get { return SystemUtility.KeyToArray( mFurnitureType ); } }
    public FurnitureTypeMasterModel GetFurnitureType(int id) {
        return SystemUtility.GetValue( mFurnitureType , id );
    }

    Dictionary<int, FurnitureCategoryMasterModel> mFurnitureCategory = new Dictionary<int, FurnitureCategoryMasterModel>();
    public int[] FurnitureCategoryIds { get { return SystemUtility.KeyToArray( mFurnitureCategory ); } }
    public FurnitureCategoryMasterModel GetFurnitureCategory(int id) {
        return SystemUtility.GetValue( mFurnitureCategory , id );
    }


    public void Setup() {
        // Each table is cleared before it is reloaded, so a repeated Setup does not make
        // Dictionary.Add throw on ids already present; a duplicate Id within one table's data
        // would still throw.
        mFurniture.Clear();
        CFurnitureData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Furniture/FurnitureData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );

        CFurnitureData.SFurnitureData[] furniture_datas = SystemUtility.ValueToArray( CFurnitureData.mFurnitureDataStructDic );
        for (int i = 0; i < furniture_datas.Length; ++i) {
            FurnitureMasterModel data = new FurnitureMasterModel( furniture_datas[i] );
            mFurniture.Add(data.Id, data);
        }

        // Types and categories are loaded independently of furniture, and nothing here links or
        // checks records across the three tables.
        mFurnitureType.Clear();
        CFurnitureTypeData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>("Binary/Furniture/FurnitureTypeData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

        var furnitureTypeDatas = SystemUtility.ValueToArray(CFurnitureTypeData.mFurnitureTypeDataStructDic);
        for (int i = 0; i < furnitureTypeDatas.Length; ++i)
        {
            FurnitureTypeMasterModel data = new FurnitureTypeMasterModel(furnitureTypeDatas[i]);
            mFurnitureType.Add(data.Id, data);
        }

        mFurnitureCategory.Clear();
        CFurnitureCategoryData.Setup(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>("Binary/Furniture/FurnitureCategoryData", Define.System.Extension.BYTES, Define.System.Language.JAPAN));

        var furnitureCategoryDatas = SystemUtility.ValueToArray(CFurnitureCategoryData.mFurnitureCategoryDataStructDic);
        for (int i = 0; i < furnitureCategoryDatas.Length; ++i)
        {
            FurnitureCategoryMasterModel data = new FurnitureCategoryMasterModel(furnitureCategoryDatas[i]);
            mFurnitureCategory.Add(data.Id, data);
        }
    }

    public bool ShouldSetup() {
        // Any single unfinished table is enough to request Setup, and Setup then reloads all
        // three.
        return !CFurnitureData.IsSetupEnd() || !CFurnitureTypeData.IsSetupEnd() || !CFurnitureCategoryData.IsSetupEnd();
    }
}
