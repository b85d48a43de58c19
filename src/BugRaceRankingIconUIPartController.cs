/*
 * Controls one ranking slot icon. When the character for the slot changes, the change animation
 * plays and the sprite is swapped only after that animation finishes. The slot can also create a
 * talk window under mNullTalkWindowTransform and destroy it after TALK_WINDOW_POP_TIME seconds.
 * Requests that arrive while a window is up are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceRankingIconUIPartController : MonoBehaviour {
    /// <summary>
    /// This is a full-path hash, so it can be compared with fullPathHash in Update.
    /// </summary>
    private static readonly int CHANGE_ANIMATION = Animator.StringToHash("Base Layer.UI_BugRace_Ranking_01_01");

    [SerializeField]
    Animator mAnimator;
    [SerializeField]
    UnityEngine.UI.Image mImage;
    [SerializeField]
    Transform mNullTalkWindowTransform;

    private bool mIsTalkWindowPop;
    /// <summary>
    /// Marks a pending sprite swap that waits for the change animation to end.
    /// </summary>
    private bool mChangeIcon;

    Define.BugRace.CharacterEnum mCurrentCharactor;

    BugRaceTalkWindowUIPartController mBugRaceTalkWindowUIPartController;

    private float mDeltaTime;

    public void Initialize(Define.BugRace.CharacterEnum character)
    {
        mIsTalkWindowPop = false;
        mChangeIcon = false;

        mCurrentCharactor = character;

        SetIcon();
    }

    public void UpdateIcon(Define.BugRace.CharacterEnum next_charactor)
    {
        if(mCurrentCharactor == next_charactor)
        {
            return;
        }
        mChangeIcon = true;
        // The current character is updated right away. A repeat of the same character is ignored,
        // and a different one replaces it, so only the latest character is loaded when the
        // animation ends.
        mCurrentCharactor = next_charactor;

        mAnimator.Play(CHANGE_ANIMATION, 0, 0);
    }

    public void SetTalkWindow(Define.BugRace.TalkTypeEnum talk_type)
    {
        if(mIsTalkWindowPop)
        {
            return;
        }
        mIsTalkWindowPop = true;
        mDeltaTime = 0f;
        // The created part is cast with as and initialized right away with the talk type.
        mBugRaceTalkWindowUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.BugRaceTalkWindow, mNullTalkWindowTransform) as BugRaceTalkWindowUIPartController;
        mBugRaceTalkWindowUIPartController.Initialize(talk_type);
    }

    private void SetIcon()
    {
        switch (mCurrentCharactor)
        {
            case Define.BugRace.CharacterEnum.Nobita:
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, Define.BugRace.NOBITA_SPRITE_ID,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
            case Define.BugRace.CharacterEnum.Ranti:
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, Define.BugRace.RANTI_SPRITE_ID,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
            case Define.BugRace.CharacterEnum.Gyaian:
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, Define.BugRace.GYAIAN_SPRITE_ID,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
            case Define.BugRace.CharacterEnum.Ken:
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, Define.BugRace.KEN_SPRITE_ID,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
        }
    }

    void Update()
    {
        if (mChangeIcon)
        {
            AnimatorStateInfo animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
            // The hash check makes sure the finished state is the change animation and not an
            // earlier state that was already past 1.
            if (animatorInfo.normalizedTime >= 1.0f && animatorInfo.fullPathHash == CHANGE_ANIMATION)
            {
                mChangeIcon = false;
                SetIcon();
            }
        }

        if (mIsTalkWindowPop)
        {
            mDeltaTime += Time.deltaTime;

            // The window lives TALK_WINDOW_POP_TIME seconds from SetTalkWindow, and after that a
            // new talk request is accepted.
            if(mDeltaTime >= Define.BugRace.TALK_WINDOW_POP_TIME)
            {
                Destroy(mBugRaceTalkWindowUIPartController.gameObject);
                mIsTalkWindowPop = false;
            }
        }
    }
}
