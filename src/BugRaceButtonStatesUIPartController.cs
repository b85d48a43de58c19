/*
 * Shows a one-shot success or miss indicator. Initialize fills the matching label from the text
 * master and hides the other object. Update destroys the whole object once the animation has
 * played through.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceButtonStatesUIPartController : UIPartController {

    [SerializeField]
    private GameObject mSuccess;
    [SerializeField]
    private GameObject mMiss;

    [SerializeField]
    private Animator mAnimator;
    [SerializeField]
    private UnityEngine.UI.Text mMissText;
    [SerializeField]
    private UnityEngine.UI.Text mSuccessText;


    public void Initialize(bool is_success)
    {
        if (is_success)
        {
            mSuccessText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0006);
            SystemUtility.Deactivate(mMiss);
        }
        else
        {
            mMissText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0005);
            SystemUtility.Deactivate(mSuccess);
        }
    }

    void Update()
    {
        // Normalized time reaches 1 at the end of the first playthrough of the state on layer 0,
        // and the object is destroyed in that frame.
        if (mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            Object.Destroy(gameObject);
        }
    }
}
