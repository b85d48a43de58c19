/*
 * Lists cooking recipes in a table view, with one cursor placed in whichever recycled row shows
 * the selected recipe. mCursorIndex is the recipe index, and a modulo over the created item
 * controllers maps it to a row. Every change goes through UpdateCurrent, which moves the cursor
 * and raises OnSetItemExplainCallback with the description and the counts held. SubmitAction
 * checks materials, then cooking tool, then inventory space, and shows a dialog and stops at the
 * first failure; only then does it raise OnSelectedItemCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// レシピメニュー
/// </summary>
/// <remarks>料理ボードに表示させるレシピの内容</remarks>
public class RecipeListUIPartController : UIPartController
{
	/// <summary>
	/// テーブルビューのスクロール位置 奥
	/// </summary>
	private const int SCROOL_FRONT_INDEX = 4;

	/// <summary>
	/// テーブルビューのスクロール位置 手前
	/// </summary>
	private const int SCROOL_BACK_INDEX = 1;

	/// <summary>
	/// テーブルビュー
	/// </summary>
	[SerializeField]
	private UITableViewController mUITableViewController;

	/// <summary>
	/// 表示されているレシピリスト
	/// </summary>
	private CookingRecipeDataModel[] mRecipeDatas;

	/// <summary>
	/// レシピリストのコントローラー
	/// </summary>
	private List<RecipeListItemController> mRecipeListItemControllerList;
	
	/// <summary>
	/// カーソル
	/// </summary>
	private CursorUIPartController mCursor;

	/// <summary>
	/// カーソルのインデックス
	/// </summary>
	private int mCursorIndex;

	/// <summary>
	/// 現在選んでいるレシピのコントローラー
	/// </summary>
	private RecipeListItemController mCurrentRecipeListItemController;
	
	/// <summary>
	/// 現在アクティブなレシピ
	/// </summary>
	public CookingRecipeDataModel CurrentItem
	{
		get{ return mRecipeDatas[mCursorIndex]; }
	}

	/// <summary>
	/// 閉じられた事を示す
	/// </summary>
	public bool IsClose { get; private set; }
	
	/// <summary>
	/// アイテム説明を設定する時に呼びされるデリゲート
	/// </summary>
	public event Action<string, int, int> OnSetItemExplainCallback;
	
	public event Action<CookingRecipeDataModel> OnSelectedItemCallback;
		
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="recipe_datas">レシピリスト</param>
	public void Initialize(CookingRecipeDataModel[] recipe_datas)
	{
		mRecipeDatas = recipe_datas;
		mRecipeListItemControllerList = new List<RecipeListItemController>();

		// The cursor is created under this object, and SetCursor later moves it onto the chosen
		// row.
		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor , transform) as CursorUIPartController;
		mCursor.ToNomal();
		
		// 説明文を更新する
		mUITableViewController.Initialize();
		// Assigned with =, so it replaces any earlier handler.
		mUITableViewController.OnScrollEvent = OnUITableScrollAction;
		mUITableViewController.Setup(CreateItemCallback, UpdateItemCallback);
		mUITableViewController.SetData(mRecipeDatas.Length, 0);
		// UpdateCurrent divides by the created controller count, so at least one row must exist by
		// now.
		UpdateCursor();

		IsClose = false;
	}
	
	/// <summary>
	/// 表示を更新させる
	/// </summary>
	public void RefreshRecipeItems()
	{
		for(int i = 0;i < mRecipeListItemControllerList.Count; i ++)
		{
			mRecipeListItemControllerList[i].Refresh();
		}
		
		UpdateItemExplain();
	}

	/// <summary>
	/// 上にカーソルを動かす
	/// </summary>
	public override void MoveUpAction()
	{
		// MoveCursor returns true whenever the view is idle, so the sound is muted only while the
		// view is moving.
		mIsCursorUpSeOff = MoveCursor(-1) ? false : true;
	}

	/// <summary>
	/// 下にカーソルを動かす
	/// </summary>
	public override void MoveDownAction()
	{
		mIsCursorDownSeOff = MoveCursor(1) ? false : true;
	}

	/// <summary>
	/// レシピを決定したらキッチンの料理作成処理に移る
	/// </summary>
	public override void SubmitAction()
	{
		string[] button_text = new string[]{ SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };
		
		// 必要アイテムがあるか確認
		if( mCurrentRecipeListItemController.IsShortageMaterials )
		{
			// The dialog's single button pops the dialog off the UI stack.
			TextDialogUIController.Argument dialog_controller = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0025),button_text, null, ()=>{ SingletonMonoBehaviour<UIManager>.Instance.Pop(null);});
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog , dialog_controller);
			return;
		}

		if( mCurrentRecipeListItemController.IsNotHaveCookingTool )
		{
			// 調理器具がないので作れない
			TextDialogUIController.Argument dialog_controller = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1308_0007),button_text, null, ()=>{ SingletonMonoBehaviour<UIManager>.Instance.Pop(null);});
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog , dialog_controller);
			return;
		}

		// インベントリがいっぱい
		if( SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull() )
		{
			TextDialogUIController.Argument dialog_controller = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0026),button_text, null, ()=>{ SingletonMonoBehaviour<UIManager>.Instance.Pop(null);});
			SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog , dialog_controller);
			return;
		}

		if( OnSelectedItemCallback != null )
		{
			OnSelectedItemCallback(mRecipeDatas[ mCursorIndex ]);
		}
	}
	
	/// <summary>
	/// キャンセルするとこのメニューを閉じて
	/// 調理器具を置く
	/// </summary>
	public override void CancelAction()
	{
		// The owner can read IsClose to see that the menu was cancelled.
		IsClose = true;
		SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
	}

	/// <summary>
	/// ビューがジェネレート(生成)されたときに呼ばれるコールバック
	/// </summary>
	/// <param name="index">ビュー用インデックス.</param>
	/// <param name="obj">ビューにセットされたオブジェクト.</param>
	void CreateItemCallback(int index,GameObject obj)
	{
		RecipeListItemController controller = obj.GetComponent<RecipeListItemController>();

		if( controller != null )
		{
			controller.Initialize();
			// Rows are collected in creation order, and UpdateCurrent reaches them by modulo.
			mRecipeListItemControllerList.Add(controller);
		}
	}
	
	/// <summary>
	/// ビューがアップデートされたときに呼ばれるコールバック
	/// </summary>
	/// <param name="index">ビュー用インデックス.</param>
	/// <param name="obj">ビューにセットされたオブジェクト.</param>
	void UpdateItemCallback(int index , GameObject obj)
	{
		RecipeListItemController controller = obj.GetComponent<RecipeListItemController>();
		if( controller != null )
		{
			//素材インデックスから今、アップデートされているビューにセットするアイテム情報
			controller.SetItem(mRecipeDatas[index]);
			//調理するボタンを押した時
			controller.OnClickAction = SubmitAction;
			//リストの上にカーソルを合わせたときに呼ばれるコールバック
			controller.OnEnterAction = ()=>{ 
				// Hovering plays the sound only when it changes the selection.
				if( mCursorIndex != index ) 
				{
					PlayCursorSound();
				}

				mCursorIndex = index;
				UpdateCursor();
			};
		}
	}

	/// <summary>
	/// カーソル位置を更新プする
	/// </summary>
	void UpdateCursor()
	{
		MoveCursor(0);
	}
	
	/// <summary>
	/// カーソル移動
	/// </summary>
	private bool MoveCursor(int increment)
	{
		//カーソルが移動中なら動かさない
		if( mUITableViewController.IsMoving() ){ return false; }
		
		//カーソルのインデックスを移動させる
		mCursorIndex += increment;
		//カーソルの一番最初のインデックスを取得
		int near_index = mUITableViewController.GetNearIndex();
		
		//リストが最初から動かないようにしている
		if( increment < 0 && mCursorIndex - near_index < 0 )
		{
			mUITableViewController.ScrollBack(ref mCursorIndex,is_index:true,is_animation:true, null);
		}
		else if( increment > 0 && mCursorIndex >= mRecipeListItemControllerList.Count - 2 + near_index)
		{
			mUITableViewController.ScrollFront(ref mCursorIndex,is_index:true,is_animation:true, null);
		}
		
		UpdateCurrent();

		// The result is true even at either end of the list.
		return true;
	}

	/// <summary>
	/// 今選んでいるカーソルを取得する
	/// </summary>
	private void UpdateCurrent()
	{
		// With 6 rows, recipe 8 maps to row 2.
		int index = mCursorIndex % mRecipeListItemControllerList.Count;
		mCurrentRecipeListItemController = mRecipeListItemControllerList[index ];
		mCurrentRecipeListItemController.SetCursor(mCursor.transform);
		UpdateItemExplain();
	}
	
	/// <summary>
	/// アイテムの説明を更新する
	/// </summary>
	private void UpdateItemExplain()
	{
		//カーソルのインデックスから今材料が所持しているレシピのレシピも取得をしている
		CookingRecipeDataModel recipe_model = mRecipeDatas[ mCursorIndex ];
		if( recipe_model == null ){ return; }

		if( OnSetItemExplainCallback != null )
		{
			// Inventory and refrigerator counts of the recipe's item are passed separately.
			OnSetItemExplainCallback( recipe_model.Description, 
				SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemCount( recipe_model.ItemId, -1 ),
				SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.GetItemCount( recipe_model.ItemId, -1 ) );
		}
	}

	/// <summary>
	/// テーブルビューがスクロールする時に実行される
	/// </summary>
	private void OnUITableScrollAction()
	{
		// Keeps the cursor inside the visible window. With near index 5 and ViewCount 4, index 2
		// becomes 5 and index 11 becomes 8.
		int pre_index = mUITableViewController.GetNearIndex();
		int last_index = pre_index + mUITableViewController.ViewCount;

		int set_index = mCursorIndex;
		if( mCursorIndex < pre_index )
		{
			set_index = pre_index;
		}
		else if( mCursorIndex >= last_index )
		{
			set_index = last_index - 1;
		}

		if( set_index != mCursorIndex )
		{
			mCursorIndex = set_index;
			UpdateCurrent();
		}
	}
}
