using System;

/// <summary>
/// 保護者による同意（ペアレンタルコントロール）UIコントローラー
/// Asks for consent before a new game: Agree runs the decision callback, Disagree or cancel the
/// cancel callback, and the privacy policy can be read from it.
/// </summary>
public class ParentalControlUIController : UIController
{
    public class Argument : UIArgument
    {
        public Action DecisionCallback;

        public Action CancelCallback;

        public Argument(Action decision_callback, Action cancel_callback)
        {
            DecisionCallback = decision_callback;
            CancelCallback = cancel_callback;
        }
    }

    private ParentalControlUIPartController mParentalControlUIPartController;

    public override void Initialize(UIArgument arg)
    {
        mParentalControlUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ParentalControl, base.transform) as ParentalControlUIPartController;
        AttachUIParts(mParentalControlUIPartController);
        RegisterActionTargetUIPart(mParentalControlUIPartController, true);

        Argument argument = arg as Argument;
        if (mParentalControlUIPartController != null && argument != null)
        {
            mParentalControlUIPartController.Initialize(argument.DecisionCallback, argument.CancelCallback);
        }
    }
}
