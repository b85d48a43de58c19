/*
 * Ranking panel with four icon slots and four place labels. Initialize assigns Nobita, Ranti,
 * Gyaian and Ken to slots 0 to 3 and fills the labels from the text master. The other methods pass
 * talk window and icon change requests to the slot at the given index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceRankingUIPartController : UIPartController {
    [SerializeField]
    private BugRaceRankingIconUIPartController[] mBugRaceRankingIconUIPartControllers;

    [SerializeField]
    private UnityEngine.UI.Text m1stText;
    [SerializeField]
    private UnityEngine.UI.Text m2ndText;
    [SerializeField]
    private UnityEngine.UI.Text m3rdText;
    [SerializeField]
    private UnityEngine.UI.Text m4thText;

    public void Initialize()
    {
        // These fixed indexes need at least four slots in the array.
        mBugRaceRankingIconUIPartControllers[0].Initialize(Define.BugRace.CharacterEnum.Nobita);
        mBugRaceRankingIconUIPartControllers[1].Initialize(Define.BugRace.CharacterEnum.Ranti);
        mBugRaceRankingIconUIPartControllers[2].Initialize(Define.BugRace.CharacterEnum.Gyaian);
        mBugRaceRankingIconUIPartControllers[3].Initialize(Define.BugRace.CharacterEnum.Ken);
        m1stText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0010);
        m2ndText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0011);
        m3rdText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0012);
        m4thText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0014);
    }

    public void SetTalkWindow(int index, Define.BugRace.TalkTypeEnum talk_type)
    {
        mBugRaceRankingIconUIPartControllers[index].SetTalkWindow(talk_type);
    }

    /// <summary>
    /// 指定したインデックスのアイコンを変更する
    /// </summary>
    public void UpdateIcon(int index, int character)
    {
        // The int is cast to CharacterEnum unchecked. A value with no case in SetIcon is stored,
        // but no sprite is loaded for it.
        mBugRaceRankingIconUIPartControllers[index].UpdateIcon((Define.BugRace.CharacterEnum)character);
    }
}
