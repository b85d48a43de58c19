/*
 * Fills the new record label with its text from the text master when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新ミニゲームスコア更新を更新時のコントローラー
/// </summary>
public class NewRecordUIPartController : UIPartController
{
    [SerializeField]
    private Text mText;

    void Start()
    {
        mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0013);
    }
}
