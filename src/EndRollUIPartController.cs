/*
 * Plays a two-stage end credits sequence driven by a state machine. Initialize loads both credit
 * tables from MasterManager, fills the scrolling texts and enters Roll01. Roll01 shows credit
 * pages one at a time: it fades the text in, and the background image too when the picture
 * changes, holds the page, then fades it out. After the last Roll01 entry, Roll02 moves a content
 * column upward every frame until it passes a height computed at its start. The End state then
 * sets IsRollEnd for the owner to poll, and Update must run every frame for any of this to
 * advance.
 */
using UnityEngine;
using UnityEngine.UI;
using Define;
using Text = UnityEngine.UI.Text;

public class EndRollUIPartController : UIPartController
{
	private enum State
	{
		None = -1,
		Roll01,
		Roll02,
		End,
	}
	
	private const float			ROLL01_FADE_TIME = 1.0f;
	private const float			ROLL01_SHOW_INTERVAL_TIME = 3.0f;
	private const float			ROLL02_MAX_VERTICAL_MARGIN_VALUE = 300f;
	
	private const string		CREDIT_TITLE_PREFIX_TEXT = "<size=16>";
	private const string		CREDIT_TITLE_SUFFIX_TEXT = "</size>";
	
	private const int			ROLL02_END_TEXT_ID = 1799999999;
	/// <summary>
	/// Last Roll02 entry index placed in mRoll02Text1_1; the second text starts at 132 and runs to
	/// the final entry, so the credit list is split across two Text components.
	/// </summary>
	private readonly int		ROOLL02_SPLIT_DISTANCE_INDEX = 131;
	
	public bool	IsRollEnd { get; private set; }
	
	// Inspecor
	[SerializeField] private RawImage			mRoll01Image;
	[SerializeField] private Text				mRoll01Text;
	[SerializeField] private Text				mRoll02Text1_1;
	[SerializeField] private Text				mRoll02Text1_2;
	[SerializeField] private RawImage			mRoll02Image;
	[SerializeField] private Text				mRoll02Text2;
	[SerializeField] private RectTransform		mRoll02ScrollContent;
	
	/// <summary>
	/// Amount added to the content's local y each frame; it isn't scaled by deltaTime, so scroll
	/// speed follows frame rate.
	/// </summary>
	[SerializeField] private float				ROLL02_VERTICAL_STEP_VALUE = 4f;
	
	private static readonly int			ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Endroll_01_01");
	
	private StateMachine<State>		mStateMachine = new StateMachine<State>();
	private FadeCalculator			mFadeCalculator = new FadeCalculator();
	private WaitTimer				mWaitTimer = new WaitTimer();
	
	//Roll01
	private EndRoll01MasterModel[]	mEndRoll01Datas;
	private EndRoll02MasterModel[]	mEndRoll02Datas;
	/// <summary>
	/// Next Roll01 entry to show; NextRoll01 moves it past every entry it puts on a page, so after
	/// building a page it points at the first entry of the following page.
	/// </summary>
	private int						mIndex = 0;
	/// <summary>
	/// Image id last sent to the loader, compared in FadeOutRoll01 so an unchanged picture is
	/// neither reloaded nor faded.
	/// </summary>
	private int						mBeforeImageId = 0;

	/// <summary>
	/// True while the running fade is a fade-in; when a fade ends, UpdateRoll01 uses it to choose
	/// between holding the page and building the next one.
	/// </summary>
	private bool					mIsFadeIn = true;
	/// <summary>
	/// When false, SetRoll01Alpha leaves the image alpha alone and NextRoll01 skips loading, so the
	/// picture stays visible across pages.
	/// </summary>
	private bool					mIsFadeImage = true;
	
	/// <summary>
	/// Local y at which Roll02 ends, computed once in BeginRoll02.
	/// </summary>
	private float					mMaxVerticalScrollValue = 0;
	
	/// <summary>
	/// エンドロールデータの初期設定
	/// </summary>
	public void Initialize()
	{
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);

		IsRollEnd = false;

		mEndRoll01Datas = SingletonMonoBehaviour<MasterManager>.Instance.EndRollMaster.GetEndRoll01AllDatas();
		mEndRoll02Datas = SingletonMonoBehaviour<MasterManager>.Instance.EndRollMaster.GetEndRoll02AllDatas();
		
		mRoll02Text1_1.text = GetRoll02CreditText(0, ROOLL02_SPLIT_DISTANCE_INDEX);
		mRoll02Text1_2.text = GetRoll02CreditText(132, mEndRoll02Datas.Length-1);
		mRoll02Text2.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(ROLL02_END_TEXT_ID);

