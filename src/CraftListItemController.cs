/*
 * Drives one row of a craft shop list. SetItem stores a CraftShopItemDataModel, picks the
 * ground-build icon or the plain item icon by item type, loads the sprite through AtlasFactory,
 * fills in the name, append text and price, then calls Refresh. Refresh adds up the materials the
 * user owns in inventory and storage, checks the player's money against the price, stores two
 * shortage flags and tints the price and base sprites to match. Pointer presses and hovers are
 * passed on to OnClickAction and OnEnterAction, which the owner assigns. Refresh reads mItemData
 * with no null check, so SetItem must first be given non-null data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CraftListItemController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Image mBaseSprite = null;
    [SerializeField]
    private Transform mCursorRoot = null;
    [SerializeField]
    private Image mGroundSprite = null;
    [SerializeField]
    private Image mBuildIcon = null;
    [SerializeField]
    private Image mItemIcon = null;
    [SerializeField]
    private Text mNameText = null;
    [SerializeField]
    private Text mAppendText = null;
    [SerializeField]
    private MaterialItemController[] mMaterialItemControllers = null;
    [SerializeField]
    private Text mPriceText = null;
    [SerializeField]
    private Image mPriceBaseSprite = null;

    /// <summary>
    /// Holds the model from the last SetItem call. Refresh needs it to be non-null.
    /// </summary>
    private CraftShopItemDataModel mItemData = null;

    /// <summary>
    /// Both shortage flags are recomputed on every Refresh and exposed read-only through the
    /// properties below.
    /// </summary>
    private bool mIsShortageMaterials = false;
    private bool mIsShortageMoney = false;

    public bool IsShortageMaterials
    {
        get
        {
            return this.mIsShortageMaterials;
        }
    }

    public bool IsShortageMoney
    {
        get
        {
            return this.mIsShortageMoney;
        }
    }

    public System.Action OnClickAction
    {
        get;
        set;
    }

    public System.Action OnEnterAction
    {
        get;
        set;
    }

    public void SetItem(CraftShopItemDataModel data)
    {
        this.mItemData = data;

        // A null model only clears mItemData, and the row's widgets keep whatever they showed
        // before.
        if (data == null)
        {
            return;
        }

        Image icon_image = null;

        // Ground items show the ground backdrop and the build icon, and every other type shows the
        // item icon. Either branch sets icon_image, so the sprite load below runs for every
        // non-null model.
        switch (this.mItemData.ItemType)
        {
            case Define.UI.Shop.CraftShopItemTypeEnum.Ground:
            {
                SystemUtility.Activate(this.mGroundSprite);
                SystemUtility.Activate(this.mBuildIcon);
                SystemUtility.Deactivate(this.mItemIcon);
                icon_image = this.mBuildIcon;
            }
            break;

            default:
            {
                SystemUtility.Deactivate(this.mGroundSprite);
                SystemUtility.Deactivate(this.mBuildIcon);
                SystemUtility.Activate(this.mItemIcon);
                icon_image = this.mItemIcon;
            }
            break;
        }
        if (icon_image != null)
        {
            // The lambda captures icon_image, so the loaded sprite goes to whichever Image was
            // chosen above, whenever the callback runs.
            AtlasFactory.Instance.LoadSprite(this.mItemData.AtlasId, this.mItemData.SpriteId, (sprite) => { icon_image.sprite = sprite;});
        }

        this.mNameText.text = this.mItemData.Name;

        ItemMasterModel item_master = MasterManager.Instance.ItemMaster.GetItem(this.mItemData.ItemId);
        // The append text is hidden for beds and magic-craft beds and shown for everything else.
        // If no item master is found, its active state is left as it was.
        if (item_master != null)
        {
            FurnitureMasterModel furniture_master = MasterManager.Instance.FurnitureMaster.GetFurniture(item_master.FurnitureId);
            if (furniture_master != null && (furniture_master.Type == Define.Master.FurnitureTypeEnum.Bed || furniture_master.Type == Define.Master.FurnitureTypeEnum.MagicCraftBed))
            {
                SystemUtility.Deactivate(this.mAppendText);
            }
            else
            {
                SystemUtility.Activate(this.mAppendText);
            }
        }

        // The text is set even while the label is hidden, so it is current if the label is shown
        // again later.
        this.mAppendText.text = this.mItemData.AppendText;

        this.mPriceText.text = SystemUtility.GetMoneyString(this.mItemData.Price);

        this.Refresh();
    }

    public void Refresh()
    {
        // The flag starts false and is OR-ed per material, so a single missing material marks the
        // whole row as short.
        this.mIsShortageMaterials = false;

        int index = 0;
        // The loop stops at the shorter of the two arrays, so materials beyond the number of
        // controllers are neither shown nor checked.
        for (; index < this.mItemData.MaterialItems.Length && index < this.mMaterialItemControllers.Length; ++index)
        {
            // 現在な所持数を集計
            ItemModel item = this.mItemData.MaterialItems[index];
            int count = 0;
            // インベントリー
            count = SingletonMonoBehaviour<UserManager>.Instance.User.GetItemCountFromInventory(item.Id);
            // 倉庫
            count += SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(item.Id);

            // Owned count is inventory plus storage. For example, 2 in inventory and 3 in storage
            // against a need of 4 gives 5, so the material is not short.
            this.mIsShortageMaterials = this.mIsShortageMaterials || count < item.Count;
            this.mMaterialItemControllers[index].SetItem(item, count);
        }
        // index carries on from the first loop, so only the unused controllers are hidden. With 2
        // materials and 4 controllers, slots 2 and 3 are deactivated.
        for (; index < this.mMaterialItemControllers.Length; ++index)
        {
            SystemUtility.Deactivate(this.mMaterialItemControllers[index]);
        }

        // Only strictly less money than the price counts as a shortage, so an exact amount is
        // enough.
        this.mIsShortageMoney = SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money < this.mItemData.Price;
        this.mPriceText.color = this.mIsShortageMoney ? Define.UI.Shop.SHOTAGE_TEXT_COLOR : Define.UI.Shop.DEFAULT_TEXT_COLOR;
        Color price_base_color = this.mIsShortageMoney ? Define.UI.Shop.SHOTAGE_SPRITE_COLOR : Define.UI.Shop.BASE1_SPRITE_COLOR;
        // Keeps the backdrop's current alpha so that only its hue follows the shortage state.
        price_base_color.a = this.mPriceBaseSprite.color.a;
        this.mPriceBaseSprite.color = price_base_color;

        // Either kind of shortage switches the base to the can-not-buy color.
        this.mBaseSprite.color = this.mIsShortageMaterials || this.mIsShortageMoney ? Define.UI.Shop.CAN_NOT_BUY_SPRITE_COLOR : Define.UI.Shop.DEFAULT_SPRITE_COLOR;
    }

    public void SetCursor(Transform cursor)
    {
        // Passing false for worldPositionStays keeps the cursor's local position relative to
        // mCursorRoot.
        cursor.SetParent(this.mCursorRoot, false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only left-button presses count. Every other button returns without marking input
        // handled.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        // The press is reported to InputManager as handled before the click callback runs.
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        if (this.OnClickAction != null)
        {
            this.OnClickAction();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // カーソルが動いていないときは何もしない
        if (SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved == false)
        {
            return;
        }
        if (this.OnEnterAction != null)
        {
            this.OnEnterAction();
        }
    }
}
