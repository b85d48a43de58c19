/*
 * Flattens four kinds of shop master record (building, furniture, tool upgrade and maker) into one
 * read-only set of display and crafting values. Each constructor sets the item type, copies the
 * shop id and price, resolves the crafted thing through its own model to fill name, description,
 * level and icon ids, and packs the five material id and count slots into a MaterialDataModel.
 * Only the constructors assign the fields and the properties only read them, so a shop list can
 * treat every entry alike whichever constructor built it.
 */
using System;
using UnityEngine;

/*====================================================================
 クラフトショップ商品データモデル
 =====================================================================*/
public class CraftShopItemDataModel
{
    /*========================================================
    定数
    =========================================================*/

    /*========================================================
    メンバ変数
    =========================================================*/    

    /// <summary>
    /// 商品ID
    /// </summary>
    int mId;

    /// <summary>
    /// アイテムの種類
    /// </summary>
    Define.UI.Shop.CraftShopItemTypeEnum mItemType;

    /// <summary>
    /// アイテムID
    /// </summary>
    int mItemId;

    /// <summary>
    /// アイテム品質
    /// </summary>
    int mItemLevel;

    /// <summary>
    /// クラフト名
    /// </summary>
    string mName;

    /// <summary>
    /// クラフト説明
    /// </summary>
    string mDescription;

    /// <summary>
    /// 追加テキスト
    /// </summary>
    string mAppendText;

    /// <summary>
    /// 作成金額
    /// </summary>
    int mPrice;

    /// <summary>
    /// アトラスID（アイコン表示用）
    /// </summary>
    int mAtlasId;

    /// <summary>
    /// スプライトID（アイコン表示用）
    /// </summary>
    int mSpriteId;

    /// <summary>
    /// 必要素材
    /// </summary>
    MaterialDataModel mMaterial;

    /// <summary>
    /// カテゴリ（家具のみ）
    /// </summary>
    int mCategory;
    /// <summary>
    /// 作成時に倉庫のアイテムを空にする必要があるか
    /// </summary>
    bool mIsNeedToEmptyInventory;
    /*========================================================
    パブリックメソッド
    =========================================================*/
    /// <summary>
    /// CreateItemshopData.csからの建築物データを設定
    /// </summary>
    /// <param name="shop_data">建築物データ</param>
    public CraftShopItemDataModel(BuildingShopMasterModel shop_data)
    {
        // Buildings are tagged Build, and the maker constructor below uses the same tag, so
        // ItemType alone cannot tell these two sources apart.
        mItemType = Define.UI.Shop.CraftShopItemTypeEnum.Build;

        mId = shop_data.Id;
        mPrice = shop_data.Price;

        //建築物
        BuildingModel building = new BuildingModel(shop_data.BuildingId);
        // ItemId comes from the building's ParentId, not from the BuildingId passed in, and the
        // building's Level goes into ItemLevel.
        mItemId = building.ParentId;
        mItemLevel = building.Level;
        mName = building.Name;
        mDescription = building.Description;
        // The text master supplies a format string whose single argument is the construction day
        // count from the building master.
        mAppendText = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(
                            Define.Text.UI.ID_1204_0004), building.Master.ConstructionDay);
        // Buildings use one fixed atlas for every icon; only the sprite id varies per building.
        mAtlasId = Define.Sprite.BUILDING_ATLAS_ID;
        mSpriteId = building.Master.SpriteId;

        //素材
        mMaterial = new MaterialDataModel(
            new int[] {
                shop_data.MaterialItemId1, shop_data.MaterialItemId2, shop_data.MaterialItemId3, shop_data.MaterialItemId4, shop_data.MaterialItemId5
            },
            new int[] {
                shop_data.MaterialNum1, shop_data.MaterialNum2, shop_data.MaterialNum3, shop_data.MaterialNum4, shop_data.MaterialNum5
            },
            true);