		//StateMachineを登録
		mStateMachine.Register( State.None , null, null, null);
		mStateMachine.Register( State.Roll01, BeginRoll01, UpdateRoll01, null );
		mStateMachine.Register( State.Roll02, BeginRoll02, UpdateRoll02, null );
		mStateMachine.Register( State.End   , End        , null, null );
		
		// Entering Roll01 calls BeginRoll01, which builds the first page and starts its fade-in.
		mStateMachine.ChangeState( State.Roll01 );
	}

	/// <summary>
	/// Monobehaviorのメッソド
	/// </summary>
	private void Update ()
	{
		mStateMachine.Update();		
	}
	
	#region Roll01
	private void BeginRoll01()
	{
		mIndex = 0;
		mBeforeImageId = 0;

		mIsFadeIn = true;
		mIsFadeImage = true;
		
		// Neutral setup; NextRoll01 replaces it with the first fade-in unless there are no Roll01
		// entries at all.
		mFadeCalculator.Setup(0.0f, 0.0f, 0.0f); //動かさない

		//待機を最初だけにしたいので停止しておく
		mWaitTimer.Pause();
		
		NextRoll01();
	}

	private void UpdateRoll01()
	{
		//待機中（初回のみ）
		if( mWaitTimer.IsPaused == false )
		{
			// While the hold timer runs, fading is frozen; FadeOutRoll01 is the timer's callback,
			// so the fade-out starts from there.
			mWaitTimer.Update();
			return;
		}
		
		// After a fade-out the next page is built; after a fade-in the page is held for
		// ROLL01_SHOW_INTERVAL_TIME before fading out.
		if( mFadeCalculator.IsEnd() == true )
		{
			if( mIsFadeIn == false )
			{
				NextRoll01();
			}
			else
			{
				mWaitTimer.Start(ROLL01_SHOW_INTERVAL_TIME, FadeOutRoll01 );
			}
		}
		else
		{
			//フェード更新
			SetRoll01Alpha( mFadeCalculator.CalculateValue (UnityEngine.Time.deltaTime) );
		}
	}
	
	//フェードイン
	private void FadeInRoll01()
	{
		mIsFadeIn = true;
		mFadeCalculator.Setup( 0f, 1f, ROLL01_FADE_TIME );
	}
	//フェードアウト
	private void FadeOutRoll01()
	{
		mIsFadeIn = false;
		mFadeCalculator.Setup( 1f, 0f, ROLL01_FADE_TIME );
		
		if (mIndex < mEndRoll01Datas.Length)
		{
			// mIndex already points at the next page's first entry, so the image fades only if
			// that entry has an image (not -1) that differs from the current one. For example,
			// current 5 and next 5 keeps the image, while next 7 fades it; past the end,
			// everything fades.
			mIsFadeImage = (mEndRoll01Datas[mIndex].ImageId != -1 && mBeforeImageId != mEndRoll01Datas[mIndex].ImageId);
		}
		else
		{
			mIsFadeImage = true;
		}
	}
	
	private void NextRoll01()
	{
		
		// Every entry has been shown, so control passes to Roll02, whose BeginRoll02 hides the
		// Roll01 widgets.
		if ( mIndex >= mEndRoll01Datas.Length )
		{
			mStateMachine.ChangeState( State.Roll02 );
			return;
		}
		
		if (mIsFadeImage)
		{
			mBeforeImageId = mEndRoll01Datas[mIndex].ImageId;
			// The texture is assigned when the loader calls back.
			SingletonMonoBehaviour<EventFactory>.Instance.LoadEventImage(mBeforeImageId, (texture) => {
				mRoll01Image.texture = texture;
			});
		}
		
		int max = 0;
		string creditText = string.Empty;
		
		// A page holds its first entry plus every following entry whose ImageId is -1, and the
		// next entry with an image starts a new page. For ImageIds 5, -1, -1, 7, the first page
		// holds entries 0 to 2 and the second holds entry 3.
		while ( mIndex < mEndRoll01Datas.Length )
		{
			if (max > 0 && mEndRoll01Datas[mIndex].ImageId != -1)
			{
				break;
			}
			creditText += GetRoll01CreditText(mEndRoll01Datas[mIndex]);
			creditText += "\n\n";
			
			max++;
			mIndex++;
		}
		
		// Entries are separated by a blank line, and trimming drops the trailing pair.
		mRoll01Text.text = creditText.TrimEnd('\n');
		FadeInRoll01();
	}
	
	
	#endregion
	
	private void BeginRoll02()
	{
		mIndex = 0;
		
		SystemUtility.Deactivate( mRoll01Image );
		SystemUtility.Deactivate( mRoll01Text );
		
		// End position is the distance from the starting y, plus the heights of the four Roll02
		// elements, plus a 300 margin. For example, a start y of -500 with heights totalling 4000
		// gives 4800; at a step of 4 that takes (4800+500)/4 = 1325 frames.
		mMaxVerticalScrollValue = Mathf.Abs(mRoll02ScrollContent.localPosition.y);
		
		mMaxVerticalScrollValue += mRoll02Text1_1.rectTransform.sizeDelta.y;
		mMaxVerticalScrollValue += mRoll02Text1_2.rectTransform.sizeDelta.y;
		mMaxVerticalScrollValue += mRoll02Image.rectTransform.sizeDelta.y;
		mMaxVerticalScrollValue += mRoll02Text2.rectTransform.sizeDelta.y;
		
		mMaxVerticalScrollValue += ROLL02_MAX_VERTICAL_MARGIN_VALUE;
	}
	
	private void UpdateRoll02()
	{
		Vector3 scrollPos = mRoll02ScrollContent.localPosition;
		scrollPos.y += ROLL02_VERTICAL_STEP_VALUE;
		mRoll02ScrollContent.localPosition = scrollPos;
		
		if (mRoll02ScrollContent.localPosition.y >= mMaxVerticalScrollValue)
		{
			mStateMachine.ChangeState( State.End );
		}
	}

	private void End()
	{
		// Polled by the owner to learn the credits are over; no state has an update after this.
		IsRollEnd = true;
	}
	
	private void SetRoll01Alpha(float alpha_value)
	{
		Color col;
		if (mIsFadeImage)
		{
			col = mRoll01Image.color;
			col.a = alpha_value;
			mRoll01Image.color = col;
		}
		
		col = mRoll01Text.color;
		col.a = alpha_value;
		mRoll01Text.color = col;
	}
	
	private string GetTitleText(int title_text_id)
	{
		string titleStr = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(title_text_id);
		// A missing title text yields an empty string rather than an empty sized tag.
		if (string.IsNullOrEmpty(titleStr))
		{
			return string.Empty;
		}
		// Rich-text size tags render the title smaller than the names.
		return CREDIT_TITLE_PREFIX_TEXT + titleStr + CREDIT_TITLE_SUFFIX_TEXT;
	}
	
	private string GetRoll01CreditText(EndRoll01MasterModel data)
	{
		string str = string.Empty;
		
		// -1 marks an absent title or name; a title takes its own line above the name.
		if (data.TitleTextId != -1)
		{
			str += (GetTitleText(data.TitleTextId) + "\n");
		}
		
		if (data.NameTextId != -1)
		{
			str += SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(data.NameTextId);
		}
		
		return str;
	}
	
	private string GetRoll02AllCreditText()
	{
		string credit = string.Empty;
		for (int i = 0; i < mEndRoll02Datas.Length; i++)
		{
			if (mEndRoll02Datas[i].TitleTextId != -1)
			{
				credit += ("\n" + GetTitleText(mEndRoll02Datas[i].TitleTextId) + "\n");
			}
			if (mEndRoll02Datas[i].NameTextId != -1)
			{
				credit += (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mEndRoll02Datas[i].NameTextId) + "\n");
			}
		}
		
		return credit.Trim('\n');
	}
	
	//分割Text用
	private string GetRoll02CreditText(int start_index, int max_index)
	{
		string credit = string.Empty;
		// Both bounds are inclusive and the end is clipped to the array, so (0, 131) covers 132
		// entries and an oversized max_index is harmless.
		for (int i = start_index; i < mEndRoll02Datas.Length && i <= max_index; i++)
		{
			if (mEndRoll02Datas[i].TitleTextId != -1)
			{
				// Each title is preceded by a newline, leaving a blank line between sections; the
				// final Trim removes the extra newlines at both ends.
				credit += ("\n" + GetTitleText(mEndRoll02Datas[i].TitleTextId) + "\n");
			}
			if (mEndRoll02Datas[i].NameTextId != -1)
			{
				credit += (SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(mEndRoll02Datas[i].NameTextId) + "\n");
			}
		}
		
		return credit.Trim('\n');
	}
}
