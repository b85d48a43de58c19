/*
 * Plays the Animator state hashed from "Anim" through an EventHandleableAnimator added in Awake.
 * IsPlaying stays true from PlayAnimation until the animator's completion callback clears it.
 */
using UnityEngine;

public class GoodsAnimationController : MonoBehaviour
{
    private EventHandleableAnimator mEventHandleableAnimator;
    private bool mIsPlaying;
    private static readonly int ANIMATION_HASH = Animator.StringToHash("Anim");

    public bool IsPlaying
    {
        get
        {
            return mIsPlaying;
        }
    }

    private void Awake()
    {
        mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(gameObject);
    }

    public void PlayAnimation()
    {
        mIsPlaying = true;
        mEventHandleableAnimator.Play(
            ANIMATION_HASH,
            () =>
            {
                mIsPlaying = false;
            }
        );
    }
}
