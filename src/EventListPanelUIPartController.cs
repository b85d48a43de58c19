/*
 * A list row showing an item icon, a name and a new-item mark, which forwards left clicks and
 * mouse hovers to callbacks set by its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventListPanelUIPartController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler {
	[SerializeField] private Image mItemSprite;					//	アイテム画像.
	[SerializeField] private Text mItemName;					//	アイテム名.
	[SerializeField] private GameObject	mExclamationIcon;	//	新規取得ごっちカードのアイコン.

	public System.Action OnClickAction { get; set; }
	public System.Action OnEnterAction {get; set; }
	
	/// <summary> アイテム名 </summary>
	public void SetName(string item_name) {
		mItemName.text = item_name;
	}

	/// <summary> アイコン色変更 </summary>
	public void SetIconColor(bool is_get) {
		if (is_get) {
			mItemSprite.color = Define.UI.PictureBook.OPEN_COLOR;
		} else {
			mItemSprite.color = Define.UI.PictureBook.NOT_OPEN_COLOR;
		}
	}

	/// <summary>	新規取得したカードの「！」の有無.	</summary>
	public void SetExclamation(bool is_new)
	{
		if( is_new == true ){
			SystemUtility.Activate( mExclamationIcon );
		}else{
			SystemUtility.Deactivate( mExclamationIcon );
		}
	}

    /// <summary>
    /// ボタンを押した
    /// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		// Only the left button counts; InputManager is told the mouse input was handled before the
		// click callback runs.
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}
		
		SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
		
        // コールバック
		if (OnClickAction != null) {
			OnClickAction();
		}
	}
	
	public void OnPointerEnter( PointerEventData eventData )
	{
		// The hover callback fires only when InputManager reports that the mouse moved, so
		// entering a row without mouse movement is ignored.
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
