/*
 * One tab cell that shows its name, font, icon and exclamation mark, and switches between an
 * active visual and a non-active visual. A left-button press is marked as handled on InputManager
 * and then calls OnClickAction, which the tab's owner assigns.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabController : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private GameObject mActiveStateObject;
    [SerializeField]
    private GameObject mNonActiveStateObject;
    [SerializeField]
    private Text mNameText;
    [SerializeField]
    private Image mIconImage;
    [SerializeField]
    private Image mExclamationImage;

    public System.Action OnClickAction
    {
        get;
        set;
    }

    /// <summary>
    /// A null name or a missing text component leaves the label as it was; SetFont follows the same
    /// rule.
    /// </summary>
    public void SetText(string name)
    {
        if (name == null || mNameText == null)
        {
            return;
        }

        mNameText.text = name;
    }

    public void SetFont(Font font)
    {
        if (font == null || mNameText == null)
        {
            return;
        }

        mNameText.font = font;
    }

    /// <summary>
    /// The icon image is activated in the load callback, after the sprite is assigned.
    /// </summary>
    public void SetIcon(int atlas_id, int sprite_id)
    {
        if (mIconImage != null)
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(atlas_id, sprite_id, sprite =>
            {
                mIconImage.sprite = sprite;

                SystemUtility.Activate(mIconImage);
            });
        }
    }

    /// <summary>
    /// The two state objects are always set opposite to each other; either may be unassigned, and
    /// then only the other one is switched.
    /// </summary>
    public void SetActivate(bool is_active)
    {
        if (is_active == true)
        {
            if (mActiveStateObject != null)
            {
                SystemUtility.Activate(mActiveStateObject);
            }

            if (mNonActiveStateObject != null)
            {
                SystemUtility.Deactivate(mNonActiveStateObject);
            }
        }
        else
        {
            if (mActiveStateObject != null)
            {
                SystemUtility.Deactivate(mActiveStateObject);
            }

            if (mNonActiveStateObject != null)
            {
                SystemUtility.Activate(mNonActiveStateObject);
            }
        }
    }

    public void SetExclamation(bool is_active)
    {
        if (mExclamationImage == null)
        {
            return;
        }

        if (is_active == true)
        {
            SystemUtility.Activate(mExclamationImage);
        }
        else
        {
            SystemUtility.Deactivate(mExclamationImage);
        }
    }

    /// <summary>
    /// Reads the active-state object's own activeSelf, so a tab with no such object reports false.
    /// </summary>
    public bool IsActive()
    {
        if (mActiveStateObject != null)
        {
            return mActiveStateObject.activeSelf;
        }

        return false;
    }

    /// <summary>
    /// Only the left button counts.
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
}
