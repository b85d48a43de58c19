/*
 * Wraps a UI Toggle with text, a cursor anchor and a hover callback. State reads and writes go to
 * the Toggle, and hover fires OnEnterAction only when the mouse has moved and the toggle is
 * interactable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToggleButtonController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    [SerializeField]
    private Toggle mToggle;
    [SerializeField]
    private Text mText;
    [SerializeField]
    private Transform mCursorRoot;

    public System.Action OnEnterAction
    {
        get;
        set;
    }

    public bool IsEnable
    {
        get
        {
            return mToggle.interactable;
        }
    }

    /// <summary>
    /// Reports false when no Toggle is assigned.
    /// </summary>
    public bool GetIsOn()
    {
        return mToggle == null ? false : mToggle.isOn;
    }

    public void ToggleOn()
    {
        if (mToggle != null)
        {
            mToggle.isOn = true;
        }
    }

    public void ToggleOff()
    {
        if (mToggle != null)
        {
            mToggle.isOn = false;
        }
    }

    public void SetText(string text)
    {
        if (mText != null)
        {
            mText.text = text;
        }
    }

    public void SetEnable(bool is_enable)
    {
        mToggle.interactable = is_enable;
    }

    /// <summary>
    /// worldPositionStays false keeps the cursor's local transform values under the new parent.
    /// </summary>
    public void SetCursor(Transform cursor)
    {
        if (cursor == null)
        {
            return;
        }

        cursor.SetParent(mCursorRoot, false);
    }

    /// <summary>
    /// RemoveAllListeners drops listeners added from script, so each call replaces the previously
    /// set handler rather than adding another.
    /// </summary>
    public void SetOnChangeValue(System.Action<bool> on_change_value)
    {
        if (mToggle == null)
        {
            return;
        }

        mToggle.onValueChanged.RemoveAllListeners();
        mToggle.onValueChanged.AddListener(on_change_value.Invoke);
    }

    /// <summary>
    /// Any mouse button is reported to InputManager as handled; no button filter applies here.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved == false)
        {
            return;
        }

        if (mToggle.interactable == false)
        {
            return;
        }

        if (OnEnterAction != null)
        {
            OnEnterAction();
        }
    }
}
