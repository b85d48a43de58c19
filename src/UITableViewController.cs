/*
 * Runs a recycling list of cells inside a ScrollRect along one axis, with optional looping,
 * snapping to cells and centering. Initialize reads the view and template sizes and hooks
 * OnScrollChanged to the ScrollRect; Setup supplies the create and update callbacks; SetData then
 * clones only enough cells to cover the view and sizes the content for all data. As the content
 * moves, OnScrollChanged carries cells that leave one end over to the other end of mListCell and
 * gives them their new data index. Drag ends and the arrow methods start an AnimationCurve that
 * Update plays along the scroll axis.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// テーブルのロール制御
/// 
/// 1. UITableViewControllerを親ノードに持たせる
/// 2. テーブルのViewサイズに合わせて4を選択
/// 3. テーブルのCell生成基本オブジェクトを3に指定
/// 4. Cell数を指定してSetData()でセットアップ
/// 
/// ※ UITableViewControllerにあるInitialize()を通してあらゆるパラメータを初期化する
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class UITableViewController : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IScrollHandler
{
	//ロールの移動角度誤差
	const float TOLERANCE_SUB_CURRENT_SCROLL = 1f;

	/// <summary>
	/// Called with the wrapped data index (0 to data count - 1) and the cell object that should
	/// show it.
	/// </summary>
	public delegate void CellDelegate(int index, GameObject game_object);
	public enum DIRECTION {VERTICAL, HORIZONTAL}

	/// <summary>
	/// Sound id passed to SoundManager when a snap animation starts; any negative value means no
	/// sound.
	/// </summary>
	int mScrollSE = -1;											//セルのスクロールサウンド

	[SerializeField] RectTransform mCellBase;					//Cell生成基準オブジェクト
	[SerializeField] Button mButtonArrowBack;					//Arrow用バックボタン
	[SerializeField] Button mButtonArrowFront;					//Arrow用フロントボタン

	[SerializeField] DIRECTION mDirection = DIRECTION.VERTICAL;	//方角
	[SerializeField] bool mLoop = false;						//ループスクロール
	[SerializeField] bool mPaging = false;						//ページング
	[SerializeField] bool mCentering = false;					//センターリング

	[SerializeField] float mScrollAnimationDuration = 0.25f;	//中心に合わせるための移動時間
	[SerializeField] bool mResetLoop;							//リセットループ

	ScrollRect mScrollRect;										//UIScrollレクト
	ScrollRect.MovementType mDefaultScrollMovementType;			//初期化時のセルの移動タイプ
	/// <summary>
	/// True from OnBeginDrag until OnEndDrag; IsMoving also counts mIsAnimating.
	/// </summary>
	bool mIsMoving = false;                                     //移動中
	int mDataNum = 0;											//データ数
	float mViewSize = 0f;                                       //ビュー領域サイズ
	float mCellSize = 0f;                                       //Cellサイズ
	float mContentSize;                                         //Cell領域サイズ
	/// <summary>
	/// Data index shown by the cell at the head of mListCell; it wraps modulo mDataNum as cells are
	/// recycled.
	/// </summary>
	int mFirstIndex = 0;										//最初のセルのデータインデックス
	/// <summary>
	/// Cell clones ordered along the scroll axis, head nearest the start of the content; recycling
	/// moves nodes between its two ends.
	/// </summary>
	LinkedList<RectTransform> mListCell;						//Cell一覧

	/// <summary>
	/// Content position at the last OnScrollChanged, used only to tell the scroll direction.
	/// </summary>
	Vector2 mPrevScrollPosition;								//以前のスクロールポジション

	/// <summary>
	/// Loop state in effect, set by SetLoop; it differs from mLoop when SetData finds that all data
	/// fits the view.
	/// </summary>
	bool mLoopScroll;											//ループロールの有無
	bool mIsAnimating = false;									//アニメーションの有無

	/// <summary>
	/// Keyed on Time.time, from the current axis position to the snap target.
	/// </summary>
	AnimationCurve mAnimationCurve;								//アニメーションカーブ
	int mDragStartIndex;										//スクロール開始のデータインデックス

	CellDelegate mCreateCellDelegate;							//セル生成デリゲート
	CellDelegate mUpdateCellDelegate;							//セル更新デリゲート
	/// <summary>
	/// Run once when the current snap animation ends, or at once when a drag interrupts it.
	/// </summary>
	Action mResetEndScrollAction;								//リセットロール終了時アクション

	public int ScrollSE {set {mScrollSE = value;}}

	/// <summary>
	/// Whole cells that fit, truncated: a 500 view with 120 cells gives 4.
	/// </summary>
	public int ViewCount{get { return (int)(this.mViewSize / this.mCellSize);}}	//表示可能なCell数

	public Action OnScrollEvent
	{
		get;
		set;
	}

    // Use this for initialization
    void Start()
    {
		if (mCellBase != null)
		{
			// The template stays inactive; SetData activates each clone it makes.
			mCellBase.gameObject.SetActive(false);
		}
    }
	
    // Update is called once per frame
    void Update()
    {
		if (mIsAnimating)
        {
			//アニメーションカーブのキー番号の最後の番目の時間→終了アニメまで来たら
			if (Time.time >= mAnimationCurve.keys[mAnimationCurve.length - 1].time)
            {
                mIsAnimating = false;

				//最後にアクションがあれば実行する
				if (mResetEndScrollAction != null) {
					mResetEndScrollAction.Invoke ();
					mResetEndScrollAction = null;
				}
            }

			float scrolling_position = mAnimationCurve.Evaluate(Time.time);
			mScrollRect.content.anchoredPosition = GetAnchoredPosition(scrolling_position, 
				mScrollRect.content.anchoredPosition);
        }

		//移動中アクションを実行
        if ((mIsMoving) || (mScrollRect.velocity.sqrMagnitude > 0f))
        {
            if (OnScrollEvent != null)
            {
                OnScrollEvent();
            }
        }
    }

	/// <summary>
	/// スクロール開始
	/// </summary>
	public void OnBeginDrag(PointerEventData event_data)
    {
        mIsMoving = true;
        mIsAnimating = false;
		if (mResetEndScrollAction != null) {
			// Cleared before it is invoked, so the action runs only once and Update will not run
			// it again.
			Action reset_action = mResetEndScrollAction;
			mResetEndScrollAction = null;
			reset_action.Invoke ();
		}
		// Kept so OnEndDrag can tell whether a short flick stayed on the same cell.
		mDragStartIndex = GetNearIndex ();
    }

	/// <summary>
	/// スクロール終了
	/// </summary>
	public void OnEndDrag(PointerEventData event_data){
		mIsMoving = false;
		
		//ページングしない、またはスクロールできない場合は何もしない
		if ((mPaging == false) || (mScrollRect.horizontal == false && mScrollRect.vertical == false)){ return; }

		//スクロール座標
		float scroll_position = GetPosition(mScrollRect.content.anchoredPosition);
		//ニアインデックスを取得
		float near_scroll_position = 0f;
		int near_index = GetNearIndex(scroll_position, out near_scroll_position);
		if (mDragStartIndex == near_index) {
			// Brings the pointer delta into the axis's sign; vertical y is negated because axis
			// positions grow downward.
			float deltaMovement = (mDirection == DIRECTION.VERTICAL) ? -event_data.delta.y : event_data.delta.x;
			// A last-frame pointer delta of 4 or more moves the target one cell that way, so a
			// quick flick pages without crossing halfway: target -300, cell 100 and delta.x -6
			// give -400.
			if (Mathf.Abs (deltaMovement) >= 4f) {
				near_scroll_position += Mathf.Sign (deltaMovement) * mCellSize;
			}
		}

		// The target is clamped there unless the list loops.
		StartScrollAnimation (scroll_position, near_scroll_position);
	}

	/// <summary>
	/// スクロールイベント
	/// </summary>
	public void OnScroll(PointerEventData eventData){
		// Stops inertia left from a drag before the wheel moves the content.
		if (mScrollRect.velocity.sqrMagnitude > 0f){
			mScrollRect.StopMovement();
		}
		if (OnScrollEvent != null){
			OnScrollEvent();
		}
	}

	/// <summary>
	/// Cell基準オブジェクトのセット
	/// </summary>
	public void SetCellBase(RectTransform cell_base)
	{
		mCellBase = cell_base;
	}

	/// <summary>
	/// ArrowボタンのSetAPI
	/// </summary>
	public void SetArrowButton(Button arrow_back, Button arrow_front){
		// Either button may be null; UpdateArrow and SetData skip null buttons.
		mButtonArrowBack = arrow_back;
		mButtonArrowFront = arrow_front;
	}

	/// <summary>
	/// ロール初期化
	/// </summary>
	public void Initialize()
	{
		// Must run before SetData, which uses mScrollRect, mListCell and the sizes read here;
		// mCellBase must already be set.
		this.mIsMoving = false;
		this.mIsAnimating = false;

		RectTransform rectTransform = this.transform as RectTransform;
		// Sizes are taken along the scroll axis: height when vertical, width when horizontal.
		this.mViewSize = (mDirection == DIRECTION.VERTICAL) ? rectTransform.rect.height : rectTransform.rect.width;
		this.mCellSize = (mDirection == DIRECTION.VERTICAL) ? mCellBase.rect.height : mCellBase.rect.width;

		this.mScrollRect = GetComponent<ScrollRect>();
		this.mScrollRect.StopMovement();
		// Only the chosen axis can be dragged.
		this.mScrollRect.horizontal = (mDirection == DIRECTION.HORIZONTAL);
        this.mScrollRect.vertical = (mDirection == DIRECTION.VERTICAL);
		// Sets wheel sensitivity to one cell size, so a scroll delta of 1 moves the content by one
		// cell.
		this.mScrollRect.scrollSensitivity = mCellSize;

		//セルデータをリセット
		if (this.mListCell == null){
			this.mListCell = new LinkedList<RectTransform>();
		}else{
			foreach (RectTransform cell in this.mListCell){
				UnityEngine.Object.Destroy(cell.gameObject);
			}
			this.mListCell.Clear();
		}

		mCellBase.gameObject.SetActive(false);

		// Removing all listeners first keeps OnScrollChanged from being added twice on repeated
		// calls; listeners added elsewhere are removed as well.
		this.mScrollRect.onValueChanged.RemoveAllListeners ();
		this.mScrollRect.onValueChanged.AddListener (OnScrollChanged);
		// Captured before SetLoop can switch to Unrestricted; SetLoop(false) restores this value.
		this.mDefaultScrollMovementType = this.mScrollRect.movementType;

		SetLoop (mLoop);
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(CellDelegate create_cell_func, CellDelegate update_cell_func){
		// SetData calls both delegates for every clone, and the update one runs again on every
		// recycle, so both must be set before SetData.
		this.mCreateCellDelegate = create_cell_func;
		this.mUpdateCellDelegate = update_cell_func;
	}

	/// <summary>
	/// スクロールアクティブ設定
	/// </summary>
	public void ActiveScroll(bool set_active){
		// Turns dragging on or off for the current axis only, together with that axis's scrollbar
		// if one is set.
		if (this.mDirection == DIRECTION.HORIZONTAL){
			this.mScrollRect.horizontal = set_active;
			if (this.mScrollRect.horizontalScrollbar != null){
				this.mScrollRect.horizontalScrollbar.interactable = set_active;
			}
		}else if (this.mDirection == DIRECTION.VERTICAL){
			this.mScrollRect.vertical = set_active;
			if (this.mScrollRect.verticalScrollbar != null){
				this.mScrollRect.verticalScrollbar.interactable = set_active;
			}
		}
	}

	/// <summary>
	/// 表示データ個数をセットする
	/// </summary>
	public void SetData(int data_num, int init_index = 0){
		//セルデータをリセット
		foreach (RectTransform cell in this.mListCell){
			// Clones from any earlier SetData are destroyed; Destroy takes effect at the end of
			// the frame.
			UnityEngine.Object.Destroy(cell.gameObject);
		}
		this.mListCell.Clear();

		//現在の初期値を取得
		float add_pos = init_index * mCellSize;
		this.mDataNum = data_num;
		this.mFirstIndex = init_index;
		// Space for all the data, e.g. 10 × 100 = 1000, though only enough clones for the view are
		// made.
		this.mContentSize = data_num * mCellSize;

		//センタリング用
		float s_c_p = 0f;

		// mDataNum and mFirstIndex are set above this point because SetCenterPosition reads them.
		if (this.mCentering){
			//始端・終端にスペースを加算
			AddBothEndsSize();
			//センターをポジション初期値としてセットする
			s_c_p = SetCenterPosition(add_pos);
		}

		//オブジェクト生成範囲より多めにオブジェクトを生成している可能性があるので、データ数と照らし合わせる
		bool cell_view_in = CheckCellViewIn ();
		//Cellの数と描画領域の比較
		if (cell_view_in) {
			// When everything fits there is nothing to scroll, so the list starts at item 0 with
			// no offset and looping is turned off below.
			this.mFirstIndex = 0;
			add_pos = 0f;
		}

		// Creates clones until one starts at or past the view size, capped at mDataNum: a 500 view
		// with 100-unit cells gets 6 cells, at offsets 0 to 500.
		if (this.mDataNum > 0){
			float accumulate_cell_pos = 0f;           //蓄積Cellポジション

			//データ数分繰り返し
			for (int i = 0; i < this.mDataNum; i++){
				//Cell生成物のオブジェクトを複製
				RectTransform rect_transform = UnityEngine.Object.Instantiate(mCellBase);
				//親ノードにScrollRect.Contentをセット
				rect_transform.SetParent(this.mScrollRect.content, false);
				rect_transform.gameObject.SetActive(true);

				//ループでなく、データ数を超えるなら非表示
				if (!this.mLoop && (this.mFirstIndex + i) >= this.mDataNum){
					rect_transform.gameObject.SetActive (false);
				}

				//蓄積ポジションを加算して座標をずらしていく
				if (this.mCentering == false){
					// Cells sit at their data offset inside the content; the content is shifted by
					// -add_pos further down, which brings the init_index cell to the view start.
					rect_transform.anchoredPosition = GetAnchoredPosition(add_pos + accumulate_cell_pos, 
						rect_transform.anchoredPosition);
				}else{
					rect_transform.anchoredPosition = GetAnchoredPosition(s_c_p + accumulate_cell_pos, 
						rect_transform.anchoredPosition);
				}

                this.mListCell.AddLast(rect_transform);
                // Wraps past the end: mFirstIndex 8, i 3 and 10 items give 1.
                int real_data_index = (this.mFirstIndex + i) % this.mDataNum;
                this.mCreateCellDelegate(real_data_index, rect_transform.gameObject);
                this.mUpdateCellDelegate(real_data_index, rect_transform.gameObject);

				//蓄積ポジションをmViewのサイズと比較して大きいなら生成終了
				if (accumulate_cell_pos >= this.mViewSize){
					break;
                }

				//次の座標を算出するためにCellのサイズを加算
				accumulate_cell_pos += mCellSize;
            }
        }

		// Loop mode is applied only now, after the cells are created; the creation pass reads
		// the mLoop setting directly.
		SetLoop (cell_view_in == false ? mLoop : false);

		// Only the scroll axis of the content is resized; the other keeps its size.
		Vector2 size = this.mScrollRect.content.sizeDelta;
		if (this.mDirection == DIRECTION.VERTICAL){
			size.y = this.mContentSize;
		}else{
			size.x = this.mContentSize;
		}
		this.mScrollRect.content.sizeDelta = size;

		// Moves the content so the cell at add_pos sits at the start of the view.
		this.mScrollRect.content.anchoredPosition = GetAnchoredPosition(-add_pos, this.mScrollRect.content.anchoredPosition);
		// Resets the reference so the next OnScrollChanged measures direction from here.
		this.mPrevScrollPosition = this.mScrollRect.content.anchoredPosition;

		// The arrows show only for more than one data item.
		if (this.mButtonArrowBack != null) {this.mButtonArrowBack.gameObject.SetActive (this.mDataNum > 1);}
		if (this.mButtonArrowFront != null) {this.mButtonArrowFront.gameObject.SetActive (this.mDataNum > 1);}

		UpdateArrow ();
	}

	/// <summary>
	/// 移動中判定
	/// </summary>
	/// <returns>移動中判定</returns>
	public bool IsMoving(){
        return mIsMoving || mIsAnimating;
    }

	/// <summary>
	/// リセットループ判定
	/// </summary>
	public bool IsResetLoop(){
		return mResetLoop;
	}

	/// <summary>
	/// 現在のScroll軸上の絶対座標を取得
	/// </summary>
	public float GetScrollPos()
	{
		// Returns the raw anchored coordinate, not the sign-adjusted GetPosition value: y grows
		// positive as a vertical list advances, x grows negative for a horizontal one.
		if (mDirection == DIRECTION.VERTICAL){
			return mScrollRect.content.anchoredPosition.y;
		}else{
			return mScrollRect.content.anchoredPosition.x;
		}
	}

	/// <summary>
	/// 現在のScroll軸上の絶対座標をセット
	/// </summary>
	public void SetScrollPos(float set_pos)
	{
		Vector2 position = mScrollRect.content.anchoredPosition;
		if (mDirection == DIRECTION.VERTICAL) {
			position.y = set_pos;
			mScrollRect.content.anchoredPosition = position;
		} else {
			position.x = set_pos;
			mScrollRect.content.anchoredPosition = position;
		}

		// Called directly so cells are recycled and the arrows updated for the new position at
		// once.
		OnScrollChanged(mScrollRect.content.anchoredPosition);
	}

	/// <summary>
	/// Cellのインデックスを使って移動位置決め
	/// </summary>
	public void SetScrollIndex(int index, bool is_animation = true){
		//移動距離を算出
		float delta_pos = index * mCellSize;
		//移動座標を取得
		Vector2 position = GetAnchoredPosition(-delta_pos, mScrollRect.content.anchoredPosition);

		// The target is index × cell size, e.g. index 3 with 100-unit cells is axis position -300.
		// The animated path clamps it in StartScrollAnimation unless looping; the direct path sets
		// it as is.
		if (is_animation) {
			//アニメーション開始
			StartScrollAnimation(GetPosition (mScrollRect.content.anchoredPosition), GetPosition (position));
		} else {
			//座標をそのまま反映
			mScrollRect.content.anchoredPosition = position;

			//Scrollに反応
			OnScrollChanged (mScrollRect.content.anchoredPosition);
		}
	}

	/// <summary>
	/// 直近のインデックスを取得(アニメ無し)
	/// </summary>
	/// <returns>インデックス</returns>
	public int GetNearIndex(){
		// Index of the cell nearest the current position, by the same rule as the private
		// overload.
		float scroll_position = GetPosition(mScrollRect.content.anchoredPosition);

		float near_scroll_position = 0f;
		return GetNearIndex(scroll_position, out near_scroll_position);
	}

	/// <summary>
	/// 直近のセンター座標を取得
	/// </summary>
	public float GetNearCencterPos ()
	{
		float scroll_position = GetPosition(mScrollRect.content.anchoredPosition);

		float near_scroll_position = 0f;
		GetNearIndex(scroll_position, out near_scroll_position);
		// Moves the aligned position back by half a cell.
		near_scroll_position -= mCellSize / 2f;
		return near_scroll_position;
	}

	/// <summary>
	/// アンカーからセルの座標を計算
	/// </summary>
	Vector2 GetAnchoredPosition(float position, Vector2 default_position)
	{
		// Turns an axis position into an anchored position: vertical negates it into y, horizontal
		// uses it as x; the other coordinate comes from default_position.
		return (mDirection == DIRECTION.VERTICAL) ? 
			new Vector2(default_position.x, -position) : new Vector2(position, default_position.y);
	}

	/// <summary>
	/// アンカーの座標の取得
	/// </summary>
	float GetPosition(Vector2 anchored_position)
	{
		// Inverse of GetAnchoredPosition. Content positions are 0 at the start and go negative as
		// the list advances, while cell positions are positive offsets from the start.
		return (mDirection == DIRECTION.VERTICAL) ? -anchored_position.y : anchored_position.x;
	}

	/// <summary>
	/// 最も近いインデックスを計算
	/// </summary>
	int GetNearIndex(float current_scroll_position, out float near_scroll_position)
	{
		//最小移動距離
		float min_move_distance = float.MaxValue;
		//デフォルトは現在の位置で探索に使用		
		float near_position = current_scroll_position;

		//探索
		float scroll_position = current_scroll_position;
		// With an empty mListCell the result is index 0 and the position passed in.
		int near_index = 0;
		int index = mFirstIndex;
		// The centering paths read the view rect, as Initialize does.
		float view_size = (mDirection == DIRECTION.VERTICAL) ?
			this.transform.GetComponent <RectTransform> ().rect.height : 
			this.transform.GetComponent <RectTransform> ().rect.width;

		// In centering mode both sides are measured at their centers: the view center here and
		// each cell center below.
		if (this.mCentering == true) {
			scroll_position -= view_size / 2f;
		}

		foreach (RectTransform cell in this.mListCell) {
			float cell_position = GetPosition(cell.anchoredPosition);
			// Reads the template's sizeDelta, as AddBothEndsSize and SetCenterPosition do, while
			// mCellSize comes from its rect.
			float each_cell_size = (mDirection == DIRECTION.VERTICAL) ? 
				this.mCellBase.sizeDelta.y : this.mCellBase.sizeDelta.x;

			if (this.mCentering == true) {
				cell_position += each_cell_size / 2f;
			}
			// A cell at offset p lines up with the view start when the content position is -p, so
			// the smallest |position + p| wins: at -310, cells at 200, 300 and 400 give 110, 10
			// and 90, so 300 is picked with target -300.
			float move_distance = Mathf.Abs(scroll_position + cell_position);
			if (move_distance < min_move_distance) {
				//移動距離が最小値より小さい時情報を切り替え

				min_move_distance = move_distance;
				near_position = -cell_position;
				near_index = index;

				// Turns the match into a content position that centers the cell, -p + (view -
				// cell) / 2: view 500, cell 100 and p 300 give -100.
				if (this.mCentering == true) {
					//センターの再計算
					float diff = view_size - each_cell_size;
					diff /= 2f;
					near_position += diff + each_cell_size / 2f;
				}
			}
			// Data indices follow list order from mFirstIndex and wrap at mDataNum.
			index = (index + 1) % this.mDataNum;
		}

		near_scroll_position = near_position;

		return near_index;
	}

	/// <summary>
	/// 矢印ボタンの状態を更新する
	/// </summary>
	void UpdateArrow(){
        if (this.mButtonArrowBack != null){
			this.mButtonArrowBack.interactable = IsArrowBackEnable();
        }
        if (this.mButtonArrowFront != null){
			this.mButtonArrowFront.interactable = IsArrowFrontEnable();
        }
    }

	/// <summary>
	/// バック用の矢印ボタン有効状態
	/// </summary>
	bool IsArrowBackEnable(){
        // With looping, both arrows stay enabled.
        if (mLoopScroll) { return true; }
		if (this.mPaging){
			// With paging, enabled while the position is at or above -(content - cell), e.g. -900
			// for 1000 content and 100-unit cells; otherwise enabled once the content has moved
			// past the start.
			return GetPosition(this.mScrollRect.content.anchoredPosition) >= -(this.mContentSize - this.mCellSize);
		}else{
			return GetPosition(this.mScrollRect.content.anchoredPosition) < 0f;
		}
    }

	/// <summary>
	/// 次送り用の矢印ボタン有効状態
	/// </summary>
	bool IsArrowFrontEnable(){
        if (mLoopScroll) { return true; }
		if (this.mPaging){
			if (this.mCentering == true) {
				// With centering and paging, the lower bound is content minus 3.5 cells: -650 for
				// 1000 content and 100-unit cells.
				return (GetPosition(this.mScrollRect.content.anchoredPosition) > 
					-this.mContentSize + (this.mCellSize * 3f) + (this.mCellSize / 2f)) && 
					GetPosition(this.mScrollRect.content.anchoredPosition) <= 0f;
			}
			// With paging alone, enabled above -(content - cell) and at or below 0.
			return (GetPosition(this.mScrollRect.content.anchoredPosition) > 
				-this.mContentSize + this.mCellSize) &&
				GetPosition(this.mScrollRect.content.anchoredPosition) <= 0f;
		}else{
			// Without paging, enabled above -(content - view), e.g. -500 for 1000 content and a
			// 500 view, and at or below 0.
			return (GetPosition(this.mScrollRect.content.anchoredPosition) > 
				-this.mContentSize + this.mViewSize) && 
				GetPosition(this.mScrollRect.content.anchoredPosition) <= 0f;
		}
    }

	/// <summary>
	/// ロールSet
	/// </summary>
	void SetLoop(bool loop){
		mLoopScroll = loop;
        // Looping needs Unrestricted so the content can pass both ends while cells are rearranged;
        // otherwise the type captured in Initialize comes back.
        mScrollRect.movementType = loop ? ScrollRect.MovementType.Unrestricted : mDefaultScrollMovementType;
    }

	/// <summary>
	/// 始端終端にセルオブジェクト１個分の余白を作る
	/// </summary>
	void AddBothEndsSize(){
		float view_size = (mDirection == DIRECTION.VERTICAL) ? 
			this.transform.GetComponent <RectTransform>().rect.height : 
			this.transform.GetComponent <RectTransform>().rect.width;
		float each_cell_size = (mDirection == DIRECTION.VERTICAL) ? 
			this.mCellBase.sizeDelta.y : this.mCellBase.sizeDelta.x;

		//表示可能数
		float surplus = view_size - each_cell_size;
		// Adds view - cell to the content: view 500 and cell 100 turn 1000 into 1400, which is 200
		// at each end when centered.
		this.mContentSize += surplus;
	}

	/// <summary>
	/// 初期表示場所をセンターにセットする
	/// </summary>
	float SetCenterPosition(float base_pos){
		float  start_pos = 0f;

		float s_c_p = base_pos;

		float view_size = (mDirection == DIRECTION.VERTICAL) ?
			this.transform.GetComponent <RectTransform> ().rect.height :
			this.transform.GetComponent <RectTransform> ().rect.width;
		float each_cell_size = (mDirection == DIRECTION.VERTICAL) ? 
			this.mCellBase.sizeDelta.y : this.mCellBase.sizeDelta.x;

		//表示可能数
		float surplus = view_size - each_cell_size;

		// Moves the start so the base cell is centered: base + (view - cell) / 2.
		start_pos = s_c_p + (surplus / 2f);

		//初期表示座標が最前列のViewに非表示となるオブジェクトで埋もれるかどうかのチェック
		float s_v = start_pos - (view_size / 2f);	//ビュー枠の前端
		// Steps back one cell at a time while the start stays within half a view of where it
		// began, so cells fill the space before the centered one: view 500 and cell 100 step three
		// times and end at base + 200 - 300. Without looping it stops at item 0; with looping
		// mFirstIndex wraps to the last index.
		while (start_pos >= s_v) {
			// mLoopScroll here still holds the state from Initialize or the previous SetData, not
			// the value SetData applies later.
			if(this.mLoopScroll == false){
				if (this.mFirstIndex > 0) {
					this.mFirstIndex--;
					start_pos -= each_cell_size;
				}else{break;}
			}else{
				this.mFirstIndex--;
				if(this.mFirstIndex < 0){
					this.mFirstIndex = this.mDataNum - 1;	//ゼロ未満になったら最後尾の番号
				}
				start_pos -= each_cell_size;
			}
		}

		return start_pos;
	}

	/// <summary>
	/// 自身のカウントが、ビュー枠一枚分に収まるかどうかの計算
	/// </summary>
	/// <returns><c>true</c>, if cell view in was checked, <c>false</c> otherwise.</returns>
	bool CheckCellViewIn(){
		// True for zero data; otherwise false once a cell would start at or past the view size: a
		// 500 view with 100-unit cells fits 5 items but not 6.
		bool is_all_cell_view_in = true;
		if (this.mDataNum > 0) {
			float accumulate_cell_pos = 0f;	//Cellの積算距離
			//データ数分繰り返し
			for (int i = 0; i < this.mDataNum; i++){
				//蓄積ポジションがビュー枠長をオーバーしたら収まらない
				if (accumulate_cell_pos >= this.mViewSize){
					is_all_cell_view_in = false;
					break;
				}
				accumulate_cell_pos += mCellSize;
			}
		}
		return is_all_cell_view_in;
	}

	/// <summary>
	/// 前へ戻る(リセットループ付き)
	/// </summary>
	public void ScrollBack(ref int current_index, 
		bool is_index = true, bool is_animation = true, Action reset_roll_end_action = null)
	{
		//スクロール領域がビュー枠長よりも小さい時
		if (mContentSize <= mViewSize) {
			//指示数がゼロ未満＝最終番号をリセットロールとして返却
			if (current_index < 0) {current_index = mDataNum -1;}

			return;
		}

		//スクロール一覧
		float scroll_position = GetPosition(this.mScrollRect.content.anchoredPosition);
		//きりよく切り上げる
        scroll_position = Mathf.Ceil(scroll_position);

		float near_scroll_position = 0f;
		//スクロールポジションに近いセルのインデックスを取得する
		GetNearIndex(scroll_position, out near_scroll_position);
		// Target one cell toward the start.
		near_scroll_position += mCellSize;

		//動作部分
		if (this.mResetLoop && scroll_position >= 0f && near_scroll_position > 0) {
            if (is_index){
				if(current_index < 0){
					current_index = this.mDataNum - 1;
					SetScrollIndex(this.mDataNum - 1, is_animation);
					// Registered after SetScrollIndex so mIsAnimating already tells whether the
					// action must wait.
					SetResetEndScrollAction(reset_roll_end_action);
					return;
				}
			}else{
				current_index = this.mDataNum -1;
				SetScrollIndex(this.mDataNum - 1, is_animation);
				SetResetEndScrollAction(reset_roll_end_action);
				return;
			}
		}

		// Otherwise animates one cell back; without looping the target is clamped to 0.
		StartScrollAnimation (scroll_position, near_scroll_position);
	}

	/// <summary>
	/// 次へ進む(リセットループ付き)
	/// </summary>
	public void ScrollFront(ref int current_index, 
		bool is_index = true, bool is_animation= true, Action reset_roll_end_action = null)
	{
		//スクロール領域がビュー枠長よりも小さい時
		if (mContentSize <= mViewSize) {
			//指示数がセル数よりも大きい＝始端の番号をリセットロールとして返却
			if (current_index >= this.mDataNum) { current_index = 0; }

			return;
		}

		//スクロール一覧
		float scroll_position = GetPosition(this.mScrollRect.content.anchoredPosition);
		//きりよく切り上げる
		scroll_position = Mathf.Ceil(scroll_position);
		
		float near_scroll_position = 0f;
		//スクロールポジションに近いセルのインデックスを取得する
		GetNearIndex(scroll_position, out near_scroll_position);

		// Target one cell toward the end.
		near_scroll_position -= mCellSize;

		//動作部分
		if (this.mResetLoop && current_index >= -1) {
			// Last reachable position, e.g. -(1000 - 500) = -500; within
			// TOLERANCE_SUB_CURRENT_SCROLL of it and with the target beyond it, the list jumps
			// back to item 0.
			float one_last_pos = -(this.mContentSize - this.mViewSize);
			float abs = Mathf.Abs (scroll_position - one_last_pos);
			if((abs <= TOLERANCE_SUB_CURRENT_SCROLL) && (near_scroll_position < one_last_pos)){
				if(is_index){
					if(current_index >= this.mDataNum){
						current_index = 0;
						SetScrollIndex(0, is_animation);
						SetResetEndScrollAction(reset_roll_end_action);
						return;
					}
				}else{
					current_index = 0;
					SetScrollIndex(0, is_animation);
					SetResetEndScrollAction(reset_roll_end_action);
					return;
				}
			}
		}

		StartScrollAnimation(scroll_position, near_scroll_position);
	}

	/// <summary>
	/// Scroll変化イベントのアクション追加
	/// </summary>
	/// <param name="position">Position.</param>
	void OnScrollChanged(Vector2 position){
		// With fewer than two clones nothing is recycled, and the arrows and stored position stay
		// as they were.
		if (this.mListCell.Count < 2){ return; }

		float scroll_distance = 0f;
		float top = 0f;
		float bottom = 0f;

		// scroll_distance is positive when the list advances on either axis; top is how far the
		// view start lies into the content and bottom is the view end.
		if (mDirection == DIRECTION.VERTICAL){
			scroll_distance = this.mScrollRect.content.anchoredPosition.y - this.mPrevScrollPosition.y;
			top = this.mScrollRect.content.anchoredPosition.y;
			bottom = top + this.mViewSize;
		}else{
			scroll_distance = this.mPrevScrollPosition.x - this.mScrollRect.content.anchoredPosition.x;
			top = -this.mScrollRect.content.anchoredPosition.x;
			bottom = top + this.mViewSize;
		}

		// Advancing frees cells at the head; going back frees cells at the tail.
		if (scroll_distance > 0f){
			OnScrollChangeFront(top);                   //進行方向に動かす
		}else if (scroll_distance < 0f){
			OnScrollChangeBack(bottom);                 //逆行
		}

		UpdateArrow ();
		this.mPrevScrollPosition = this.mScrollRect.content.anchoredPosition;
	}

	/// <summary>
	/// Scroll変化イベント
	/// </summary>
	void OnScrollChangeFront(float top){
		RectTransform current_cell = this.mListCell.First.Value;
		// Without looping, recycling stops once the tail already shows the last item, when
		// mFirstIndex + count reaches mDataNum.
		while (this.mLoopScroll || (this.mFirstIndex + this.mListCell.Count) < this.mDataNum){
			// A head cell that ends before top is out of view: with top 250 and 100-unit cells, a
			// cell at 100 (ending 200) moves, one at 200 (ending 300) stays.
			float position = GetPosition(current_cell.anchoredPosition);
			//上に視界から外れたセルをケア
			if ((position + this.mCellSize) < top){
				//最後尾のセルの位置を記録
				float tail_position = GetPosition(this.mListCell.Last.Value.anchoredPosition);
				//最後尾＋1の位置に配置をしてループを実現させる
				current_cell.anchoredPosition = GetAnchoredPosition(tail_position + this.mCellSize, 
					current_cell.anchoredPosition);
				//非アクティブ化していた場合に、視界にはいるかもしれないことを鑑みてアクティブ化する
				current_cell.gameObject.SetActive(true);
				// Head becomes tail; the loop repeats, so a large jump can move several cells in
				// one call.
				this.mListCell.AddLast(current_cell);
				this.mListCell.RemoveFirst();
				//一周したインデックスを位置情報として登録
				this.mFirstIndex = (this.mFirstIndex + 1) % this.mDataNum;
				// The new tail shows mFirstIndex + count - 1: with mFirstIndex now 3 and 6 cells,
				// item 8.
				this.mUpdateCellDelegate((this.mFirstIndex + this.mListCell.Count - 1) % this.mDataNum, 
					current_cell.gameObject);
				current_cell = this.mListCell.First.Value;
			}else{
				break;
			}
		}
	}

	/// <summary>
	/// Scroll逆行変化イベント
	/// </summary>
	void OnScrollChangeBack(float bottom){
		RectTransform current_cell = this.mListCell.Last.Value;
		// Without looping, stops once the head shows item 0.
		while (this.mLoopScroll || this.mFirstIndex > 0){
			// A tail cell starting at or past bottom is out of view and moves in front of the
			// head.
			float position = GetPosition(current_cell.anchoredPosition);
			//下に+ViewSize超えたセルをケア
			if (position >= bottom){
				//前列のセルの位置を記録
				float top_position = GetPosition(this.mListCell.First.Value.anchoredPosition);
				//前列-1の位置に配置をしてループを実現させる
				current_cell.anchoredPosition = GetAnchoredPosition(top_position - this.mCellSize, 
					current_cell.anchoredPosition);
				//非アクティブ化していた場合に、視界にはいるかもしれないことを鑑みてアクティブ化する
				current_cell.gameObject.SetActive(true);
				this.mListCell.AddFirst(current_cell);
				this.mListCell.RemoveLast();
				//ひとつ前のインデックスを位置情報として登録
				this.mFirstIndex = (this.mFirstIndex + this.mDataNum - 1) % this.mDataNum;
				this.mUpdateCellDelegate(this.mFirstIndex, current_cell.gameObject);
				current_cell = this.mListCell.Last.Value;
			}else{
				break;
			}
		}
	}

	/// <summary>
	/// センター位置に合わせるために動く
	/// </summary>
	void StartScrollAnimation(float start, float end){
		// Stops inertia so the ScrollRect does not move the content while the curve drives it.
		this.mScrollRect.StopMovement();

		if (!this.mLoopScroll) {
			// Without looping the target is kept in range: clamped movement allows down to
			// -(content - view), others to -(content - cell); content 1000, view 500 and cell 100
			// give -500 or -900.
			end = Mathf.Clamp (end, -this.mContentSize + (this.mScrollRect.movementType == ScrollRect.MovementType.Clamped
				? this.mViewSize : this.mCellSize), 0f);
		}

		//停止アニメーションの場合は実施しない
		if (start == end){ return; }

		// The curve runs from now over mScrollAnimationDuration; Update evaluates it with
		// Time.time.
		float s = Time.time;
		float e = s + this.mScrollAnimationDuration;

		Keyframe k1 = new Keyframe(s, start, 0f, 1f);
		// In tangent 0 at the end makes the motion settle flat into the target.
		Keyframe k2 = new Keyframe(e, end, 0f, 0f);
		this.mAnimationCurve = new AnimationCurve(k1, k2);

		this.mIsAnimating = true;

		if (this.mScrollSE >= 0){
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(this.mScrollSE);
		}
	}

	/// <summary>
	/// リセットロール終了時アクションの登録(アニメ無しなら即実行)
	/// </summary>
	void SetResetEndScrollAction(Action action){
		// Kept while animating and run by Update when the curve ends; otherwise run now. Null is
		// allowed.
		if (this.mIsAnimating){
			this.mResetEndScrollAction = action;
		}else if (action != null){
			action.Invoke();
		}
	}

	/// <summary>
	/// スクロール表示条件の有無
	/// </summary>
	public bool IsNeedScroll(){
		// In centering mode the content size includes the spacing added at both ends.
		return mContentSize > mViewSize;
	}
}
