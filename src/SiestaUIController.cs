using UnityEngine;

/// <summary>
/// Nap-length picker: passes the hour range and both callbacks to its part, and shows submit and
/// cancel hints.
/// </summary>
public class SiestaUIController : UIController
{
	public class Argument : UIArgument
    {
        public Argument(int min_hour, int max_hour, System.Action<int, int> submit_callback, System.Action cancel_callback)
        {
            this.MinHour = min_hour;
            this.MaxHour = max_hour;
            this.SubmitCallback = submit_callback;
            this.CancelCallback = cancel_callback;
        }

        public int MinHour { get; private set; }

        public int MaxHour { get; private set; }

        public System.Action<int, int> SubmitCallback { get; private set; }

        public System.Action CancelCallback { get; private set; }
    }

    private SiestaUIPartController mSiestaUIPartController;
    private ButtonInfoUIPartController[] mButtonInfos;

    /// <summary>
    /// Static fields read the text master when the class first loads, so MasterManager must be
    /// ready before then.
    /// </summary>
    private static readonly string INFO_TEXT = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1003_0003);

    private static readonly string[] BUTTON_INFO_TEXTS = new string[]
    {
        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
    };

    private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { UIController.SUBMIT_BUTTON, UIController.CANCEL_BUTTON  };

    public override void Initialize(UIArgument arg)
    {
        var args = arg as Argument;

        // Without an Argument, no parts are created at all.
        if (args == null)
            return;

        mSiestaUIPartController =
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Siesta, this.transform) as SiestaUIPartController;

        // 部品インスタンスから部品コントローラーを検索し, 配列に格納
        AttachUIParts(mSiestaUIPartController);

		// コールバック処理
        RegisterActionTargetUIPart(mSiestaUIPartController);

         if (mSiestaUIPartController != null)
        {
            mSiestaUIPartController.Initialize(args.MinHour, args.MaxHour, INFO_TEXT, args.SubmitCallback, args.CancelCallback);

            mButtonInfos = new ButtonInfoUIPartController[BUTTON_INFO_BUTTONS.Length];

            // Each hint row pairs BUTTON_INFO_TEXTS[i] with BUTTON_INFO_BUTTONS[i], so both arrays
            // must have the same length.
            for (int i = 0; i < mButtonInfos.Length; ++i)
            {
                mButtonInfos[i] = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mSiestaUIPartController.ButtonInfoRoot) as ButtonInfoUIPartController;

                // 部品インスタンスから部品コントローラーを検索し, 配列に格納
                AttachUIParts(mButtonInfos[i]);

                if (mButtonInfos[i] != null)
                {
                    mButtonInfos[i].SetInfo(BUTTON_INFO_TEXTS[i], BUTTON_INFO_BUTTONS[i]);
                }
            }
        }
    }
}
