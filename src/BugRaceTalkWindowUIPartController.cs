/*
 * Speech bubble that sets its text from the text master and its face sprite from the common atlas
 * according to the talk type. Normal picks one of three lines at random, Turbo uses the surprise
 * face, and Miss uses the normal face. A type with no case leaves the bubble unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceTalkWindowUIPartController : UIPartController {
    [SerializeField]
    private UnityEngine.UI.Text mText;
    [SerializeField]
    private UnityEngine.UI.Image mImage;

    public void Initialize(Define.BugRace.TalkTypeEnum talk_type)
    {
        switch (talk_type)
        {
            case Define.BugRace.TalkTypeEnum.Normal:
                NormalTalk();
                break;
            case Define.BugRace.TalkTypeEnum.Turbo:
                TurboTalk();
                break;
            case Define.BugRace.TalkTypeEnum.Miss:
                MissTalk();
                break;
        }
    }

    private void NormalTalk()
    {
        // The integer Random.Range excludes TALK_PATTERN_MAX, so the result runs from
        // TALK_PATTERN_MIN to TALK_PATTERN_MAX minus 1. Only results 0, 1 and 2 set any content.
        switch (UnityEngine.Random.Range(Define.BugRace.TALK_PATTERN_MIN, Define.BugRace.TALK_PATTERN_MAX))
        {
            case 0:
                mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0000);
                // The text is set at once, and the sprite follows when its load callback runs.
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Talk.ID_LEFT_SURPRISE,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
            case 1:
                mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0001);
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Talk.ID_LEFT_NORMAL,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
            case 2:
                mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0002);
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Talk.ID_LEFT_NORMAL,
                (Sprite sprite) =>
                {
                    mImage.sprite = sprite;
                }
                );
                break;
        }
    }

    private void TurboTalk()
    {
        mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0003);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Talk.ID_LEFT_SURPRISE,
        (Sprite sprite) =>
        {
            mImage.sprite = sprite;
        }
        );
    }

    private void MissTalk()
    {
        mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1400_0004);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Talk.ID_LEFT_NORMAL,
        (Sprite sprite) =>
        {
            mImage.sprite = sprite;
        }
        );
    }
}
