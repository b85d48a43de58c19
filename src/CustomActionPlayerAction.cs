/*
 * Plays a player action and can also show an item. The second constructor records an index into
 * the command's GetActions list, which Setup resolves. Begin plays the action with a completion
 * callback and activates the item; End deactivates it.
 */
using System;
using UnityEngine;

/// <summary> プレイヤーアニメのアクション </summary>
public class CustomActionPlayerAction : ICustomAction
{
	//============================================================
	// 変数
	//============================================================
	private FarmPlayerController mPlayerController;
	private bool mIsActivateItem;
	private bool mIsEnd;

	private ActionModel mAction;
	private Define.Action.Id mActionId = Define.Action.Id.None;
	/// <summary>
	/// Stays -1 with the first constructor, where no item is used.
	/// </summary>
	private int mActivateItemIndex = -1;
	private bool mIsWait = true;

	//============================================================
	// プロパティ
	//============================================================
	public bool IsWait
	{
		get { return mIsWait; }
	}

	//============================================================
	// メソッド
	//============================================================
	public CustomActionPlayerAction(Define.Action.Id action_id, bool is_wait)
	{
		mActionId = action_id;
		mIsActivateItem = false;
		mIsWait = is_wait;
	}

	public CustomActionPlayerAction(Define.Action.Id action_id, int activate_item_index, bool is_wait)
	{
		mActionId = action_id;
		mIsActivateItem = true;
		mActivateItemIndex = activate_item_index;
		mIsWait = is_wait;
	}

	public void Setup(FarmPlayerController player, ICommand command, Action<WarpPointModel, bool, Action> moving_map_callback)
	{
		mPlayerController = player;

		if (mIsActivateItem)
		{
			ActionModel[] actions = command.GetActions();
			// A null list or an index past its end leaves mAction null, so Begin and End skip the
			// item.
			mAction = (actions == null || mActivateItemIndex >= actions.Length) ?
				null : actions[mActivateItemIndex];
		}
	}

	public void Begin()
	{
		mIsEnd = false;
		mPlayerController.PlayAction(mActionId, () => { mIsEnd = true; });
		if (mIsActivateItem && (mAction != null))
		{
			mPlayerController.UnitController.ActivateItem(mAction.ItemId, mAction.ShouldShowItemSprite, mAction.NodeType);
		}
	}

	public void Update()
	{
		// 待ちなしならアクションが無くなったら終了
		// ※プレイヤーの状態で判断しているため、イベント型スクリプトの時にアクションを別のもの
		//     に差し替えていた場合は予期できぬ動作をする可能性がありそう。
		if (!mIsWait && !mIsEnd && mPlayerController.UnitController.IsPlaying(mActionId))
		{
			// The condition holds while the action is playing, so a non-waiting instance ends as
			// soon as the unit reports that action as playing.
			mIsEnd = true;
		}
	}

	public void End()
	{
		// Deactivation uses the same item id and sprite flag that Begin used for activation.
		if (mIsActivateItem && (mAction != null))
		{
			mPlayerController.UnitController.DeactivateItem(mAction.ItemId, mAction.ShouldShowItemSprite);
		}
	}

	public bool IsEnd()
	{
		return mIsEnd;
	}
}
