/*
 * Sets a GameObject's active state. The constructor immediately sets it to the opposite of the
 * target, Begin sets the target, and IsEnd compares activeSelf with it.
 */
using System;
using UnityEngine;

/// <summary> GameObjectのアクティブ状態を切り替える </summary>
public class CustomActionSwitchObjcetActive : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	GameObject mObject;
	private bool mIsActive;

	//============================================================
	// メソッド
	//============================================================
	public CustomActionSwitchObjcetActive(GameObject obj, bool is_active, bool is_wait)
	{
		mObject = obj;
		mIsActive = is_active;

		// 切り替え先の逆を行う
		if (mIsActive)
		{
			// Setting the opposite state at construction makes Begin's switch a visible change.
			// Example: with a target of active, the object is deactivated now and activated on
			// Begin.
			SystemUtility.Deactivate(mObject);
		}
		else
		{
			SystemUtility.Activate(mObject);
		}
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback) { }

	public void Begin()
	{
		if (mIsActive)
		{
			SystemUtility.Activate(mObject);
		}
		else
		{
			SystemUtility.Deactivate(mObject);
		}
	}

	public void Update() { }

	public void End() { }

	public bool IsEnd()
	{
		// activeSelf ignores the parents' state, so this ends once the object's own flag matches
		// the target.
		return mObject.activeSelf == mIsActive;
	}
}
