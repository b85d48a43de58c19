/// <summary>
/// Base for dialog screens whose DialogUIPartController sits in mDialog and whose submit sound can
/// be switched by type. SetSubmitSeType writes the type onto the part. GetSubmitSe maps a type to
/// the part's matching sound cast to int (Buy gives SubmitBuySE) and returns -1 for anything else.
/// Both read mDialog, so it must be assigned first.
/// </summary>
public abstract class AbstractDialogUIController : UIController {

    /// <summary> ダイアログパーツ </summary>
    protected DialogUIPartController mDialog;


    /// <summary>
    /// SE設定タイプを変更する
    /// </summary>
    /// <param name="type_enum"></param>
    public void SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum type_enum) {
        mDialog.SubmitSeType = type_enum;
    }

    /// <summary>
    /// SE設定タイプからSEenumIDを取得する
    /// </summary>
    public int GetSubmitSe(DialogUIPartController.SubmitSeTypeEnum type_enum) {
        switch (type_enum) {
            case DialogUIPartController.SubmitSeTypeEnum.Common:
                return (int)mDialog.SubmitCommonSE;

            case DialogUIPartController.SubmitSeTypeEnum.Buy:
                return (int)mDialog.SubmitBuySE;

            case DialogUIPartController.SubmitSeTypeEnum.Save:
                return (int)mDialog.SubmitSaveSE;

            case DialogUIPartController.SubmitSeTypeEnum.Load:
                return (int)mDialog.SubmitLoadSE;

            default:
                return -1; // 不正な値
        }
    }
}
