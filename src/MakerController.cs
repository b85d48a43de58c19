/*
 * Sets up a machine's commands and the custom action sequence that plays when a command runs.
 * Awake picks the commands from the serialized machine type and gives every command the same
 * nine-step sequence: the player takes the item out of the bag and idles, the lamp and machine
 * animations play, then the player gathers, puts the item back in the bag and idles. The inherited
 * mCommands and mCustomActions arrays are filled in parallel, index for index.
 */
using UnityEngine;
/// <summary>
/// マシーンを管理するクラス
/// </summary>
public class MakerController : CustomActionPointController
{
    /// <summary>
    /// マシーンの種別を表す列挙値
    /// </summary>
    public enum MakerType
    {
        /// <summary>
        /// 種制作機
        /// </summary>
        Seed,

        /// <summary>
        /// 製粉機
        /// </summary>
        Mill,

        /// <summary>
        /// マヨネーズメイカー
        /// </summary>
        Mayonnaise,

        /// <summary>
        /// ヨーグルトメイカー
        /// </summary>
        Yogurt,

        /// <summary>
        /// チーズメイカー
        /// </summary>
        Cheese,

        /// <summary>
        /// 糸紡ぎ機
        /// </summary>
        Yarn,
    }

    /// <summary>
    /// マシーンの種別
    /// </summary>
    [SerializeField]
    private MakerType mMakerType;

    /// <summary>
    /// マシーンのアニメーション制御クラス
    /// </summary>
    [SerializeField]
    private Animator mMakerAnimator;

    /// <summary>
    /// オブジェクトが光るアニメーションの表示を制御するオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject mLampObject;

    private void Awake()
    {
        // The animator is given an EventHandleableAnimator on its own object, and both machine
        // animation steps below run through it.
        EventHandleableAnimator handleable = mMakerAnimator.gameObject.AddComponentWithoutOverlap<EventHandleableAnimator>();

        // The lamp's BrUVAnimation components are read once; index 1 plays before the machine
        // animation and index 0 after it, and with fewer than two components both steps receive
        // null.
        BrUVAnimation[] anims = mLampObject.GetComponents<BrUVAnimation>();

        mCommands = GetMakerCommands();
        ICustomAction[] actions = new ICustomAction[]
        {
            new CustomActionPlayerAction(Define.Action.Id.BagOut, 0, true),
            new CustomActionPlayerAction(Define.Action.Id.Idle, false),
            new CustomActionPlayBrUVAnimation(anims == null || anims.Length < 2 ? null : anims[1], true),
            new CustomActionPlayAnimator(handleable, Animator.StringToHash("In"), true),
            new CustomActionPlayAnimator(handleable, Animator.StringToHash("Idle"), false),
            new CustomActionPlayBrUVAnimation(anims == null || anims.Length < 2 ? null : anims[0], true),
            new CustomActionPlayerAction(Define.Action.Id.Gather, 1, true),
            new CustomActionPlayerAction(Define.Action.Id.BagIn, 1, true),
            new CustomActionPlayerAction(Define.Action.Id.Idle, false)
        };

        // One entry per command, each referencing the same action array rather than a copy.
        mCustomActions = new ICustomAction[mCommands.Length][];

        for (int i = 0; i < mCustomActions.Length; ++i)
        {
            mCustomActions[i] = actions;
        }
    }

    /// <summary>
    /// マシーン用のコマンドを取得
    /// </summary>
    /// <returns>マシーン用のコマンドの配列</returns>
    private ICommand[] GetMakerCommands()
    {
        // Seed and Mill get a single command that picks its ingredient from the hand item. The
        // other types get a regular and a golden ingredient pair, each yielding one item per
        // ingredient, and an unlisted value returns null.
        switch (mMakerType)
        {
            case MakerType.Seed:
                return new ICommand[]
                {
                    new SeedMakerCommand(this),
                };
            case MakerType.Mill:
                return new ICommand[]
                {
                    new MillMakerCommand(this),
                };
            case MakerType.Mayonnaise:
                return new ICommand[]
                {
                    new MakerCommand(this, Define.Item.ID_EGG, Define.Item.ID_MAYONNAISE, 1),
                    new MakerCommand(this, Define.Item.ID_GOLDEN_EGG, Define.Item.ID_GOLDEN_MAYONNAISE, 1)
                };
            case MakerType.Yogurt:
                return new ICommand[]
                {
                    new MakerCommand(this, Define.Item.ID_MILK, Define.Item.ID_YOGURT, 1),
                    new MakerCommand(this, Define.Item.ID_GOLDEN_MILK, Define.Item.ID_GOLDEN_YOGURT, 1)
                };
            case MakerType.Cheese:
                return new ICommand[]
                {
                    new MakerCommand(this, Define.Item.ID_MILK, Define.Item.ID_CHEESE, 1),
                    new MakerCommand(this, Define.Item.ID_GOLDEN_MILK, Define.Item.ID_GOLDEN_CHEESE, 1)
                };
            case MakerType.Yarn:
                return new ICommand[]
                {
                    new MakerCommand(this, Define.Item.ID_WOOL, Define.Item.ID_YARN, 1),
                    new MakerCommand(this, Define.Item.ID_GOLDEN_WOOL, Define.Item.ID_GOLDEN_YARN, 1)
                };
        }

        return null;
    }
}