        // Set false for buildings; only the tool constructor and most furniture set it true.
        mIsNeedToEmptyInventory = false;
    }

    /// <summary>
    /// CreateFurnitureData.csからの家具データを設定
    /// </summary>
    /// <param name="shop_data">家具データ</param>
    public CraftShopItemDataModel(FurnitureShopMasterModel shop_data)
    {
        // Furniture is tagged MultipleCraft, and only this constructor fills Category; every other
        // constructor leaves it at the int default of 0.
        mItemType = Define.UI.Shop.CraftShopItemTypeEnum.MultipleCraft;

        mId = shop_data.Id;
        mPrice = shop_data.Price;

        //家具
        FurnitureModel furniture_model = new FurnitureModel(shop_data.FurnitureId, 0);
        // Name, quality, description and icon come from the item that the furniture master points
        // to through ItemId, not from the furniture record itself.
        ItemModel furniture_item_model = new ItemModel(furniture_model.Master.ItemId);
        mItemId = furniture_item_model.Id;
        mItemLevel = furniture_item_model.Quality;
        mName = furniture_item_model.Name;
        mDescription = furniture_item_model.Description;
        // The extra text formats the furniture footprint, passing SizeX and then SizeZ as the two
        // arguments.
        mAppendText = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(
                            Define.Text.UI.ID_1204_0005), furniture_model.Master.SizeX, furniture_model.Master.SizeZ);
        mAtlasId = furniture_item_model.Master.AtlasId;
        // The sprite id reuses the item master's Id, paired with the atlas id from the same
        // master.
        mSpriteId = furniture_item_model.Master.Id;

        //素材
        mMaterial = new MaterialDataModel(
            new int[] {
                shop_data.MaterialItemId1, shop_data.MaterialItemId2, shop_data.MaterialItemId3, shop_data.MaterialItemId4, shop_data.MaterialItemId5
            },
            new int[] {
                shop_data.MaterialNum1, shop_data.MaterialNum2, shop_data.MaterialNum3, shop_data.MaterialNum4, shop_data.MaterialNum5
            },
            true);

        // Category is read from a separate FurnitureMaster lookup by FurnitureId.
        FurnitureMasterModel furniture = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(shop_data.FurnitureId);
        mCategory = furniture.Category;
        // True for every furniture type except the two sprinkler field-object types, so those two
        // can be crafted without emptying storage.
        mIsNeedToEmptyInventory = (furniture_model.Master.Type != Define.Furniture.TypeEnum.FieldObjectFarmWaterSprinkler && furniture_model.Master.Type != Define.Furniture.TypeEnum.FieldObjectFarmScreameSprinkler);
    }

    /// <summary>
    /// CreateToolData.csからのツールデータを設定
    /// </summary>
    /// <param name="shop_data">ツールデータ</param>
    public CraftShopItemDataModel(UpgradeToolShopMasterModel shop_data)
    {
        // Tools are tagged SingleCraft and resolve directly from the shop's ItemId, with no
        // intermediate model.
        mItemType = Define.UI.Shop.CraftShopItemTypeEnum.SingleCraft;

        mId = shop_data.Id;
        mPrice = shop_data.Price;

        //ツール
        ItemModel item_model = new ItemModel(shop_data.ItemId);
        mItemId = item_model.Id;
        mItemLevel = item_model.Quality;
        mName = item_model.Name;
        mDescription = item_model.Description;
        // Tools carry no extra text, so AppendText returns null for them and display code must
        // cope with that.
        mAppendText = null;
        mAtlasId = item_model.Master.AtlasId;
        mSpriteId = item_model.Master.Id;

        //素材
        mMaterial = new MaterialDataModel(
            new int[] { 
                shop_data.MaterialItemId1, shop_data.MaterialItemId2, shop_data.MaterialItemId3, shop_data.MaterialItemId4, shop_data.MaterialItemId5
            },
            new int[] { 
                shop_data.MaterialNum1, shop_data.MaterialNum2, shop_data.MaterialNum3, shop_data.MaterialNum4, shop_data.MaterialNum5
            },
            true);
        // Every tool entry requires the storehouse to be emptied before crafting.
        mIsNeedToEmptyInventory = true;
    }

    /// <summary>
    /// CreateToolData.csからのメーカーデータを設定
    /// </summary>
    /// <param name="shop_data">ツールデータ</param>
    public CraftShopItemDataModel(MakerShopMasterModel shop_data)
    {
        // Makers follow the building path: tagged Build, resolved through BuildingModel and shown
        // from the fixed building atlas, but with no append text and no emptying requirement.
        mItemType = Define.UI.Shop.CraftShopItemTypeEnum.Build;

        mId = shop_data.Id;
        mPrice = shop_data.Price;

        //メーカー
        BuildingModel item_model = new BuildingModel(shop_data.BuildingId);
        mItemId = item_model.ParentId;
        mItemLevel = item_model.Level;
        mName = item_model.Name;
        mDescription = item_model.Description;
        mAppendText = null;
        mAtlasId = Define.Sprite.BUILDING_ATLAS_ID;
        mSpriteId = item_model.Master.SpriteId;

        //素材
        mMaterial = new MaterialDataModel(
            new int[] {
                shop_data.MaterialItemId1, shop_data.MaterialItemId2, shop_data.MaterialItemId3, shop_data.MaterialItemId4, shop_data.MaterialItemId5
            },
            new int[] {
                shop_data.MaterialNum1, shop_data.MaterialNum2, shop_data.MaterialNum3, shop_data.MaterialNum4, shop_data.MaterialNum5
            },
            true);

        mIsNeedToEmptyInventory = false;
    }

    /*========================================================
    公開プロパティ
    =========================================================*/
    /// <summary>
    /// ID
    /// </summary>
    public int Id
    {
        get { return mId; }
    }

    /// <summary>
    /// 商品種類
    /// </summary>
    public Define.UI.Shop.CraftShopItemTypeEnum ItemType
    {
        get { return mItemType; }
    }

    /// <summary>
    /// アイテムID
    /// </summary>
    public int ItemId
    {
        get { return mItemId; }
    }

    /// <summary>
    /// アイテム品質
    /// </summary>
    public int ItemLevel
    {
        get { return mItemLevel; }
    }

    /// <summary>
    /// クラフト名
    /// </summary>
    public string Name
    {
        get { return mName; }
    }

    /// <summary>
    /// クラフト説明
    /// </summary>
    public string Description
    {
        get { return mDescription; }
    }

    /// <summary>
    /// 追加テキスト
    /// </summary>
    public string AppendText
    {
        get { return mAppendText; }
    }

    /// <summary>
    /// 作成金額
    /// </summary>
    public int Price
    {
        get { return mPrice; }
    }

    /// <summary>
    /// アトラスID（アイコン表示用）
    /// </summary>
    public int AtlasId
    {
        get { return mAtlasId; }
    }

    /// <summary>
    /// スプライトID（アイコン表示用）
    /// </summary>
    public int SpriteId
    {
        get { return mSpriteId; }
    }

    /// <summary>
    /// 必要素材
    /// </summary>
    public ItemModel[] MaterialItems
    {
        // Delegates to the material model built in each constructor, which receives the five id
        // and count slots as two arrays aligned by index, slot n's id with slot n's count.
        get { return mMaterial.MaterialItems; }
    }

    /// <summary>
    /// カテゴリ（家具のみ）
    /// </summary>
    public int Category
    {
        // Only meaningful for entries built from FurnitureShopMasterModel; every other entry
        // returns 0.
        get { return mCategory; }
    }
    
    /// <summary>
    /// 作成時に倉庫のアイテムを空にする必要があるか
    /// </summary>
    public bool IsNeedToEmptyInventory
    {
        // True for tools and for non-sprinkler furniture, false for buildings and makers.
        get { return mIsNeedToEmptyInventory; }
    }
}
