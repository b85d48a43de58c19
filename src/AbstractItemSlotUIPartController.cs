/*
 * Base for UI parts that show an item slot model through an ItemListController and let the player
 * lift, drop, send, receive or split items. The Move*Action overrides move the list cursor and
 * mute the base class cursor SE when a move fails. SubmitAction either drops the lifted block or
 * lifts one. Subclasses supply the slot model, the current slot index and UpdateItems. SendItem,
 * DropCurrentItem and SetItemToCurrentSlot change the slot model and then call UpdateItems so the
 * list matches it, while ReceiveItem only refreshes the free-slot flag. OpenedCallback must run
 * before clicks on item blocks reach SubmitAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スロット持ちのコントローラー部品
/// </summary>
public abstract class AbstractItemSlotUIPartController : UIPartController
{
	/*** Field ***/

    /// <summary> アニメーター </summary>
    [SerializeField]
    protected Animator mAnimator;
    
    /// <summary> アイテムリストコントローラ </summary>
    [SerializeField]
    protected ItemListController mItemListController;
    
    /// <summary> アイテム説明コントローラ </summary>
    [SerializeField]
    protected ItemExplainController mItemExplainController;
    
    /// <summary> SE:値段等を見る </summary>
    [SerializeField] 
	private Define.Sound.SEEnum mCursorLiftSE;

    /// <summary> SE:素材を置く </summary>
    [SerializeField] 
	private Define.Sound.SEEnum mCursorDropSE;
	
    /// <summary> SE:素材を入れ替える </summary>
    [SerializeField] 
	private Define.Sound.SEEnum mCursorExchangeSE;
    
    /// <summary> イベントハンドラブルアニメーター </summary>
    protected EventHandleableAnimator mEventHandleableAnimator;
    
    /// <summary> スロットの空き有無 </summary>
    protected bool mCanReceiveItem;
    
    /// <summary> 終了フラグ </summary>
    protected bool mIsExit;
    
    /// <summary> 選択時のコールバック </summary>
    protected Action<ItemModel, bool> mSelectItemCallback;

    /*** Property ***/

	/// <summary> 職場 </summary>
	protected abstract ItemSlotModel mItemSlot { get; }

	/// <summary> カレントスロットインデックス </summary>
	protected abstract int mCurrentSlotIndex { get; }
    
    /// <summary> リストの状態 </summary>
    public ItemListController.StateEnum State { get { return mItemListController.GetState(); } }
    
    /// <summary> アイテム分類可能かどうか </summary>
    public bool CanSortItem { get { return !mItemListController.IsSelected; } }
    
    /// <summary> 工房から移すことが可能かどうか </summary>
    public bool CanDropItem
    {
        get 
        {
            // Dropping needs a lifted block that is not a tool; with nothing lifted the result is
            // false.
            ItemBlockUIPartController liftBlock = mItemListController.GetLiftItem();
            return liftBlock != null && !liftBlock.Item.IsTool;
        }
    }

	/// <summary> カレントアイテム </summary>
	public ItemModel CurrentItem { get { return mItemListController.CursorItem; } }

	//マイルームから移すことが可能かどうか
	public bool CanReceiveItem { get { return mCanReceiveItem; } }
    	
    //工房に移すことが可能かどうか
	public bool CanSendItem { get { return !mItemListController.IsSelected && CurrentItem != null && !mItemListController.IsRestrictItem; } }
    
	//分割することが可能かどうか 
	public virtual bool CanSplitItem
	{
		get
		{
            ItemBlockUIPartController liftBlock = mItemListController.GetLiftItem();
			// Splitting needs a lifted stack of at least 2 and an empty cell under the cursor;
			// e.g. a lifted stack of 3 over an empty cell gives true, while a stack of 1 gives
			// false.
			return liftBlock != null && 1 < liftBlock.Item.Count && CurrentItem == null;
		}
	}

	/// <summary> 終了フラグ </summary>
	public bool IsExit { get { return mIsExit; } }
    
    /// <summary> これはどっちか調べる </summary>
    protected bool mIsMain = true;
    
	/*** Method ***/

    public override void OpenedCallback()
    {
        // Routes clicks on item blocks to the same SubmitAction as the submit key, so mouse and
        // key input share one path.
        mItemListController.OnItemBlockClickAction = SubmitAction;
    }

    /// <summary>
    /// アイテムの送る処理
    /// </summary>
    public void SendItem()
    {
        // With nothing under the cursor there is nothing to send, and the slot model is left
        // untouched.
        if (mItemListController.CursorItem == null)
        {
            return;
        }

        // 選択中アイテムを削減
        mItemSlot.ReduceSlotItem(mCurrentSlotIndex, mItemListController.CursorItem.Count);

        // The reduce used the cursor item's whole count, so the stack is removed, and the subclass
        // redraws the list to match.
        UpdateItems();
    }

    /// <summary>
    /// アイテムの受け取り
    /// </summary>
    public bool ReceiveItem(ItemModel item)
    {
        // On failure the free-slot flag is not recomputed and the caller gets false.
        if (!mItemSlot.TryAddItem(item.Id, item.Quality, item.Count, item.UsableCount))
        {
            return false;
        }
		
        // The add may have filled the last empty slot, so CanReceiveItem is recomputed here.
        CheckEmptySlot();

        return true;
    }

    /// <summary>
    /// スロットの空があるかどうか調べる
    /// </summary>
    public void CheckEmptySlot()
    {
        // A slot is free when its entry is null, and with no slot model the flag is false; e.g.
        // Slots {A, null, B} gives true and {A, B} gives false.
        mCanReceiveItem = (mItemSlot == null) ? false : (System.Array.IndexOf(mItemSlot.Slots, null) != -1);
    }
    
	/// <summary>
	/// アイテムブロック取得
	/// </summary>
	public ItemBlockUIPartController GetLiftItem()
	{
		return mItemListController.GetLiftItem();
	}
        
    /// <summary>
    /// 選択中アイテムブロックの上げ
    /// </summary>
    public virtual void SetLiftItem(ItemBlockUIPartController item_block)
    {
        mItemListController.SetLiftItem(item_block, false);
    }

    /// <summary>
    /// 上へ移動
    /// </summary>
    public override void MoveUpAction()
    {
        // MoveCursor returns false when the cursor cannot move, and that mutes the base class
        // up-cursor SE for this input.
        mIsCursorUpSeOff = !mItemListController.MoveCursor(-1, 0);
    }

    /// <summary>
    /// 下へ移動
    /// </summary>
    public override void MoveDownAction()
    {
        // Same rule as MoveUpAction, with a row delta of +1.
        mIsCursorDownSeOff = !mItemListController.MoveCursor(+1, 0);
    }

    /// <summary>
    /// 左へ移動
    /// </summary>
    public override void MoveLeftAction()
    {
        mIsCursorLeftSeOff = !mItemListController.MoveCursor(0, -1);
    }

    /// <summary>
    /// 右へ移動
    /// </summary>
    public override void MoveRightAction()
    {
        mIsCursorRightSeOff = !mItemListController.MoveCursor(0, +1);
    }

    /// <summary>
    /// アイテムの選択＆鎮座
    /// </summary>
    public override void SubmitAction()
    {
        // While a block is lifted, submit places it, and the list controller receives both the
        // drop SE and the exchange SE ids.
        if (mItemListController.IsSelected)
        {
            mItemListController.DropItemBlock((int)mCursorDropSE, (int)mCursorExchangeSE);
        }
        else
        {
            // Without a select callback the cursor item is lifted here; with one, the callback
            // gets the cursor item and false and handles the choice itself.
            if (mSelectItemCallback == null)
            {
                mItemListController.LiftItemBlock();
            }
            else
            {
                mSelectItemCallback(mItemListController.CursorItem, false);
            }

            // The lift SE plays only if a block is lifted after the step above, so submitting on
            // an empty cell stays silent.
            if (GetLiftItem() != null)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mCursorLiftSE);
            }
        }
    }

    /// <summary>
    /// アイテムの上げを取り消すか前へ戻る
    /// </summary>
    public override void CancelAction()
    {
        // Cancel first puts a lifted block back; only when nothing is lifted does it set the exit
        // flag and pop this UI from UIManager.
        if (mItemListController.IsSelected)
        {
            mItemListController.MoveBackCursor();
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mCursorDropSE);
        }
        else
        {
            mIsExit = true;
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        }
    }
    
    /// <summary>
    /// 選択中アイテムの削除※減算方式
    /// </summary>
    public void DropCurrentItem(int count)
    {
        // Unlike SendItem, this reduces the lifted block's own slot by the given count, not the
        // slot under the cursor.
        ItemBlockUIPartController block = mItemListController.GetLiftItem();
        if (block == null)
        {
            return;
        }

        // 選択中アイテムを削減
        mItemSlot.ReduceSlotItem(block.SlotIndex, count);

        UpdateItems();

        // ブロックを付け替える
        if (mIsMain)
        {
            // When mIsMain is true, the same block object is set as the lifted item again after
            // UpdateItems has redrawn the list.
            mItemListController.SetLiftItem(block, false);
        }
    }
    
    /// <summary>
    /// 現在の番号にアイテム設定
    /// </summary>
    public void SetItemToCurrentSlot(int item_id, int quality, int count)
    {
        // Overwrites whatever is in the current slot with a new model, passing -1 in the position
        // where ReceiveItem passes UsableCount.
        mItemSlot.Slots[mCurrentSlotIndex] = new ItemModel(item_id, quality, count, -1);
        UpdateItems();
    }
    
    /// <summary>
    /// UI物更新(スロット更新に伴い更新)
    /// </summary>
    protected abstract void UpdateItems();
}
