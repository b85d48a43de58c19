/*
 * Reports pointer presses on its object to InputManager as handled. A left or right press is
 * passed over unless its serialized flag is set, and any other button, such as middle, is always
 * reported.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HandleMouseDownController : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private bool mIsHandleLeftButton = false;
    [SerializeField]
    private bool mIsHandleRightButton = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!this.mIsHandleLeftButton && eventData.button == PointerEventData.InputButton.Left)
        {
            return;
        }
        if (!this.mIsHandleRightButton && eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
    }
}
