using UnityEngine;

/// <summary>
/// ロードUI挙動
/// </summary>
public class LoadUIBehaviour : ISaveUIBehaviour
{
    //========================================
    // コンストラクタ
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public LoadUIBehaviour() { }

    /// <summary>
    /// 開始アニメーションのハッシュ値を取得する
    /// </summary>
    /// <returns>開始アニメーションのハッシュ値</returns>
    public int GetOpenAnimationHash()
    {
        // Used as the Animator hash for the animation that opens the load screen.
        return Animator.StringToHash("UI_SaveList_01_01");
    }

    /// <summary>
    /// タイトルを取得する
    /// </summary>
    /// <returns></returns>
    public string GetTitle()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1200_0104);
    }

    /// <summary>
    /// 入っている状態をオンにするか
    /// </summary>
    /// <returns>状態 true:する, false:しない</returns>
    public bool ShouldActivateQuickSaveRoot()
    {
        // Loading turns on the quick save root, so quick save data can be chosen. Saving leaves it
        // off.
        return true;
    }

    /// <summary>
    /// TOPカーソルに指定するインデックスを求める
    /// </summary>
    /// <returns>TOPカーソルに指定するインデックス</returns>
    public int GetTopCursorIndex()
    {
        // The cursor starts at index 0 when loading and at index 1 when saving.
        return 0;
    }

    /// <summary>
    /// 確定時の挙動を実行する
    /// </summary>
    /// <param name="slot">選択したスロット</param>
    public void ExecuteDecisionProcess(Define.System.Save.SlotEnum slot)
    {
        SingletonMonoBehaviour<SceneManager>.Instance.GoToFarm(slot);
    }

    /// <summary>
    /// 確定時の挙動を実行できる状態を取得する
    /// </summary>
    /// <param name="slot">選択したスロット</param>
    /// <returns>状態 true:実行できる, false:実行できない</returns>
    public bool CanExecuteDecisionProcess(Define.System.Save.SlotEnum slot)
    {
        // Only slots that have a save file can be loaded.
        return SingletonMonoBehaviour<SaveDataManager>.Instance.IsExist(Define.System.Save.SlotToFileName(slot));
    }

    /// <summary>
    /// 確定確認テキストを取得する
    /// </summary>
    /// <returns>確定確認テキスト</returns>
    public string GetConfirmationText()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0003);
    }
}
