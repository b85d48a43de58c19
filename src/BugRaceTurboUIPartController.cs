/*
 * Turbo counter pips. UpdateCount shows the next pip and restarts the pulse on every shown pip.
 * StartTurbo speeds up and restarts all animators, EndTurbo restores speed 1 and hides everything,
 * and ResetTurbo hides only the shown pips.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceTurboUIPartController : UIPartController {
    private static readonly int ANIMATION_HASH = Animator.StringToHash("UI_BugRace_Turbo_01_01");

    [SerializeField]
    private GameObject[] mTurboCounter;
    [SerializeField]
    private Animator[] mAnimators;
    [SerializeField]
    private UnityEngine.UI.Text mText;

    private int mCount;

    public void Initialize()
    {
        for (int i = 0; i < mTurboCounter.Length; i++)
        {
            SystemUtility.Deactivate(mTurboCounter[i]);
        }
        mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0008);
        mCount = 0;

    }

    public void UpdateCount()
    {
        // mCount indexes both arrays, so callers must stop before it reaches the number of pips.
        SystemUtility.Activate(mTurboCounter[mCount]);
        mCount++;

        for(int i = 0; i < mCount; i++)
        {
            mAnimators[i].Play(ANIMATION_HASH, 0, 0);
        }
    }

    public void StartTurbo()
    {
        for (int i = 0; i < mAnimators.Length; i++)
        {
            mAnimators[i].speed = Define.BugRace.TURBO_UI_ANIMATION_SPEED;
            mAnimators[i].Play(ANIMATION_HASH, 0, 0);
        }
    }

    public void EndTurbo()
    {
        for(int i = 0; i < mAnimators.Length; i++)
        {
            mAnimators[i].speed = 1;
            // mTurboCounter needs at least as many entries as mAnimators.
            SystemUtility.Deactivate(mTurboCounter[i]);
        }
        mCount = 0;
    }

    public void ResetTurbo()
    {
        for (int i = 0; i < mCount; i++)
        {
            SystemUtility.Deactivate(mTurboCounter[i]);
        }
        mCount = 0;
    }
}
