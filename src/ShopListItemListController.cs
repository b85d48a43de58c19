/*
 * One row of the shop item list. Setters write the name, the number text and the colors, load the
 * item icon asynchronously, and switch between a price icon and a garbage icon. Pointer input is
 * forwarded to OnClickAction on a left-button press, and to OnEnterAction on hover only after the
 * mouse has moved.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ShopListItemListController :
    MonoBehaviour,
    IPointerDownHandler,
    IPointerEnterHandler
{
    [SerializeField]
    private Image mItemSprite;
    [SerializeField]
    private Image mItemIcon;
    [SerializeField]
    private Text mTextName;
    [SerializeField]
    private Text mTextNum;
    [SerializeField]
    private Image mPriceSpriteBase;
    [SerializeField]
    private Image mPriceIcon;
    [SerializeField]
    private Image mGarbageIcon;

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


    /// <summary>
    /// Writes the number into mTextNum, the same text that SetMoneyColor recolors.
    /// </summary>
    public void SetPrice(int item_num)
    {
        mTextNum.text = item_num.ToString();
    }


    public void SetName(string item_name)
    {
        mTextName.text = item_name;
    }


    public void SetIconColor(bool is_can_buy)
    {
        if (is_can_buy == true)
        {
            mItemSprite.color = Define.UI.Shop.DEFAULT_SPRITE_COLOR;
        }
        else
        {
            mItemSprite.color = Define.UI.Shop.CAN_NOT_BUY_SPRITE_COLOR;
        }
    }

    /// <summary>
    /// Both branches swap the base sprite's color but copy its current alpha first, so any
    /// transparency already set is kept.
    /// </summary>
    public void SetMoneyColor(bool is_money_enouth)
    {
        if (is_money_enouth)
        {
            mTextNum.color = Define.UI.Shop.DEFAULT_TEXT_COLOR;
            var price_sprite_color = Define.UI.Shop.BASE1_SPRITE_COLOR;
            price_sprite_color.a = mPriceSpriteBase.color.a;
            mPriceSpriteBase.color = price_sprite_color;
        }
        else
        {
            mTextNum.color = Define.UI.Shop.SHOTAGE_TEXT_COLOR;
            var price_sprite_color = Define.UI.Shop.SHOTAGE_SPRITE_COLOR;
            price_sprite_color.a = mPriceSpriteBase.color.a;
            mPriceSpriteBase.color = price_sprite_color;
        }
    }

    /// <summary>
    /// アイコンスプライトをセットします
    /// </summary>
    public void SetSprite(int sprite_id, int item_atlas_id)
    {
        // Argument order differs from the call: sprite_id comes first here but the atlas id comes
        // first in LoadSprite. The result arrives in LoadedSpriteCallback.
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(item_atlas_id, sprite_id, LoadedSpriteCallback);
    }

    /// <summary>
    /// The price and garbage icons are shown one at a time.
    /// </summary>
    public void ShowPriceIcon()
    {
        SystemUtility.Activate(mPriceIcon);
        SystemUtility.Deactivate(mGarbageIcon);
    }

    public void ShowGarbageIcon()
    {
        SystemUtility.Deactivate(mPriceIcon);
        SystemUtility.Activate(mGarbageIcon);
    }

    /// <summary>
    /// Other buttons are ignored; the press is reported to InputManager as handled before the click
    /// callback runs.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        if (OnClickAction != null)
        {
            OnClickAction();
        }
    }

    /// <summary>
    /// Hover while the mouse is still, as reported by InputManager.IsMouseMoved, does not fire
    /// OnEnterAction.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved == false)
        {
            return;
        }

        if (OnEnterAction != null)
        {
            OnEnterAction();
        }
    }

    /// <summary>
    /// A null sprite hides the icon instead of showing an empty image.
    /// </summary>
    private void LoadedSpriteCallback(Sprite item_sprite)
    {
        if (mItemIcon != null)
        {
            mItemIcon.sprite = item_sprite;

            if (item_sprite != null)
            {
                SystemUtility.Activate(mItemIcon);
            }
            else
            {
                SystemUtility.Deactivate(mItemIcon);
            }
        }
    }
}
