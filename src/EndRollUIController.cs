/* ファイル概要
 * エンドロール画面を操作するクラス
 */

using UnityEngine;


/// <summary>
/// Creates the end-roll UI part under this controller, registers it for input and initializes it.
/// It then reports the part's state through IsOpened and IsRollEnd.
/// </summary>
public class EndRollUIController : UIController {

    private EndRollUIPartController mEndRollUIPartController;

    /// <summary>
    /// エンドロールが表示されている
    /// </summary>
    public bool IsOpened
    {
        get { return mEndRollUIPartController != null && mEndRollUIPartController.IsOpened(); }
    }

    /// <summary>
    /// エンドロールが終了している
    /// </summary>
    public bool IsRollEnd
    {
        // A missing part counts as already ended here, while IsOpened counts it as not opened.
        get { return mEndRollUIPartController == null || mEndRollUIPartController.IsRollEnd; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        mEndRollUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.EndRoll, base.transform) as EndRollUIPartController;

        // @add UIPartの管理設定を追加
        AttachUIParts(mEndRollUIPartController);
        RegisterActionTargetUIPart(mEndRollUIPartController);

        if (mEndRollUIPartController != null)
        {
            mEndRollUIPartController.Initialize();
        }
    }
}
