using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ボタンガイドの項目用 UI制御
/// </summary>
public class ButtonInfoUIPartController : UIPartController, IPointerDownHandler
{
    /// <summary>
    /// Buttons the guide can show, as action indexes (Define.Input.ActionButton) for SetInfo.
    /// </summary>
    public static class InfoType
    {
        /// <summary> Tab to the left. </summary>
        public const int BtnB = Define.Input.ActionButton.Menu_MoveTabLeft;
        /// <summary> Tab to the right. </summary>
        public const int BtnC = Define.Input.ActionButton.Menu_MoveTabRight;
        /// <summary>
        /// Closes the menu; it uses the same action-index form as the two constants above.
        /// </summary>
        public const int BtnCancel = Define.Input.ActionButton.Menu_Close;
    }

    [SerializeField]
    private Text mTextInfo = null;          // ボタンの説明らベル
    [SerializeField]
    private Image[] mIconButtons = null;    // 説明を表示するボタンの画像
    [SerializeField]
    private GameObject mPlusIconObject = null;
    [SerializeField]
    private Image[] mAddSpriteBaseImages = null;
    /// <summary>
    /// Read only when mIsRawInput is true, and it must be as long as mInputButtons for raw icons to
    /// be drawn.
    /// </summary>
    private KeyCode[] mInputKeyCodes = null;          // キーボード入力用のキーコード
    private int[] mInputButtons = null;               // ゲームパッド入力用のボタン
    /// <summary>
    /// Decides, both in UpdateButtonIcon and in OnPointerDown, whether the stored values are raw
    /// key/button pairs or action indexes.
    /// </summary>
    private bool mIsRawInput = false;                 // キーボードを直接使うのか

    private void Start()
    {
        // 登録して管理してもらう
        SingletonMonoBehaviour<UIManager>.Instance.RegisterButtonInfo(this);
    }

