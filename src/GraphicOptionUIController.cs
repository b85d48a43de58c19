/// <summary>
/// Graphic options screen: it creates the options part as the input target, initializes it, and
/// adds one button-info entry per BUTTON_INFO_BUTTONS id under the part's ButtonInfoRoot. A press
/// goes to the base handler first, then INITIALIZE_BUTTON resets the settings through the part.
/// </summary>
public class GraphicOptionUIController : UIController
{
	private GraphicOptionUIPartController mGraphicOptionUIPartController;
	private ButtonInfoUIPartController[] mButtonInfos;

	/// <summary>
	/// Uses INITIALIZE_BUTTON, which is declared below. Because it is a const, its value is fixed
	/// at compile time and does not depend on static field order.
	/// </summary>
	private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { SUBMIT_BUTTON, CANCEL_BUTTON, INITIALIZE_BUTTON };

	private const int INITIALIZE_BUTTON = 9;

	public override void Initialize(UIArgument arg)
	{
		mGraphicOptionUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.GraphicOption, base.transform) as GraphicOptionUIPartController;
		AttachUIParts(mGraphicOptionUIPartController);
		RegisterActionTargetUIPart(mGraphicOptionUIPartController);

		if (mGraphicOptionUIPartController != null)
		{
			mGraphicOptionUIPartController.Initialize();

			string[] infoTexts = new string[]
			{
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003),
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0057)
			};

			// Entries are paired by index, infoTexts[i] with BUTTON_INFO_BUTTONS[i], so both
			// arrays must keep the same length of three.
			mButtonInfos = new ButtonInfoUIPartController[BUTTON_INFO_BUTTONS.Length];
			for (int i = 0; i < mButtonInfos.Length; ++i)
			{
				mButtonInfos[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mGraphicOptionUIPartController.ButtonInfoRoot) as ButtonInfoUIPartController;
				AttachUIParts(mButtonInfos[i]);

				if (mButtonInfos[i] != null)
				{
					mButtonInfos[i].SetInfo(infoTexts[i], BUTTON_INFO_BUTTONS[i]);
				}
			}
		}
	}

	public override void InputButtonDownCallback(InputButtonModel buttons)
	{
		base.InputButtonDownCallback(buttons);

		if (buttons.Has(INITIALIZE_BUTTON))
		{
			// Runs after the base handler, within the same press.
			mGraphicOptionUIPartController.InitializeSettings();
		}
	}
}
