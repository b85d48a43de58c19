/*
 * Drives a ScrollRect as a recycled grid table: a template cell is cloned until the rows fill the
 * view, with rows laid along the scroll axis and mStages cells side by side across it. As the
 * content scrolls, whole rows move from one end of a linked list to the other and are refilled
 * through a callback. Callers run Initialize (after SetCellBase if needed), then Setup, then
 * SetData, because SetData reads the sizes and list that Initialize prepares and invokes both
 * callbacks. mFirstIndex, the data index of the list's first cell, is shared by layout, recycling
 * and nearest-cell lookup. ScrollBack and ScrollFront step one row with a short eased animation
 * played in Update, or with mResetLoop wrap to the other end and then run a caller action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;


/// <summary>
/// mScrollRect is assigned only in Initialize, and Update reads it every frame, so Initialize must
/// run before the first Update.
/// </summary>
[RequireComponent( typeof( ScrollRect ) )]
public class UITableViewMultiController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IScrollHandler
{
	// ========================================================================
	// List define.

	/// <summary>
	/// 垂直 or 水平
	/// </summary>
	public enum DIRECTION
	{
		VERTICAL, // 垂直.
		HORIZONTAL, // 水平.
	}

	// スクロール誤差を排除する値.
	private const float TOLERANCE_SUB_CURRENT_SCROLL = 1f;

	// スクロールアニメーションにかける時間(秒).
	private const float SCROLL_ANIMATION_DURATION = 0.25f;

	// ========================================================================
	// マスターシート定義.

	/// <summary>
	/// Cell生成/更新共通Delegate.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="gameObject">Target cell.</param>
	public delegate void CellDelegate( int index, GameObject game_object );

	// ========================================================================
	// 変数宣言.

	[SerializeField] private RectTransform mCellBase; // セルベース.

	/// <summary>
	/// Selects the scroll axis; for vertical, positions are measured on negated y so they grow
	/// downward.
	/// </summary>
	[SerializeField] private DIRECTION mDirection; // 垂直 or 水平.

	/// <summary>
	/// Cells per row across the scroll axis; Initialize raises values below 1 to 1 because it is
	/// used as a divisor and modulus.
	/// </summary>
	[SerializeField] private int mStages = 1; // 段数.

	/// <summary>
	/// When true, ScrollBack and ScrollFront wrap from one end of the data to the other instead of
	/// stopping.
	/// </summary>
	[SerializeField] private bool mResetLoop; // リセットするかどうか.

	// ------------------------------------.

	private ScrollRect mScrollRect;

	/// <summary>
	/// True between OnBeginDrag and OnEndDrag.
	/// </summary>
	private bool mIsMoving;

	/// <summary>
	/// Item count; also the modulus that wraps data indices in recycling and lookup.
	/// </summary>
	private int mDataNum;

	/// <summary>
	/// Unscaled length of this object's rect along the scroll axis.
	/// </summary>
	private float mViewSize; // ビューのサイズ.

	/// <summary>
	/// Template length along the scroll axis including its localScale; also the distance between
	/// rows.
	/// </summary>
	private float mCellSize; // 動くマスのサイズ.

	/// <summary>
	/// Template length across the scroll axis including its localScale; the offset between cells in
	/// one row.
	/// </summary>
	private float mCellSizeAnoter; // 動くマスの静止マスのサイズ.

	/// <summary>
	/// Row count times mCellSize, counting a partial last row as a full row.
	/// </summary>
	private float mContentSize; // コンテンツサイズ.

	/// <summary>
	/// Data index of the first cell in mListCell; advances and wraps modulo mDataNum as rows
	/// recycle.
	/// </summary>
	private int mFirstIndex; // dataListの要素番号0と対応するモーターリスト番号

	/// <summary>
	/// Live clones in scroll order; the first is nearest the content start.
	/// </summary>
	private LinkedList<RectTransform> mListCell; // 移動できるマス目のリスト.

	/// <summary>
	/// Compared with the current position in OnScrollChanged to tell the scroll direction.
	/// </summary>
	private Vector2 mPrevScrollPosition; // 前回のスクロールポジション.

	/// <summary>
	/// Set by StartScrollAnimation; cleared by Update when the curve ends, or by a drag.
	/// </summary>
	private bool mIsAnimating; // アニメーション中かどうか.

	/// <summary>
	/// Two keys in absolute Time.time, so Update can evaluate it directly with Time.time.
	/// </summary>
	private AnimationCurve mAnimationCurve; // AnimationCurve.

	private CellDelegate mCreateCellDelegate; // 生成用コールバック.

	private CellDelegate mUpdateCellDelegate; // 更新用コールバック.

	/// <summary>
	/// Set by a wrap in ScrollBack or ScrollFront; EndAction runs mEndAction only while this is
	/// true, then clears it.
	/// </summary>
	private bool mIsLoop; // ループ中かどうか.

	private Action mEndAction; // ループ終了後に実行するAction.

	/// <summary>
	/// Raised every frame while dragging or while inertia moves the content, and on each wheel
	/// scroll.
	/// </summary>
	public Action OnScrollEvent { get; set; }

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// The template is only cloned; the clones are activated one by one in SetDataList.
		if( mCellBase != null )
		{
			mCellBase.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// アニメーション.
		if( mIsAnimating )
		{
			// EndAction runs before this frame's position is written, so a loop action runs while
			// the content is still at the value evaluated on this frame.
			if( Time.time >= mAnimationCurve.keys[ mAnimationCurve.length - 1 ].time )
			{
				mIsAnimating = false;
				EndAction();
			}
			float value = mAnimationCurve.Evaluate( Time.time );
			// The curve value is a scroll-axis offset; GetAnchoredPosition negates it for vertical
			// and keeps the current cross-axis component.
			mScrollRect.content.anchoredPosition = GetAnchoredPosition( value, mScrollRect.content.anchoredPosition );
		}

		// The velocity test keeps the event firing during inertia after the drag is released.
		if( mIsMoving || mScrollRect.velocity.sqrMagnitude > 0f )
		{
			if( OnScrollEvent != null )
			{
				OnScrollEvent();
			}
		}
	}

	/// <summary>
	/// Raises the begin drag event.
	/// </summary>
	/// <param name="event_data">Pointer event data.</param>
	public void OnBeginDrag( PointerEventData event_data )
	{
		mIsMoving = true;
		// A drag cancels any running step animation so the two never fight over the position; a
		// wrap's end action then runs at once.
		mIsAnimating = false;
		EndAction();
	}

	/// <summary>
	/// Raises the end drag event.
	/// </summary>
	/// <param name="event_data">Pointer event data.</param>
	public void OnEndDrag( PointerEventData event_data )
	{
		mIsMoving = false;
	}

	/// <summary>
	/// Raises the scroll event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnScroll( PointerEventData eventData )
	{	
		// Wheel input stops inertia, so the one-row wheel step set in Initialize is not added to
		// leftover drag motion.
		if( mScrollRect.velocity.sqrMagnitude > 0f )
		{
			mScrollRect.StopMovement();
		}

		if( OnScrollEvent != null )
		{
			OnScrollEvent();
		}
	}

	/// <summary>
	/// セルベース設定.
	/// </summary>
	/// <param name="cell_base">基底セル.</param>
	public void SetCellBase( RectTransform cell_base )
	{
		// Must precede Initialize, which reads the template's rect and scale.
		mCellBase = cell_base;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		mIsMoving = false;

		//セルのサイズ取得.
		RectTransform parent_trans = transform as RectTransform;
		// The view size is unscaled, while the cell sizes below include the template's localScale.
		mViewSize = ( mDirection == DIRECTION.VERTICAL ) ? parent_trans.rect.height : parent_trans.rect.width;

		mCellSize = ( mDirection == DIRECTION.VERTICAL ) ? ( mCellBase.rect.height * mCellBase.localScale.y ) : ( mCellBase.rect.width * mCellBase.localScale.x );
		mCellSizeAnoter = ( mDirection == DIRECTION.VERTICAL ) ? ( mCellBase.rect.width * mCellBase.localScale.x ) : ( mCellBase.rect.height * mCellBase.localScale.y );

		//スクロールビューの取得
		mScrollRect = GetComponent<ScrollRect>();
		mScrollRect.horizontal = ( mDirection == DIRECTION.HORIZONTAL );
		mScrollRect.vertical = ( mDirection == DIRECTION.VERTICAL );
		// One wheel notch scrolls about one row.
		mScrollRect.scrollSensitivity = mCellSize;

		//データ初期化
		if( mListCell == null )
		{
			mListCell = new LinkedList<RectTransform>();
		}
		else
		{
			// Destroy is deferred by Unity, so the list is cleared right away rather than relying
			// on the objects disappearing.
			foreach( RectTransform cell in mListCell )
			{
				UnityEngine.Object.Destroy( cell.gameObject );
			}
			mListCell.Clear();
		}

		if( mStages < 1 )
		{
			mStages = 1;
		}

		mCellBase.gameObject.SetActive( false );

		//スクロールに反応.
		mScrollRect.onValueChanged.RemoveAllListeners();
		// Removing first keeps repeated Initialize calls from registering OnScrollChanged twice;
		// it also removes any other listeners.
		mScrollRect.onValueChanged.AddListener( OnScrollChanged );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Setup( CellDelegate create_cell_func, CellDelegate update_cell_func )
	{
		// SetDataList calls both delegates for each clone it makes; recycling calls only the
		// update delegate.
		mCreateCellDelegate = create_cell_func;
		mUpdateCellDelegate = update_cell_func;
	}

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="dataNum">Data number.</param>
	/// <param name="initIndex">Init index.</param>
	public void SetData( int data_num, int init_index )
	{
		//セル更新.
		foreach( RectTransform cell in mListCell )
		{
			UnityEngine.Object.Destroy( cell.gameObject );
		}
		mListCell.Clear();

		// Row of the starting item, e.g. mStages 3 and init_index 7 give row 2 and scroll_base_pos
		// 2 * mCellSize.
		int stage_index = init_index / mStages;
		float scroll_base_pos = stage_index * mCellSize;

		mDataNum = data_num;

		// Rounds down to the row's first item, e.g. 7 becomes 6.
		SetFirstIndex( init_index );

		SetContentSize( data_num );

		// When every row fits in the view, scrolling is impossible, so layout starts at the top
		// with item 0.
		if( !CheckCellViewOut() )
		{
			mFirstIndex = 0;
			scroll_base_pos = 0f;
		}

		// Cells are placed starting at the initial row's offset, so the first clone matches
		// mFirstIndex.
		SetDataList( scroll_base_pos );

		// コンテンツサイズセットView高.
		Vector2 size = mScrollRect.content.sizeDelta;
		if( mDirection == DIRECTION.VERTICAL )
		{
			size.y = mContentSize;
		}
		else
		{
			size.x = mContentSize;
		}

		mScrollRect.content.sizeDelta = size;
		// Shifts the content back by that offset so the initial row sits at the view start; the
		// cross-axis component is reset to 0.
		mScrollRect.content.anchoredPosition = GetAnchoredPosition( -scroll_base_pos );
		// Syncing the previous position keeps the next OnScrollChanged from treating this
		// placement as a scroll.
		mPrevScrollPosition = mScrollRect.content.anchoredPosition;
	}

	/// <summary>
	/// Sets the position select data center.
	/// </summary>
	public void SetPosSelectDataCenter( int index )
	{
		if( index < mStages - 1 && index > mDataNum - 1 )
		{
			return;
		}
		float view_height = ( mDirection == DIRECTION.VERTICAL ) ? transform.GetComponent<RectTransform>().sizeDelta.y : transform.GetComponent<RectTransform>().sizeDelta.x;
		float cell_height = ( mDirection == DIRECTION.VERTICAL ) ? mCellBase.sizeDelta.y : mCellBase.sizeDelta.x;

		// Offset that centres one cell, e.g. view 600 and cell 100 give 250.
		float cent = view_height / 2 - cell_height / 2;
		Vector2 pos = mScrollRect.content.anchoredPosition;

		// The shift applies to the current position, so the row at the view start moves to the
		// centre: vertical lowers y, horizontal raises x.
		mScrollRect.content.anchoredPosition = ( mDirection == DIRECTION.VERTICAL ) ?
													new Vector3( pos.x, pos.y - cent ) : new Vector3( pos.x + cent, pos.y );
	}

	//スクロール動いてる中?
	public bool IsMoving()
	{
		// Counts the step animation as movement too.
		return mIsMoving == true || mIsAnimating == true;
	}

	//リセット.
	public bool IsResetLoop()
	{
		return mResetLoop;
	}

	//スクロールの個数.
	public int GetStages()
	{
		return mStages;
	}

	//スクロール量.
	public float GetScrollPos()
	{
		// Returns the raw anchoredPosition component, which grows positive when scrolling
		// vertically and negative when scrolling horizontally, unlike the negated y used by
		// GetPosition.
		if( mDirection == DIRECTION.VERTICAL )
		{
			return mScrollRect.content.anchoredPosition.y;
		}

		return mScrollRect.content.anchoredPosition.x;
	}

	//手動のスクロールを実行.
	public void SetScrollPos( float set_pos )
	{
		Vector2 anchoredPosition = mScrollRect.content.anchoredPosition;
		if( mDirection == DIRECTION.VERTICAL )
		{
			anchoredPosition.y = set_pos;
			mScrollRect.content.anchoredPosition = anchoredPosition;
		}
		else
		{
			anchoredPosition.x = set_pos;
			mScrollRect.content.anchoredPosition = anchoredPosition;
		}

		// Recycling runs in this call, using the same raw convention as GetScrollPos.
		OnScrollChanged( mScrollRect.content.anchoredPosition );
	}

	/// <summary>
	/// 指定indexにスクロールするようにセットする.
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetScrollIndex( int index, bool is_animation = true )
	{
		// Integer division happens before conversion, e.g. index 7 with 3 stages gives row 2.
		float stage_index = index / mStages;
		Vector2 set_position = GetAnchoredPosition( -stage_index * mCellSize, mScrollRect.content.anchoredPosition );

		if( is_animation )
		{
			// The animation works in GetPosition space, where scrolled offsets are 0 or negative;
			// StartScrollAnimation clamps the end.
			StartScrollAnimation( GetPosition( mScrollRect.content.anchoredPosition ), GetPosition( set_position ) );
		}
		else
		{
			mScrollRect.content.anchoredPosition = set_position;
			OnScrollChanged( mScrollRect.content.anchoredPosition );
		}
	}

	/// <summary>
	/// 現在のスクロール位置に近いIndexを取得する.
	/// </summary>
	/// <returns></returns>
	public int GetNearIndex()
	{
		float scrollPos = GetPosition( mScrollRect.content.anchoredPosition );
		float nearScrollPos;
		return GetNearIndex( scrollPos, out nearScrollPos );
	}

	/// <summary>
	/// 現在のアイテム位置に一番近い中央位置取得.
	/// </summary>
	/// <returns></returns>
	public float GetNearCencterPos()
	{
		float scrollPos = GetPosition( mScrollRect.content.anchoredPosition );
		float nearScrollPos;
		GetNearIndex( scrollPos, out nearScrollPos );
		// Moves half a row further, e.g. near -200 with cell 100 gives -250.
		nearScrollPos -= mCellSize / 2f;
		return nearScrollPos;
	}

	//スクロールの最大量要素を取得.
	public float GetContentsSize()
	{
		return mContentSize;
	}

	/// <summary>
	/// スクロールを後ろに戻す
	/// </summary>
	public void ScrollBack( ref int table_view_index, Action loop_action = null, bool is_index = true, bool is_animation = true )
	{
		// When the content fits the view there is nothing to scroll; only an index wrap with
		// mResetLoop is handled.
		if( mContentSize <= mViewSize )
		{
			// リセットしない場合はScrollBackのループをしない.
			if( mResetLoop )
			{
				if( is_index )
				{
					if( table_view_index < 0 )
					{
						// 2周したセルを指定する為の計算方法.
						int base_index = table_view_index % mStages;
						// base_index is 0 or negative for a negative index in C#, so this yields
						// the column: with 3 stages, -1 gives 2, and -3 gives 3, which becomes 0.
						int index = mStages + base_index;
						if( mStages == index )
						{
							index = 0;
						}

						// ループ終了位置計算.
						for( int count = mDataNum - 1; count >= 0; count-- )
						{
							if( count % mStages == index )
							{
								table_view_index = count;
								break;
							}
						}
						// Nothing animates here, so the action runs at once.
						if( loop_action != null )
						{
							loop_action();
						}
						return;
					}
				}
			}

			return;
		}

		float current_scroll_position = 0f;
		current_scroll_position = GetPosition( mScrollRect.content.anchoredPosition );
		// Ceil removes fractional drift before looking up the nearest row.
		current_scroll_position = Mathf.Ceil( current_scroll_position );
		float near_scroll_position;
		GetNearIndex( current_scroll_position, out near_scroll_position );
		// One row back toward the start; scroll offsets grow toward 0 there.
		near_scroll_position += mCellSize;

		if( mResetLoop )
		{
			// 2周したセルを指定する為の計算方法.
			int base_index = table_view_index % mStages;
			int index = mStages + base_index;
			if( mStages == index )
			{
				index = 0;
			}

			if( !is_index ) // 同じ.
			{
				// ループまで戻ってきていない場合は強制的にループ終了.
				if( current_scroll_position >= 0f && near_scroll_position > 0f )
				{
					// ループ終了位置計算.
					for( int count = mDataNum - 1; count >= 0; count-- )
					{
						if( count % mStages == index )
						{
							table_view_index = count;
							break;
						}
					}
					// リスト内の指定の位置の上に持ってくる.
					SetScrollIndex( table_view_index, is_animation );
					// ループ開始
					mIsLoop = true;
					mEndAction = loop_action;
					if( !is_animation )
					{
						EndAction();
					}
					return;
				}
			}
			else if( table_view_index < 0 ) // 外部から操作.
			{
				// ループ終了位置計算.
				for( int count = mDataNum - 1; count >= 0; count-- )
				{
					if( count % mStages == index )
					{
						table_view_index = count;
						break;
					}
				}
				// リスト内の指定の位置の上に持ってくる.
				SetScrollIndex( table_view_index, is_animation );
				// ループ開始
				mIsLoop = true;
				mEndAction = loop_action;
				if( !is_animation )
				{
					EndAction();
				}
				return;
			}
		}

		// Ordinary one-row step; StartScrollAnimation clamps the target to the scrollable range.
		StartScrollAnimation( current_scroll_position, near_scroll_position );

		// Runs a loop action still pending from an earlier wrap whose animation this step
		// replaced.
		EndAction();
	}

	public void ScrollFront( ref int table_view_index, Action loop_action = null, bool is_index = true, bool is_animation = true )
	{
		// Unlike ScrollBack, this short-content wrap does not check mResetLoop.
		if( mContentSize <= mViewSize )
		{
			if( is_index )
			{
				if( table_view_index >= mDataNum )
				{
					// Keeps the column, e.g. 3 stages and index 10 give 1.
					table_view_index = table_view_index % mStages;
					// リストの先頭に持ってくる（戻りスクロールと同じ計算方式）.
					SetScrollIndex( 0, is_animation );
					if( loop_action != null )
					{
						loop_action();
					}
					return;
				}
			}

			return;
		}

		float current_scroll_position = GetPosition( mScrollRect.content.anchoredPosition );
		current_scroll_position = Mathf.Ceil( current_scroll_position );
		float near_scroll_position;
		GetNearIndex( current_scroll_position, out near_scroll_position );
		// One row forward, away from 0.
		near_scroll_position -= mCellSize;

		if( mResetLoop && table_view_index >= -1 ) // -1以下暴発注意
		{
			// Farthest reachable offset, e.g. content 1000 and view 600 give -400.
			float end_scroll_position = -( mContentSize - mViewSize );
			if( !is_index ) // 同じ.
			{
				// 移動が終わったかチェックする.
				if( ( Mathf.Abs( current_scroll_position - end_scroll_position ) <= TOLERANCE_SUB_CURRENT_SCROLL ) &&
					near_scroll_position < end_scroll_position )
				{
					table_view_index = table_view_index % mStages;
					// リストの先頭に持ってくる（戻りスクロールと同じ計算方式）.
					SetScrollIndex( 0, is_animation );
					// ループ開始.
					mIsLoop = true;
					mEndAction = loop_action;
					if( !is_animation )
					{
						EndAction();
					}
					return;
				}
			}
			else if( table_view_index >= mDataNum ) // 外部から操作.
			{
				table_view_index = table_view_index % mStages;
				// リストの先頭に持ってくる（戻りスクロールと同じ計算方式）.
				SetScrollIndex( 0, is_animation );
				// ループ開始.
				mIsLoop = true;
				mEndAction = loop_action;
				if( !is_animation )
				{
					EndAction();
				}
				return;
			}
		}

		// Ordinary one-row step, clamped by StartScrollAnimation.
		StartScrollAnimation( current_scroll_position, near_scroll_position );

		EndAction();
	}

	//================================================================================
	// Private methods.
	private Vector2 GetAnchoredPosition( float position )
	{
		// Maps a scroll-axis offset to anchoredPosition, negating y for vertical and zeroing the
		// cross axis.
		return ( mDirection == DIRECTION.VERTICAL ) ? new Vector2( 0f, -position ) : new Vector2( position, 0f );
	}

	private Vector2 GetAnchoredPosition( float position, Vector2 default_position )
	{
		// Same mapping, but keeps the cross-axis component of default_position.
		return ( mDirection == DIRECTION.VERTICAL ) ? new Vector2( default_position.x, -position ) : new Vector2( position, default_position.y );
	}

	private Vector2 GetAnchoredAnotherPosition( float position )
	{
		// Cross-axis offset: vertical rows spread along x, horizontal rows downward along negative
		// y.
		return ( mDirection == DIRECTION.VERTICAL ) ? new Vector2( position, 0f ) : new Vector2( 0f, -position );
	}

	private float GetPosition( Vector2 anchored_position )
	{
		// Inverse of the scroll-axis mapping; cell positions come out 0 or positive, scrolled
		// content offsets 0 or negative.
		return ( mDirection == DIRECTION.VERTICAL ) ? -anchored_position.y : anchored_position.x;
	}

	private void SetFirstIndex( int index )
	{
		// Walks down to the row's first item, e.g. 3 stages turn 7 into 6; a negative index leaves
		// mFirstIndex unchanged.
		for( int count = index; count >= 0; count-- )
		{
			if( count % mStages == 0 )
			{
				mFirstIndex = count;
				break;
			}
		}
	}

	private void SetContentSize( int data_num )
	{
		//マスのサイズ合計.
		if( data_num % mStages != 0 )
		{
			// Example: 10 items in 3 stages give 4 rows.
			mContentSize = ( data_num / mStages + 1 ) * mCellSize; // 余ったら下埋める用の行を作る.
		}
		else
		{
			mContentSize = ( data_num / mStages ) * mCellSize;
		}
	}

	/// <summary>
	/// True when some complete row starts at or beyond the view's far edge, e.g. view 600, cell
	/// 100, one stage: 7 items give true, 6 give false. A trailing partial row is not tested.
	/// </summary>
	private bool CheckCellViewOut()
	{
		bool is_view_out = false;
		if( mDataNum > 0 )
		{
			float scroll_base_pos = 0f;
			for( int count = 0; count < mDataNum; ++count )
			{
				if( ( count + 1 ) % mStages == 0 )
				{
					if( scroll_base_pos >= mViewSize )
					{
						is_view_out = true;
						break;
					}
				}

				if( mStages > 1 )
				{
					// 1行目以外で行の最後のデータのセルの場合.
					if( count > 0 && ( count + 1 ) % mStages == 0 )
					{
						scroll_base_pos += mCellSize;
					}
				}
				else
				{
					scroll_base_pos += mCellSize;
				}
			}
		}

		return is_view_out;
	}

	private void SetDataList( float base_pos )
	{
		//マス表示.
		if( mDataNum > 0 )
		{
			float scroll_base_pos = 0f;
			for( int count = 0; count < mDataNum; ++count )
			{
				// One clone per item until the break below stops creation.
				RectTransform rt = GameObject.Instantiate( mCellBase );
				rt.SetParent( mScrollRect.content, false );
				rt.gameObject.SetActive( true );
				// Row offset from base_pos along the scroll axis; the next line adds the column
				// offset across it.
				rt.anchoredPosition = GetAnchoredPosition( base_pos + scroll_base_pos );
				int other_stage_index = count % mStages;
				rt.anchoredPosition += GetAnchoredAnotherPosition( mCellSizeAnoter * other_stage_index );

				// データ数を超えている場合は非表示にする.
				if( mFirstIndex + count >= mDataNum )
				{
					rt.gameObject.SetActive( false );
				}

				//リストの最後の要素に追加.
				mListCell.AddLast( rt );

				//物が更新するのは.
				int index = ( mFirstIndex + count ) % mDataNum;
				mCreateCellDelegate( index, rt.gameObject );
				mUpdateCellDelegate( index, rt.gameObject );

				// ２個目以降なら列をずらすかどうかを判定.
				if( ( count + 1 ) % mStages == 0 )
				{
					float total_list_size = 0f;
					if( mDirection == DIRECTION.VERTICAL )
					{
						total_list_size = scroll_base_pos * mScrollRect.content.localScale.y;
					}
					else if( mDirection == DIRECTION.HORIZONTAL )
					{
						total_list_size = scroll_base_pos * mScrollRect.content.localScale.x;
					}

					if( total_list_size >= mViewSize )
					{
						// Stops after the first completed row whose start, measured from the first
						// created row and scaled, reaches the view size, so the clones cover the
						// view plus that row.
						break;
					}
				}

				// ２個目以降なら列をずらす.
				if( ( count + 1 ) % mStages == 0 )
				{
					scroll_base_pos += mCellSize;
				}
			}
		}
	}

	// スクロール位置が変わった場合のコールバック.
	private void OnScrollChanged( Vector2 position )
	{
		// Recycling needs at least one full row plus another cell; an empty list also returns
		// here, leaving mPrevScrollPosition unchanged.
		if( mListCell.Count < mStages + 1 )
		{
			return;
		}

		float diff = 0f;
		float top = 0f;
		float bottom = 0f;
		if( mDirection == DIRECTION.VERTICAL )
		{
			// Positive diff means moving toward the end: vertical content moving up, horizontal
			// content moving left (next branch).
			diff = mScrollRect.content.anchoredPosition.y - mPrevScrollPosition.y;
			top = mScrollRect.content.anchoredPosition.y;
			bottom = top + mViewSize;
		}
		else
		{
			diff = mPrevScrollPosition.x - mScrollRect.content.anchoredPosition.x;
			top = -mScrollRect.content.anchoredPosition.x;
			bottom = top + mViewSize;
		}

		//はみ出た物をリストのもう片方のほうにつける.
		if( diff > 0f )
		{
			//前に戻っている
			OnScrollChangeFront( top );
		}
		else if( diff < 0f )
		{
			//後ろに戻っている
			OnScrollChangeBack( bottom );
		}

		//最後の記憶.
		mPrevScrollPosition = mScrollRect.content.anchoredPosition;
	}

	/// <summary>
	/// スクロール前.
	/// </summary>
	/// <param name="top">Top.</param>
	private void OnScrollChangeFront( float top )
	{
		RectTransform first = mListCell.First.Value;

		// Continues only while data remains beyond the last cell, and repeats so a large jump
		// recycles several rows in one call.
		while( mFirstIndex + mListCell.Count < mDataNum )
		{
			float localScaleValue = 0f;
			if( mDirection == DIRECTION.VERTICAL )
			{
				localScaleValue = mScrollRect.content.localScale.y;
			}
			else if( mDirection == DIRECTION.HORIZONTAL )
			{
				localScaleValue = mScrollRect.content.localScale.x;
			}

			float firstPositionValue = GetPosition( first.anchoredPosition ) * localScaleValue;
			//縦方向の場合はFirstの値が負なので反対に注意.
			if( firstPositionValue + mCellSize * localScaleValue < top )
			{
				// Read once so every cell of the moved row gets the same row offset.
				float LastPositionValue = GetPosition( mListCell.Last.Value.anchoredPosition );
				for( int stages_count = 0; stages_count < mStages; stages_count++ )
				{
					//この下のコードと同じ設定を実行.
					first.anchoredPosition = GetAnchoredPosition( LastPositionValue + mCellSize );
					int other_stage_index = stages_count % mStages;
					first.anchoredPosition += GetAnchoredAnotherPosition( other_stage_index * mCellSizeAnoter );
					first.gameObject.SetActive( true );

					mListCell.AddLast( first );
					mListCell.RemoveFirst();
					// Advances once per moved cell, keeping mFirstIndex matched to the list head.
					mFirstIndex = ( mFirstIndex + 1 ) % mDataNum;

					// Unwrapped index of the moved cell; at or past mDataNum it belongs to a
					// partial last row and is hidden after its update.
					int cell_index = mFirstIndex + mListCell.Count - 1;
					int index = ( mFirstIndex + mListCell.Count - 1 ) % mDataNum;
					mUpdateCellDelegate( index, first.gameObject );

					// データ数を超えている場合は非表示にする.
					if( cell_index >= mDataNum )
					{
						first.gameObject.SetActive( false );
					}

					first = mListCell.First.Value;
				}
			}
			else
			{
				//スクロールが大きく下に移動しても表示し直す場合のためのループ.
				break;
			}
		}
	}

	/// <summary>
	/// スクロール後.
	/// </summary>
	/// <param name="bottom">Bottom.</param>
	private void OnScrollChangeBack( float bottom )
	{//上の方をカット.
		RectTransform last = mListCell.Last.Value;

		// Stops once the list head is item 0.
		while( mFirstIndex > 0 )
		{
			float localScaleValue = 0f;
			if( mDirection == DIRECTION.VERTICAL )
			{
				localScaleValue = mScrollRect.content.localScale.y;
			}
			else if( mDirection == DIRECTION.HORIZONTAL )
			{
				localScaleValue = mScrollRect.content.localScale.x;
			}

			float lastPositionValue = GetPosition( last.anchoredPosition );
			//縦方向の場合はbottomの値は負なので反対に注意する.
			if( lastPositionValue * localScaleValue >= bottom )
			{
				float FirstpositionValue = GetPosition( mListCell.First.Value.anchoredPosition );
				// Columns run from high to low so that adding each cell at the front leaves the
				// row in column order.
				for( int stages_count = mStages - 1; stages_count >= 0; stages_count-- )
				{
					last.anchoredPosition = GetAnchoredPosition( FirstpositionValue - mCellSize );
					int other_stage_index = stages_count % mStages;
					last.anchoredPosition += GetAnchoredAnotherPosition( other_stage_index * mCellSizeAnoter );
					last.gameObject.SetActive( true );

					mListCell.AddFirst( last );
					mListCell.RemoveLast();
					// Adding mDataNum keeps the decrement from going negative.
					mFirstIndex = ( mFirstIndex + mDataNum - 1 ) % mDataNum;
					mUpdateCellDelegate( mFirstIndex, last.gameObject );

					last = mListCell.Last.Value;
				}
			}
			else
			{
				//スクロールが大きく下に移動しても表示し直す場合の為のループ.
				break;
			}
		}
	}

	/// <summary>
	/// 現在のスクロール位置から近い要素番号を取得する.
	/// </summary>
	/// <returns></returns>
	/// <param name="current_scroll_position">現在のスクロール位置.</param>
	/// <param name="near_scroll_position">positionに近いスクロール位置.</param>
	private int GetNearIndex( float current_scroll_position, out float near_scroll_position )
	{
		// とりあえず最大値を入れておき,ドンドン近い値が出てきたら書き換える.
		float diff = float.MaxValue;
		// スクロール位置取得用.
		float tmp_yy = current_scroll_position;
		float scrollY = current_scroll_position;
		// 要素番号取得用.
		int igx = 0;
		int index = mFirstIndex;
		// index follows each cell's data index from mFirstIndex, wrapping like recycling does.
		foreach( RectTransform anker in mListCell )
		{
			// マス目の位置を取得.
			float to_y = GetPosition( anker.anchoredPosition );
			// 引数で渡ってきた位置との差分をみて
			// 今まで計算してきた一番近い値より小さければ更新.
			var abs = Mathf.Abs( ( scrollY + to_y ) );
			if( abs < diff )
			{
				diff = abs;
				tmp_yy = -to_y;
				igx = index;
			}
			index = ( index + 1 ) % mDataNum;
		}

		// With an empty list, near equals the input and index 0 is returned.
		near_scroll_position = tmp_yy;
		return igx;
	}

	private void StartScrollAnimation( float start, float end )
	{
		// Stops inertia so ScrollRect velocity does not move the content alongside the curve.
		mScrollRect.StopMovement();

		// Clamped movement stops at -(content - view); other types allow -(content - cell), e.g.
		// content 1000, view 600, cell 100 give -400 or -900. The start is not clamped.
		end = Mathf.Clamp( end, -mContentSize + ( mScrollRect.movementType == ScrollRect.MovementType.Clamped ? mViewSize : mCellSize ), 0f );

		float time = Time.time;

		Keyframe startKey = new Keyframe( time, start, 0, 1f );
		float endTime = time + SCROLL_ANIMATION_DURATION;
		// Zero tangents at the end key let the motion settle flat.
		Keyframe endKey = new Keyframe( endTime, end, 0f, 0f );
		mAnimationCurve = new AnimationCurve( startKey, endKey );
		mIsAnimating = true;
	}

	private void EndAction()
	{
		// ループ後に独自の処理入れる時用.
		if( !mIsLoop || mEndAction == null )
		{
			return;
		}
		mEndAction();
		// Cleared after the call, so each wrap's action runs once; mEndAction itself is kept.
		mIsLoop = false;
	}
}
