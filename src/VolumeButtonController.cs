/*
 * Volume row with a title, left and right arrows, and a gauge of images under mGaugeRoot.
 * SetVolume fills the gauge by alpha, and a left-button press is routed to one of the arrow or
 * gauge callbacks according to the object hit. Initialize collects the gauge images, so it must
 * run before SetVolume or a press on the gauge.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VolumeButtonController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
    // タイトルテキスト
    [SerializeField]
    private Text mTextTitle = null;
    // 左矢印オブジェクト（音量を１下げる）
    [SerializeField]
    private GameObject mArrowLeftObject;
    // 右矢印オブジェクト（音量を１上げる）
    [SerializeField]
    private GameObject mArrowRightObject;
    // ゲージルート
    [SerializeField]
    private Transform mGaugeRoot = null;
    // カーソルルート
    [SerializeField]
    private Transform mCursorRoot = null;

    // ゲージイメージ
    private Image[] mArrayImageGauge;


    public System.Action OnClickEvent
    {
        get;
        set;
    }

    public System.Action OnEnterEvent
    {
        get;
        set;
    }

    public System.Action OnLeftArrowClickEvent
    {
        get;
        set;
    }

    public System.Action OnRightArrowClickEvent
    {
        get;
        set;
    }

    public System.Action<int> OnGaugeClickEvent
    {
        get;
        set;
    }

    public void Initialize()
    {
        // GetComponentsInChildren also returns an Image on mGaugeRoot itself, placing it first,
        // and lists the children in hierarchy order.
        mArrayImageGauge = mGaugeRoot.GetComponentsInChildren<Image>();
    }


    public void SetTitle(string name)
    {
        mTextTitle.text = name;
    }

    /// <summary>
    /// 音量をセットする
    /// </summary>
    public void SetVolume(int volume)
    {
        // Element 0 is left untouched; for volume 3 with six images, elements 1 to 3 become opaque
        // and elements 4 and 5 become transparent.
        for ( int i = 1; i < mArrayImageGauge.Length; i++ )
        {
            var color = mArrayImageGauge[i].color;
            color.a = i <= volume ? 1.0f : 0.0f;
            mArrayImageGauge[i].color = color;
        }
    }

    /// <summary>
    /// カーソルをセットする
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
    /// クリック時イベント
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        // OnClickEvent fires on every left press, before the part-specific callbacks.
        if (OnClickEvent != null)
        {
            OnClickEvent();
        }

        var pointer_object = eventData.pointerCurrentRaycast.gameObject;

        // At most one of the three branches runs; the arrows are matched against the object hit by
        // the raycast.
        if ((OnLeftArrowClickEvent != null) && (pointer_object == mArrowLeftObject))
        {
            OnLeftArrowClickEvent();
        }
        else if ((OnRightArrowClickEvent != null) && (pointer_object == mArrowRightObject))
        {
            OnRightArrowClickEvent();
        }
        else if (OnGaugeClickEvent != null)
        {
            // The gauge index matches SetVolume's numbering, so clicking element 4 reports 4; a
            // hit outside the gauge gives -1 and no callback.
            var index = Array.FindIndex(mArrayImageGauge, x => x.gameObject == pointer_object);
            if (index == -1)
            {
                return;
            }

            OnGaugeClickEvent(index);
        }
    }

    /// <summary>
    /// カーソルが乗った時
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved == false)
        {
            return;
        }

        if (OnEnterEvent != null)
        {
            OnEnterEvent();
        }
    }
}
