/*
 * Loading screen that plays open and close animations, shows a text picked at random from a fixed
 * ID range that changes every TEXT_CHANGE_INTERVAL seconds, and fills a progress gauge. SetOpen
 * and SetClose each store a completion callback, and Update fires that callback once the matching
 * animation state has played to its end. Starting one animation while the other's callback is
 * still pending fires the pending callback at once, so neither callback is dropped.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ロード進捗画面
/// </summary>
public class LoadingWindowUIPartController : UIPartController
{
	private const float TEXT_CHANGE_INTERVAL = 6.0f;

	private static readonly int OPEN_ANIMATION_HASH = Animator.StringToHash( "UI_Loading_01_01" );
	private static readonly int CLOSE_ANIMATION_HASH = Animator.StringToHash( "UI_Loading_01_02" );

	[SerializeField] private Animator mAnimator = null;
	[SerializeField] private Text mText = null;

	private int mSelectedTextId;

	[SerializeField] private Image mSpriteGauge = null;

	/// <summary>
	/// True means no open callback is waiting; SetOpen sets it false and it turns true again once
	/// the callback has fired.
	/// </summary>
	private bool mIsOpenedCallbackCompleted = true;
	private System.Action mOpenedCallback = null;
	private bool mIsClosedCallbackCompleted = true;
	private System.Action mClosedCallback = null;

	private float mTimeCount = 0.0f;


	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="ended_callback"></param>
	public void SetOpen( System.Action ended_callback = null )
	{
		mAnimator.Play( OPEN_ANIMATION_HASH );
		mOpenedCallback = ended_callback;
		mIsOpenedCallbackCompleted = false;
		// The close animation is being replaced before Update could see it finish, so its callback
		// runs here instead.
		if ( mIsClosedCallbackCompleted == false )
		{
			mIsClosedCallbackCompleted = true;
			if ( mClosedCallback != null )
			{
				mClosedCallback();
				mClosedCallback = null;
			}
		}
		mSelectedTextId = UnityEngine.Random.Range( Define.Text.UI.ID_1001_0001, Define.Text.UI.ID_1001_0050 );
		mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( mSelectedTextId );
		// Restarts the timer so the new text stays up for a full interval.
		mTimeCount = 0.0f;
	}


	/// <summary>
	/// 閉じる
	/// </summary>
	/// <param name="ended_callback"></param>
	public void SetClose( System.Action ended_callback = null )
	{
		mAnimator.Play( CLOSE_ANIMATION_HASH );
		mClosedCallback = ended_callback;
		mIsClosedCallbackCompleted = false;
		// Mirror of SetOpen: an open callback that is still pending fires now, because the open
		// animation is being cut short.
		if ( mIsOpenedCallbackCompleted == false )
		{
			mIsOpenedCallbackCompleted = true;
			if ( mOpenedCallback != null )
			{
				mOpenedCallback();
				mOpenedCallback = null;
			}
		}
	}


	/// <summary>
	/// ゲージの値を設定する
	/// </summary>
	/// <param name="current">現在の値</param>
	/// <param name="max">最大値</param>
	public void SetGaugeValue( int current, int max )
	{
		if ( mSpriteGauge == null )
		{
			return;
		}
		// A zero or negative max shows an empty gauge instead of dividing by it.
		if ( max <= 0 )
		{
			mSpriteGauge.fillAmount = 0.0f;
			return;
		}
		// Example: current 3 and max 4 gives 0.75; current equal to max gives exactly 1.
		mSpriteGauge.fillAmount = ( current == max ) ? 1.0f : ( ( float )current / max );
	}


	/// <summary>
	/// 毎フレームのアップデート
	/// </summary>
	void Update()
	{
		mTimeCount += Time.deltaTime;
		if ( mTimeCount >= TEXT_CHANGE_INTERVAL )
		{
			mTimeCount = 0.0f;
			int oldSelectedTextId = mSelectedTextId;
			// Re-rolls until the ID differs from the one shown, so each change displays a
			// different text.
			while ( mSelectedTextId == oldSelectedTextId )
			{
				mSelectedTextId = Random.Range( Define.Text.UI.ID_1001_0001, Define.Text.UI.ID_1001_0050 + 1 );
			}
			mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( mSelectedTextId );
		}
		// A normalizedTime of 1 or more means the current state has played through once; the state
		// names and completed flags make sure each callback fires only once, for the animation it
		// belongs to.
		if ( mAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f )
		{
			if ( mAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "UI_Loading_01_01" ) && mIsOpenedCallbackCompleted == false )
			{
				if ( mOpenedCallback != null )
				{
					mOpenedCallback();
				}
				mOpenedCallback = null;
				mIsOpenedCallbackCompleted = true;
			}
			if ( mAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "UI_Loading_01_02" ) && mIsClosedCallbackCompleted == false )
			{
				if ( mClosedCallback != null )
				{
					mClosedCallback();
				}
				mClosedCallback = null;
				mIsClosedCallbackCompleted = true;
			}
		}
	}

}
