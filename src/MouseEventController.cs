/*
 * Turns pointer events on a UI element into C# events that other code subscribes to: one
 * button-down event per mouse button, plus enter and exit events. Enter and exit are raised only
 * when InputManager reports that the mouse has moved, so hover changes without mouse movement are
 * ignored. ClearAllEvents removes every subscriber from all five events at once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UIのマウスイベント
/// </summary>
public class MouseEventController : MonoBehaviour,
    IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
  public event Action MouseLeftButtonDownEvent;
  public event Action MouseRightButtonDownEvent;
  public event Action MouseMiddleButtonDownEvent;
  public event Action MouseEnterEvent;
  public event Action MouseExitEvent;

  public void ClearAllEvents()
  {
    MouseLeftButtonDownEvent = null;
    MouseRightButtonDownEvent = null;
    MouseMiddleButtonDownEvent = null;
    MouseEnterEvent = null;
    MouseExitEvent = null;
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    // Buttons other than left, right and middle are ignored, and each event is skipped when it has
    // no subscribers.
    switch (eventData.button)
    {
      case PointerEventData.InputButton.Left:
        if (MouseLeftButtonDownEvent != null)
        {
          MouseLeftButtonDownEvent();
        }
        break;
      case PointerEventData.InputButton.Right:
        if (MouseRightButtonDownEvent != null)
        {
          MouseRightButtonDownEvent();
        }
        break;
      case PointerEventData.InputButton.Middle:
        if (MouseMiddleButtonDownEvent != null)
        {
          MouseMiddleButtonDownEvent();
        }
        break;
    }
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved) { return; }

    if (MouseEnterEvent != null)
    {
      MouseEnterEvent();
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved) { return; }

    if (MouseExitEvent != null)
    {
      MouseExitEvent();
    }
  }
}
