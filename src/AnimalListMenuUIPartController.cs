/*
 * Menu page listing the player's animals in a table view, used either as a read-only list or,
 * after Initialize(bool, Action), as a picker with a cursor. SetAnimals stores the models, sizes
 * the table and, in selectable mode, creates a cursor on row 0. The table creates a fixed set of
 * item controllers, kept in mAnimalListItemControllerList, and rebinds them to data indices while
 * scrolling, so a data index maps to a controller by modulo. Up and down either move the cursor or
 * scroll. Mouse-wheel scrolls pull the cursor index back into the visible range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 手持ちの動物のリスト
/// </summary>
public class AnimalListMenuUIPartController : MenuContentUIPartController
{
	/*** Field ***/

	/// <summary> リスト描画用コントローラ </summary>
	[SerializeField] 
    private UITableViewController mUITableViewController;
    
	[SerializeField]
	private Text mEmptyAnimalText;

	/// <summary> 保護動物のデータ </summary>
	private AnimalModel[] mAnimalModels;

	/// <summary> 選択可能フラグ </summary>
	private bool mIsSelactable;
	
	/// <summary> カーソル </summary>
	private CursorUIPartController mCursor;
	
	/// <summary> カーソルインデックス </summary>
	private int mCursorIndex;
    
	/// <summary> 保護動物アイテムリスト </summary>
	private List <AnimalListItemController> mAnimalListItemControllerList;

	/// <summary> 保護動物選択時コールバック </summary>
	private Action <AnimalModel> mSelectedCallback;

	/*** Property ***/

	/// <summary> 入力補助を使うかどうか </summary>
	public override bool UseInputAssist { get { return false; } }

	/// <summary> 保護動物がいないかどうか </summary>
	public bool IsEmptyAnimals { get { return mAnimalModels == null || mAnimalModels.Length == 0; } }
	
	/*** Method ***/
    
	/// <summary>
	/// 初期化
	/// </summary>
    public override void Initialize()
    {
        if (IsInitialized)
        {
            return;
        }
        
		mAnimalListItemControllerList = new List<AnimalListItemController>();
        
		if (mEmptyAnimalText != null)
		{
			// The empty-list message is read from the text master once, at initialization.
			mEmptyAnimalText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0112);
		}

        mUITableViewController.Initialize();
        mUITableViewController.Setup(CreateItemIconCallback, UpdateItemIconCallback);
		mUITableViewController.ScrollSE = (int)mCursorUpSE;
		mUITableViewController.OnScrollEvent = OnUITableScrollAction;
        // Scrolling plays the up-cursor SE from the table itself, so the base class up and down
        // cursor SEs are muted.
        mIsCursorUpSeOff = true;
        mIsCursorDownSeOff = true;

        base.Initialize();
    }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(bool is_selectable, Action <AnimalModel> selected_callback)
	{
		// The flag and callback are assigned after the guarded Initialize, so a second call still
		// updates them even though the table setup is skipped.
		Initialize();
		mIsSelactable = is_selectable;
		mSelectedCallback = selected_callback;
	}
	
	/// <summary>
	/// リスト設定
	/// </summary>
	public void SetAnimals(int[] animal_ids)
	{
		SetAnimals(SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(animal_ids));
	}

	/// <summary>
	/// リスト設定
	/// </summary>
	public void SetAnimals(AnimalModel[] animals)
	{
		if (mEmptyAnimalText != null)
		{
			// A null array and an empty array both show the empty-list message.
			if (animals == null || animals.Length == 0)
			{
				SystemUtility.Activate(mEmptyAnimalText);
			}
			else
			{
				SystemUtility.Deactivate(mEmptyAnimalText);
			}
		}

		mAnimalModels = animals;
		// Null animals are treated as an empty list.
		mUITableViewController.SetData(IsEmptyAnimals ? 0 : mAnimalModels.Length, 0);
		if (mIsSelactable)
		{
			if (IsEmptyAnimals)
			{
				// Selection is switched off for an empty list and is not turned back on by a later
				// non-empty SetAnimals; only Initialize(bool, Action) sets it again.
				mIsSelactable = false;
			}
			else
			{
				// Each non-empty SetAnimals call in selectable mode creates a new cursor part
				// under this transform.
				mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
                mCursor.ToNomal();

				// リスト更新時カーソルインデックスをリセット
				mCursorIndex = 0;
				// UpdateCursor moves by 0, which only places the cursor on the controller for
				// index 0.
				UpdateCursor();
			}
		}
	}
	
	/// <summary>
	/// 上選択アクション
	/// </summary>
	public override void MoveUpAction()
	{
		if (mIsSelactable)
		{
			MoveCursor(-1);
		}
		else
		{
			ScrollBack();
		}
	}
	
	/// <summary>
	/// 下選択アクション
	/// </summary>
	public override void MoveDownAction()
	{
        if (mIsSelactable)
        {
            MoveCursor(1);
        }
		else
		{
			ScrollFront();
		}
	}

	/// <summary>
	/// 決定アクション
	/// </summary>
	public override void SubmitAction()
	{
		// In read-only mode submit does nothing.
		if (!mIsSelactable)
		{
			return;
		}
		
		if (mSelectedCallback != null)
		{
			// mCursorIndex is used here as an index into the data array, not into the controller
			// list.
			mSelectedCallback(mAnimalModels[mCursorIndex]);
		}
	}


    private void CreateItemIconCallback(int index, GameObject obj)
    {
        AnimalListItemController animalListItemController = obj.GetComponent<AnimalListItemController>();
		if (animalListItemController != null)
		{
			// New items learn only whether selection is on; animal data is bound later in
			// UpdateItemIconCallback.
			animalListItemController.Initialize(mIsSelactable);
			mAnimalListItemControllerList.Add(animalListItemController);
		}
    }
    
    private void UpdateItemIconCallback(int index, GameObject obj)
    {
        AnimalListItemController animalListItemController = obj.GetComponent<AnimalListItemController>();
		if (animalListItemController != null)
		{
			animalListItemController.SetAnimal(mAnimalModels[index]);
			// Clicking a row runs the same submit path as the submit key.
			animalListItemController.OnClickAction = SubmitAction;
			// Hovering a row moves the cursor there, and the cursor SE plays only when the index
			// actually changes.
			animalListItemController.OnEnterAction = ()=>
			{
				if (mCursorIndex != index)
				{
					PlayCursorSound();
				}
				mCursorIndex = index;
				UpdateCursor();
			};
		}
	}
	
	/// <summary>
    /// スクロールを戻す
    /// </summary>
    private void ScrollBack()
    {
        // 移動途中であれば処理しない
        if (mUITableViewController.IsMoving())
        {
            return;
        }

        // The index is moved before the call and passed by ref, so the table view can change it.
        mCursorIndex -= 1;

        mUITableViewController.ScrollBack(ref mCursorIndex, true);
    }
    
    /// <summary>
    /// スクロールを進める
    /// </summary>
    private void ScrollFront()
    {
        // 移動途中であれば処理しない
        if (mUITableViewController.IsMoving())
        {
            return;
        }

        mCursorIndex += 1;

        mUITableViewController.ScrollFront(ref mCursorIndex, true);
	}
	
	/// <summary>
	/// カーソル更新
	/// </summary>
	private void UpdateCursor()
	{
		MoveCursor(0);
	}
	
	/// <summary>
	/// カーソル移動
	/// </summary>
	/// <param name="increment">増加量</param>
	private void MoveCursor(int increment)
	{
		// 移動中であれば処理しない
		if (mUITableViewController.IsMoving())
		{
			return;
		}

		mCursorIndex += increment;
		
		int nearIndex = mUITableViewController.GetNearIndex();
		// Scrolls back when the cursor moves above the first visible row, and forward when it
		// reaches two rows before the end of the pooled controllers; e.g. with 6 controllers and
		// nearIndex 4, moving down to index 8 (6 - 2 + 4) scrolls forward.
		if (increment < 0 && mCursorIndex - nearIndex < 0)
        {
            mUITableViewController.ScrollBack(ref mCursorIndex, true);
        }
		else if (increment > 0 && mCursorIndex >= mAnimalListItemControllerList.Count - 2 + nearIndex)
		{
            mUITableViewController.ScrollFront(ref mCursorIndex, true);
		}
		
        // Data indices map to pooled controllers cyclically: with 6 controllers, index 8 uses
        // controller 2.
        int index = mCursorIndex % mAnimalListItemControllerList.Count;
        mAnimalListItemControllerList[index].SetCursor(mCursor.transform);
	}

	/// <summary>
    /// マウスホイール操作（縦スクロールビュー）
    /// </summary>
    private void OnUITableScrollAction()
    {
		// カーソルのインデックスがスクロールした時に振り切らないように調整
        int baseIndex = mUITableViewController.GetNearIndex();
        // The visible range is baseIndex up to but not including baseIndex + ViewCount; e.g. with
        // base 3 and ViewCount 5, cursor 1 becomes 3 and cursor 9 becomes 7.
        int lastIndex = baseIndex + mUITableViewController.ViewCount;
        int index = mCursorIndex;
        if (mCursorIndex < baseIndex)
        {
            index = baseIndex;
        }
        else if (mCursorIndex >= lastIndex)
        {
            index = lastIndex - 1;
        }
        if (index != mCursorIndex)
        {
            mCursorIndex = index;
            // The index is clamped in both modes, but the cursor graphic moves only when selection
            // is on.
            if (mIsSelactable)
            {
                UpdateCursor();
            }
        }
	}
}
