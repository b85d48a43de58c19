/*
 * Shows save slots as buttons with a shared cursor. A behaviour object supplies the first usable
 * row, the open animation, the title, and whether the quick-save row is shown. The cursor index
 * doubles as the save slot value returned by GetCurrentSaveSlot. Initialize must run first: it
 * creates the cursor, positions it, fills the buttons from the save title data, and hooks hover
 * events so that moving the pointer and using the cursor keys share mCursorIndex.
 */
using UnityEngine;
using UnityEngine.UI;

// セーブ一覧のシーケンスコントローラー.
public class SaveListUIPartController : UIPartController
{
    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField] private Animator mAnimator;
    [SerializeField] private Text mTextTitle;
    [SerializeField] private Text mTextQuickTitle;
    [SerializeField] private Text mTextNormalTitle;
    [SerializeField] private SaveButtonController[] mSaveDataButtons;
    [SerializeField] private GameObject mQuickSaveRoot;
    [SerializeField] private Transform mButtonInfoRoot;

    //---------------------------------------------
    // Variables.
    //---------------------------------------------
    private ISaveUIBehaviour mBehaviour;
    /// <summary>
    /// Created by UIFactory as a child of this part in Initialize.
    /// </summary>
    private CursorUIPartController mCursor;
    /// <summary>
    /// Both a button index and a SlotEnum value, so button order must match the slot order.
    /// </summary>
    private int mCursorIndex;

    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    /**
     *	初期化.
     */
    public void Initialize(ISaveUIBehaviour behaviour, System.Action on_click_button = null)
    {
        mBehaviour = behaviour;
        mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
        // 上段
        mCursorIndex = 0;

        if (SingletonMonoBehaviour<UserManager>.Instance.SaveTitle != null)
        {
            // Starts on the latest slot, but never above the top usable row: with top 1 and latest
            // 0 the cursor starts on 1. If SaveTitle is null the index stays 0 even when the top
            // row is higher.
            mCursorIndex = Mathf.Max(mBehaviour.GetTopCursorIndex(), SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.LatestSlot);
        }

        UpdateCursor();

        SetOpenAnimationHash(mBehaviour.GetOpenAnimationHash());

        if (mTextTitle != null)
        {
            mTextTitle.text = mBehaviour.GetTitle();
        }

        if (mTextQuickTitle != null)
        {
            mTextQuickTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0000);
        }

        if (mTextNormalTitle != null)
        {
            mTextNormalTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0001);
        }

        if (mBehaviour.ShouldActivateQuickSaveRoot())
        {
            SystemUtility.Activate(mQuickSaveRoot);
        }
        else
        {
            SystemUtility.Deactivate(mQuickSaveRoot);
        }
        
        UpdateSaveDataButtons();

        // ボタンの動作設定
        for (int i = 0; i < mSaveDataButtons.Length; ++i)
        {
            // A per-button copy, so each hover lambda keeps its own index instead of the shared
            // loop variable.
            int index = i;

            // Every button shares the same click handler, which may be null; the handler can read
            // the chosen slot through GetCurrentSaveSlot.
            mSaveDataButtons[i].OnClickEvent = on_click_button;
            // Hovering moves the cursor to that button and plays the cursor sound only when the
            // index actually changes.
            mSaveDataButtons[i].OnEnterEvent = () =>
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

    /**
     *	ボタン情報の表示ルートを取得.
     */
    public Transform GetButtonInfoRoot()
    {
        return mButtonInfoRoot;
    }

    /**
     *	現在のセーブ枠を取得.
     */
    public Define.System.Save.SlotEnum GetCurrentSaveSlot()
    {
        // The button index is cast straight to the slot enum.
        return (Define.System.Save.SlotEnum)mCursorIndex;
    }


    /**
     *	カーソル上
     */
    public override void MoveUpAction()
    {
        --mCursorIndex;
        // Wraps downward: with four buttons and top index 1, moving up from 1 gives 0, which
        // becomes 3.
        if(mCursorIndex < mBehaviour.GetTopCursorIndex())
        {
            mCursorIndex = mSaveDataButtons.Length - 1;
        } 
        UpdateCursor();
    }

    /**
     *	カーソル下
     */
    public override void MoveDownAction()
    {
        ++mCursorIndex;
        if(mCursorIndex >= mSaveDataButtons.Length)
        {
            // Wraps from past the last button back to the top usable row, not to 0.
            mCursorIndex = mBehaviour.GetTopCursorIndex();
        }
        UpdateCursor();
    }
    
    /**
     *	データ一覧を更新.
     */
    public void UpdateSaveDataButtons()
    {
        // Buttons above the top usable row are skipped. A slot counts as filled when its save file
        // exists; its details are then read from the SaveTitle arrays at the same index.
        for (int i = mBehaviour.GetTopCursorIndex(); i < mSaveDataButtons.Length; ++i)
        {
            if (mSaveDataButtons[i] == null)
            {
                continue;
            }

            mSaveDataButtons[i].Initialize();

            if (SingletonMonoBehaviour<SaveDataManager>.Instance.IsExist(Define.System.Save.SlotToFileName((Define.System.Save.SlotEnum)i)))
            {
                mSaveDataButtons[i].SetName(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.FarmNames[i]);
                mSaveDataButtons[i].SetGameTime(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.FarmTimes[i]);
                mSaveDataButtons[i].SetSaveTime(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.SaveTimes[i]);
                mSaveDataButtons[i].SetPlayTime(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.PlayTimes[i]);
                mSaveDataButtons[i].SetIsGameClear(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.IsGameCleareds[i]);
            }
            else
            {
                // An empty slot shows the placeholder name, empty strings and no clear mark.
                mSaveDataButtons[i].SetName(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0002));
                mSaveDataButtons[i].SetGameTime(string.Empty);
                mSaveDataButtons[i].SetSaveTime(string.Empty);
                mSaveDataButtons[i].SetPlayTime(string.Empty);
                mSaveDataButtons[i].SetIsGameClear(false);
            }
        }
    }

    /**
     *	カーソル更新
     */
    private void UpdateCursor()
    {
        // mCursorIndex must be within the button array; the cursor hides when its button slot is
        // empty or the cursor was not created.
        if (mSaveDataButtons != null && mSaveDataButtons[mCursorIndex] != null && mCursor != null)
        {
            SystemUtility.Activate(mCursor);
            mSaveDataButtons[mCursorIndex].SetCursor(mCursor.transform);
        }
        else
        {
            SystemUtility.Deactivate(mCursor);
        }
    }
}
