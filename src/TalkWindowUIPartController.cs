/*
 * Runs a speech window that types its text out page by page, follows a world object, and closes on
 * a timer, on submit or on a forced exit. Initialize replaces {Name} tags in the text with
 * placeholder characters and icon images, hands the text to the Typewriter, picks the window and
 * heart sprites, and starts the optional timer and background fade. Each frame, Update first runs
 * the background fade, then either completes a pending exit or advances the typing, position, icon
 * placement, ruby count and timer. With a background mask, CompletedCallback first starts a
 * fade-out; Update calls it again after that fade to run the completion callback once and
 * optionally destroy the object.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 会話窓UIのUIパーツクラス
/// </summary>
public class TalkWindowUIPartController : UIPartController, IPointerDownHandler
{
    // 定数
    private static readonly int ENTER_NORMAL_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_TalkWindow_01_01");    // 登場普通左アニメのハッシュ値
    private static readonly int ENTER_EVENT_LEFT_ANIMATION_HASH = Animator.StringToHash("UI_TalkWindow_01_02");     // 登場イベント左アニメのハッシュ値
    private static readonly int ENTER_RIGHT_ANIMATION_HASH = Animator.StringToHash("UI_TalkWindow_01_03");          // 登場右アニメのハッシュ値
    private static readonly int ENTER_CENTER_ANIMATION_HASH = Animator.StringToHash("UI_TalkWindow_01_04");         // 登場真ん中アニメのハッシュ値
    /// <summary>
    /// An instance field, so the user's language option is read when each window is created: 25
    /// characters per line for EFIGS languages, 20 otherwise. Initialize uses this value when no
    /// line width is passed in.
    /// </summary>
    private readonly int MAX_CHARACTERS_IN_LINE = SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage() ? 25 : 20;    // 1行ごとの最大文字数
    /// <summary>
    /// Lines per page handed to the Typewriter; text beyond this goes to later pages.
    /// </summary>
    private static readonly int MAX_LINES = 6;    // 最大行数

    // シリアライズ変数
    [SerializeField]
    private Animator mAnimator;
    [SerializeField]
    private Text mTextTalk;
    [SerializeField]
    private Text mTextName;
    [SerializeField]
    private ContentSizeFitter mSizeFitter;
    [SerializeField]
    private Image mSpriteBase;
    [SerializeField]
    private Image mSpriteBG;
    [SerializeField]
    private Image mIconHeart;

    [SerializeField]
    private RubyTextGenerator mRubyTextGenerator;

    // メンバ変数
    private Typewriter mTypewriter = new Typewriter();
    private Transform mNode;
    private System.Action mCompletedCallback;
    /// <summary>
    /// Non-null only while a timed window is counting down; submit is ignored meanwhile, and the
    /// timer calls CompletedCallback when it runs out.
    /// </summary>
    private WaitTimer mTimer;
    private bool mIsAutoDestroy;
    private bool mIsBgMask;
    /// <summary>
    /// Duration of the background fade-out; a value of -1 or lower skips the fade-out and completes
    /// at once.
    /// </summary>
    private float mBgMaskEndFadeTime;
    /// <summary>
    /// Set by ForceExit or by the fade-out path; once the fade is over, Update completes the
    /// window.
    /// </summary>
    private bool mIsExit = false;
    private FadeCalculator mFadeCalculator = new FadeCalculator();
    /// <summary>
    /// Character index of each icon placeholder, kept in step with mButtonIconImageList; both lists
    /// are null when the text has no tags.
    /// </summary>
    private List<int> mButtonIconTextIndexList;
    private List<Image> mButtonIconImageList;
    /// <summary>
    /// Set only when a tag is found, and used afterwards to position icons.
    /// </summary>
    private Transform mTextTalkTran;

    /// <summary>
    /// サイズ取得
    /// </summary>
    public Vector2 Size
    {
        get
        {
            // Reads the fitter's RectTransform, which holds the size from the last content fit.
            return ((RectTransform)mSizeFitter.transform).sizeDelta;
        }
    }

    /// <summary>
    /// 初期化開始
    /// </summary>
    public void Initialize(string talker_name, string talk_text, int talker_likability_degree_rate, Define.UI.Talk.WindowTypeEnum window_type, Define.UI.Talk.WindowLocationTypeEnum location_type, float time, Transform node, System.Action completed_callback, bool is_auto_destroy = false, bool is_bg_mask = false, float bg_mask_fade_start = 0.0f, float bg_mask_fade_end = 0.0f, bool is_show_choice_immidiately = false, float window_scale = 1.0f, int max_character_in_line = -1)
    {
        // テキスト変更
        if (mTextName != null)
        {
            mTextName.text = talker_name;
        }

        // Ruby data from the previous text is cleared before the new text is parsed.
        mRubyTextGenerator.Clear();
        
        // Tags are replaced before the Typewriter sees the text, so paging and line breaks count
        // the placeholders as ordinary characters.
        SearchButtonIconTexts(ref talk_text);
        // A value of -1 means the language default width is used.
        mTypewriter.SetText(talk_text, max_character_in_line == -1 ? MAX_CHARACTERS_IN_LINE : max_character_in_line, MAX_LINES, UpdateText);
        // Needs the ruby data produced by SetText, so it has to come after it.
        mRubyTextGenerator.Setup(mTypewriter.ArrayRubyData);
        // 会話窓開始アニメーションハッシュ値設定
        SetOpenAnimationHash(location_type);

        // 参照
        mNode = node;
        mCompletedCallback = completed_callback;
        mIsAutoDestroy = is_auto_destroy;

        // ベース画像更新
        UpdateBaseSprite(window_type, location_type);

        // ハート画像更新
        UpdateHeartSprite(talker_likability_degree_rate);

        // ウィンドウにテキストを収める
        FillTextIntoWindow();

        // 座標更新
        UpdatePosition();

        // サイズを変更
        transform.localScale = new Vector3(window_scale, window_scale, window_scale);

        // Shows all the text at once and forces a 0.01 second timer, so the window closes by
        // itself almost immediately and submit is blocked meanwhile.
        if (is_show_choice_immidiately)
        {
            mTypewriter.TypeAtOnce();
            time = 0.01f;
        }

        // タイマー設定
        mTimer = null;
        // A time of zero or less leaves no timer, so the window waits for submit.
        if (time > 0.0f)
        {
            mTimer = new WaitTimer();
            mTimer.Start(time, CompletedCallback);
        }

        // 背景マスク設定
        mIsBgMask = is_bg_mask;
        if (mIsBgMask == true)
        {
            mBgMaskEndFadeTime = bg_mask_fade_end;
            // Fades the background in from alpha 0 to 1 over bg_mask_fade_start seconds; the alpha
            // starts at the value for zero elapsed time.
            mFadeCalculator.Setup(0.0f, 1.0f, bg_mask_fade_start);
            mSpriteBG.color = new Color(mSpriteBG.color.r, mSpriteBG.color.g, mSpriteBG.color.b, mFadeCalculator.CalculateValue(0.0f));
            SystemUtility.Activate(mSpriteBG);
        }
        else
        {
            // Without a mask, the fade is set up with zero duration and the background is hidden.
            mFadeCalculator.Setup(0.0f, 1.0f, 0.0f);
            SystemUtility.Deactivate(mSpriteBG);
        }

        // 退場フラグをクリア
        mIsExit = false;
    }

    /// <summary>
    /// 強制退場
    /// </summary>
    public void ForceExit()
    {
        mIsExit = true;
    }

    /// <summary>
    /// 閉じた時のコールバック
    /// </summary>
    public override void ClosedCallback()
    {
        // CompletedCallback clears the callback before calling it, so the callback is not run a
        // second time from here.
        if (mCompletedCallback != null)
        {
            mCompletedCallback();
        }
    }

    /// <summary>
    /// 決定操作
    /// </summary>
    public override void SubmitAction()
    {
        // フェードが終了していない場合は何もしない
        if (mIsExit || mFadeCalculator.IsEnd() == false || mTimer != null)
        {
            return;
        }

        if (mTypewriter.IsCompleted())
        {
            // 全て表示済みならば退場
            CompletedCallback();
        }
        else if (mTypewriter.IsCompletedInCurrentPage())
        {
            // 現在のページを表示済みならば次のページへ切り替え
            mTypewriter.ToNextPage();
            // The size fitter is re-enabled so the window is resized to the new page; Update turns
            // it off again.
            FillTextIntoWindow();
        }
        else
        {
            // そうじゃない場合は瞬時に全てのテキストを表示
            mTypewriter.TypeAtOnce();
            // Icons are repositioned right away, because their placeholder characters may only now
            // be on screen.
            UpdateTextButtonIcons();
        }
    }

    /// <summary>
    /// クリック操作
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Only the left button submits, and the input manager is told the mouse input was
            // handled first.
            SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();
            SubmitAction();
        }
    }

    /// <summary>
    /// 毎フレーム更新 表示終了の判定
    /// </summary>
    private void Update()
    {
        // While the fade runs, nothing else advances: typing, position, icons and the timer all
        // wait until it ends.
        if (mFadeCalculator.IsEnd() == false)
        {
            mSpriteBG.color = new Color(mSpriteBG.color.r, mSpriteBG.color.g, mSpriteBG.color.b, mFadeCalculator.CalculateValue(Time.deltaTime));
        }
        else if(mIsExit == true)
        {
            // A forced exit, or the exit set by the mask fade-out, completes here once the fade
            // has finished.
            CompletedCallback();
        }
        else
        {
            // サイズを固定
            if (mSizeFitter != null && mSizeFitter.enabled == true)
            {
                // Disabling the fitter after the page is filled keeps the window size fixed while
                // characters are typed in.
                mSizeFitter.enabled = false;
            }

            // 文章送り
            mTypewriter.Update();
            UpdatePosition();
            UpdateTextButtonIcons();

            // Keeps the ruby text in step with the number of characters typed so far.
            mRubyTextGenerator.SetCurrentCount(mTypewriter.CurrentCharacterCount);

            if (mTimer != null)
            {
                mTimer.Update();
            }
        }
    }

    /// <summary>
    /// テキスト更新
    /// </summary>
    private void UpdateText(string text)
    {
        if (mTextTalk != null)
        {
            mTextTalk.text = text;
        }
    }

    /// <summary>
    /// 座標更新
    /// </summary>
    private void UpdatePosition()
    {
        // Without a node, the window keeps the position it already has.
        if (mNode == null)
        {
            return;
        }

        // Converts the node's world position through the main camera into the UI camera's space.
        this.transform.position = UIUtility.WorldToUIPosition(mNode.position, Camera.main, SingletonMonoBehaviour<UIManager>.Instance.GetUICamera());
    }

    /// <summary>
    /// ウィンドウにテキストを収める
    /// </summary>
    private void FillTextIntoWindow()
    {
        if (mTextTalk != null)
        {
            // サイズをコンテンツに合わせる
            if (mSizeFitter != null)
            {
                mSizeFitter.enabled = true;
            }

            // 現在の情報をテキストに入れる
            mTextTalk.text = mTypewriter.GetTextInCurrentPage();
        }
    }

    /// <summary>
    /// 完了時
    /// </summary>
    private void CompletedCallback()
    {
        // With a background mask, the first call does not finish the window: it hides the window
        // base, fades the background from 1 to 0 and sets mIsExit. Update then calls this method
        // again once the fade ends, with the mask flag now cleared.
        if (mIsBgMask == true && mBgMaskEndFadeTime > -1.0f)
        {
            mIsBgMask = false;
            mIsExit = true;
            SystemUtility.Deactivate(mSpriteBase);
            mFadeCalculator.Setup(1.0f, 0.0f, mBgMaskEndFadeTime);
            return;
        }
        if (mCompletedCallback != null)
        {
            // The field is cleared before the call, so the callback runs only once even if it
            // leads back into this method or into ClosedCallback.
            System.Action temp = mCompletedCallback; mCompletedCallback = null;
            temp();
        }
        if (mIsAutoDestroy)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 開始アニメーションのハッシュ値を設定
    /// </summary>
    private void SetOpenAnimationHash(Define.UI.Talk.WindowLocationTypeEnum type)
    {
        // Location types not listed leave the animation unchanged.
        switch (type)
        {
            case Define.UI.Talk.WindowLocationTypeEnum.NormalLeft:
                SetOpenAnimationHash(ENTER_NORMAL_LEFT_ANIMATION_HASH);
                break;
            case Define.UI.Talk.WindowLocationTypeEnum.EventLeft:
                SetOpenAnimationHash(ENTER_EVENT_LEFT_ANIMATION_HASH);
                break;
            case Define.UI.Talk.WindowLocationTypeEnum.Right:
                SetOpenAnimationHash(ENTER_RIGHT_ANIMATION_HASH);
                break;
            case Define.UI.Talk.WindowLocationTypeEnum.Center:
                SetOpenAnimationHash(ENTER_CENTER_ANIMATION_HASH);
                break;
        }
    }

    /// <summary>
    /// ベースのスプライトを更新
    /// </summary>
    private void UpdateBaseSprite(Define.UI.Talk.WindowTypeEnum window_type, Define.UI.Talk.WindowLocationTypeEnum location_type)
    {
        if (mSpriteBase == null)
        {
            return;
        }

        var sprite_id = Define.Sprite.Talk.GetWindowSpriteId(window_type, location_type);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, sprite_id, (sprite) => mSpriteBase.sprite = sprite);

        SystemUtility.Activate(mSpriteBase);
    }

    /// <summary>
    /// ハート画像のスプライトを更新
    /// </summary>
    private void UpdateHeartSprite(int likability_degree_rate)
    {
        if (mIconHeart == null)
        {
            return;
        }

        var sprite_id = Define.Sprite.Heart.GetSpriteId(likability_degree_rate);
        // A sprite id of 0 for the given rate means no heart is shown.
        if(sprite_id == 0)
        {
            SystemUtility.Deactivate(mIconHeart);
        }
        else
        {
            SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, sprite_id, (sprite) => mIconHeart.sprite = sprite);

            SystemUtility.Activate(mIconHeart);
        }
    }
    /// <summary>
    /// Turns each {Name} tag into the three characters #-# and creates a hidden icon image for it.
    /// The lazy pattern finds the first tag each time; because that tag is then replaced, the next
    /// search finds the following one. For example, "Press {Jump}" with the tag at index 6 becomes
    /// "Press #-#", and index 7 (the dash) is recorded. A name that converts to action id 0 stops
    /// the scan and leaves that tag and any later ones in the text.
    /// </summary>
    private void SearchButtonIconTexts(ref string text)
    {
        mButtonIconTextIndexList = null;
        mButtonIconImageList = null;
        var match = Regex.Match(text, @"{(?<name>.+?)}");
        if (match.Success)
        {
            mButtonIconTextIndexList = new List<int>();
            mButtonIconImageList = new List<Image>();
        }
        while(match.Success)
        {
            if (match.Groups.Count > 0)
            {
                mTextTalkTran = mTextTalk.transform;
                var group = match.Groups["name"];
                var action_id = Define.Input.ConvertActionNameToValue(group.Value);
                if (action_id == 0)
                {
                    // 見つからなかったので終了
                    return;
                }
                var go = new GameObject("TextButtonIcon");
                // Icons hang from the text's grandparent, which is why UpdateTextButtonIcons adds
                // both the text's and its parent's local positions.
                go.transform.SetParent(mTextTalkTran.parent.parent, false);
                var icon = go.AddComponent<Image>();
                if (icon == null)
                {
                    continue;
                }
                icon.rectTransform.sizeDelta = Define.Text.BUTTON_IMAGE_SIZE;
                SystemUtility.Deactivate(icon);
                SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, Define.Sprite.Button.GetSpriteId(action_id), (Sprite sprite) => {
                    icon.sprite = sprite;
                });

                text = text.Remove(match.Index, match.Length).Insert(match.Index, "#-#");
                mButtonIconTextIndexList.Add(match.Index + 1);
                mButtonIconImageList.Add(icon);
            }

            match = Regex.Match(text, @"{(?<name>.+?)}");
        }
    }
    /// <summary>
    /// Places each icon at the centre of its placeholder character in the generated text mesh and
    /// shows it. An index at or past the length of the currently displayed text is skipped for now.
    /// </summary>
    private void UpdateTextButtonIcons()
    {
        if (mButtonIconTextIndexList == null || mButtonIconTextIndexList.Count == 0)
        {
            return;
        }

        var vertexList = mTextTalk.cachedTextGenerator.verts;
        // Vertex positions are in pixels; multiplying by 1/pixelsPerUnit brings them into local
        // units.
        var unit = 1 / mTextTalk.pixelsPerUnit;
        var pos = mTextTalkTran.parent.localPosition + mTextTalkTran.localPosition;
        for (var i = 0; i < mButtonIconTextIndexList.Count; i++)
        {
            if (mButtonIconTextIndexList[i] >= mTextTalk.text.Length)
            {
                continue;
            }
            var vertexIndex = mButtonIconTextIndexList[i] * 4;// vert情報にはタグが含まれないので、4*index文字目で出現文字数
            if (vertexIndex >= vertexList.Count)
            {
                continue;
            }
            // Vertices 0 and 2 of a character's quad are opposite corners, so their midpoint is
            // the glyph centre; for example, index 7 uses vertices 28 and 30.
            var leftBottom = vertexList[vertexIndex];
            leftBottom.position *= unit;
            var rightTop = vertexList[vertexIndex + 2];
            rightTop.position *= unit;
            var mid = (leftBottom.position + rightTop.position) / 2.0f;
            mButtonIconImageList[i].transform.localPosition = pos + mid;
            SystemUtility.Activate(mButtonIconImageList[i]);
        }
    }
}
