using UnityEngine;

/// <summary>
/// セーブUI挙動
/// </summary>
public class SaveUIBehaviour : ISaveUIBehaviour
{
    //========================================
    // 変数
    //========================================
    /// <summary>
    /// ゲームをクリアしているか
    /// </summary>
    private bool mIsGameCleared;

    //========================================
    // コンストラクタ
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="is_game_cleared">ゲームをクリアしているか</param>
    public SaveUIBehaviour(bool is_game_cleared)
    {
        // This value is passed on to TrySaveUserModel when a slot is chosen.
        this.mIsGameCleared = is_game_cleared;
    }

    /// <summary>
    /// 開始アニメーションのハッシュ値を取得する
    /// </summary>
    /// <returns>開始アニメーションのハッシュ値</returns>
    public int GetOpenAnimationHash()
    {
        return Animator.StringToHash("UI_SaveList_01_02");
    }

    /// <summary>
    /// タイトルを取得する
    /// </summary>
    /// <returns></returns>
    public string GetTitle()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0103);
    }

    /// <summary>
    /// 入っている状態をオンにするか
    /// </summary>
    /// <returns>状態 true:する, false:しない</returns>
    public bool ShouldActivateQuickSaveRoot()
    {
        return false;
    }

    /// <summary>
    /// TOPカーソルに指定するインデックスを求める
    /// </summary>
    /// <returns>TOPカーソルに指定するインデックス</returns>
    public int GetTopCursorIndex()
    {
        return 1;
    }

    /// <summary>
    /// 確定時の挙動を実行する
    /// </summary>
    /// <param name="slot">選択したスロット</param>
    public void ExecuteDecisionProcess(Define.System.Save.SlotEnum slot)
    {
        // The result of TrySaveUserModel is not checked here.
        SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(slot, this.mIsGameCleared);
    }

    /// <summary>
    /// 確定時の挙動を実行できる状態を取得する
    /// </summary>
    /// <param name="slot">選択したスロット</param>
    /// <returns>状態 true:実行できる, false:実行できない</returns>
    public bool CanExecuteDecisionProcess(Define.System.Save.SlotEnum slot)
    {
        // Any slot can be saved to, including one that already has data.
        return true;
    }

    /// <summary>
    /// 確定確認テキストを取得する
    /// </summary>
    /// <returns>確定確認テキスト</returns>
    public string GetConfirmationText()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0004);
    }
}
