/*
 * Keeps a character icon over a bug's world position by projecting it into UI space with
 * ICON_OFFSET added. Initialize stores the position and loads the character's sprite. Update
 * re-projects every frame and makes both images transparent after the countdown and start delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceCharactorIconUIPartController : UIPartController {
    [SerializeField]
    private UnityEngine.UI.Image mImage;
    [SerializeField]
    private UnityEngine.UI.Image mBaseImage;
    [SerializeField]
    private RectTransform mRectTransform;

    private float mDeltaTime;

    private Canvas mCanvas;
    private Vector3 mBugPosition;

    public void Initialize(Define.BugRace.CharacterEnum character, Vector3 bug_pos)
    {
        mDeltaTime = 0.0f;

        // Vector3 is a struct, so this stores a copy. The icon follows camera movement, not later
        // moves of the bug.
        mBugPosition = bug_pos;
        transform.position = UIUtility.WorldToUIPosition(bug_pos, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera()) + Define.BugRace.ICON_OFFSET;

        // A character outside these four cases loads no sprite and keeps whatever the Image
        // already shows.
        switch (character)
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
        mDeltaTime += Time.deltaTime;
        transform.position = UIUtility.WorldToUIPosition(mBugPosition, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera()) + Define.BugRace.ICON_OFFSET;
        // Time is counted from Initialize. Once COUNT_DOWN_MAX + BEGIN_START_TIME seconds have
        // passed, both images get alpha 0 every frame. The object stays alive and keeps being
        // repositioned.
        if(mDeltaTime >= Define.MiniGameCommon.COUNT_DOWN_MAX + Define.BugRace.BEGIN_START_TIME)
        {
            Color color = new Color(0, 0, 0, 0);
            mBaseImage.color = color;
            mImage.color = color;
        }
    }
}
