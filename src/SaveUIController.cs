using UnityEngine;

/// <summary>
/// セーブ・ロード画面のUIController
/// The save and load screens share the slot list; ISaveUIBehaviour gives what differs. A chosen
/// slot is confirmed with a dialog, then saved to (and the screen closes) or loaded.
/// </summary>
public class SaveUIController : UIController
{
    //========================================
    // クラス
    //========================================
    /// <summary>
    /// 画面の種類
    /// </summary>
    public enum TypeEnum
    {
        Save,
        Load,
    }

    /// <summary>
    /// SaveUIControllerが使用する引数UIArgument
    /// </summary>
    public class Argument : UIArgument
    {
        public TypeEnum Type { get; private set; }

        /// <summary>
        /// Handed to the save as its game-cleared mark (the save command of the ending's script
        /// sets it); the title and the system menu pass false.
        /// </summary>
        public bool IsGameCleared { get; private set; }

        public Argument(TypeEnum type, bool addVillagerInfoButton)
        {
            this.Type = type;
            this.IsGameCleared = addVillagerInfoButton;
        }
    }

    //========================================
    // 定数
    //========================================
    /// <summary>
    /// Paired by position with the texts set in Initialize: submit first, close second.
    /// </summary>
    private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { SUBMIT_BUTTON, CANCEL_BUTTON };

    //========================================
    // 変数
    //========================================
    private SaveListUIPartController mSaveListUIPartController;
    private ButtonInformationController mButtonInformationController;
    private ISaveUIBehaviour mBehaviour;
    private TypeEnum mType;

    //========================================
    // publicメソッド
    //========================================
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        // Without an argument the screen loads, which is the harmless of the two.
        Argument save_arg = arg as Argument;
        mType = (save_arg != null) ? save_arg.Type : TypeEnum.Load;
        if (mType == TypeEnum.Save)
        {
            mBehaviour = new SaveUIBehaviour(save_arg.IsGameCleared);
        }
        else
        {
            mBehaviour = new LoadUIBehaviour();
        }

        mSaveListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.SaveList, transform) as SaveListUIPartController;
        AttachUIParts(mSaveListUIPartController);
        RegisterActionTargetUIPart(mSaveListUIPartController);

        if (mSaveListUIPartController == null)
        {
            return;
        }

        // A click on a slot decides it, as the submit button does.
        mSaveListUIPartController.Initialize(mBehaviour, Decide);

        string[] texts = new string[] {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
        };
        mButtonInformationController = new ButtonInformationController(mSaveListUIPartController.GetButtonInfoRoot(), BUTTON_INFO_BUTTONS.Length);
        mButtonInformationController.SetButtonInformations(texts, BUTTON_INFO_BUTTONS);
    }

    /// <summary>
    /// ボタンが押された時
    /// </summary>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        // The slot list has no submit or cancel of its own; the base class plays their sounds.
        base.InputButtonDownCallback(buttons);

        if (mSaveListUIPartController == null)
        {
            return;
        }

        if (buttons.Has(SUBMIT_BUTTON))
        {
            Decide();
        }
        else if (buttons.Has(CANCEL_BUTTON))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        }
    }

    //========================================
    // privateメソッド
    //========================================
    /// <summary>
    /// 選択中の枠で決定
    /// </summary>
    private void Decide()
    {
        Define.System.Save.SlotEnum slot = mSaveListUIPartController.GetCurrentSaveSlot();
        // An empty slot cannot be loaded.
        if (!mBehaviour.CanExecuteDecisionProcess(slot))
        {
            return;
        }

        TextDialogUIController.Argument argument = new TextDialogUIController.Argument(
            mBehaviour.GetConfirmationText(),
            new string[] {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001)
            },
            () =>
            {
                // 確認ダイアログを閉じる
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                ExecuteDecision(slot);
            },
            () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            });

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument);
    }

    /// <summary>
    /// Saving writes the slot, shows it in the list and closes the screen. Loading goes to the farm
    /// with the slot, which leaves this scene and its screens.
    /// </summary>
    private void ExecuteDecision(Define.System.Save.SlotEnum slot)
    {
        mBehaviour.ExecuteDecisionProcess(slot);

        if (mType == TypeEnum.Save)
        {
            mSaveListUIPartController.UpdateSaveDataButtons();
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        }
    }
}
