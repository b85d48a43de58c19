/*
 * Displays event pictures with a talk window on top and types the text out page by page. Two
 * RawImages are layered: the newest picture goes into mRawImage2, and the switch animation reveals
 * it over the previous one held in mRawImage1. ShowTalk and ShowText feed text to a shared
 * Typewriter that writes into the chosen window. Update advances the Typewriter and keeps both
 * ruby generators at the same character count. SubmitAction steps through the text and calls the
 * completion callback once everything has been shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Define;
using Text = UnityEngine.UI.Text;

public class EventImageUIPartController : UIPartController
{
	private static readonly int		ENTER_ANIMATION_HASH = Animator.StringToHash("UI_EventImage_01_01");
	private static readonly int		EXIT_ANIMATION_HASH = Animator.StringToHash("UI_EventImage_01_02");
	private static readonly int		SWITCH_ANIMATION_HASH = Animator.StringToHash("UI_EventImage_01_03");
	
	[SerializeField] private Animator	mAnimator = null;

	[SerializeField] private RawImage	mRawImage1;
	[SerializeField] private RawImage	mRawImage2;
	[SerializeField] private Image		mBlankImage;
	
	/// <summary>会話が1行のウィンドウオブジェクト</summary>
	[SerializeField] private GameObject	mTalk1WindowObject;
	/// <summary>会話を表示するテキスト</summary>
	[SerializeField] private Text		mTalk1NameText;
	/// <summary>会話を表示するテキスト</summary>
	[SerializeField] private Text		mTalk1TalkText;
	
	/// <summary>会話が複数ページ用のウィンドウオブジェクト</summary>
	[SerializeField] private GameObject	mTalk2WindowObject;
	/// <summary>会話を表示するテキスト</summary>
	[SerializeField] private Text		mTalk2TalkText;
	
	/// <summary>ルビ付きテキスト生成コンポーネント</summary>
	[SerializeField] private RubyTextGenerator mRubyTextGenerator_01 = null;
	[SerializeField] private RubyTextGenerator mRubyTextGenerator_02 = null;
	
	/// <summary> 1行の最大文字数 </summary>
	private readonly int MAX_CHARACTERS_IN_LINE = SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage() ? 60 : 35;
	/// <summary> 1ページの最大行数 </summary>
	private readonly int MAX_LINES = SingletonMonoBehaviour<UserManager>.Instance.Option.GetIsEFIGSLanguage() ? 2 : 3;

	/// <summary>閉じたらコールバック</summary>
	private System.Action				mCompleteCallback;
	
	/// <summary> タイプライターオブジェクト </summary>
	private Typewriter							mTypewriter = new Typewriter();

	public void Initialize(int image_id, System.Action complete_callback)
	{
		mCompleteCallback = complete_callback;
		
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);
		SetCloseAnimationHash(EXIT_ANIMATION_HASH);
		
		SystemUtility.Deactivate( mBlankImage );		
		// Both layers are emptied so no picture from earlier use remains.
		mRawImage1.texture = null;
		mRawImage2.texture = null;
		// -1 means no picture, so the blank image is shown instead of loading one.
		if( image_id == -1 )
		{
			ShowBlankImage();
		}
		else
		{
			SingletonMonoBehaviour<EventFactory>.Instance.LoadEventImage(image_id, (texture) => {
				mRawImage1.texture = texture;
			});
		}
		
		ClearText();
	}

	public override void ClosingCallback()
	{
		// Carries the latest picture down into the bottom layer as the part closes.
		mRawImage1.texture = mRawImage2.texture;
		ClearText();
	}
	
	public void ShowImage(int image_id)
	{
		// The synchronous loader's result goes straight into SwitchImage.
		SwitchImage( SingletonMonoBehaviour<EventFactory>.Instance.LoadEventImageSync(image_id));
	}
	
	public void ShowBlankImage()
	{
		SystemUtility.Activate( mBlankImage );
	}
	
	public void ShowTalk(string talker_name, string talk_text)
	{
		// Talk uses the one-line window with a speaker name; ShowText uses the multi-page window
		// instead.
		SystemUtility.Deactivate(mTalk2WindowObject);
		SystemUtility.Activate(mTalk1WindowObject);
		
		mTalk1NameText.text = talker_name;
		mRubyTextGenerator_01.Clear();
		mRubyTextGenerator_02.Clear();
		
		// Line and page limits come from fields set when the component was created: 60 characters
		// by 2 lines for EFIGS languages, otherwise 35 by 3.
		mTypewriter.SetText(talk_text, MAX_CHARACTERS_IN_LINE, MAX_LINES, (txt) =>
		                    {
			mTalk1TalkText.text = txt;
		});
		// Ruby data is read from the typewriter after SetText, so SetText must come first.
		mRubyTextGenerator_01.Setup(mTypewriter.ArrayRubyData);
	}
	
	public void ShowText(string text)
	{
		SystemUtility.Deactivate(mTalk1WindowObject);
		SystemUtility.Activate(mTalk2WindowObject);
		
		mRubyTextGenerator_01.Clear();
		mRubyTextGenerator_02.Clear();
		
		mTypewriter.SetText(text, MAX_CHARACTERS_IN_LINE, MAX_LINES, (txt) =>
		                    {
			mTalk2TalkText.text = txt;
		});
		mRubyTextGenerator_02.Setup(mTypewriter.ArrayRubyData);
	}
	
	public void ClearText()
	{
		mTalk2TalkText.text = mTalk1TalkText.text = mTalk1NameText.text = string.Empty;
		
		mRubyTextGenerator_01.Clear();
		mRubyTextGenerator_02.Clear();
	}
	
	public override void SubmitAction()
	{		
		// Each press does one step: finish the current page at once, then turn to the next page,
		// and once all text is shown, call the completion callback.
		if (mTypewriter.IsCompleted())
		{
			if (mCompleteCallback != null)
			{
				mCompleteCallback();
			}
		}
		else if (mTypewriter.IsCompletedInCurrentPage())
		{
			mTypewriter.ToNextPage();
		}
		else
		{
			mTypewriter.TypeAtOnce();
		}
	}
	
	private void Update()
	{
		mTypewriter.Update();
		// Both generators get the count; the one for the hidden window was cleared in
		// ShowTalk/ShowText.
		mRubyTextGenerator_01.SetCurrentCount(mTypewriter.CurrentCharacterCount);
		mRubyTextGenerator_02.SetCurrentCount(mTypewriter.CurrentCharacterCount);
	}
	
	private void SwitchImage(Texture2D texture)
	{
		if (mRawImage1 == null || mRawImage2 == null)
		{
			return;
		}
		
		ClearText();
		
		SystemUtility.Deactivate( mBlankImage );		
		
		// On the first switch mRawImage2 is empty, so mRawImage1 keeps the picture set in
		// Initialize; on later switches the previous newest picture moves down a layer.
		if (mRawImage2.texture != null)
		{
			mRawImage1.texture = mRawImage2.texture;
		}
		
		mRawImage2.texture = texture;
		SystemUtility.Activate( mRawImage2 );
		
		// Restarts the switch animation from time 0 on layer 0, even if it is mid-play.
		mAnimator.Play( SWITCH_ANIMATION_HASH, 0, 0.0f );
	}
}
