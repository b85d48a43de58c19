/*
 * Plays a mini-game countdown and an end or next-round banner on one Animator. Initialize sets the
 * open and close animation hashes and the start text, and the remaining methods pick the banner
 * text, play animations and pause or resume the Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownUIPartController : UIPartController
{
	private static readonly int COUNTDOWN_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_CountDown_01_01");
	private static readonly int END_MINIGAME_ANIMATION_HASH = Animator.StringToHash("UI_MiniGame_CountDown_01_02");

	[SerializeField]
	private Animator mAnimator;
	[SerializeField]
	private Text mEndText;
	[SerializeField]
	private Text mStartText;

	public void Initialize()
	{
		SetOpenAnimationHash(COUNTDOWN_ANIMATION_HASH);
		SetCloseAnimationHash(END_MINIGAME_ANIMATION_HASH);
		mStartText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0005);
	}

	public void StartMiniGame()
	{
		mAnimator.Play(COUNTDOWN_ANIMATION_HASH);
	}

	public void EndMiniGame(bool is_bugrace = false)
	{
		if (is_bugrace)
		{
			mEndText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0001);
		}
		else
		{
			mEndText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1405_0000);
		}

		// Playing from normalized time 0 on layer 0 restarts the animation even when it is already
		// the current state, so NextRound can replay the banner every round.
		mAnimator.Play(END_MINIGAME_ANIMATION_HASH, 0, 0f);
	}

	public void NextRound()
	{
		mEndText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1403_0002);
		mAnimator.Play(END_MINIGAME_ANIMATION_HASH, 0, 0f);
	}

	/// <summary>
	/// This reads whatever state layer 0 is currently in, so after EndMiniGame or NextRound it
	/// reports on that animation rather than the countdown.
	/// </summary>
	public bool IsCountDownEnd()
	{
		return mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
	}

	public void StopAnimation()
	{
		// Speed 0 freezes normalizedTime, so IsCountDownEnd keeps returning the same result until
		// MoveAnimation restores speed 1.
		mAnimator.speed = 0f;
	}

	public void MoveAnimation()
	{
		mAnimator.speed = 1f;
	}
}
