/*
 * Shows a titled list of crafting components on a fixed set of button slots, and colors each slot
 * by whether the player owns enough of that item. Initialize must run first. It deactivates the
 * panel, sets the open animation and title text, and stores the callback that CancelAction invokes
 * after deactivating. ShowComponentItems fills the slots in order, then activates the panel, marks
 * it shown and plays the open animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ComponentListUIPartController : UIPartController
{
	[SerializeField]
	private Text mTitleText;
	[SerializeField]
	private ComponentListButtonController[] mComponentListButtonControllers;
	[SerializeField]
	private Transform mButtonInfoRoot;

	private Action mEndCallback;

	private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_KitchentoolList_01_01");

	public Transform ButtonInfoRoot
	{
		get
		{
			return mButtonInfoRoot;
		}
	}

	public bool IsShow { get; private set; }

	public void Initialize(Action end_callback)
	{
		SystemUtility.Deactivate(this);
		IsShow = false;
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);
		mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1210_0000);
		mEndCallback = end_callback;
	}

	/// <summary>
	/// Items and slots pair up by position. Items beyond the slot count are dropped, and the second
	/// loop continues from where the first stopped to deactivate every leftover slot. A null item
	/// deactivates its slot but still uses it up, so later items keep their positions.
	/// </summary>
	public void ShowComponentItems(ItemModel[] component_items)
    {
		int i = 0;
		for(; i < component_items.Length && i < mComponentListButtonControllers.Length; ++i)
        {
			if(component_items[i] == null)
            {
				SystemUtility.Deactivate(mComponentListButtonControllers[i]);
				continue;
            }

			SystemUtility.Activate(mComponentListButtonControllers[i]);
			mComponentListButtonControllers[i].SetIcon(
				component_items[i].Master.AtlasId,
				component_items[i].Master.Id
			);
			mComponentListButtonControllers[i].SetText(component_items[i].Name);
			mComponentListButtonControllers[i].SetNumText(component_items[i].Count);
			// The owned amount adds inventory and storage. For example, 2 carried plus 3 stored
			// meets a requirement of 5 and gets the default colors, while 4 in total gets the
			// shortage colors.
			int has_count = SingletonMonoBehaviour<UserManager>.Instance.User.GetItemCountFromInventory(component_items[i].Id) + SingletonMonoBehaviour<UserManager>.Instance.User.GetStorageItemCount(component_items[i].Id);
			if(has_count >= component_items[i].Count)
            {
				mComponentListButtonControllers[i].SetBaseColor(Define.UI.ComponentList.DEFAULT_BASE_SPRITE_COLOR);
				mComponentListButtonControllers[i].SetNumTextColor(Define.UI.ComponentList.DEFAULT_TEXT_COLOR);
			}
            else
            {
				mComponentListButtonControllers[i].SetBaseColor(Define.UI.ComponentList.SHORTAGE_BASE_SPRITE_COLOR);
				mComponentListButtonControllers[i].SetNumTextColor(Define.UI.ComponentList.SHORTAGE_TEXT_COLOR);
			}
		}

		for(; i < mComponentListButtonControllers.Length; ++i)
        {
			SystemUtility.Deactivate(mComponentListButtonControllers[i]);
		}

		SystemUtility.Activate(this);

		IsShow = true;
		Open();
	}

	public override void CancelAction()
	{
		SystemUtility.Deactivate(this);
		IsShow = false;

		if(mEndCallback != null)
		{
			mEndCallback();
		}
	}
}
