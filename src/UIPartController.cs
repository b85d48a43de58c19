/*
 * Base for UI parts. It holds configurable sound effect ids with per-action mute flags, empty
 * virtual input and window callbacks for subclasses, and an open/close state driven by an optional
 * animator. Awake looks for a child named Controller: if it has an Animator, an
 * EventHandleableAnimator is added there for opening and closing. Its CanvasGroup is used by Show
 * and Hide, and the text fonts are swapped for the current language. Open and Close reach Opened
 * or Closed at once when no animator or hash is set. Otherwise they stay in None until the
 * animation's callback fires.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI部品コントローラの基底クラス
/// </summary>
public abstract class UIPartController : MonoBehaviour, IUIPartAction
{
	/// <summary>
	/// None is both the starting value and the value during an open or close animation, so IsOpened
	/// and IsClosed are both false then.
	/// </summary>
	private enum State
	{
		None,
		Opened,
		Closed,
	}
	/*** Field ***/

    private State mState;
    /// <summary>
    /// CanvasGroup of the Controller child; it stays null when there is none, and Show and Hide
    /// then do nothing.
    /// </summary>
    private CanvasGroup mCanvasGroup;
    /// <summary>
    /// Added by Awake only when the Controller child has an Animator; while it is null, Open and
    /// Close finish at once.
    /// </summary>
    private EventHandleableAnimator mOpeningAndClosingAnimator;
    /// <summary>
    /// Nullable so that no hash set is distinct from every valid hash, including 0; without a value
    /// the matching animation is skipped.
    /// </summary>
    private int? mOpenAnimationHash;
    private int? mCloseAnimationHash;

	//
    // SE
    //
    /// <summary> 開SE </summary>
    [SerializeField]
    protected Define.Sound.SEEnum mOpenSE;

    /// <summary> 閉SE </summary>
    [SerializeField]
    protected Define.Sound.SEEnum mCloseSE;

    /// <summary> 決定SE </summary>
    [SerializeField]
    protected Define.Sound.SEEnum mSubmitSE;

    /// <summary> キャンセルSE </summary>
    [SerializeField]
    protected Define.Sound.SEEnum mCancelSE;

    /// <summary> カーソル共通SE </summary>
    [SerializeField] 
	protected Define.Sound.SEEnum mCursorCommonSE;

    /// <summary> カーソル上SE </summary>
    [SerializeField]
	protected Define.Sound.SEEnum mCursorUpSE;

	/// <summary> カーソル下SE </summary>
    [SerializeField] 
	protected Define.Sound.SEEnum mCursorDownSE;

    /// <summary> カーソル左SE </summary>
    [SerializeField]
	protected Define.Sound.SEEnum mCursorLeftSE;

    /// <summary> カーソル右SE </summary>
    [SerializeField] 
	protected Define.Sound.SEEnum mCursorRightSE;

	/// <summary> 開SE禁止 </summary>
	protected bool mIsOpenSeOff;

	/// <summary> 閉SE禁止 </summary>
	protected bool mIsCloseSeOff;
	
	/// <summary> 決定SE禁止 </summary>
	protected bool mIsSubmitSeOff;
	
	/// <summary> キャンセルSE禁止 </summary>
	protected bool mIsCancelSeOff;

	/// <summary> カーソル上SE禁止 </summary>
    protected bool mIsCursorUpSeOff;

	/// <summary> カーソル下SE禁止 </summary>
    protected bool mIsCursorDownSeOff;

	/// <summary> カーソル左SE禁止 </summary>
    protected bool mIsCursorLeftSeOff;

	/// <summary> カーソル右SE禁止 </summary>
    protected bool mIsCursorRightSeOff;
    
	/// <summary> フォントパス(日本語表記) </summary>
    private string mFont1ResourcePath = Define.UI.Font.ORIGINAL1_RESOURCE_PATH;
	/// <summary> フォントパス(日本語表記) </summary>
    private string mFont2ResourcePath = Define.UI.Font.ORIGINAL2_RESOURCE_PATH;
	/*** Property ***/

    /// <summary> 開SE </summary>
    public Define.Sound.SEEnum OpenSE { get { return mOpenSE; } }

    /// <summary> 閉SE </summary>
    public Define.Sound.SEEnum CloseSE { get { return mCloseSE; } }

    /// <summary> 決定SE </summary>
    public Define.Sound.SEEnum SubmitSE { get { return mSubmitSE; } }

    /// <summary> キャンセルSE </summary>
    public Define.Sound.SEEnum CancelSE { get { return mCancelSE; } }

    /// <summary> カーソル共通SE </summary>
    public Define.Sound.SEEnum CursorCommonSE { get { return mCursorCommonSE; } }
    
    /// <summary> カーソル上SE </summary>
    public Define.Sound.SEEnum CursorUpSE { get { return mCursorUpSE; } }
    
    /// <summary> カーソル下SE </summary>
    public Define.Sound.SEEnum CursorDownSE { get { return mCursorDownSE; } }
    
    /// <summary> カーソル左SE </summary>
    public Define.Sound.SEEnum CursorLeftSE { get { return mCursorLeftSE; } }

    /// <summary> カーソル右SE </summary>
    public Define.Sound.SEEnum CursorRightSE { get { return mCursorRightSE; } }

	/// <summary> 開SE禁止フラグ </summary>
	public bool IsOpenSeOff { get { return mIsOpenSeOff; } set { mIsOpenSeOff = value; } }
	/// <summary> 閉SE禁止フラグ </summary>
	public bool IsCloseSeOff { get { return mIsCloseSeOff; } set { mIsCloseSeOff = value; } }
	/// <summary> 決定SE禁止フラグ </summary>
	public bool IsSubmitSeOff { get { return mIsSubmitSeOff; } set { mIsSubmitSeOff = value; } }
	/// <summary> キャンセルSE禁止フラグ </summary>
	public bool IsCancelSeOff { get { return mIsCancelSeOff; } set { mIsCancelSeOff = value; } }
    /// <summary> カーソル上SE禁止フラグ </summary>
    public bool IsCursorUpSeOff { get { return mIsCursorUpSeOff; } set { mIsCursorUpSeOff = value; } }
    /// <summary> カーソル下SE禁止フラグ </summary>
    public bool IsCursorDownSeOff { get { return mIsCursorDownSeOff; } set { mIsCursorDownSeOff = value; } }
    /// <summary> カーソル左SE禁止フラグ </summary>
    public bool IsCursorLeftSeOff { get { return mIsCursorLeftSeOff; } set { mIsCursorLeftSeOff = value; } }
    /// <summary> カーソル右SE禁止フラグ </summary>
    public bool IsCursorRightSeOff { get { return mIsCursorRightSeOff; } set { mIsCursorRightSeOff = value; } }

	/*** Method ***/

	/// <summary>
	/// 表示
	/// </summary>
	public void Show()
	{
		if (mCanvasGroup != null)
		{
			// Only alpha changes, so a hidden part keeps its layout and its open/close state.
			mCanvasGroup.alpha = 1f;
		}
	}
	
	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide()
	{
		if (mCanvasGroup != null)
		{
			mCanvasGroup.alpha = 0f;
		}
	}

    /// <summary>
    /// オープン用アニメーションハッシュの設定
    /// </summary>
    public void SetOpenAnimationHash(int hash)
    {
        // The hash is read when Open is called, so it has to be set before then to take effect.
        mOpenAnimationHash = hash;
    }

    /// <summary>
    /// クローズ用アニメーションハッシュの設定
    /// </summary>
    public void SetCloseAnimationHash(int hash)
    {
        mCloseAnimationHash = hash;
    }

    /// <summary>
    /// 開いている状態かどうか
    /// </summary>
    public bool IsOpened()
    {
        // A part still running its open animation reports false here until the animator's callback
        // fires.
        return mState == State.Opened;
    }

    /// <summary>
    /// 閉じている状態かどうか
    /// </summary>
    public bool IsClosed()
    {
        return mState == State.Closed;
    }

    /// <summary>
    /// オープン（表示）
    /// </summary>
    public void Open()
    {
        // Open does not wait for the animation; callers check IsOpened to see when it has
        // finished.
        PlayOpenAnimation();
    }

    /// <summary>
    /// クローズ（非表示）
    /// </summary>
    public void Close()
    {
        // Close likewise returns at once, and IsClosed turns true only after the close animation
        // or at once without one.
        PlayCloseAnimation();
    }

    /// <summary>
    /// オープニングコールバック
    /// </summary>
    public virtual void OpeningCallback()
    {
    }

    /// <summary>
    /// オープンコールバック
    /// </summary>
    public virtual void OpenedCallback()
    {
    }

    /// <summary>
    /// クロージングコールバック
    /// </summary>
    public virtual void ClosingCallback()
    {
    }

    /// <summary>
    /// クローズコールバック
    /// </summary>
    public virtual void ClosedCallback()
    {
    }

    /// <summary>
    /// 上移動アクション
    /// </summary>
    public virtual void MoveUpAction()
    {
    }

    /// <summary>
    /// 下移動アクション
    /// </summary>
    public virtual void MoveDownAction()
    {
    }

    /// <summary>
    /// 左移動アクション
    /// </summary>
    public virtual void MoveLeftAction()
    {
    }

    /// <summary>
    /// 右移動アクション
    /// </summary>
    public virtual void MoveRightAction()
    {
    }

    /// <summary>
    /// 決定アクション
    /// </summary>
    public virtual void SubmitAction()
    {
    }

    /// <summary>
    /// キャンセルアクション
    /// </summary>
    public virtual void CancelAction()
    {
    }

	/// <summary>
	/// フォントの更新
	/// </summary>
	public void UpdateTextFont()
	{
		// UIの子にある全Textのフォントを変更する
		Text[] texts = gameObject.GetComponentsInChildren<Text>(true);
		// The search includes inactive children, so texts shown later also get the font.
		if (texts != null)
		{
            // 2つのフォントアセットをロード
            Font font_1 = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Font>(mFont1ResourcePath, Define.System.Extension.FONT, Define.System.Language.JAPAN);
            // The originals are loaded from the paths last applied, so a later call matches
            // against the fonts it set itself rather than the first ones.
            Font font_2 = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Font>(mFont2ResourcePath, Define.System.Extension.FONT, Define.System.Language.JAPAN);
			
            // Replacement paths and line spacing come from the language in the user's options,
            // while both loads use Define.System.Language.JAPAN as their language argument.
            string font_1_path = Define.UI.Font.GetReplaceFont1ResourcePath(SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage());
            string font_2_path = Define.UI.Font.GetReplaceFont2ResourcePath(SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage());
            Font replace_font_1 = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Font>(font_1_path, Define.System.Extension.FONT, Define.System.Language.JAPAN);
			Font replace_font_2 = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Font>(font_2_path, Define.System.Extension.FONT, Define.System.Language.JAPAN);

			// 行間
			int spacing = Define.UI.Font.GetLineSpacing(SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage());
			
            // Fonts are swapped only when both replacements load; otherwise nothing changes,
            // including line spacing and the stored paths.
            if (replace_font_1 != null && replace_font_2 != null)
			{
				for (int i=0; i<texts.Length; i++)
				{
					// Texts using neither original font keep their font but still get the new line
					// spacing.
					if (texts[i].font == font_1)
					{
						texts[i].font = replace_font_1;
					}
					else if (texts[i].font == font_2)
					{
						texts[i].font = replace_font_2;
					}
					// A spacing below 0 from GetLineSpacing leaves each text's lineSpacing as it
					// is.
					if (spacing > -1)
					{
						texts[i].lineSpacing = spacing;
					}
				}

                // Stored so the next call matches texts by the fonts set now; e.g. after two
                // language changes, texts are found by the fonts of the first change.
                mFont1ResourcePath = font_1_path;
                mFont2ResourcePath = font_2_path;
			}
		}
	}

    /// <summary>
    /// カーソルSE再生
    /// </summary>
	protected void PlayCursorSound() 
    {
        // Plays one SE by priority, common first, then up, then down; the left and right SEs are
        // not used here, and when all three are None nothing plays.
        if (CursorCommonSE != Define.Sound.SEEnum.None)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)CursorCommonSE);
        }
        else if (CursorUpSE != Define.Sound.SEEnum.None)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)CursorUpSE);
        }
        else if (CursorDownSE != Define.Sound.SEEnum.None)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)CursorDownSE);
        }
	}
    
    /// <summary>
    /// オープンアニメーション再生
    /// </summary>
    private void PlayOpenAnimation()
    {
        // Without an animator or an open hash, the state becomes Opened at once and no callback is
        // involved.
        if (mOpeningAndClosingAnimator == null || !mOpenAnimationHash.HasValue)
        {
            mState = State.Opened;
            return;
        }

        // アニメーション中はコールバック無視(前へ戻す等が出来ない状態)
        mState = State.None;

        mOpeningAndClosingAnimator.ClearEvent();
        mOpeningAndClosingAnimator.Play(mOpenAnimationHash.Value, () =>
        {
            // The state reaches Opened only from the animator's completion callback.
            mState = State.Opened;
        });
    }

    /// <summary>
    /// クローズアニメーション再生
    /// </summary>
    private void PlayCloseAnimation()
    {
        // Same shortcut as opening: without an animator or a close hash, the state becomes Closed
        // at once.
        if (mOpeningAndClosingAnimator == null || !mCloseAnimationHash.HasValue)
        {
            mState = State.Closed;
            return;
        }

        // アニメーション中はコールバック無視(前へ戻す等が出来ない状態)
        mState = State.None;

		mOpeningAndClosingAnimator.ClearEvent();
		mOpeningAndClosingAnimator.Play(mCloseAnimationHash.Value, () =>
        {
            mState = State.Closed;
        });
    }
    
    /// <summary>
    /// Runs when the object is created; without a Controller child there is no animator, no
    /// CanvasGroup and no font update.
    /// </summary>
    private void Awake()
    {
        // アニメーション取得
        Transform t = transform.Find("Controller");
		if (t == null)
		{
			return;
		}
        
        if (t.GetComponent<Animator>() != null)
		{
            // The handler is attached to the same Controller object that holds the Animator.
            mOpeningAndClosingAnimator = SystemUtility.AddComponentWithoutOverlap<EventHandleableAnimator>(t.gameObject);
		}
        
        mCanvasGroup = t.GetComponent<CanvasGroup>();
        
        // Fonts are replaced at Awake, so texts shown from the first frame use the fonts for the
        // current language.
        UpdateTextFont();
    }
}
