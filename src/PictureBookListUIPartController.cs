/*
 * Shows a two-column grid of collection entries, either items or music tracks, on a recycled table
 * view, and moves a cursor over it from input or pointer hover. Initialize must run first to set
 * the title, the submit callback and the scroll step height. CreatePicureBookList then copies the
 * entries, builds the blocks through the table view's create and update callbacks, computes the
 * completion percentage and places the cursor. Three indices are kept in step: mShowListIndex into
 * the data, mTableViewIndex into the recycled blocks, and mCurrentIndex for the cursor's row.
 * Moving past either end of the data starts a wrap-around scroll, and its completion callback
 * re-anchors the cursor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class PictureBookListUIPartController : UIPartController
{
	/// <summary>
	/// One list entry. IsGet counts toward the completion rate and selects item rendering, while
	/// BgmId, IsPlaying and IsPlayed drive the jukebox rendering.
	/// </summary>
	public struct PictureBookListDesc
	{
		public int ItemId;
		public int RecipeId;
		public int HasMaxQuality;
		public float HasMaxSize;
		public bool IsGet;
		public Define.UI.PictureBook.PictureBookTypeEnum TypeEnum;
		public int BgmId;
		public bool IsPlaying;
		public bool IsPlayed;
	};


    // UIのアウトインアニメーション種類
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_PictureBook_List_01_01");
    private static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_PictureBook_List_01_02");

    /// <summary>
    /// アニメーション用
    /// </summary>
	[SerializeField]
	private Animator mAnimator;

    /// <summary>
    /// 達成率
    /// </summary>
    [SerializeField]
    private Text mAchievementText;


    /// <summary>
    /// メニューの名前テキスト
    /// </summary>
    [SerializeField]
	private Text mTitleText;

	[SerializeField]
	private Text mAchievementTitle;

    /// <summary>
    /// 達成アイコン
    /// </summary>
    [SerializeField]
    private GameObject mAchivementIcon;

    /// <summary>
    /// 王冠アイコン
    /// </summary>
    [SerializeField]
    private GameObject mCrownIcon;

    /// <summary>
    /// 標準になるアイテムのステータス上限スクロール回数
    /// </summary>
    private static readonly int SCROLL_UP_MAX = 1;

    /// <summary>
    /// 標準になるアイテムのステータス下限スクロール回数
    /// </summary>
    private static readonly int SCROLL_DOWN_MAX = 2;

    /// <summary>
    /// 標準になるアイテムの表示数
    /// </summary>
    private static readonly int SHOW_MAX = 18;

    [SerializeField]
    private UITableViewMultiController mUITableViewMultiController;

    /// <summary>
    /// Its height times its vertical scale becomes the distance of one scroll step.
    /// </summary>
    [SerializeField]
    private RectTransform mRectTransform;

    /// <summary>
    /// カーソル
    /// </summary>
    private CursorUIPartController mUICursor;

    /// <summary>
    /// カーソルが連結するテーブルビュー
    /// </summary>
    private Dictionary<int, GameObject> mUICursorDictionaly = new Dictionary<int, GameObject>();

    /// <summary>
    /// Cursor anchor under each block, indexed by block key; every re-parent of the cursor reads
    /// this array.
    /// </summary>
    private Transform[] mUICursorParents;

    /// <summary>
    /// アイテムブロック
    /// </summary>
    private List<PictureBookListPanelUIPartController> mPictureBookItemPanelList = new List<PictureBookListPanelUIPartController>();

    /// <summary>
    /// Maps each panel's hash code to the data index it currently shows.
    /// </summary>
    private Dictionary<int, int> mPictureBookListIndexTable = new Dictionary<int, int>();

    /// <summary>
    /// Block index restored by MoveBackCursor; -1 means none is stored.
    /// </summary>
    private int mCursorBackIndex;

    /// <summary>
    /// カーソルの位置情報（インデックス）
    /// </summary>
    private int mTableViewIndex;
    /// <summary>
    /// Number of blocks created; the row arithmetic treats half of it as the number of block rows.
    /// </summary>
    private int mTableViewCount;

    private int mShowListIndex;
    private int mShowListCount;

    /// <summary>
    /// Cursor row among the block rows, clamped by MoveCursor to 0 through mTableViewCount / 2 - 1;
    /// ScrollUp and ScrollDown compare it with SCROLL_UP_MAX and SCROLL_DOWN_MAX.
    /// </summary>
    private int mCurrentIndex;

    /// <summary>
    /// Invoked with the data index on submit or click.
    /// </summary>
    public Action<int> mShowContentsCallback;

    private List<PictureBookListUIPartController.PictureBookListDesc> mPictureBookListDesc = new List<PictureBookListUIPartController.PictureBookListDesc>();

    /// <summary>
    /// キーに値を持っているか確認するためのディクショナリ
    /// </summary>
    private Dictionary<PictureBookListPanelUIPartController, int> mPictureBookListPanelControllerDic = new Dictionary<PictureBookListPanelUIPartController, int>();
    
    /// <summary>
    /// スクロールパネルの高さ
    /// </summary>
    private float mScrollPanelHeight;

    /// <summary>
    /// スクロールで動いた高さを更新するためのもの
    /// </summary>
    private float mScrollHeight;

    /// <summary>
    /// リストをスクロールして移動可能な位置の制限を設けるもの
    /// </summary>
    private float mScrollHeightLimit;

    /// <summary>
    /// 公開されている図鑑の数
    /// </summary>
    private int mOpenListCount;

    /// <summary>
    /// 達成率の値
    /// </summary>
    private float mCompleteRate;

    /// <summary>
    /// ミュージックジュークボックスの図鑑かどうか
    /// </summary>
    private bool mIsJukebox;

    public PictureBookListUIPartController.PictureBookListDesc CursorContents
    {
        get
        {
            // mShowListIndex is not bounded here; MoveCursor can leave it outside the list until
            // ScrollUp or ScrollDown passes it to the table view.
            return mPictureBookListDesc[mShowListIndex];
        }
    }

    public void Initialize(string title, Action<int> set_picturebook_show_contents , bool is_jukebox = false)
    {
        // UIのアウトインアニメーション種類取得
        SetOpenAnimationHash(ENTER_ANIMATION_HASH);
        SetCloseAnimationHash(EXIT_ANIMATION_HASH);

		mTitleText.text = title;

        mShowContentsCallback = set_picturebook_show_contents;

		mAchievementTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1723_0006);

        mCursorBackIndex = -1;

        mTableViewIndex = 0;

        mShowListIndex = 0;

        // mScrollHeight moves by this amount per scroll, and mScrollHeightLimit is a multiple of
        // it.
        mScrollPanelHeight = mRectTransform.rect.height * mRectTransform.localScale.y;
        mScrollHeight = 0.0f;

        mOpenListCount = 0;

        mCompleteRate = 0.0f;

        mIsJukebox = is_jukebox;

        // 音楽図鑑はパーセント表示をしない
        if( mIsJukebox )
        {
            SystemUtility.Deactivate( mAchivementIcon );
        }
    }

    /// <summary>
    /// 説明に出す図鑑のリストを作る
    /// </summary>
    public void CreatePicureBookList(List<PictureBookListUIPartController.PictureBookListDesc> picturebook_list , int first_index = 0)
    {
        // Entries are copied into this list, so later SetListDesc changes do not write into the
        // caller's list.
        mPictureBookListDesc.Clear();
        
        // 渡されたリストから関数上でコピーしてリストを作る
        for( int i = 0; i < picturebook_list.Count; ++i )
        {
            mPictureBookListDesc.Add(picturebook_list[i]);
            if( picturebook_list[i].IsGet == true )
            {
                ++mOpenListCount;
            }
        }

        // mTableViewCount below is read from mUICursorDictionaly, which only
        // CreatePictureBookCallBack fills, so the callbacks are registered before BuildTableView.
        mUITableViewMultiController.Initialize();
        mUITableViewMultiController.Setup(CreatePictureBookCallBack, UpdatePictureBookCallBack);
        mUITableViewMultiController.OnScrollEvent += OnUITableScrollAction;

        // 図鑑１キャラクター分のデータを各ブロックにセットする
        BuildTableView( first_index );

        mTableViewCount = mUICursorDictionaly.Count;

        mShowListCount = mPictureBookListDesc.Count;

        // スクロールで移動できる制限を高さのスケールに合わせて動的に変更する
        mScrollHeightLimit = ( ( mShowListCount - SHOW_MAX ) / 2 + ( mShowListCount - SHOW_MAX ) % 2 ) * mScrollPanelHeight;

        // Percentage of IsGet entries: for example, 12 of 25 gives 48. ToString("0") rounds it to
        // a whole number.
        mCompleteRate = (float)mOpenListCount / (float)mShowListCount * 100f;
        
        mAchievementText.text = mCompleteRate.ToString( "0" ) + "%";
        // 王冠アイコンを出す
        if( mCompleteRate >= 100 && mCrownIcon != null )
        {
            SystemUtility.Activate( mCrownIcon );
        }

		// The first cursor goes into block 0's anchor, because Initialize set mTableViewIndex to
		// 0.
		Transform cursor_transform = mUICursorDictionaly[ mTableViewIndex ].transform.Find( "Controller/Null_Cursor" );

		// カーソル生成（元々あったGameObjectのarea内に）
		mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor , cursor_transform) as CursorUIPartController;
        mUICursor.ToNomal();

        SystemUtility.Activate(mUICursor);
        
        UpdateCursor();

        // MoveCursor and both loop-scroll callbacks index this array, so it must be filled before
        // any input arrives.
        mUICursorParents = new Transform[mTableViewCount];

        SetUpItemBlocks();
    }

    /// <summary>
    /// 上にカーソルを動かす
    /// </summary>
    public override void MoveUpAction()
    {
        // Up moves one row, which is two entries. The sound is muted when the data index did not
        // change, and ScrollUp then decides whether the view follows or wraps.
        mIsCursorUpSeOff = !MoveCursor( -2 );
        ScrollUp();
    }

    /// <summary>
    /// 下にカーソルを動かす
    /// </summary>
    public override void MoveDownAction()
    {
        mIsCursorDownSeOff = !MoveCursor( 2 );
        ScrollDown();
    }

    /// <summary>
    /// 左にカーソルを動かす
    /// </summary>
    public override void MoveLeftAction()
    {
        // Left works only from an odd block index, the right-hand column; elsewhere nothing moves
        // and the sound is muted.
        mIsCursorLeftSeOff = ( ( mTableViewIndex % 2 ) != 0 && MoveCursor( -1 ) ) ? false : true;
    }

    /// <summary>
    /// 右にカーソルを動かす
    /// </summary>
    public override void MoveRightAction()
    {
        // The last entry has no right neighbour, even in the left column.
        if( mShowListIndex == mShowListCount - 1)
        {
            mIsCursorRightSeOff = true;
            return;
        }
        mIsCursorRightSeOff = ( ( mTableViewIndex % 2 ) != 1 && MoveCursor( 1 ) ) ? false : true;
    }

    /// <summary>
    /// 図鑑の詳細ページを開く
    /// </summary>
    public override void SubmitAction()
    {
        // 決定を押された時に呼ばれるコールバック
        if( mShowContentsCallback != null )
        {
            mShowContentsCallback.Invoke( mShowListIndex );
        }
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public override void CancelAction()
    {
        // The cursor is restored before the menu closes and the UI stack is popped.
        MoveBackCursor();
        Close();
        SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
    }

    /// <summary>
    /// テーブルビューのコールバック
    /// </summary>
    /// <param name="index"></param>
    private void CreatePictureBookCallBack( int index, GameObject obj )
    {
        // オブジェクトからアイテムパネルを取得
        PictureBookListPanelUIPartController item_panel = obj.GetComponent<PictureBookListPanelUIPartController>();

        if( mIsJukebox )
        {
            SetBgmModel( index, item_panel );
        }
        else
        {
            SetItemModelAsIcon( index , item_panel );
        }

        mPictureBookItemPanelList.Add( item_panel );
        mPictureBookListIndexTable.Add( item_panel.GetHashCode() , index );

        // The creation index serves as both the data index and the block key, and SetUpItemBlocks
        // later reads keys 0 to Count - 1. Dictionary.Add throws if an index repeats before
        // BuildTableView clears the map.
        mUICursorDictionaly.Add( index , obj );

        // This map is not cleared by BuildTableView, so a reused panel keeps one entry holding its
        // latest index.
        if( mPictureBookListPanelControllerDic.ContainsKey( item_panel ) )
        {
            mPictureBookListPanelControllerDic[item_panel] = index;
        }
        else
        {
            mPictureBookListPanelControllerDic.Add( item_panel , index );
        }
    }

    /// <summary>
    /// Runs when a block is reused for another entry. It redraws the block, remaps the panel to the
    /// new data index, and rebinds click and hover to report that index.
    /// </summary>
    private void UpdatePictureBookCallBack( int index, GameObject obj )
    {
        PictureBookListPanelUIPartController item_panel = obj.GetComponent<PictureBookListPanelUIPartController>();

        if( mIsJukebox )
        {
            SetBgmModel( index, item_panel );
        }
        else
        {
            SetItemModelAsIcon( index , item_panel );
        }

        mPictureBookListIndexTable[item_panel.GetHashCode()] = index;

        if( mPictureBookListPanelControllerDic.ContainsKey( item_panel ) )
        {
            mPictureBookListPanelControllerDic[item_panel] = index;
        }
        else
        {
            mPictureBookListPanelControllerDic.Add( item_panel , index );
        }

        item_panel.OnClickAction = OnItemClickAction;
        // The lambda captures this call's index, so hovering reports the entry the panel currently
        // shows.
        item_panel.OnEnterAction = () => { OnItemEnterAction( index ); };
    }

    private void BuildTableView( int first_index = 0 )
    {
        mUICursorDictionaly.Clear();
        mPictureBookItemPanelList.Clear();
        mPictureBookListIndexTable.Clear();

        mUITableViewMultiController.SetData( mPictureBookListDesc.Count , first_index );
    }

    private void SetUpItemBlocks()
    {
        for( int i = 0; i < mUICursorDictionaly.Count; ++i )
        {
            // The same child path as the first cursor's anchor, looked up once per block.
            mUICursorParents[i] = mUICursorDictionaly[i].transform.Find( "Controller/Null_Cursor" );
        }
    }

    private void SetItemModelAsIcon( int index, PictureBookListPanelUIPartController controller )
    {
		PictureBookListUIPartController.PictureBookListDesc? item_list = mPictureBookListDesc[index];
		if(item_list != null )
		{
			var item_model = new ItemModel(item_list.Value.ItemId);
			// Collected entries show their sprite, name, crown and active icon colour. Others show
			// the placeholder text with the sprite and crown hidden.
			if( item_list.Value.IsGet )
			{
				// テクスチャを表示する
				controller.SetSprite(item_model.Master.Id,item_model.Master.AtlasId);
				//アイテム名前を設定
				controller.SetName(item_model.Name);
				//最大サイズのチェック
				CrownCheck(index,controller);
				controller.SetIconColor(true);
			}
			else
			{
				//テクスチャを消す
				controller.SpriteDeactivate();
				//アイテム名前を設定
				controller.SetName(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032));
				//最大サイズのチェック
				controller.SetCrown(false);
				controller.SetIconColor(false);
			}
		}
    }

    // 音楽図鑑用
    public void SetBgmModel( int index, PictureBookListPanelUIPartController controller )
    {
        PictureBookListUIPartController.PictureBookListDesc? item_list = mPictureBookListDesc[index];
        if( item_list != null )
        {
            var item_model = SingletonMonoBehaviour<MasterManager>.Instance.BgmMaster.GetBgmData(item_list.Value.BgmId);
            // SE/BGM表示なのでスプライト表示をなくす
            controller.SpriteDeactivate();
            //最大サイズのチェック
            controller.SetCrown( false );

            // Jukebox entries never show a sprite or crown, and the track title appears only once
            // IsPlayed is set.
            controller.SetIconColor( item_list.Value.IsPlayed );

            controller.SetName( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( item_list.Value.IsPlayed ? item_model.TextId : Define.Text.Common.ID_0000_0032 ));
            controller.SetJukeboxPlay( item_list.Value.IsPlaying );
        }
    }

    private void CrownCheck(int index, PictureBookListPanelUIPartController controller)
    {
		//最大値を持っているかのチェック
		var item_model = new ItemModel(mPictureBookListDesc[index].ItemId);
		// Food and Cooking entries earn the crown by quality; every other type earns it by size.
		switch( mPictureBookListDesc[index].TypeEnum )
		{
			//最大クオリティの場合
			case Define.UI.PictureBook.PictureBookTypeEnum.Food:
			case Define.UI.PictureBook.PictureBookTypeEnum.Cooking:
				if( mPictureBookListDesc[index].HasMaxQuality == Define.Item.MAX_QUALITY )
				{
					controller.SetCrown( true );
				}
				else
				{
					controller.SetCrown( false );
				}
				break;
			//最大サイズの場合
			default:
				// This is an exact float comparison with the master MaxSize.
				if( mPictureBookListDesc[index].HasMaxSize == item_model.Master.MaxSize )
				{
					controller.SetCrown( true );
				}
				else
				{
					controller.SetCrown( false );
				}
				break;
		}
	}

	private void MoveBackCursor()
    {
        if( mCursorBackIndex != -1 )
        {
            mTableViewIndex = mCursorBackIndex;
        }

        SystemUtility.Activate(mUICursor);
        mUICursor.ToNomal();
        UpdateCursor();
    }
    private void UpdateCursor()
    {
        MoveCursor( 0 );
    }

    private void ScrollUp()
    {
        if( mUITableViewMultiController.IsMoving() ) return;
        // && binds tighter than ||. The view scrolls back when the cursor is in the top rows and
        // the view is not at the top, or when MoveCursor left mShowListIndex below 0, which is the
        // wrap case LoopScrollBack finishes.
        if( mCurrentIndex <= SCROLL_UP_MAX && mScrollHeight > 0.0f || mShowListIndex < 0 )
        {
            mScrollHeight -= mScrollPanelHeight;
            ++mCurrentIndex;
            // The index before the scroll is captured because ScrollBack gets mShowListIndex by
            // ref and may change it before the callback runs.
            int pre_show_list_index = mShowListIndex;
            mUITableViewMultiController.ScrollBack( ref mShowListIndex , () => { LoopScrollBack(pre_show_list_index); }, is_index: true, is_animation: true );
        }
    }
    private void ScrollDown()
    {
        if( mUITableViewMultiController.IsMoving() ) return;
        // With 20 blocks, this scrolls at row 8 or lower while below the limit. It also scrolls
        // when MoveCursor pushed mShowListIndex past the last entry, the wrap that LoopScrollFront
        // finishes.
        if( ( mCurrentIndex >= ( mTableViewCount / 2 - SCROLL_DOWN_MAX )  && mScrollHeight < mScrollHeightLimit ) || mShowListIndex >= mShowListCount )
        {
            mScrollHeight += mScrollPanelHeight;
            --mCurrentIndex;
            mUITableViewMultiController.ScrollFront( ref mShowListIndex, () => { LoopScrollFront(); }, is_index: true, is_animation: true );
        }
    }
    private void LoopScrollBack( int pre_show_list_index )
    {
        // After wrapping from the top, the row and scroll height are set to the bottom position.
        mCurrentIndex = mTableViewCount / 2 - 2;
        mScrollHeight = mScrollHeightLimit;

        int move_row = 0;
        int set_block_index = -1;

        // 図鑑リストの総数が、テーブルビューのブロック数で割り切れる場合
        if( mShowListCount % mUITableViewMultiController.GetStages() == 0 )
        {
            // Picks the block of the entry in the last row, in the cursor's column. With
            // GetStages() = 2 and 24 entries, index -1 gives move_row 1 and entry 23, while -2
            // gives entry 22; with 20 blocks, entry 23 is block 3.
            move_row = mUITableViewMultiController.GetStages() - Mathf.Abs( pre_show_list_index % mUITableViewMultiController.GetStages() );
            set_block_index = ( mShowListCount - move_row ) % mTableViewCount;
        }
        // 割り切れない場合
        else
        {
            // With 25 entries and GetStages() = 2, index -2 gives move_row 0 and entry 24, while
            // -1 gives entry 23.
            move_row = Mathf.Abs( pre_show_list_index % mUITableViewMultiController.GetStages() );
            set_block_index = ( mShowListCount - 1 - move_row ) % mTableViewCount;
        }

        mTableViewIndex = set_block_index;

        mUICursor.transform.SetParent( mUICursorParents[mTableViewIndex] , false );
    }
    private void LoopScrollFront()
    {
        mCurrentIndex = 0;
        mScrollHeight = 0.0f;
        
        // Keeps only the column after wrapping to the top: 19 % 2 = 1 with GetStages() = 2.
        mTableViewIndex %= mUITableViewMultiController.GetStages();
        
        mUICursor.transform.SetParent( mUICursorParents[mTableViewIndex] , false );
    }

    /// <summary>
    /// カーソル移動
    /// </summary>
    private bool MoveCursor(int increment)
    {
        // ビューのスクロール中は動かない
        if( mUITableViewMultiController.IsMoving() ) return false;

        int new_preview_index;
        int new_tableview_index;
        // The result is true only when the data index changed, and callers use it to decide
        // whether the cursor sound plays.
        int pre_show_list_index = mShowListIndex;
        if( increment != 0 )
        {
            new_preview_index = mShowListIndex + increment;
            new_tableview_index = mTableViewIndex + increment;

            // The data index always takes the new value, even out of range. ScrollUp and
            // ScrollDown detect that out-of-range value as a wrap.
            mShowListIndex = new_preview_index;

            if( new_preview_index > -1 )
            {
                // The block index follows only when both the target block and the target entry
                // exist.
                if( new_tableview_index >= 0 && new_tableview_index < mTableViewCount && new_preview_index < mShowListCount )
                {
                    mTableViewIndex = new_tableview_index;
                }

                if( new_preview_index >= 0 && new_preview_index < mShowListCount )
                {
                    mShowListIndex = new_preview_index;
                }
                // increment / 2 is 0 for sideways moves, so only vertical moves change the row.
                if( mCurrentIndex + ( increment / 2 ) < ( mTableViewCount / 2 ) )
                {
                    mCurrentIndex += increment / 2;
                }

                if( mCurrentIndex >= ( mTableViewCount / 2 ) - 1 )
                {
                    mCurrentIndex = ( mTableViewCount / 2 ) - 1;
                }
                if( mCurrentIndex <= 0 )
                {
                    mCurrentIndex = 0;
                }
                // 一番上のカーソルを動かした時に、テーブルビューの2段目に行かないように
                if( mShowListIndex != 0 && new_tableview_index <= -1 && new_preview_index > 0 )
                {
                    mTableViewIndex = mTableViewCount + new_tableview_index;
                }
                // カーソル位置
                if( new_tableview_index >= mTableViewCount )
                {
                    mTableViewIndex = ( mTableViewIndex + increment ) % mTableViewCount;
                }
                // Passing false keeps the cursor's local offsets, so it snaps onto the anchor.
                mUICursor.transform.SetParent( mUICursorParents[mTableViewIndex] , false );
            }
            else
            {
                // Above the first entry the block and cursor stay put, and only the negative data
                // index remains for ScrollUp to detect.
                if( Mathf.Abs( increment ) >= 2 )
                {

                    mShowListIndex = new_preview_index;
                }
            }
        }

        return ( pre_show_list_index == mShowListIndex ) ? false : true;
    }

    /// <summary>
    /// 指定番目の図鑑リストにデータをセットする
    /// </summary>
    public void SetListDesc( int desc_index , PictureBookListUIPartController.PictureBookListDesc desc )
    {
        // Out-of-range indices are ignored.
        if( desc_index < 0 || desc_index >= mPictureBookListDesc.Count ) return;

        mPictureBookListDesc[desc_index] = desc;

        // Redraws the first panel mapped to that entry with the jukebox layout. If no panel shows
        // the entry, only the stored data changes.
        foreach( KeyValuePair<PictureBookListPanelUIPartController, int> dic in mPictureBookListPanelControllerDic )
        {
            if( dic.Value == desc_index )
            {
                SetBgmModel( dic.Value, dic.Key );
                break;
            }
        }
    }

    private void OnItemClickAction()
    {
        SubmitAction();
    }

    private void OnItemEnterAction(int index)
    {
        // The sound plays only when hovering changes the position.
        if( mShowListIndex != index || mTableViewIndex != index % mTableViewCount )
        {
            PlayCursorSound();
        }

        mShowListIndex = index;
        // Entry 23 with 20 blocks is block 3.
        mTableViewIndex = index % mTableViewCount;

        mUICursor.transform.SetParent( mUICursorParents[mTableViewIndex], false );
        SystemUtility.Activate( mUICursor );
    }

    private void OnUITableScrollAction()
    {
        // Pulls the cursor back into the visible range after a scroll. With GetNearIndex 10, 20
        // blocks and GetStages() = 2, last_index is 28, so index 30 becomes 26 and index 8 becomes
        // 10.
        int preview_index = mUITableViewMultiController.GetNearIndex();
        int last_index = preview_index + (mTableViewCount - mUITableViewMultiController.GetStages() );

        int tableview_index = mTableViewIndex;
        if( mShowListIndex < preview_index )
        {
            mShowListIndex = preview_index;
            tableview_index = mShowListIndex % mTableViewCount;
        }
        else if( mShowListIndex >= last_index )
        {
            mShowListIndex = last_index - mUITableViewMultiController.GetStages();
            tableview_index = mShowListIndex % mTableViewCount;
        }

        // The cursor is re-parented only when the block changed.
        if( tableview_index != mTableViewIndex )
        {
            mTableViewIndex = tableview_index;
            mUICursor.transform.SetParent( mUICursorParents[mTableViewIndex], false );
        }
    }
}
