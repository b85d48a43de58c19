/*
 * One row of a key configuration list, shown as a toggle group, a section header, or a command
 * with three assignment buttons for keyboard, mouse and joystick. Each Setup method picks the mode
 * by activating one child object and wiring buttons to callbacks that receive this row and the
 * button index. mCursorIndex tracks the focused button; the increment, decrement and SetCursor
 * methods move it, and SetCursorToCurrentSubItemButton reparents a shared cursor onto that button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KeyConfigListItemController : MonoBehaviour
{
	public enum ItemTypeEnum
	{
		Toggle,
		Header,
		SubItem,
	}

	[SerializeField]
	private GameObject mToggleObject;

	[SerializeField]
	private ToggleButtonController[] mToggleButtons;

	[SerializeField]
	private GameObject mHeaderObject;

	[SerializeField]
	private Text mHeaderTitleText;

	[SerializeField]
	private GameObject mSubItemObject;

	[SerializeField]
	private Text mSubItemTitleText;

	[SerializeField]
	private KeyAssignButtonController[] mSubItemButtons;

	/// <summary>
	/// Focused button within this row; -1 makes SetCursorToCurrentSubItemButton do nothing.
	/// </summary>
	private int mCursorIndex;
	/// <summary>
	/// Wrap limit equal to the button count of the current mode; SetupHeader leaves it unchanged.
	/// </summary>
	private int mMaxCursorIndex;

	public ItemTypeEnum ItemType
	{
		get;
		private set;
	}

	public int CursorIndex
	{
		get
		{
			return mCursorIndex;
		}
	}

	public int Index
	{
		get;
		set;
	}

	/// <summary>
	/// Indexes the assignment buttons whatever ItemType is, so it only makes sense for SubItem
	/// rows.
	/// </summary>
	public KeyAssignButtonController CurrentSubItemButtonController
	{
		get
		{
			return mSubItemButtons[mCursorIndex];
		}
	}

	/// <summary>
	/// Only the first min(mToggleButtons.Length, button_texts.Length) buttons get text and
	/// handlers, yet the wrap limit is the full button count. If is_on_index is outside that range,
	/// the previous cursor index is kept.
	/// </summary>
	public void SetupToggle(string[] button_texts, int is_on_index, Action<KeyConfigListItemController, int> on_change_value, Action<KeyConfigListItemController, int> on_button_enter)
	{
		ItemType = ItemTypeEnum.Toggle;

		for (int i = 0; i < mToggleButtons.Length && i < button_texts.Length; i++)
		{
			mToggleButtons[i].SetText(button_texts[i]);

			if (i == is_on_index)
			{
				mToggleButtons[i].ToggleOn();
				mCursorIndex = i;
			}
			else
			{
				mToggleButtons[i].ToggleOff();
			}

			var index = i;
			// Only turning on is reported; turning off is ignored.
			mToggleButtons[i].SetOnChangeValue((bool is_on) => { if (is_on) on_change_value(this, index); });
			mToggleButtons[i].OnEnterAction = () => on_button_enter(this, index);
		}

		mMaxCursorIndex = mToggleButtons.Length;

		SystemUtility.Activate(mToggleObject);
		SystemUtility.Deactivate(mHeaderObject);
		SystemUtility.Deactivate(mSubItemObject);
	}

	public void SetupHeader(string title_text)
	{
		ItemType = ItemTypeEnum.Header;

		mHeaderTitleText.text = title_text;

		SystemUtility.Deactivate(mToggleObject);
		SystemUtility.Activate(mHeaderObject);
		SystemUtility.Deactivate(mSubItemObject);
	}

	/// <summary>
	/// Buttons 0, 1 and 2 are fixed to keyboard, mouse and joystick, so mSubItemButtons needs at
	/// least three entries.
	/// </summary>
	public void SetupSubItem(KeySettingModel key_setting, Action<KeyConfigListItemController, int> on_button_click, Action<KeyConfigListItemController, int> on_button_enter)
	{
		ItemType = ItemTypeEnum.SubItem;

		mSubItemTitleText.text = key_setting.Name;

		SetSubItemButton(
				0, key_setting, Define.Input.ControllerType.Keyboard, Define.Sprite.Button.GetKeyboardKeySpriteId(key_setting.KeyboardKeyCode), on_button_click, on_button_enter);

		SetSubItemButton(1, key_setting, Define.Input.ControllerType.Mouse, Define.Sprite.Button.GetMouseButtonSpriteId(key_setting.MouseButtonId), on_button_click, on_button_enter);

		SetSubItemButton(
				2, key_setting, Define.Input.ControllerType.Joystick, Define.Sprite.Button.GetJoystickButtonSpriteId(key_setting.JoystickButtonId), on_button_click, on_button_enter);

		mMaxCursorIndex = mSubItemButtons.Length;

		SystemUtility.Deactivate(mToggleObject);
		SystemUtility.Deactivate(mHeaderObject);
		SystemUtility.Activate(mSubItemObject);
	}

	public void IncrementButtonIndex()
	{
		mCursorIndex++;

		if (mCursorIndex >= mMaxCursorIndex)
		{
			mCursorIndex = 0;
		}

		// Skips disabled buttons by recursing; if every button is disabled the cursor stays where it lands.
		if (ItemType == ItemTypeEnum.SubItem && !mSubItemButtons[mCursorIndex].IsEnable && Array.Exists(mSubItemButtons, b => b.IsEnable))
		{
			IncrementButtonIndex();
		}
	}

	/// <summary>
	/// Mirrors IncrementButtonIndex: below zero it wraps to the last button, and it skips disabled
	/// sub-item buttons by recursing while any button is enabled.
	/// </summary>
	public void DecrementButtonIndex()
	{
		mCursorIndex--;

		if (mCursorIndex < 0)
		{
			mCursorIndex = mMaxCursorIndex - 1;
		}

		if (ItemType == ItemTypeEnum.SubItem && !mSubItemButtons[mCursorIndex].IsEnable && Array.Exists(mSubItemButtons, b => b.IsEnable))
		{
			DecrementButtonIndex();
		}
	}

	public void SetCursor(Transform cursor_tran, int index, bool is_update_toggle = true)
	{
		// The scan starts at 0, so a disabled request lands on the lowest enabled button rather
		// than the next one; if none is enabled, the given index is kept.
		if (ItemType == ItemTypeEnum.SubItem && !mSubItemButtons[index].IsEnable)
		{
			// 次の有効のインデックスを探す
			for (int i = 0; i < mSubItemButtons.Length; i++)
			{
				if (mSubItemButtons[i].IsEnable)
				{
					index = i;
					break;
				}
			}
		}

		mCursorIndex = index;
		SetCursorToCurrentSubItemButton(cursor_tran, is_update_toggle);
	}

	public void SetCursorToCurrentSubItemButton(Transform cursor_tran, bool is_update_toggle = true)
	{
		if (mCursorIndex == -1)
		{
			return;
		}

		switch (ItemType)
		{
			case ItemTypeEnum.Toggle:
				// On a toggle row, moving the cursor also turns that option on unless
				// is_update_toggle is false; header rows take no cursor.
				if (is_update_toggle)
				{
					mToggleButtons[mCursorIndex].ToggleOn();
				}

				mToggleButtons[mCursorIndex].SetCursor(cursor_tran);
				break;

			case ItemTypeEnum.SubItem:
				mSubItemButtons[mCursorIndex].SetCursor(cursor_tran);
				break;
		}
	}

	private void SetSubItemButton(
			int index, KeySettingModel key_setting, Define.Input.ControllerType controller_type, int icon_id, Action<KeyConfigListItemController, int> on_button_click,
			Action<KeyConfigListItemController, int> on_button_enter)
	{
		// AvailableControllerType is treated as a bit mask; a controller type whose bit is missing
		// gets a hidden, disabled button with no handlers.
		if ((key_setting.AvailableControllerType & controller_type) == 0)
		{
			SystemUtility.Deactivate(mSubItemButtons[index]);
			mSubItemButtons[index].OnClickAction = null;
			mSubItemButtons[index].OnEnterAction = null;
			mSubItemButtons[index].DisableButton();
		}
		else
		{
			// An icon id of zero or below means no icon, but the button still appears.
			if (icon_id <= 0)
			{
				mSubItemButtons[index].DeactivateIcon();
			}
			else
			{
				mSubItemButtons[index].SetIcon(Define.Sprite.COMMON_ATLAS_ID, icon_id);
			}

			// Joystick bindings listed in JOYSTICK_STICK_BUTTON_IDS stay visible but have no
			// handlers and are disabled, so the cursor methods skip them.
			if (controller_type == Define.Input.ControllerType.Joystick &&
					Array.IndexOf(Define.Input.JOYSTICK_STICK_BUTTON_IDS, key_setting.JoystickButtonId) != -1)
			{
				mSubItemButtons[index].OnClickAction = null;
				mSubItemButtons[index].OnEnterAction = null;
				mSubItemButtons[index].DisableButton();
			}
			else
			{
				mSubItemButtons[index].OnClickAction = () => on_button_click(this, index);
				mSubItemButtons[index].OnEnterAction = () => on_button_enter(this, index);
				mSubItemButtons[index].EnableButton();
			}

			SystemUtility.Activate(mSubItemButtons[index]);
		}
	}
}
