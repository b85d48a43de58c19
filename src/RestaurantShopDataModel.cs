/*
 * Holds the items a restaurant shop offers for cooking recipes, dishes and crops, drawn again when
 * the season changes. UpdateShopDatas checks whether the year or season differs from the last
 * update. On a change, each category draws up to five entries from the current season's master
 * group and up to five from the -1 group, then stores their ids. Only the ids and the last update
 * time carry SerializeField. The built ShopItemDataModel collections are rebuilt from the saved
 * ids whenever they are null, so a reload keeps the same stock instead of making a new draw.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 外食店でクエスト報酬用に陳列する商品情報。
/// Saveをすることで、ロードした時に商品情報が再生成されることを防ぐ
/// </summary>
[Serializable]
public class RestaurantShopDataModel : INullableModel
{
    /// <summary>
    /// 料理レシピの商品データ。
    /// </summary>
    private List<ShopItemDataModel> mCookingRecipeShopItemList = null;
    /// <summary>
    /// Returns a new array copied from the list, or null while the list hasn't been built.
    /// </summary>
    public ShopItemDataModel[] CookingRecipeShopItems
    {
        get
        {
            return (mCookingRecipeShopItemList == null) ?
                null : mCookingRecipeShopItemList.ToArray();
        }
    }

    /// <summary>
    /// 料理の商品データ。
    /// </summary>
    private ShopItemDataModel[] mDishShopItems = null;
    /// <summary>
    /// Returns the stored array itself; dishes and crops are kept as arrays, not lists.
    /// </summary>
    public ShopItemDataModel[] DishShopItems
    {
        get { return mDishShopItems; }
    }

    /// <summary>
    /// 農作物の商品データ。
    /// </summary>
    private ShopItemDataModel[] mCropShopItems = null;
    public ShopItemDataModel[] CropShopItems
    {
        get { return mCropShopItems; }
    }

    /// <summary>
    /// 外食店の商品データの最終更新時間
    /// </summary>
    [UnityEngine.SerializeField]
    private TimeModel mLastUpdateRestaurantShopDatas = null;

    /// <summary>
    /// 料理レシピのIdの配列。
    /// </summary>
    [UnityEngine.SerializeField]
    private List<int> mCookingRecipeShopDataIdList = null;

    /// <summary>
    /// 料理のIdの配列。
    /// </summary>
    [UnityEngine.SerializeField]
    private int[] mDishShopDataIds = null;

    /// <summary>
    /// 農作物のIdの配列。
    /// </summary>
    [UnityEngine.SerializeField]
    private int[] mCropShopDataIds = null;

    /// <summary>
    /// 空オブジェクト判定
    /// </summary>
    public bool IsNull()
    {
        // Reports empty if the last-update time is null, for example after CleanupNullModel has
        // cleared it.
        return (mLastUpdateRestaurantShopDatas == null) || mLastUpdateRestaurantShopDatas.IsNull();
    }

    /// <summary>
    /// Turns an empty last-update time into null, so the next UpdateShopDatas treats the shop as
    /// never updated and draws again.
    /// </summary>
    public void CleanupNullModel()
    {
        if (mLastUpdateRestaurantShopDatas != null && mLastUpdateRestaurantShopDatas.IsNull())
        {
            mLastUpdateRestaurantShopDatas = null;
        }
    }

    /// <summary>
    /// ショップの商品リストを更新
    /// </summary>
    /// <param name="time"></param>
    public void UpdateShopDatas(TimeModel time)
    {
        // A redraw happens when the shop was never updated or the year or season differs. A later
        // day in the same season keeps the stock: last updated in spring of year 1, now summer of
        // year 1, gives a redraw.
        bool isRefreshData = (mLastUpdateRestaurantShopDatas == null)
            || (mLastUpdateRestaurantShopDatas.Year != time.Year)
            || (mLastUpdateRestaurantShopDatas.Season != time.Season);

        // The season index selects the seasonal master group; the -1 group is drawn separately
        // below.
        int season = (int)time.Season;

        UpdateCookingRecipeShopItemDatas(isRefreshData, season);
        UpdateDishShopItemDatas(isRefreshData, season);
        UpdateCropShopItemDatas(isRefreshData, season);

        // Stores a new TimeModel built from time rather than the caller's instance.
        mLastUpdateRestaurantShopDatas = new TimeModel(time);
    }

    /// <summary>
    /// レシピショップの商品を削除する。
    /// </summary>
    /// <param name="id"></param>
    public void RemoveCookingRecipeShopItem(int id)
    {
        // Removes the id from both the saved ids and the built items, so the recipe doesn't return
        // when items are rebuilt from ids.
        mCookingRecipeShopDataIdList.Remove(id);
        mCookingRecipeShopItemList.RemoveAll(x => (x.Id == id));
    }

    /// <summary>
    /// 料理レシピの商品データ更新。
    /// レシピショップに出現した料理レシピのIdの取得から、
    /// ショップの商品データの作成まで行う。
    /// </summary>
    private void UpdateCookingRecipeShopItemDatas(bool is_refresh_data, int season)
    {
        List<RestaurantShopMasterModel> dataList = null;

        //refreshの時は、生成を改め、生成したマスターデータからIdを再取得する
        //refreshじゃない場合は、Idを参照してマスターデータを取得する
        if (is_refresh_data == true)
        {
            // 作物レシピは解放済みかを判定し、解放済みなら選択肢から除外する
            var seasonCookingRecipeShopDataList = new List<RestaurantShopMasterModel>(MasterManager.Instance.ShopMaster.GetGroupedBySeasonCookingRecipeShopDatas(season));
            var noSeasonCookingRecipeShopDataList = new List<RestaurantShopMasterModel>(MasterManager.Instance.ShopMaster.GetGroupedBySeasonCookingRecipeShopDatas(-1));
            // Drops from both groups every recipe whose ItemId the player's farm already lists in
            // CookingRecipeIds.
            seasonCookingRecipeShopDataList.RemoveAll(x => (Array.IndexOf(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingRecipeIds, x.ItemId) != -1));
            noSeasonCookingRecipeShopDataList.RemoveAll(x => (Array.IndexOf(SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingRecipeIds, x.ItemId) != -1));

            dataList = new List<RestaurantShopMasterModel>();
            // Up to five seasonal recipes and up to five from the -1 group, so ten at most.
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(seasonCookingRecipeShopDataList.ToArray(), 5));
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(noSeasonCookingRecipeShopDataList.ToArray(), 5));

            mCookingRecipeShopDataIdList = new List<int>(dataList.Count);
            for (int i = 0; i < dataList.Count; i++)
            {
                mCookingRecipeShopDataIdList.Add(dataList[i].Id);
            }

            // Clearing the built list forces the rebuild below from the new draw.
            mCookingRecipeShopItemList = null;
        }

        // In the same season with items already built, there is nothing to do.
        if (mCookingRecipeShopItemList != null)
        {
            return;
        }

        if (dataList == null)
        {
            // With no saved ids there is nothing to rebuild from, so the list stays null.
            if (mCookingRecipeShopDataIdList == null)
            {
                return;
            }

            dataList = new List<RestaurantShopMasterModel>(mCookingRecipeShopDataIdList.Count);
            for (int i = 0; i < mCookingRecipeShopDataIdList.Count; i++)
            {
                // Loads each master row again from its saved id, keeping the order of the ids.
                dataList.Add(MasterManager.Instance.ShopMaster.GetRestaurantShopData(mCookingRecipeShopDataIdList[i]));
            }
        }

        mCookingRecipeShopItemList = new List<ShopItemDataModel>(mCookingRecipeShopDataIdList.Count);

        for (int i = 0; i < dataList.Count; i++)
        {
            // Name, description and atlas come from the recipe data for the row's item; the price
            // comes from the shop row.
            CookingRecipeDataModel cookingRecipeData = new CookingRecipeDataModel(dataList[i].ItemId);

            mCookingRecipeShopItemList.Add
                (
                    new ShopItemDataModel
                    (
                        dataList[i].Id, // レストラン商品ID
                        cookingRecipeData.Id,
                        cookingRecipeData.Name, // 商品名ID
                        cookingRecipeData.Description, // 商品説明ID
                        dataList[i].Price, // 価格
                        cookingRecipeData.AtlasId, // アトラス名
                        cookingRecipeData.Id, // スプライト名
                        false, //全ての店で
                        true, //料理レシピショップで
                        true, //発売予約出来るパターン
                        false //作物ショップで
                    )
                );
        }
    }

    /// <summary>
    /// 料理の商品データ更新。
    /// Idの取得から、ショップの商品データの作成まで行う。
    /// </summary>
    private void UpdateDishShopItemDatas(bool is_refresh_data, int season)
    {
        List<RestaurantShopMasterModel> dataList = null;

        //refreshの時は、生成を改め、生成したマスターデータからIdを再取得する
        //refreshじゃない場合は、Idを参照してマスターデータを取得する
        if (is_refresh_data == true)
        {
            dataList = new List<RestaurantShopMasterModel>();
            // Dishes have no owned-item filter; up to five are drawn from each group.
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(MasterManager.Instance.ShopMaster.GetGroupedBySeasonDishShopDatas(season), 5));
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(MasterManager.Instance.ShopMaster.GetGroupedBySeasonDishShopDatas(-1), 5));

            mDishShopDataIds = new int[dataList.Count];
            for (int i = 0; i < dataList.Count; i++)
            {
                mDishShopDataIds[i] = dataList[i].Id;
            }

            mDishShopItems = null;
        }

        if (mDishShopItems != null)
        {
            return;
        }

        // After a load, the dish array is null while the ids are saved, so this path rebuilds the
        // same dishes.
        if (dataList == null)
        {
            if (mDishShopDataIds == null)
            {
                return;
            }

            dataList = new List<RestaurantShopMasterModel>(mDishShopDataIds.Length);
            for (int i = 0; i < mDishShopDataIds.Length; i++)
            {
                dataList.Add(MasterManager.Instance.ShopMaster.GetRestaurantShopData(mDishShopDataIds[i]));
            }
        }

        mDishShopItems = new ShopItemDataModel[dataList.Count];

        for (int i = 0; i < dataList.Count; i++)
        {
            // Name, description and atlas come from the item and its master; the price comes from
            // the shop row.
            ItemModel itemModel = new ItemModel(dataList[i].ItemId);

            mDishShopItems[i] = new ShopItemDataModel
            (
                dataList[i].Id, // レストラン商品ID
                itemModel.Id,
                itemModel.Name, // 商品名ID
                itemModel.Description, // 商品説明ID
                dataList[i].Price, // 価格
                itemModel.Master.AtlasId, // アトラス名
                itemModel.Id, // スプライト名
                true, //全ての店で
                true, //料理レシピショップで
                false, //発売予約出来るパターン
                false //作物ショップで
            );
        }
    }

    /// <summary>
    /// 作物の商品データ更新。
    /// Idの取得から、ショップの商品データの作成まで行う。
    /// </summary>
    private void UpdateCropShopItemDatas(bool is_refresh_data, int season)
    {
        List<RestaurantShopMasterModel> dataList = null;

        // refreshの時は、生成を改め、生成したマスターデータからIdを再取得する
        // refreshじゃない場合は、Idを参照してマスターデータを取得する
        if (is_refresh_data == true)
        {
            dataList = new List<RestaurantShopMasterModel>();
            // Crops follow the same draw and rebuild path as dishes; only the final flags differ.
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(MasterManager.Instance.ShopMaster.GetGroupedBySeasonCropShopDatas(season), 5));
            dataList.AddRange(GetLotteryRestaurantShopMasterDatas(MasterManager.Instance.ShopMaster.GetGroupedBySeasonCropShopDatas(-1), 5));

            mCropShopDataIds = new int[dataList.Count];
            for (int i = 0; i < dataList.Count; i++)
            {
                mCropShopDataIds[i] = dataList[i].Id;
            }

            mCropShopItems = null;
        }

        if (mCropShopItems != null)
        {
            return;
        }

        if (dataList == null)
        {
            if (mCropShopDataIds == null)
            {
                return;
            }

            dataList = new List<RestaurantShopMasterModel>(mCropShopDataIds.Length);
            for (int i = 0; i < mCropShopDataIds.Length; i++)
            {
                dataList.Add(MasterManager.Instance.ShopMaster.GetRestaurantShopData(mCropShopDataIds[i]));
            }
        }

        mCropShopItems = new ShopItemDataModel[dataList.Count];

        for (int i = 0; i < dataList.Count; i++)
        {
            ItemModel itemModel = new ItemModel(dataList[i].ItemId);

            mCropShopItems[i] = new ShopItemDataModel
            (
                dataList[i].Id, // レストラン商品ID
                itemModel.Id,
                itemModel.Name, // 商品名ID
                itemModel.Description, //	商品説明ID
                dataList[i].Price, // 価格
                itemModel.Master.AtlasId, // アトラス名
                itemModel.Id, // スプライト名
                true, //全ての店で
                false, //料理レシピショップで
                false, //発売予約出来るパターン
                true //作物ショップで
            );
        }
    }

    /// <summary>
    /// 外食店のマスターデータを重み抽選する。
    /// </summary>
    private RestaurantShopMasterModel[] GetLotteryRestaurantShopMasterDatas(RestaurantShopMasterModel[] shop_master_datas, int max_count)
    {
        List<RestaurantShopMasterModel> listUp = new List<RestaurantShopMasterModel>(shop_master_datas);

        RestaurantShopMasterModel[] retDataArray = null;

        //指定個数以下の場合はそのまま返す。
        if (shop_master_datas.Length <= max_count)
        {
            // Five or fewer entries are all returned, in master order, with no draw.
            retDataArray = listUp.ToArray();
        }
        else
        {
            retDataArray = new RestaurantShopMasterModel[max_count];
            // Example: seven rows with max_count 5 give five draws. Each drawn row's weight is set
            // to zero so it has no share in later draws, and two rows stay unpicked.
            int[] weights = new int[listUp.Count];
            for (int i = 0; i < listUp.Count; i++)
            {
                weights[i] = listUp[i].Weight;
            }
            for (int i = 0; i < retDataArray.Length; i++)
            {
                int index = SystemUtility.GetLotteryIndex(weights);
                retDataArray[i] = listUp[index];
                // Zeroing the drawn weight keeps one row from filling two slots in a weighted
                // draw.
                weights[index] = 0;
            }
        }

        return retDataArray;
    }
}