    private void OnDestroy()
    {
        // During teardown the UIManager instance may already be null, and then unregistering is
        // skipped.
        if (SingletonMonoBehaviour<UIManager>.Instance == null)
        {
            return;
        }

        // 登録解除
        SingletonMonoBehaviour<UIManager>.Instance.UnregisterButtonInfo(this);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// 情報の設定
    /// </summary>
    public void SetInfo(string info_text, int button)
    {
        // This hides every icon after the first, every separator and the plus mark, so nothing
        // from an earlier, longer setting stays visible. SetInfo never shows the plus mark again.
        ResetButtons();

        mInputButtons = new int[] { button };
        mInputKeyCodes = null;
        mIsRawInput = false;

        if (mTextInfo != null)
        {
            mTextInfo.text = info_text;
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// 情報の設定
    /// </summary>
    public void SetInfo(string info_text, int[] buttons)
    {
        ResetButtons();

        // Only the array reference is stored, so later changes the caller makes to it affect both
        // the icons drawn and the buttons pressed.
        mInputButtons = buttons;
        mInputKeyCodes = null;
        mIsRawInput = false;

        if (mTextInfo != null)
        {
            mTextInfo.text = info_text;
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// 直接キーボードの情報を取得して表示する
    /// </summary>
    /// <param name="info_text">The information text.</param>
    /// <param name="key">The key.</param>
    /// <param name="button">The button.</param>
    public void SetInfoRaw(string info_text, KeyCode key, int button)
    {
        ResetButtons();

        mInputButtons = new int[] { button };
        mInputKeyCodes = new KeyCode[] { key };
        mIsRawInput = true;

        if (mTextInfo != null)
        {
            mTextInfo.text = info_text;
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// 複数のキーボード入力をガイドに表示する
    /// </summary>
    /// <param name="info_text">ガイドの情報</param>
    /// <param name="is_show_plus_icon">[+]マークを表示するか</param>
    /// <param name="keys">キーボード入力</param>
    /// <param name="buttons">ジョイスティックの入力</param>
    public void SetInfoRaw(string info_text, bool is_show_plus_icon, KeyCode[] keys, int[] buttons)
    {
        ResetButtons();

        mInputButtons = buttons;
        mInputKeyCodes = keys;
        mIsRawInput = true;

        if (mTextInfo != null)
        {
            mTextInfo.text = info_text;
        }

        // Only this overload can show the plus mark; the other setters leave it hidden through
        // ResetButtons.
        if (mPlusIconObject != null)
        {
            if (is_show_plus_icon)
            {
                SystemUtility.Activate(mPlusIconObject);
            }
            else
            {
                SystemUtility.Deactivate(mPlusIconObject);
            }
        }

        UpdateButtonIcon();
    }

    /// <summary>
    /// アイコンの切り替えを行う
    /// </summary>
    public void UpdateButtonIcon()
    {
        // The do/while(false) lets any check leave the method with break, so the rest of the
        // drawing is skipped.
        do
        {
            if (mInputButtons == null || mIconButtons == null)
            {
                break;
            }

            if (mIsRawInput)    // キーボード直接の指定
            {
                // Raw mode needs one key code per button. If the lengths differ, no icon is
                // redrawn.
                if (mInputButtons.Length != mInputKeyCodes.Length)
                {
                    break;
                }

                for (int i = 0; i < mIconButtons.Length && i < mInputButtons.Length; i++)
                {
                    // Each icon after the first first activates the separator before it, at index
                    // i-1. For example, the second pair activates separator 0.
                    if (i > 0 && i < mAddSpriteBaseImages.Length)
                    {
                        SystemUtility.Activate(mAddSpriteBaseImages[i - 1]);
                    }

                    Image icon = mIconButtons[i];

                    // In raw mode the stored button or key code is passed straight to the sprite
                    // lookup, with no assignment lookup as in the single-action branch.
                    AtlasFactory.Instance.LoadSprite(
                            Define.Sprite.COMMON_ATLAS_ID,
                            SingletonMonoBehaviour<UserManager>.Instance.Option.IsUseJoystickButtonIcon ?
                                Define.Sprite.Button.GetJoystickButtonSpriteId(mInputButtons[i]) :
                                Define.Sprite.Button.GetKeyboardKeySpriteId(mInputKeyCodes[i]),
                            (sprite) =>
                                {
                                    icon.sprite = sprite;
                                    SystemUtility.Activate(icon);
                                });
                }
            }
            else if (mInputButtons.Length == 1)
            {
                // A single action index is shown through the user's current assignment for it, so
                // a rebinding changes the icon the next time UpdateButtonIcon runs.
                int button = mInputButtons[0];

                if (SingletonMonoBehaviour<UserManager>.Instance.Option.IsUseJoystickButtonIcon)
                {
                    int icon_id = Define.Sprite.Button.GetJoystickButtonSpriteId(
                                    SingletonMonoBehaviour<UserManager>.Instance.Option.
                                    GetAssignmentJoystickButton(button));

                    // -1 means the assigned button has no sprite. In that case nothing is loaded
                    // into slot 0, while the later slots and separators are still hidden.
                    if (icon_id != -1)
                    {
                        AtlasFactory.Instance.LoadSprite(
                            Define.Sprite.COMMON_ATLAS_ID,
                            icon_id,
                            (sprite) =>
                            {
                                mIconButtons[0].sprite = sprite;
                                SystemUtility.Activate(mIconButtons[0]);
                            });
                    }

                    // 残りのアイコン部品は非アクティブ
                    for (int i = 1; i < mIconButtons.Length; i++)
                    {
                        SystemUtility.Deactivate(mIconButtons[i]);
                    }

                    for (int i = 0; i < mAddSpriteBaseImages.Length; i++)
                    {
                        SystemUtility.Deactivate(mAddSpriteBaseImages[i]);
                    }
                }
                else
                {
                    // Counts the slots filled so far. The keyboard icon goes into slot 1 when a
                    // mouse icon exists, and into slot 0 otherwise.
                    int icon_index = 0;

                    // マウスボタン
                    int icon_id = Define.Sprite.Button.GetMouseButtonSpriteId(
                                    SingletonMonoBehaviour<UserManager>.Instance.Option.
                                    GetAssignmentMouseButton(button));

                    if (icon_id != -1)
                    {
                        Image mouse_icon = mIconButtons[icon_index];

                        AtlasFactory.Instance.LoadSprite(
                            Define.Sprite.COMMON_ATLAS_ID,
                            icon_id,
                            (sprite) =>
                            {
                                mouse_icon.sprite = sprite;
                                SystemUtility.Activate(mouse_icon);
                            });

                        ++icon_index;
                    }

                    // キーボードボタン
                    int key_icon_id = Define.Sprite.Button.GetKeyboardKeySpriteId(
                                    SingletonMonoBehaviour<UserManager>.Instance.Option.
                                    GetAssignmentKeyboardKey(button));

                    if (key_icon_id != -1)
                    {
                        Image key_icon = mIconButtons[icon_index];

                        AtlasFactory.Instance.LoadSprite(
                            Define.Sprite.COMMON_ATLAS_ID,
                            key_icon_id,
                            (sprite) =>
                            {
                                key_icon.sprite = sprite;
                                SystemUtility.Activate(key_icon);
                            });

                        ++icon_index;
                    }

                    // 残ったものは非表示
                    for (int i = icon_index; i < mIconButtons.Length; i++)
                    {
                        SystemUtility.Deactivate(mIconButtons[i]);
                    }

                    // 追加画像関係
                    int plus_image_max = icon_index - 1;    // +画像を表示する数

                    // One separator fewer than the icons shown: mouse plus key gives 2 - 1 = 1
                    // separator, while one icon or none gives 0 or -1, and then no separator is
                    // active.
                    for (int i = 0; i < mAddSpriteBaseImages.Length; i++)
                    {
                        if (i < plus_image_max)
                        {
                            SystemUtility.Activate(mAddSpriteBaseImages[i]);
                        }
                        else
                        {
                            SystemUtility.Deactivate(mAddSpriteBaseImages[i]);
                        }
                    }
                }
            }
            else
            {
                // For several action indexes, each one maps straight to a sprite through
                // GetSpriteId with no assignment lookup, and null icon slots are skipped.
                for (int i = 0; i < mIconButtons.Length && i < mInputButtons.Length; i++)
                {
                    if (mIconButtons[i] == null)
                    {
                        continue;
                    }

                    Image icon = mIconButtons[i];

                    AtlasFactory.Instance.LoadSprite(
                        Define.Sprite.COMMON_ATLAS_ID,
                        Define.Sprite.Button.GetSpriteId(mInputButtons[i]),
                        (sprite) =>
                            {
                                icon.sprite = sprite;
                                SystemUtility.Activate(icon);
                            });
                }
            }
        } while (false);
    }

    /// <summary>
    /// ガイドを押した時に該当のキーを擬似的に入力
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        // Only the left button presses the guide; any other pointer button does nothing.
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        // InputManager is first told that the mouse input was handled. Then the stored buttons are
        // pressed: raw pairs through ForceRawInputButtonDown and action indexes through
        // ForceInputButtonDown.
        SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

        // mInputButtons starts null, so a click before any SetInfo call injects nothing.
        if (mInputButtons != null)
        {
            if (mIsRawInput)
            {
                SingletonMonoBehaviour<InputManager>.Instance.
                        ForceRawInputButtonDown(mInputKeyCodes, mInputButtons);
            }
            else
            {
                SingletonMonoBehaviour<InputManager>.Instance.
                        ForceInputButtonDown(mInputButtons);
            }
        }
    }

    /// <summary>
    /// ボタンし周りをリセットする
    /// </summary>
    private void ResetButtons()
    {
        // 代表ボタン以外は非表示化
        for (int i = 1; i < mIconButtons.Length; i++)
        {
            // Slot 0 is not touched here; it keeps its state until UpdateButtonIcon assigns its
            // sprite.
            SystemUtility.Deactivate(mIconButtons[i]);
        }

        for (int i = 0; i < mAddSpriteBaseImages.Length; i++)
        {
            SystemUtility.Deactivate(mAddSpriteBaseImages[i]);
        }

        SystemUtility.Deactivate(mPlusIconObject);
    }
}
