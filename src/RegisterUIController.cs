/// <summary>
/// レジ（帳簿）UIコントローラー
/// The farm's ledger: the tab buttons switch between the whole period and the four seasons, the
/// cursor buttons scroll the sold items, and cancel closes it.
/// </summary>
public class RegisterUIController : UIController
{
    private static readonly int TAB_MOVE_LEFT_BUTTON = 3;

    private static readonly int TAB_MOVE_RIGHT_BUTTON = 4;

    /// <summary>
    /// Paired by position with the text set in Initialize.
    /// </summary>
    private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { CANCEL_BUTTON };

    private RegisterUIPartController mRegisterUIPartController;
    private ButtonGridUIPartController mButtonGrid;

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        mRegisterUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Register, transform) as RegisterUIPartController;
        AttachUIParts(mRegisterUIPartController);
        RegisterActionTargetUIPart(mRegisterUIPartController);

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        if (mButtonGrid != null)
        {
            string[] texts = new string[] {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004)
            };
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(texts, BUTTON_INFO_BUTTONS);
        }

        if (mRegisterUIPartController != null)
        {
            mRegisterUIPartController.Initialize();
            // A tab clicked with the mouse sounds like one switched with the buttons.
            mRegisterUIPartController.OnTabClickCallback = PlayChangeTabSE;
        }
    }

    /// <summary>
    /// ボタンが押された時
    /// </summary>
    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        base.InputButtonDownCallback(buttons);

        if (mRegisterUIPartController == null)
        {
            return;
        }

        // The ledger part has no cancel of its own, so the screen closes here.
        if (buttons.Has(CANCEL_BUTTON))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
        }
        else if (buttons.Has(TAB_MOVE_LEFT_BUTTON))
        {
            mRegisterUIPartController.DecrementTabIndex();
            PlayChangeTabSE();
        }
        else if (buttons.Has(TAB_MOVE_RIGHT_BUTTON))
        {
            mRegisterUIPartController.IncrementTabIndex();
            PlayChangeTabSE();
        }
    }

    private void PlayChangeTabSE()
    {
        if (mRegisterUIPartController.ChangeTabSE != Define.Sound.SEEnum.None)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mRegisterUIPartController.ChangeTabSE);
        }
    }
}
