using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One clickable gallery tile: SetImage shows a common-atlas sprite or hides the image, and pointer
/// events forward to the assignable OnClickAction and OnEnterAction.
/// </summary>
public class GalleryListPanelUIPartController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IEventSystemHandler
{
    [SerializeField]
    private Image mImage;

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

    public void SetImage(int id)
    {
        // -1 means no image: the Image is hidden; otherwise it is shown only once the sprite has
        // loaded.
        if (id == -1)
        {
            SystemUtility.Deactivate(mImage);
        }
        else
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, id, delegate(Sprite sprite)
            {
                mImage.sprite = sprite;
                SystemUtility.Activate(mImage);
            });
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the left button counts, and InputManager is told the mouse input was handled before
        // the click action runs.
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

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover is ignored unless InputManager reports mouse movement, so OnEnterAction does not
        // run for a still pointer.
        if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved)
        {
            return;
        }
        if (OnEnterAction != null)
        {
            OnEnterAction();
        }
    }
}
