/// <summary>
/// Shows a purchase dialog for one animal and reports the outcome through the caller's callback. On
/// confirm, the code first asks the farm whether there is room for that animal, then tries to take
/// the price from the player's money. On success it records the expense, plays the buy sound and
/// calls back with true and the animal id. Lack of room or money shows a message instead, whose
/// button leads to the negative path. Cancelling at any point hides the dialog and calls back with
/// false and -1.
/// </summary>
public class BuyAnimalUIController : AbstractDialogUIController
{
    public class Argument : UIArgument
    {
        public int AnimalId;

        public string Name;

        public int Price;

        public System.Action<bool, int> ResultCallback;

        public Argument(int animal_id, string name, int price, System.Action<bool, int> callback)
        {
            AnimalId = animal_id;
            Name = name;
            Price = price;
            ResultCallback = callback;
        }
    }

    /// <summary>
    /// The caller's callback may be null; both the success path and DialogNegativeResultCallback
    /// check before calling it.
    /// </summary>
    private System.Action<bool, int> mResultCallback = null;
    

    public override void Initialize(UIArgument arg)
    {
        // The argument is used without a null check, so arg must be a
        // BuyAnimalUIController.Argument.
        Argument cast_arg = arg as Argument;

        mResultCallback = cast_arg.ResultCallback;

        mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, transform) as DialogUIPartController;
        AttachUIParts(mDialog);
        RegisterActionTargetUIPart(mDialog, true);


        if (mDialog != null)
        {
            mDialog.Initialize();
            // The submit sound type is Off while the purchase question is up; the confirm handler
            // plays the Buy or Common sound itself and then switches the type back to Common.
            SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
            string[] dialog_texts =
            {
                SingletonMonoBehaviour
                    <MasterManager>.Instance
                    .TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                SingletonMonoBehaviour
                    <MasterManager>.Instance
                    .TextMaster.GetText(Define.Text.Common.ID_0000_0001)
            };

            // The animal's name fills the message template. The dialog shows the price against the
            // player's current money, two button texts, a confirm handler and the negative
            // callback for cancel.
            mDialog.ShowSingleItem(cast_arg.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0001), cast_arg.Name),
                                Define.Sprite.ANIMAL_ATLAS_ID, Define.Sprite.Animal.GetSpriteId(cast_arg.AnimalId), false,
                                cast_arg.Price, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money,
                                dialog_texts,
                                () => {
                                    // Single OK-style button text for the follow-up messages shown
                                    // when the purchase cannot go ahead.
                                    string[] positive_text = { SingletonMonoBehaviour
                                                            <MasterManager>.Instance
                                                            .TextMaster.GetText(Define.Text.Common.ID_0000_0004) };
                                    //空き状態状態やお金の確認
                                    if (SingletonMonoBehaviour<FarmManager>.Instance.GetIsEmptyAnimal(cast_arg.AnimalId, true))
                                    {
                                        //十分の所持金
                                        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.TryReduceMoney(cast_arg.Price))
                                        {                                                                        
                                            // TryReduceMoney has already deducted the price at
                                            // this point, so the same amount is logged as
                                            // expenditure before the success callback fires.
                                            SingletonMonoBehaviour<UserManager>.Instance.User.AddRegisterExpendditure(cast_arg.Price);
                                            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(GetSubmitSe(DialogUIPartController.SubmitSeTypeEnum.Buy));
                                            if (mResultCallback != null)
                                            {
                                                mResultCallback(true, cast_arg.AnimalId);
                                            }
                                        }
                                        else //足りない
                                        {
                                            // Not enough money: the dialog switches to a full-text
                                            // message whose button and cancel both end in the
                                            // negative callback.
                                            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(GetSubmitSe(DialogUIPartController.SubmitSeTypeEnum.Common));
                                            mDialog.ShowFullText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024), positive_text,
                                        DialogNegativeResultCallback, DialogNegativeResultCallback);
                                        }
                                    }
                                    else//十分に空きがなかったら
                                    {
                                        // No free room for this animal: the same message flow,
                                        // with a different text.
                                        SingletonMonoBehaviour < SoundManager >.Instance.PlayOneShotSE(GetSubmitSe(DialogUIPartController.SubmitSeTypeEnum.Common));
                                        mDialog.ShowFullText(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1203_0003), positive_text,
                                                      DialogNegativeResultCallback, DialogNegativeResultCallback);
                                    }
                                    // Runs after every confirm outcome, so later submits in this
                                    // dialog use the Common sound.
                                    SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Common);
                                },DialogNegativeResultCallback);



            SystemUtility.Activate(mDialog);
        }
    }

    /// <summary>
    /// Hides the dialog before reporting; -1 stands in the id slot because no animal was bought.
    /// </summary>
    private void DialogNegativeResultCallback()
    {
        SystemUtility.Deactivate(mDialog);

        if (mResultCallback != null)
        {
            mResultCallback(false, -1);
        }
    }
}
