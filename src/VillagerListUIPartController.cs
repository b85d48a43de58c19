/*
 * Builds a grid of villager buttons from an NPC array and moves one shared cursor over it.
 * Initialize filters the NPCs and creates a button through the UIFactory for each NPC that
 * remains. It keeps the button objects and their NPC models in two lists in matching order, caches
 * each button's cursor anchor and places the cursor on the first button. Directional input and
 * pointer hover both change mCurrentIndex and reparent the cursor to that button's anchor; rows
 * hold four buttons and the cursor wraps at every edge. Submit and cancel call the callbacks given
 * to Initialize, then close this part and pop it from the UIManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VillagerListUIPartController : UIPartController
{
    //=================================================================================
    // Post Field.
    //=================================================================================
    private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_VillagerList_01_01");
    private static readonly int EXIT_ANIMATION_HASH  = Animator.StringToHash("UI_VilagerList_01_02");

    /// <summary>
    /// Index step for a move of one column.
    /// </summary>
    private static readonly int MOVE_CURSOR_HORIZONTAL = 1;
    /// <summary>
    /// Index step for a move of one row. It equals LINE_MAX, and MoveCursor also divides by it to
    /// find the row of an index.
    /// </summary>
    private static readonly int MOVE_CURSOR_VERTICAL = 4;
    /// <summary>
    /// Number of buttons per row.
    /// </summary>
    private static readonly int LINE_MAX = 4;

    //=================================================================================
    //	Field.
    //=================================================================================

    [SerializeField]
    private Animator mAnimator;
    [SerializeField]
    private Transform mButtonParentTransform;
    [SerializeField]
    private Transform mButtonInfoParentTransform;
    [SerializeField]
    private Text mWindowTitle;

    /// <summary>
    /// The single cursor instance, reparented under whichever button is selected.
    /// </summary>
    private CursorUIPartController mCursorUIPartController;

    /// <summary>
    /// Button objects in display order; index i here matches index i in mNpcModelList.
    /// </summary>
    private List<GameObject> mUICursorList = new List<GameObject>();

    /// <summary>
    /// The Controller/Null_Cursor child of each button, cached by SetUpButtonBlocks so that moves
    /// only need to reparent.
    /// </summary>
    private Transform[] mUICursorParents;

    /// <summary>
    /// Selected button, an index into both lists; MoveCursor keeps it between 0 and mButtonCount -
    /// 1.
    /// </summary>
    private int mCurrentIndex;

    private int mButtonCount;

    /// <summary>
    /// Number of buttons in the last, partly filled row, or 0 when every row is full. For example,
    /// 10 buttons give 10 % 4 = 2.
    /// </summary>
    private int mLastLineCount;

    private List<NpcModel> mNpcModelList = new List<NpcModel>();

    /// <summary>
    /// Called with the selected NPC on submit.
    /// </summary>
    private Action<NpcModel> mSubmitActionCallback;
    private Action mCancelActionCallback;

    //=================================================================================
    //	Property.
    //=================================================================================

    public Transform ButtonIndoParentTransform{
        get { return this.mButtonInfoParentTransform; }
    }

    //=================================================================================
    // PreMethod.
    //=================================================================================
    //----------------------------------------------------
    public void Initialize(NpcModel[] npcs, Action<NpcModel> submit_callback, Action cancel_callback )
    {
        // アニメーション設定.
        SetOpenAnimationHash(ENTER_ANIMATION_HASH);
        SetCloseAnimationHash(EXIT_ANIMATION_HASH);

        this.mSubmitActionCallback = submit_callback;
        this.mCancelActionCallback = cancel_callback;

        mUICursorList.Clear();
        mNpcModelList.Clear();

        for (int i = 0; i < npcs.Length; i++){
            // NPCs whose id is in Korobokkur.NPC_IDS, or whose current map is ID_99900, get no
            // button.
            if(Array.IndexOf(Define.Character.Korobokkur.NPC_IDS, npcs[i].Id) != -1
            || npcs[i].CurrentMapId == Define.Map.ID_99900){
                continue;
            }

            // ここでnpcs分回してボタン用のプレハブを生成する.
            VillagerListButtonUIPartController controller = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.GadgetVillagerListButton, mButtonParentTransform) as VillagerListButtonUIPartController;

            // 初期化.
            controller.Initialize(npcs[i]);

            // A fresh local in each iteration, so each hover lambda keeps its own button index. It
            // counts only the NPCs that were kept, so it can differ from i.
            int index = mUICursorList.Count;

            // Clicking any button submits whatever mCurrentIndex holds, which the hover callback
            // has normally set to that button.
            controller.OnClickAction = OnButtonClickAction;
            controller.OnEnterAction = () => { OnButtonEnterAction(index); };

            // リストに格納.
            mUICursorList.Add(controller.gameObject);

            // 同じ順番で値を格納する
            mNpcModelList.Add(npcs[i]);
        }

        // 初期化
        mCurrentIndex = 0;

        // ボタンの数
        mButtonCount = mUICursorList.Count;

        // 最終行のボタン数の確認
        mLastLineCount = mButtonCount % LINE_MAX;

        // Sized from the filtered count, not from npcs.Length.
        mUICursorParents = new Transform[mButtonCount];

        SetUpButtonBlocks();

        // At least one button must survive the filter, because element 0 is read here.
        Transform setParent = mUICursorList[mCurrentIndex].transform.Find("Controller/Null_Cursor");
        mCursorUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, setParent) as CursorUIPartController;
        mCursorUIPartController.ToNomal();

        SystemUtility.Activate(mCursorUIPartController);

        // Runs after the anchors are cached, because MoveCursor reparents through
        // mUICursorParents.
        InitCursor();

        //タイトルの設定
        mWindowTitle.text = new ItemModel(Define.Item.ID_SEARCH_STICK).Name;
    }

    //----------------------------------------------------
    // 上ボタンを押して処理をするリスナーの設定
    public override void MoveUpAction()
    {
        // 上に移動
        MoveCursor(-MOVE_CURSOR_VERTICAL);
    }

    //----------------------------------------------------
    // 下ボタンを押して処理をするリスナーの設定
    public override void MoveDownAction()
    {
        // 下に移動
        MoveCursor(MOVE_CURSOR_VERTICAL);
    }

    //----------------------------------------------------
    // 右ボタンを押して処理をするリスナーの設定
    public override void MoveRightAction()
    {
        // 右に移動
        MoveCursor(MOVE_CURSOR_HORIZONTAL);
    }

    //----------------------------------------------------
    // 左ボタンを押して処理をするリスナーの設定
    public override void MoveLeftAction()
    {
        // 左に移動
        MoveCursor(-MOVE_CURSOR_HORIZONTAL);
    }

    //----------------------------------------------------
    public override void SubmitAction()
    {
        // 決定を押したときに実行するコールバックを実行する
        mSubmitActionCallback(mNpcModelList[mCurrentIndex]);

        // The callback runs before Close and Pop, so it runs while the list is still open.
        Close();
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    //----------------------------------------------------
    public override void CancelAction()
    {
        // 戻るボタンが押されたときのコールバックを実行する
        mCancelActionCallback();

        Close();
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

    //=================================================================================
    //	Function.
    //=================================================================================
    // 各ボタンのカーソルの親を設定（削除しないように気をつけてください）
    private void SetUpButtonBlocks()
    {
        for (int i = 0; i < mUICursorParents.Length; i++){
            mUICursorParents[i] = mUICursorList[i].transform.Find("Controller/Null_Cursor");
        }
    }

    // カーソルの初期化
    private void InitCursor()
    {
        // 左上に移動する
        MoveCursor(0);
    }

    // カーソル移動
    private void MoveCursor(int index){
        /****  移動分岐  ****/
        // 上下の移動
        if(index == MOVE_CURSOR_VERTICAL || index == -MOVE_CURSOR_VERTICAL){

            // 下端から上端に移動
            if(mCurrentIndex + index >= mButtonCount){
                // A move down from the bottom goes to the same column in the top row. With 10
                // buttons, 6 + 4 = 10 is out of range, so the index becomes 6 % 4 = 2.
                mCurrentIndex %= LINE_MAX;

                mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);

            // 上端から下端に移動
            } else if(mCurrentIndex + index < 0) {

                // 最終行がある場合
                if(mLastLineCount != 0)
                {

                    // A move up from the top lands in the matching column of the last full row,
                    // then drops one more row if the partial last row has that column. With 10
                    // buttons: from 1, 1 - 4 = -3, (10 - 2) - 3 = 5, and since 5 + 4 = 9 < 10 the
                    // index becomes 9. From 2 the result is 6, which stays because 10 is out of
                    // range.
                    mCurrentIndex = (mButtonCount - mLastLineCount) - Mathf.Abs(mCurrentIndex + index);
                    if(mCurrentIndex + MOVE_CURSOR_VERTICAL < mButtonCount){
                        mCurrentIndex += MOVE_CURSOR_VERTICAL;
                    }

                }else{
                    // With only full rows, the cursor goes to the same column in the last row:
                    // with 8 buttons, a move up from 1 gives 8 - 3 = 5.
                    mCurrentIndex = mButtonCount - Mathf.Abs(mCurrentIndex + index);
                }
                mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
            }else{
                // Vertical moves that stay in range just add the step.
                mCurrentIndex += index;

                mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
            }

        // 左右の移動
        } else {
            // 行内で普通に移動
            if((mCurrentIndex + index >= 0
            && mCurrentIndex + index < mButtonCount)
            && mCurrentIndex / MOVE_CURSOR_VERTICAL == (mCurrentIndex + index) / MOVE_CURSOR_VERTICAL){
                // Moves that stay in range and in the same row (index / 4) just add the step. This
                // also covers InitCursor's step of 0, which only reparents the cursor to the
                // current button.
                mCurrentIndex += index;

                mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);

            // 右端から左端に移動
            } else if(mCurrentIndex / MOVE_CURSOR_VERTICAL < (mCurrentIndex + index) / MOVE_CURSOR_VERTICAL
            || mCurrentIndex + index >= mButtonCount) {

                // 最終行の右端を越えた場合
                if(mLastLineCount != 0 && mCurrentIndex + index >= mButtonCount)
                {
                    // Moving right past the end of the partial last row returns to its first
                    // button: with 10 buttons, from 9 the index becomes 9 - (2 - 1) = 8.
                    mCurrentIndex -= mLastLineCount - 1;

                    mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
                }else{
                    // Moving right past the end of a full row returns to its first column: from 7
                    // the index becomes 7 - 3 = 4.
                    mCurrentIndex -= MOVE_CURSOR_VERTICAL - 1;

                    mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
                }
            // 左端から右端に移動
            }else if(mCurrentIndex / MOVE_CURSOR_VERTICAL > (mCurrentIndex + index) / MOVE_CURSOR_VERTICAL
            || mCurrentIndex == 0) {

                // Handles a move left from a row's first button. The mCurrentIndex == 0 test is
                // needed because C# integer division truncates toward zero, so -1 / 4 is 0 and the
                // row comparison cannot detect the move from index 0.
                if(mLastLineCount != 0 && mCurrentIndex >= mButtonCount - mLastLineCount)
                {
                    // In the partial last row, jump to its last button: with 10 buttons, from 8
                    // the index becomes 8 + 1 = 9.
                    mCurrentIndex += mLastLineCount - 1;

                    mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
                }else{
                    // Otherwise jump to the fourth button of the row: from 4 the index becomes 4 +
                    // 3 = 7.
                    mCurrentIndex += MOVE_CURSOR_VERTICAL - 1;

                    mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
                }
            }
        }
    }

    //----------------------------------------------------
    // ボタン　決定時
    private void OnButtonClickAction(){
        // Clicks go through SubmitAction, so they close and pop the list just like the submit
        // input.
        SubmitAction();
    }

    //----------------------------------------------------
    // ボタン　選択中
    private void OnButtonEnterAction(int index){
        // mCurrentIndexへ現在のインデックスを渡す
        mCurrentIndex = index;

        // カーソルの移動
        mCursorUIPartController.transform.SetParent(mUICursorParents[mCurrentIndex], false);
    }
};
