/*
 * Drives the system menu's vertical list of six options: save, load, return to title, volume, key
 * config and graphic options. Initialize creates a cursor, labels the buttons from the text master
 * and hooks each button, so hovering moves the shared cursor index and clicking submits. Up and
 * down moves wrap that same index. SubmitAction maps the index through the Contents enum to open
 * the matching screen, or a confirmation dialog, through UIManager. The key-config callback has to
 * be supplied with SetUpdateButtonGridAction before that option is chosen, or the key-config
 * screen gets a null action.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// システムメニューUIのUIパーツクラス
/// </summary>
public class SystemMenuUIPartController : MenuContentUIPartController
{
    // 列挙体
    enum Contents
    {
        Save,
        Load,
        ReturnTitle,
        Volume,
        KeyConfig,
        GraphicOption,

        Length
    }

    // シリアライズ変数
    [SerializeField]
    private Text mTextSaveTitle;
    [SerializeField]
    private ButtonController[] mButtons;       // ボタン
    [SerializeField]
    private Text mTextVolumeTitle;

    // メンバ変数
    private CursorUIPartController mCursor;    // コンポーネント
    /// <summary>
    /// Index into mButtons shared by mouse hover, up and down moves and submit; it starts at the
    /// first button.
    /// </summary>
    private int mCursorIndex = 0;              // 現在のカーソルの位置
    /// <summary>
    /// Passed on inside the key-config screen's argument when that option is submitted.
    /// </summary>
    private System.Action mUpdateButtonGridAction;

    /// <summary>
    /// メニュー下部情報ボタンのパラメータ取得
    /// </summary>
    public override int[] ButtonInfoButtons
    {
        get
        {
            // A new array is built on every get.
            int[] buttons =
            {
                7,
                8,
            };
            return buttons;
        }
    }
    /// <summary>
    /// メニュー下部情報ボタンのパラメータ取得
    /// </summary>
    public override string[] ButtonInfoTexts
    {
        get
        {
            // Labels are looked up in the text master on every get, so they follow the current
            // text data.
            string[] texts =
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
            };
            return texts;
        }
    }

    /// <summary>
    /// 初期化開始
    /// </summary>
    public override void Initialize()
    {
        // Returns early once IsInitialized is set, so a second call does not create another cursor
        // or subscribe the button handlers again.
        if (IsInitialized)
        {
            return;
        }

        mIsCursorLeftSeOff = true;
        mIsCursorRightSeOff = true;

        // カーソル作成
        mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
        UpdateCursor();

        // ボタンの初期化
        if (mTextSaveTitle != null)
        {
            mTextSaveTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0102);
        }
        if (mTextVolumeTitle != null)
        {
            mTextVolumeTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0114);
        }
        if (mButtons != null)
        {
			// Each label is set only when the array is long enough and the slot is filled, so a
			// shorter or partly empty array still initializes.
			if(0 < mButtons.Length && mButtons[(int)Contents.Save] != null)
			{
			    mButtons[(int)Contents.Save].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0103));
			}
			if(1 < mButtons.Length && mButtons[(int)Contents.Load] != null)
			{
				mButtons[(int)Contents.Load].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0104));
			}
			if(2 < mButtons.Length && mButtons[(int)Contents.ReturnTitle] != null)
			{
				mButtons[(int)Contents.ReturnTitle].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0105));
			}
            if (3 < mButtons.Length && mButtons[(int)Contents.Volume] != null)
            {
                mButtons[(int)Contents.Volume].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0115));
            }
            if (4 < mButtons.Length && mButtons[(int)Contents.KeyConfig] != null)
            {
                mButtons[(int)Contents.KeyConfig].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0117));
            }
            if (5 < mButtons.Length && mButtons[(int)Contents.GraphicOption] != null)
            {
                mButtons[(int)Contents.GraphicOption].SetText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0118));
            }

            for (int i = 0; i < mButtons.Length; ++i)
            {
                if (mButtons[i] == null)
                {
                    continue;
                }

                // Copies i so each handler keeps its own button index instead of the loop
                // variable's final value.
                int index = i;
                // The click handler does not use index: SubmitAction acts on mCursorIndex, which
                // the enter handler set for this button when the pointer moved onto it.
                mButtons[i].OnClickAction += (controller) =>
                {
                    SubmitAction();
                };
                mButtons[i].OnEnterAction += (controller) =>
                {
                    // The sound plays only when the pointer moves onto a different button, not
                    // when it re-enters the one already selected.
                    if (mCursorIndex != index)
                    {
                        // カーソルSE再生
                        PlayCursorSound();
                    }

                    mCursorIndex = index;
                    UpdateCursor();
                };
            }
        }

        // Base initialization runs last, after the cursor and handlers exist.
        base.Initialize();
    }

    /// <summary>
    /// 上移動
    /// </summary>
    public override void MoveUpAction()
    {
        // Wraps from the top to the last button: with six buttons, index 0 goes to 5.
        mCursorIndex--;
        if (mCursorIndex < 0)
        {
            mCursorIndex = mButtons.Length - 1;
        }
        UpdateCursor();
    }

    /// <summary>
    /// 下移動
    /// </summary>
    public override void MoveDownAction()
    {
        // Wraps from the last button back to index 0.
        mCursorIndex++;
        if (mCursorIndex >= mButtons.Length)
        {
            mCursorIndex = 0;
        }
        UpdateCursor();
    }

    /// <summary>
    /// 決定操作
    /// </summary>
    public override void SubmitAction()
    {
        ExecuteDecisionProcess();
    }

    /// <summary>
    /// キーコンフィグ用ボタンアクション設定
    /// </summary>
    public void SetUpdateButtonGridAction(System.Action update_button_grid)
    {
        mUpdateButtonGridAction = update_button_grid;
    }

    /// <summary>
    /// カーソルの更新
    /// </summary>
    private void UpdateCursor()
    {
        // Shows the cursor on the selected button when the button array, that button and the
        // cursor all exist; otherwise it hides the cursor.
        if (mButtons != null && mButtons[mCursorIndex] != null &&
                mCursor != null)
        {
            SystemUtility.Activate(mCursor);
            mButtons[mCursorIndex].SetCursor(mCursor.transform);
        }
        else
        {
            SystemUtility.Deactivate(mCursor);
        }
    }

    /// <summary>
    /// 決定時の処理を実行
    /// </summary>
    private void ExecuteDecisionProcess()
    {
        // An index outside the enum's six options matches no case and does nothing.
        switch ((Contents)mCursorIndex)
        {
            case Contents.Save:
                // Save and Load open the same save screen, told apart by the type in the argument.
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Save, new SaveUIController.Argument(SaveUIController.TypeEnum.Save, false));
                break;
            case Contents.Load:
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Save, new SaveUIController.Argument(SaveUIController.TypeEnum.Load, false));
                break;
            case Contents.ReturnTitle:
                ShowConfirmReturnTitle();
                break;
            case Contents.Volume:
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Volume, null);
                break;
            case Contents.KeyConfig:
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.KeyConfig, new KeyConfigUIController.Argument(mUpdateButtonGridAction));
                break;
            case Contents.GraphicOption:
                SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.GraphicOption, null);
                break;
        };
    }

    /// <summary>
    /// 確認ダイアログ
    /// </summary>
    private void ShowConfirmReturnTitle()
    {
        // Confirming returns to the title with no save slot; cancelling pops the UI manager
        // instead.
        string[] buttons =
        {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
        };
        TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0116), buttons,
            () =>
            {
                //確定
                SingletonMonoBehaviour<SceneManager>.Instance.GoToTitle(Define.System.Save.SlotEnum.None);
            },
            () =>
            {
                //キャンセル
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            },
            null
        );
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument);
    }
}
