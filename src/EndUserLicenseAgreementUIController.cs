/*
 * Builds one EULA part under this controller's transform, passes it the two Argument values and
 * registers it as the action target. Button input is ignored while the part is moving; otherwise
 * the base class handles it first, then the tab buttons step the part's tab index left or right,
 * with left checked first.
 */
using System;
using UnityEngine;

public class EndUserLicenseAgreementUIController : UIController
{
    private static readonly int TAB_MOVE_LEFT_BUTTON = 3;

    private static readonly int TAB_MOVE_RIGHT_BUTTON = 4;

    private EndUserLicenseAgreementUIPartController mEULAUIPartController;

    public class Argument : UIArgument
    {
        public bool IsPP;

        public Action CancelCallback;

        public Argument(bool is_pp, Action cancel_callback)
        {
            IsPP = is_pp;
            CancelCallback = cancel_callback;
        }
    }

    public override void Initialize(UIArgument arg)
    {
        // arg must be an Argument: the cast yields null for any other type, and its fields are
        // read directly below.
        EndUserLicenseAgreementUIController.Argument argument = arg as EndUserLicenseAgreementUIController.Argument;

        mEULAUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EULA, base.transform) as EndUserLicenseAgreementUIPartController;
        mEULAUIPartController.Initialize(argument.IsPP, argument.CancelCallback);
        RegisterActionTargetUIPart(mEULAUIPartController, true);
    }

    public override void InputButtonDownCallback(InputButtonModel buttons)
    {
        if (mEULAUIPartController.IsMoving())
        {
            return;
        }

        base.InputButtonDownCallback(buttons);

        if (buttons.Has(TAB_MOVE_LEFT_BUTTON))
        {
            mEULAUIPartController.DecrementTabIndex();
        }
        else if (buttons.Has(TAB_MOVE_RIGHT_BUTTON))
        {
            mEULAUIPartController.IncrementTabIndex();
        }
    }
}
