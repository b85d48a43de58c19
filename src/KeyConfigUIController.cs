/*
 * Runs the key configuration screen: a key config part does the editing, and this controller adds
 * a row of five button hints under that part and maps three extra inputs onto it. Each hint shares
 * its index with a row in BUTTON_INFO_BUTTONS, a row in BUTTON_INFO_KEYS, the text array and the
 * *_INDEX constants, so all four must stay in the same order. The part receives a delegate that
 * rebuilds the hints, combined with the caller's refresh action when one is supplied. Input for
 * unassigning, assigning and resetting is handled here; anything else goes to the base controller.
 */
using System;
using Define;
using Action = System.Action;
using Rewired;
using UnityEngine;

/// <summary>
/// キーコンフィグ表示UIコントローラー
/// </summary>
public class KeyConfigUIController : UIController
{
    //--------------------------------------------------
    /// <summary>
    /// KeyConfigUIControllerが使用する引数UIArgument
    /// </summary>    
    public class Argument : UIArgument
    {
        public Action UpdateButtonGridAction { get; private set; }       // ボタングリッドの更新用

        /// <summary>
        /// The action may be null, in which case Initialize uses only this controller's own
        /// refresh.
        /// </summary>
        public Argument(Action update_button_grid)
        {
            this.UpdateButtonGridAction = update_button_grid;
        }
    }
    //--------------------------------------------------

    private KeyConfigUIPartController mKeyConfigUIPartController;   // キーコンフィグメインパーツ

    // ボタン情報
    private ButtonInfoUIPartController[] mButtonInfos;
    /// <summary>
    /// Filled in Initialize in the order of the index constants and reused each time the hints are
    /// rebuilt.
    /// </summary>
    private string[] mButtonInfoTexts;
    /// <summary>
    /// One row of button ids per hint; a row with two entries marks a two-button combination.
    /// </summary>
    private static readonly int[][] BUTTON_INFO_BUTTONS = new int[][]{
        new int[]{ SUBMIT_BUTTON },                                              // "変更"
        new int[]{ CANCEL_BUTTON },                                              // "キャンセル"
        new int[]{ 9 },                                                          // "割りあて"
        new int[]{ 7, 11 },                                                      // "割りあて解除"
        new int[]{ 8 },                                                          // "初期値に戻す"
    };
    /// <summary>
    /// Keyboard keys paired row by row with the buttons above; the None rows belong to submit and
    /// cancel, whose hints use SetInfo and never read keys.
    /// </summary>
    private static readonly KeyCode[][] BUTTON_INFO_KEYS = new KeyCode[][]{
        new KeyCode[]{ KeyCode.None },                                      // "変更"
        new KeyCode[]{ KeyCode.None },									    // "キャンセル"
        new KeyCode[]{ KeyCode.V },									        // "割りあて"
        new KeyCode[]{ KeyCode.Backspace, KeyCode.E },									    // "割りあて解除"
        new KeyCode[]{ KeyCode.C },								            // "初期値に戻す"
    };

    /// <summary>
    /// Indices into both arrays above and into mButtonInfoTexts.
    /// </summary>
    const int SUBMIT_BUTTON_INDEX = 0;
    const int CANCEL_BUTTON_INDEX = 1;
    const int ASSIGN_BUTTON_INDEX = 2;
    const int REMOVE_ASSIGN_BUTTON_INDEX = 3;
    const int INITIALIZE_BUTTON_INDEX = 4;

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    /// <param name="arg"></param>
    public override void Initialize(UIArgument arg)
    {
        mKeyConfigUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.KeyConfig, transform) as KeyConfigUIPartController;
        AttachUIParts(mKeyConfigUIPartController);
        RegisterActionTargetUIPart(mKeyConfigUIPartController);

