/*
 * Describes one entry offered in a shop: its identifier, the item id it refers to, display text,
 * price, atlas and sprite ids, and four purchase flags. All values come in through the constructor
 * and are exposed only through getters, so an instance does not change after it is built.
 */
using UnityEngine;

/// <summary>
/// ショップで販売する商品
/// </summary>
public class ShopItemDataModel
{
    private int mId;
    private int mItemId;
    private string mName;
    private string mDescription;
    private int mPrice;
    private int mAtlasId;
    private int mSpriteId;
    private bool mIsItemModel;
    private bool mIsSingleItem;
    private bool mCanBuyOnce;
    private bool mIsNeedToEmptyInventory;

    /// <summary>
    /// Stores each argument as given, with no range or null checks. The id and item_id values are
    /// kept separately, and nothing here ties one to the other.
    /// </summary>
    public ShopItemDataModel(
        int id,
        int item_id,
        string name,
        string desc,
        int price,
        int atlas_id,
        int sprite_id,
        bool is_item_model,
        bool is_single_item,
        bool can_buy_once,
        bool is_need_to_empty
    )
    {
        this.mId = id;
        this.mItemId = item_id;
        this.mName = name;
        this.mDescription = desc;
        this.mPrice = price;
        this.mAtlasId = atlas_id;
        this.mSpriteId = sprite_id;
        this.mIsItemModel = is_item_model;
        this.mIsSingleItem = is_single_item;
        this.mCanBuyOnce = can_buy_once;
        this.mIsNeedToEmptyInventory = is_need_to_empty;
    }

    public int Id { get { return mId; } }
    public int ItemId { get { return mItemId; } }
    public string Name { get { return mName; } }
    public string Description { get { return mDescription; } }
    public int Price { get { return mPrice; } }
    public int AtlasId { get { return mAtlasId; } }
    public int SpriteId { get { return mSpriteId; } }
    public bool IsItemModel { get { return mIsItemModel; } }
    public bool IsSingleItem { get { return mIsSingleItem; } }
    public bool CanBuyOnce { get { return mCanBuyOnce; } }
    public bool IsNeedToEmptyInventory { get { return mIsNeedToEmptyInventory; } }
}
