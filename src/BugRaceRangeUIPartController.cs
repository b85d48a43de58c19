/*
 * Shows the remaining distance in the bug race. It also reuses the same labels to show a rank with
 * a unit text for the horse race, where the remaining label is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceRangeUIPartController : UIPartController {
    [SerializeField]
    private Text mText;
    [SerializeField]
    private Text mTextUnit;
    [SerializeField]
    private Text mTextRemaining;

    public void UpdateText(float distance)
    {
        // Negative distances show as 0, and "F0" rounds to a whole number: 12.6 shows "13" and -3
        // shows "0".
        if(distance <= 0.0f)
        {
            distance = 0.0f;
        }
        mText.text = distance.ToString("F0");
    }
     
    public void SetupForHorseRace()
    {
        mText.text = "1";
        mTextUnit.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1404_0000);
        SystemUtility.Deactivate(mTextRemaining);
    }

    public void SetRankForHorseRace(int rank, string unit_text)
    {
        mText.text = rank.ToString();
        mTextUnit.text = unit_text;
    }

    void Start()
    {
        // Start runs after the first Initialize-style call in the same frame, so this fills the
        // label even if SetupForHorseRace has already hidden it.
        mTextRemaining.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0007);
    }
}
