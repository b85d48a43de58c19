/*
 * Shows a minigame timer: float seconds become a minutes'seconds"hundredths string written to both
 * the normal and bonus timer texts, and a best record uses the same format. Initialize must run
 * before the other calls. It creates the StringBuilder used by UpdateTimer and finds the
 * EventHandleableAnimator used by the bonus animations. It also hides the bonus point objects and
 * fills the title texts. BonusStartAnimation hands AnimationEndCallback to that animator, which
 * switches to the loop animation once the start animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class TimerUIPartController : UIPartController
{
	[SerializeField]
	private Animator mAnimator = null;

	[SerializeField]
	private Text mNormalTimerText = null;

	[SerializeField]
	private Text mBonusTimerText = null;

	[SerializeField]
	private GameObject[] mBonusPointObjects = null;

	[SerializeField]
	private GameObject mBonusPointObject = null;

	[SerializeField]
	private Text mBestRecordText = null;

	[SerializeField]
	private Text mBestRecordSubjectText = null;
	[SerializeField]
	private Text[] mTimerTitleTexts = null;
	[SerializeField]
	private Text mBonusTimerTitleText = null;

	/// <summary>
	/// Hashed once per class; the three idle hashes serve both as open animation hashes in
	/// Initialize and as states played directly on mAnimator.
	/// </summary>
	private static readonly int BONUS_START_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_01");
	private static readonly int BONUS_ROOP_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_02");
	private static readonly int BONUS_END_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_03");
	private static readonly int SHOOTING_IDLE_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_04");
	private static readonly int BUGRACE_IDLE_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_05");
	private static readonly int WATERMELON_IDLE_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_Time_01_06");

	private EventHandleableAnimator mEventHandleableAnimator;

	private StringBuilder mStringBuilder;

	public void Initialize(Define.MiniGameCommon.MiniGameEnum minigame, bool is_show_bestrecord = true)
	{
		switch (minigame)
		{
			case Define.MiniGameCommon.MiniGameEnum.BugRace:
			case Define.MiniGameCommon.MiniGameEnum.HorseRace:
				// BugRace and HorseRace use the bug race idle only when the best record is shown,
				// and the watermelon idle otherwise; the default case sets no open animation hash.
				SetOpenAnimationHash(is_show_bestrecord ? BUGRACE_IDLE_ANIMATION_HASH : WATERMELON_IDLE_ANIMATION_HASH);
				break;
			case Define.MiniGameCommon.MiniGameEnum.Shooting:
				SetOpenAnimationHash(SHOOTING_IDLE_ANIMATION_HASH);
				break;
			case Define.MiniGameCommon.MiniGameEnum.Watermelon:
				SetOpenAnimationHash(WATERMELON_IDLE_ANIMATION_HASH);
				break;
			default:
				break;
		}

		// Bonus points start hidden; SetActiveBonusObject turns them on later.
		for (int i = 0; i < mBonusPointObjects.Length; i++)
		{
			SystemUtility.Deactivate(mBonusPointObjects[i]);
		}

		mEventHandleableAnimator = base.gameObject.GetComponentInChildren<EventHandleableAnimator>();

		mStringBuilder = new StringBuilder();

		mBestRecordSubjectText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0006);
		mBonusTimerTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0008);
		for (int i = 0; i < mTimerTitleTexts.Length; i++)
		{
			mTimerTitleTexts[i].text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0007);
		}
	}

	public void UpdateTimer(float time)
	{
		int minute = 0;
		int second = 0;
		float millisecond = 0;

		if (time >= 60.0f)
		{
			// The cast binds before the division, so this is integer division: 75.25 gives minute
			// 1, second 75 - 60 = 15 and (75.25 % 1) * 100 = 25 hundredths, shown as 01'15"25.
			minute = (int)time / 60;
			second = (int)time - (60 * minute);
			millisecond = (time % 1) * 100;
			millisecond = Mathf.Floor(millisecond);
		}
		else
		{
			second = (int)time;
			millisecond = (time % 1) * 100;
			millisecond = Mathf.Floor(millisecond);
		}

		// Zero and negative times print as 00'00"00; without this, a time of -0.5 would give -50
		// hundredths.
		if (time <= 0.0f)
		{
			minute = second = 0;
			millisecond = 0;
		}

		mStringBuilder.Length = 0;
		// Both timer texts receive the same string; "00" pads to two digits but does not truncate,
		// so 100 minutes prints as 100.
		mStringBuilder.AppendFormat("{0}{1}{2}{3}{4}", minute.ToString("00"), "'", second.ToString("00"), "\"", millisecond.ToString("00"));

		mNormalTimerText.text = mStringBuilder.ToString();

		mStringBuilder.Length = 0;
		mStringBuilder.AppendFormat("{0}{1}{2}{3}{4}", minute.ToString("00"), "'", second.ToString("00"), "\"", millisecond.ToString("00"));

		mBonusTimerText.text = mStringBuilder.ToString();
	}

	public void BonusStartAnimation()
	{
		mEventHandleableAnimator.Play(BONUS_START_ANIMATION_HASH, AnimationEndCallback);
	}

	public void BonusEndAnimation()
	{
		mEventHandleableAnimator.Play(BONUS_END_ANIMATION_HASH);
	}

	public void SetActiveBonusObject(int active_num)
	{
		// Only turns objects on, the first active_num of them, which must not exceed
		// mBonusPointObjects.Length; lowering the count needs ResetBonusObject first.
		for (int i = 0; i < active_num; i++)
		{
			SystemUtility.Activate(mBonusPointObjects[i]);
		}
	}

	public void ResetBonusObject()
	{
		for (int i = 0; i < mBonusPointObjects.Length; i++)
		{
			SystemUtility.Deactivate(mBonusPointObjects[i]);
		}
	}

	public void BugRaceAnimation()
	{
		// Plays on the serialized mAnimator directly, not through the EventHandleableAnimator used
		// for the bonus animations.
		mAnimator.Play(BUGRACE_IDLE_ANIMATION_HASH);
	}

	public void ShootingAnimation()
	{
		mAnimator.Play(SHOOTING_IDLE_ANIMATION_HASH);
	}

	public void SetBestRecord(float time)
	{
		int minute = 0;
		int second = 0;
		float millisecond = 0;

		if (time >= 60.0f)
		{
			minute = (int)time / 60;
			second = (int)time - (60 * minute);
			millisecond = (time % 1) * 100;
			millisecond = Mathf.Floor(millisecond);
		}
		else
		{
			second = (int)time;
			millisecond = (time % 1) * 100;
			millisecond = Mathf.Floor(millisecond);
		}

		if (time <= 0.0f)
		{
			minute = second = 0;
			millisecond = 0;
		}

		// Same split and zero clamp as UpdateTimer, built by string concatenation instead of the
		// shared StringBuilder.
		mBestRecordText.text = minute.ToString("00") + "'" + second.ToString("00") + "\"" + millisecond.ToString("00");
	}

	private void AnimationEndCallback()
	{
		// Runs when the bonus start animation ends and keeps the bonus display in its loop
		// animation until BonusEndAnimation plays.
		mEventHandleableAnimator.Play(BONUS_ROOP_ANIMATION_HASH);
	}
}
