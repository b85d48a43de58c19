/*
 * Runs one talk frame of an event conversation: it picks a left or right side from the serialized
 * location type, shows a character icon and an optional emotion sign, and slides the frame in or
 * out. Initialize must run first, since it attaches the EventHandleableAnimator that Enter and
 * Exit use and fixes mIsLeft for SetTalkSign. Enter and Exit either snap the main animator to the
 * end of the matching state or play it with callbacks. Those callbacks keep IsWaitAnimation true
 * while the transition runs. Loop and Stop drive the separate character frame animator. Refresh
 * re-applies the last Enter or Exit instantly, using mIsEntered.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EventTalkUIPartController : UIPartController
{
    private const int LAYER_INDEX = 0;

    [SerializeField]
    private Define.UI.EventTalk.FrameLocationTypeEnum mLocationType;

    [SerializeField]
    private Animator mAnimator;

    [SerializeField]
    private Animator mCharacterFrameAnimator;

    [SerializeField]
    private Image mCharacterIconImage;

    [SerializeField]
    private Transform mTalkSignRoot;

    [SerializeField]
    private Transform mTalkWindowRoot;

    /// <summary>
    /// Each state has a left and a right variant. The methods below check the left name first with
    /// HasState on layer 0 and fall back to the right one, so the controller on the prefab decides
    /// which side plays.
    /// </summary>
    private static readonly int ENTER_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_L01_01_01");

    private static readonly int ENTER_RIGHT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_R01_01_01");

    private static readonly int EXIT_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_L01_01_02");

    private static readonly int EXIT_RIGHT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_R01_01_02");

    private static readonly int LOOP_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_L01_02_01");

    private static readonly int LOOP_RIGHT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_R01_02_01");

    private static readonly int STOP_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_L01_02_02");

    private static readonly int STOP_RIGHT_ANIMATION_HASH = Animator.StringToHash("UI_EventTalk_R01_02_02");

    private EventHandleableAnimator mEventHandleableAnimator;

    private TalkSignUIPartController mTalkSign;

    private bool mIsLeft;

    /// <summary>
    /// Set by StateEnteringCallback and cleared by StateExitedCallback or by any immediate Enter or
    /// Exit, so callers can poll IsWaitAnimation until a transition has finished.
    /// </summary>
    private bool mIsWaitAnimation;

    /// <summary>
    /// Remembers whether Enter or Exit was last accepted, so Refresh can restore that pose.
    /// </summary>
    private bool mIsEntered;

    public Transform TalkWindowRoot
    {
        get
        {
            return mTalkWindowRoot;
        }
    }

    public bool IsWaitAnimation
    {
        get
        {
            return mIsWaitAnimation;
        }
    }

    public void Initialize()
    {
        // The helper sits on the main animator's object, and Enter and Exit call it, so they need
        // this line to have run.
        mEventHandleableAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(mAnimator.gameObject);
        // Only the four listed locations set mIsLeft; any other value leaves it as it was, which
        // is false on the first call.
        switch (mLocationType)
        {
            case Define.UI.EventTalk.FrameLocationTypeEnum.TopLeft:
            case Define.UI.EventTalk.FrameLocationTypeEnum.BottomLeft:
                mIsLeft = true;
                break;
            case Define.UI.EventTalk.FrameLocationTypeEnum.TopRight:
            case Define.UI.EventTalk.FrameLocationTypeEnum.BottomRight:
                mIsLeft = false;
                break;
        }
        if (mCharacterIconImage != null)
        {
            mCharacterIconImage.sprite = null;
            SystemUtility.Deactivate(mCharacterIconImage);
        }
        // SignTypeEnum.None falls to the default branch of SetTalkSign, so this only destroys an
        // existing sign and creates none.
        SetTalkSign(Define.UI.EventTalk.SignTypeEnum.None);
        // The exit is requested with animation, not immediately, and the part is deactivated right
        // after.
        Exit(false);
        SystemUtility.Deactivate(this);
    }

    public void SetCharacterIcon(int character_id, int emotion_type_id)
    {
        if (mCharacterIconImage != null)
        {
            // The sprite arrives later through the callback. The null check there covers the image
            // being destroyed in the meantime, and the icon is only activated once a sprite is
            // set, while the part itself is activated at once.
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.EventTalk.GetCharacterAtlasId(character_id), Define.Sprite.EventTalk.GetCharacterSpriteId(character_id, emotion_type_id), delegate(Sprite sprite)
            {
                if (mCharacterIconImage == null)
                {
                    return;
                }
                mCharacterIconImage.sprite = sprite;
                SystemUtility.Activate(mCharacterIconImage);
            });
        }
        SystemUtility.Activate(this);
    }

    public void SetTalkSign(Define.UI.EventTalk.SignTypeEnum sign_type)
    {
        if (mTalkSignRoot != null)
        {
            if (mTalkSign != null)
            {
                // Each call replaces the previous sign, so at most one sign lives under
                // mTalkSignRoot.
                UnityEngine.Object.Destroy(mTalkSign.gameObject);
            }
            switch (sign_type)
            {
                case Define.UI.EventTalk.SignTypeEnum.Note:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign01, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                case Define.UI.EventTalk.SignTypeEnum.Anger:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign02, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                case Define.UI.EventTalk.SignTypeEnum.Sad:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign03, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                case Define.UI.EventTalk.SignTypeEnum.Sweat:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign04, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                case Define.UI.EventTalk.SignTypeEnum.Surprise:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign05, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                case Define.UI.EventTalk.SignTypeEnum.Smile:
                    mTalkSign = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkSign06, mTalkSignRoot) as TalkSignUIPartController;
                    break;
                // Unlisted sign types return after the old sign is destroyed, leaving no sign
                // shown.
                default:
                    return;
            }
            // The as cast yields null if the factory object is not a TalkSignUIPartController, and
            // then no side or Enter is applied.
            if (mTalkSign != null)
            {
                if (mIsLeft)
                {
                    mTalkSign.ToLeft();
                }
                else
                {
                    mTalkSign.ToRight();
                }
                mTalkSign.Enter();
            }
        }
    }

    public void Refresh()
    {
        // Both branches pass true, so Refresh never animates; it jumps to the final frame of the
        // current pose.
        if (mIsEntered)
        {
            Enter(true);
        }
        else
        {
            Exit(true);
        }
    }

    public void Enter(bool is_immediate = false)
    {
        // With the animator inactive or disabled the call is dropped entirely, and mIsEntered
        // keeps its old value.
        if (!mAnimator.isActiveAndEnabled)
        {
            return;
        }
        mIsEntered = true;
        if (is_immediate)
        {
            if (mAnimator.HasState(0, ENTER_LEFT_ANIMATION_HASH))
            {
                // The helper is told about the state without callbacks. The direct Animator.Play
                // at normalized time 1 then jumps to its last frame, and because no exit callback
                // will come, mIsWaitAnimation is cleared by hand.
                mEventHandleableAnimator.Play(ENTER_LEFT_ANIMATION_HASH, null, null);
                mAnimator.Play(ENTER_LEFT_ANIMATION_HASH, 0, 1f);
            }
            else if (mAnimator.HasState(0, ENTER_RIGHT_ANIMATION_HASH))
            {
                mEventHandleableAnimator.Play(ENTER_RIGHT_ANIMATION_HASH, null, null);
                mAnimator.Play(ENTER_RIGHT_ANIMATION_HASH, 0, 1f);
            }
            mIsWaitAnimation = false;
        }
        else if (mAnimator.HasState(0, ENTER_LEFT_ANIMATION_HASH))
        {
            // Animated path: StateEnteringCallback sets mIsWaitAnimation when the state starts and
            // StateExitedCallback clears it and the helper's events when it ends.
            mEventHandleableAnimator.Play(ENTER_LEFT_ANIMATION_HASH, StateExitedCallback, StateEnteringCallback);
        }
        else if (mAnimator.HasState(0, ENTER_RIGHT_ANIMATION_HASH))
        {
            mEventHandleableAnimator.Play(ENTER_RIGHT_ANIMATION_HASH, StateExitedCallback, StateEnteringCallback);
        }
    }

    public void Exit(bool is_immediate = false)
    {
        if (!mAnimator.isActiveAndEnabled)
        {
            return;
        }
        // Mirrors Enter with the exit states: immediate calls jump to the last frame, others play
        // with the same waiting callbacks.
        mIsEntered = false;
        if (is_immediate)
        {
            if (mAnimator.HasState(0, EXIT_LEFT_ANIMATION_HASH))
            {
                mEventHandleableAnimator.Play(EXIT_LEFT_ANIMATION_HASH, null, null);
                mAnimator.Play(EXIT_LEFT_ANIMATION_HASH, 0, 1f);
            }
            else if (mAnimator.HasState(0, EXIT_RIGHT_ANIMATION_HASH))
            {
                mEventHandleableAnimator.Play(EXIT_RIGHT_ANIMATION_HASH, null, null);
                mAnimator.Play(EXIT_RIGHT_ANIMATION_HASH, 0, 1f);
            }
            mIsWaitAnimation = false;
        }
        else if (mAnimator.HasState(0, EXIT_LEFT_ANIMATION_HASH))
        {
            mEventHandleableAnimator.Play(EXIT_LEFT_ANIMATION_HASH, StateExitedCallback, StateEnteringCallback);
        }
        else if (mAnimator.HasState(0, EXIT_RIGHT_ANIMATION_HASH))
        {
            mEventHandleableAnimator.Play(EXIT_RIGHT_ANIMATION_HASH, StateExitedCallback, StateEnteringCallback);
        }
    }

    public void Loop()
    {
        // The guard checks the main animator, while the loop and stop states play on
        // mCharacterFrameAnimator from their start.
        if (!mAnimator.isActiveAndEnabled)
        {
            return;
        }
        if (mCharacterFrameAnimator.HasState(0, LOOP_LEFT_ANIMATION_HASH))
        {
            mCharacterFrameAnimator.Play(LOOP_LEFT_ANIMATION_HASH);
        }
        else if (mCharacterFrameAnimator.HasState(0, LOOP_RIGHT_ANIMATION_HASH))
        {
            mCharacterFrameAnimator.Play(LOOP_RIGHT_ANIMATION_HASH);
        }
    }

    public void Stop()
    {
        if (!mAnimator.isActiveAndEnabled)
        {
            return;
        }
        if (mCharacterFrameAnimator.HasState(0, STOP_LEFT_ANIMATION_HASH))
        {
            mCharacterFrameAnimator.Play(STOP_LEFT_ANIMATION_HASH);
        }
        else if (mCharacterFrameAnimator.HasState(0, STOP_RIGHT_ANIMATION_HASH))
        {
            mCharacterFrameAnimator.Play(STOP_RIGHT_ANIMATION_HASH);
        }
    }

    private void StateEnteringCallback()
    {
        mIsWaitAnimation = true;
    }

    /// <summary>
    /// Clearing the events here keeps these callbacks from firing again for a later state.
    /// </summary>
    private void StateExitedCallback()
    {
        mIsWaitAnimation = false;
        mEventHandleableAnimator.ClearEvent();
    }
}
