/*
 * A general UI button whose base image, label, icon and rate display are each null-checked, so the
 * same component works on prefabs that lack some of them. The setters update whichever of these
 * parts exist. A left-button press calls the public OnClickAction delegate and any pointer entry
 * calls OnEnterAction, each with this button as the argument.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Image mBaseImage;
    [SerializeField]
    private Text mNameText;
    [SerializeField]
    private Image mItemIcon;
    [SerializeField]
    private Transform mCursorRoot;
    [SerializeField]
    private RateIconController mRateIconController;

    public Action<ButtonController> OnClickAction;
    public Action<ButtonController> OnEnterAction;

    private void Awake()
    {
        // The rate display is initialized once when the component wakes, and only if the prefab
        // has one.
        if (mRateIconController != null)
        {
            mRateIconController.Initialize();
        }
    }

    public void SetText(string text)
    {
        if (mNameText != null)
        {
            mNameText.text = text;
        }
    }

    public void SetIcon(int atlas_id, int sprite_id)
    {
        if (mItemIcon != null)
        {
            // The sprite is assigned and the icon shown only when the atlas callback runs.
            AtlasFactory.Instance.LoadSprite(atlas_id, sprite_id, (sprite) =>
            {
                mItemIcon.sprite = sprite;
                SystemUtility.Activate(mItemIcon);
            });
        }
    }

    public void DeactivateIcon()
    {
        if (mItemIcon != null)
        {
            SystemUtility.Deactivate(mItemIcon);
        }
    }

    public void SetCursor(Transform cursor)
    {
        // A null cursor is ignored, but mCursorRoot itself is not checked.
        if (cursor == null)
        {
            return;
        }

        cursor.SetParent(mCursorRoot, false);
    }

    public void SetBaseColor(Color color)
    {
        if (mBaseImage != null)
        {
            mBaseImage.color = color;
        }
    }

    public void SetRate(int rate)
    {
        if (mRateIconController == null)
        {
            return;
        }

        // Setting a rate also makes the display visible; DeactivateRate hides it again.
        mRateIconController.SetRate(rate);

        SystemUtility.Activate(mRateIconController);
    }

    public void DeactivateRate()
    {
        if (mRateIconController == null)
        {
            return;
        }

        SystemUtility.Deactivate(mRateIconController);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        InputManager.Instance.HandledMouseInput();

        if (OnClickAction != null)
        {
            OnClickAction(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Unlike OnPointerDown, there is no button filter or mouse-movement check here, so entry
        // by any pointer fires the callback.
        if (OnEnterAction != null)
        {
            OnEnterAction(this);
        }
    }
}
