/*
 * A single key-assignment button showing an atlas icon, a base sprite whose tint marks it enabled
 * or disabled, and a mount point where a cursor from elsewhere is reparented. Left clicks and
 * mouse-driven hovers are passed on to the OnClickAction and OnEnterAction delegates.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeyAssignButtonController : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
{
	[SerializeField]
	private Image mSpriteBaseImage;

	[SerializeField]
	private GameObject mSpriteBaseCursor;

	[SerializeField]
	private Image mItemIcon;

	[SerializeField]
	private Transform mCursorRoot;

	/// <summary>
	/// Only a flag and a tint: OnPointerDown does not check it, so disabling also depends on
	/// callers clearing OnClickAction.
	/// </summary>
	public bool IsEnable
	{
		get;
		private set;
	}

	public Action OnClickAction
	{
		get;
		set;
	}

	public Action OnEnterAction
	{
		get;
		set;
	}

	public void SetIcon(int atlas_id, int sprite_id)
	{
		if (mItemIcon != null)
		{
			// The icon is shown only after the sprite has loaded, inside the load callback.
			AtlasFactory.Instance.LoadSprite(atlas_id, sprite_id, (Sprite sprite) =>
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
		if (cursor == null)
		{
			return;
		}

		cursor.SetParent(mCursorRoot, false);
	}

	public void ActivateSpriteBaseCursor()
	{
		if (mSpriteBaseCursor != null)
		{
			SystemUtility.Activate(mSpriteBaseCursor);
		}
	}

	public void DeactivateSpriteBaseCursor()
	{
		if (mSpriteBaseCursor != null)
		{
			SystemUtility.Deactivate(mSpriteBaseCursor);
		}
	}

	public void EnableButton()
	{
		IsEnable = true;

		if (mSpriteBaseImage != null)
		{
			mSpriteBaseImage.color = Define.UI.Shop.DEFAULT_SPRITE_COLOR;
		}
	}

	public void DisableButton()
	{
		IsEnable = false;

		if (mSpriteBaseImage != null)
		{
			mSpriteBaseImage.color = Define.UI.Shop.LIGHT_GRAY_SPRITE_COLOR;
		}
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
			OnClickAction();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// A hover counts only after InputManager reports mouse movement, so a button that ends up
		// under a still pointer does not fire OnEnterAction.
		if (!InputManager.Instance.IsMouseMoved)
		{
			return;
		}

		if (OnEnterAction != null)
		{
			OnEnterAction();
		}
	}
}