        if (mKeyConfigUIPartController != null)
        {
            // Combining with += makes one action that calls this controller's refresh first and
            // then the caller's.
            Action update_button_grid_action = UpdateButtonGrid;                                   // ボタングリッドの更新
            Argument key_config_arg = arg as Argument;
            if (key_config_arg != null && key_config_arg.UpdateButtonGridAction != null)
            {
                update_button_grid_action += key_config_arg.UpdateButtonGridAction;
            }
            mKeyConfigUIPartController.Initialize(update_button_grid_action);

            // 決定とキャンセルはボタンが押されると同時に選択が可能になるので説明文のみ用意しておく
            mButtonInfoTexts = new string[]{
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0002),	// "変更"
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0003),	// "キャンセル"
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1727_0006),// "割りあて"
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.UI.ID_1727_0007),// "割りあて解除"
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0057),	// "初期化"
            };
            // ボタン情報 キーコンフィグの操作説明用
            mButtonInfos = new ButtonInfoUIPartController[BUTTON_INFO_BUTTONS.Length];
            for (int i = 0; i < mButtonInfos.Length; ++i)
            {
                // Hints are parented under the part's ButtonInfoRoot, not under this controller.
                mButtonInfos[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mKeyConfigUIPartController.ButtonInfoRoot) as ButtonInfoUIPartController;

                AttachUIParts(mButtonInfos[i]);

                // ボタン情報を作成
                if (mButtonInfos[i] != null)
                {
                    // 説明文
                    if (i == SUBMIT_BUTTON_INDEX || i == CANCEL_BUTTON_INDEX)
                    {
                        // Submit and cancel use SetInfo with buttons only; the others use
                        // SetInfoRaw with keys and buttons, and a flag that is true when the row
                        // holds more than one button, as the unassign row does.
                        mButtonInfos[i].SetInfo(mButtonInfoTexts[i], BUTTON_INFO_BUTTONS[i]);
                    }
                    else
                    {
                        mButtonInfos[i].SetInfoRaw(mButtonInfoTexts[i], BUTTON_INFO_BUTTONS[i].Length > 1, BUTTON_INFO_KEYS[i], BUTTON_INFO_BUTTONS[i]);
                    }
                }

            }
        }


    }

    /// <summary>
    /// ボタンが押されたときのコールバック
    /// </summary>
    /// <param name="buttons"></param>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        // 割り当て解除
        if(SingletonMonoBehaviour<InputManager>.Instance.IsKeyOrButton(BUTTON_INFO_KEYS[REMOVE_ASSIGN_BUTTON_INDEX][1], BUTTON_INFO_BUTTONS[REMOVE_ASSIGN_BUTTON_INDEX][1]) &&
        SingletonMonoBehaviour<InputManager>.Instance.IsKeyOrButtonDown(BUTTON_INFO_KEYS[REMOVE_ASSIGN_BUTTON_INDEX][0], BUTTON_INFO_BUTTONS[REMOVE_ASSIGN_BUTTON_INDEX][0]))
        {
            // Unassign needs the second key or button held while the first is newly pressed; it is
            // checked before assign and reset so the combination wins.
            mKeyConfigUIPartController.RemoveAssignButton();
        }
        // 割り当て
        else if (SingletonMonoBehaviour<InputManager>.Instance.IsKeyOrButtonDown(BUTTON_INFO_KEYS[ASSIGN_BUTTON_INDEX][0], BUTTON_INFO_BUTTONS[ASSIGN_BUTTON_INDEX][0]))
        {
            // Assign and reset are read from InputManager directly, not from the buttons argument,
            // using the same key/button pairs the hints show.
            mKeyConfigUIPartController.AssignButton();
        }
        // 初期化
        else if (SingletonMonoBehaviour<InputManager>.Instance.IsKeyOrButtonDown(BUTTON_INFO_KEYS[INITIALIZE_BUTTON_INDEX][0], BUTTON_INFO_BUTTONS[INITIALIZE_BUTTON_INDEX][0]))
        {
            mKeyConfigUIPartController.InitializeSettings();
        }
        else
        {
            // Only input that matched none of the three actions reaches the base handling.
            base.InputButtonDownCallback(buttons);
        }
        

    }

    /// <summary>
    /// ボタングリッドの更新
    /// </summary>
    private void UpdateButtonGrid()
    {
        // Rebuilds the hints exactly as Initialize does, and is called through the delegate given
        // to the part.
        for (int i = 0; i < mButtonInfos.Length; ++i)
        {
            // ボタン情報を作成
            if (mButtonInfos[i] != null)
            {
                // 説明文
                if (i == SUBMIT_BUTTON_INDEX || i == CANCEL_BUTTON_INDEX)
                {
                    mButtonInfos[i].SetInfo(mButtonInfoTexts[i], BUTTON_INFO_BUTTONS[i]);
                }
                else
                {
                    mButtonInfos[i].SetInfoRaw(mButtonInfoTexts[i], BUTTON_INFO_BUTTONS[i].Length > 1, BUTTON_INFO_KEYS[i], BUTTON_INFO_BUTTONS[i]);
                }
            }

        }
    }
}
