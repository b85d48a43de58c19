/*
 * Initialize sets the save mark's label from the text master and then calls the inherited Hide, so
 * the mark starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

// SAVEマーク.
public class SaveMarkUIPartController : UIPartController
{
    //---------------------------------------------
    // SerializeFields.
    //---------------------------------------------
    [SerializeField] private Text mText;
    //---------------------------------------------
    // Functions.
    //---------------------------------------------
    /**
     *	初期化.
     */
    public void Initialize()
    {
        mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1201_0008);
        Hide();
    }
}
