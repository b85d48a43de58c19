/*
 * Lists the NPCs that have quests in a table view, and shows an empty-state text when there are
 * none. Up and down only scroll the view; no cursor is tracked. Initialize registers the create
 * and update callbacks once, then SetHasQuestNpcs supplies the array that UpdateItemIconCallback
 * reads by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestListMenuUIPartController : MenuContentUIPartController
{
	[SerializeField]
	private Text mEmptyText;
	[SerializeField]
	private UITableViewController mUITableViewController;

	/// <summary>
	/// Npcの問い合わせ一覧を表示する内容物
	/// </summary>
	private NpcModel[] mNpcModels;

	/// <summary>
	/// 入力アシストを使用するか
	/// クラフトとお店でのメニュー操作のため使用できない
	/// </summary>
	public override bool UseInputAssist{
		get{ return false; }
	}

	public override void Initialize()
	{
		// Later calls return early, so the callbacks are registered only once.
		if(IsInitialized){ return; }

		if( mEmptyText != null )
		{
			mEmptyText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0113);
		}
		mUITableViewController.Initialize();
		//ビュー生成時のコールバック関数登録
		mUITableViewController.Setup(CreateItemIconCallback,UpdateItemIconCallback);
		// The table view plays this sound itself when it actually scrolls.
		mUITableViewController.ScrollSE = (int)mCursorUpSE;

		//スクロールボタンを違うボタンだが、スクロールアップ音と同じになるので、スクロールをしないときもなってしまう。
		//それを防止するために消す
		mIsCursorUpSeOff = true;
		mIsCursorDownSeOff = true;
		base.Initialize();
	}


	/// <summary>
	/// 問い合わせをしているNPCを設定する
	/// </summary>
	/// <param name="npcs">问い合わせをしNPCの情報</param>
	public void SetHasQuestNpcs( NpcModel[] npcs )
	{
		mNpcModels = npcs;
		// Length is read here, before the empty check, so npcs must not be null.
		mUITableViewController.SetData( mNpcModels.Length , 0 );

		if( mEmptyText != null )
		{
			if( mNpcModels == null || mNpcModels.Length == 0 )
			{
				SystemUtility.Activate( mEmptyText );
			}
			else
			{
				SystemUtility.Deactivate( mEmptyText );
			}
		}
	}
		
	/// <summary>
	/// 上にスクロールする アイコン一つずらす
	/// </summary>
	public override void MoveUpAction()
	{
		ScrollBack();
	}
	
	/// <summary>
	/// 下にスクロールするアイコン一つずらす
	/// </summary>
	public override void MoveDownAction()
	{
		ScrollFront();
	}

	/// <summary>
	/// ビューがジェネレート(生成)されたときに呼ばれるコールバック
	/// </summary>
	/// <param name="index">ビュー用インデックス.</param>
	/// <param name="obj">ビューにセットされたオブジェクト.</param>
	void CreateItemIconCallback(int index,GameObject obj)
	{
		
		QuestListItemController controller = obj.GetComponent<QuestListItemController>();
		if( controller != null )
		{
			// Creation only initialises the row; its quest is set in UpdateItemIconCallback.
			controller.Initialize();
		}
	}
	
	/// <summary>
	/// ビューがアップデートされたときに呼ばれるコールバック
	/// </summary>
	/// <param name="index">ビュー用インデックス.</param>
	/// <param name="obj">ビューにセットされたオブジェクト.</param>
	void UpdateItemIconCallback(int index,GameObject obj)
	{
		QuestListItemController controller = obj.GetComponent<QuestListItemController>();
		if( controller != null )
		{
			//素材インデックスから今、アップデートされているビューにセットするアイテム情報
			controller.SetQuest(mNpcModels[ index ]);
		}
	}
	/// <summary>
	/// 戻る方向にスクロールする
	/// </summary>
	/// <remarks>リストが最初の位置から動かないようインデックスは更新しない</remarks>
	private void ScrollBack()
	{
		if( mUITableViewController.IsMoving() ){ return ;}
		// The ref index is discarded, so each call only scrolls the view by one step.
		int dummy = 0;
		//is_indexをtrueにすると、一番後ろはみ出て表示される
		mUITableViewController.ScrollBack(ref dummy,is_index:true,is_animation:true);
    }

	/// <summary>
	/// 進む方向にスクロールする
	/// </summary>
	/// <remarks>リストが最後まで行ったときに最初に動かないようインデックスは更新しない</remarks>
	private void ScrollFront()
	{
		if( mUITableViewController.IsMoving() ){ return;}
		int dummy = 0;
		//is_indexをtrueにすると、一番後ろはみ出て表示される
		mUITableViewController.ScrollFront(ref dummy,is_index:true,is_animation:true);
    }
}
