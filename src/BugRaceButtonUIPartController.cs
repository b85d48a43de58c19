/*
 * Controls a row of command button images. The part registers with UIManager on Start and
 * unregisters on destroy. ButtonSetup loads one sprite per entry of the command pattern and lights
 * the images. The other methods switch image colors between the active and inactive colors, or
 * play the empty-button state.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugRaceButtonUIPartController : UIPartController {
    /// <summary>
    /// Buttons the tutorial pages show; the value goes to ButtonSetup as the command pattern.
    /// </summary>
    public enum ButtonKind
    {
        /// <summary> The first leg command, shown large on the bug race tutorial pages. </summary>
        BIG = (int)Define.BugRace.CommandPatternEnum.Pattern1,
    }

    /// <summary>
    /// This is the state that SetEmptyAnimation plays on the animator's default layer.
    /// </summary>
    private static readonly int EMPTY_ANIMATION_HASH = Animator.StringToHash("UI_BugRace_Button_01_02");

    [SerializeField]
    private Animator mAnimator;

    [SerializeField]
    private UnityEngine.UI.Image[] mButtonImages;

    /// <summary>
    /// Holds the last command given to ButtonSetup so that UpdateButton can rebuild the same
    /// pattern. It is 0 until ButtonSetup runs.
    /// </summary>
    private int mCommnad;
    
    void Start()
    {
        SingletonMonoBehaviour<UIManager>.Instance.RegisterBugRaceButton(this);
    }

    void OnDestroy()
    {
        // No unregister is attempted when the manager instance no longer exists.
        if (SingletonMonoBehaviour<UIManager>.Instance == null)
        {
            return;
        }

        SingletonMonoBehaviour<UIManager>.Instance.UnregisterBugRaceButton(this);
    }

    public void Initialize()
    {
    }

    public void ButtonSetup(int command)
    {
        mCommnad = command;

        int[] id = Define.BugRace.GetCommandPattern(command);

        int j = 0;
        // mButtonImages needs at least id.Length entries. Because the callbacks share j, sprites
        // fill the images in the order they arrive, and each image is lit as its sprite lands.
        for (int i = 0; i < id.Length; i++)
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetSpriteId(id[i]),
            (Sprite sprite) =>
            {
                mButtonImages[j].sprite = sprite;
                mButtonImages[j].color = Define.BugRace.ACTIVE_BUTTON_COLOR;
                j++;
            }
            );
        }
    }

    public void AllOpen()
    {
        for(int i = 0; i < mButtonImages.Length; i++)
        {
            mButtonImages[i].color = Define.BugRace.ACTIVE_BUTTON_COLOR;
        }
    }

    public void HideCommand(int index)
    {
        mButtonImages[index].color = Define.BugRace.DEACTIVE_BUTTON_COLOR;
    }

    public void AllHideCommand()
    {
        for (int i = 0; i < mButtonImages.Length; i++)
        {
            mButtonImages[i].color = Define.BugRace.DEACTIVE_BUTTON_COLOR;
        }
    }

    public void SetEmptyAnimation()
    {
        mAnimator.Play(EMPTY_ANIMATION_HASH);
    }

    public void UpdateButton()
    {
        ButtonSetup(mCommnad);
    }
}
