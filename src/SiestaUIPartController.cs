/*
 * Lets the player choose an hour between a minimum and a maximum on an analogue clock. The hour
 * steps by one with left and right input or with clicks on the arrow objects. The selected time
 * changes at once and is what the submit callback receives. The displayed time runs toward it in
 * Update, five minutes per frame at 60 fps, and the hands are redrawn each frame. UpdateClock sets
 * the target, the arrow visibility, the label and the step direction; SetClockHandAngle turns a
 * time into hand rotations.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// 1日の睡眠する時間を選ぶUI制御
public class SiestaUIPartController : UIPartController, IPointerDownHandler {

	// 12時の位置
	const int ZERO_ANGLE_HOUR = 12;
	// 0分の位置
	const int ZERO_ANGLE_MINUTE = 60;
	// 360度
	const float LONG_HAND_MAX_ANGLE = 360.0f;
	// 30度
	const float SHORT_HAND_STEP_ANGLE = 30.0f;
	// 6度
	const float LONG_HAND_STEP_ANGLE = 6.0f;
	// 0.5度
	const float SHORT_HAND_MINUTE_STEP_ANGLE = 0.5f;

	// 5分置き
	const int STEP_MINUTE_VALUE = 5;

  // 入場アニメーション
  // 退場アニメーション
  static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_Siesta_01_01");
  static readonly int EXIT_ANIMATION_HASH = Animator.StringToHash("UI_Siesta_01_02");


  [SerializeField]
	Text mInfoText;

  [SerializeField]
  GameObject mSelectLeftArrowObject;

  [SerializeField]
  GameObject mSelectRightArrowObject;

  [SerializeField]
	Text mNumText;

  [SerializeField]
	Transform mClockShortHandTran;

  [SerializeField]
  Transform mClockLongHandTran;

  [SerializeField]
	Transform mButtonInfoRoot;

	// 選択可能な最小時間
	int mMinHour;
	// 選択可能な最大時間
	int mMaxHour;
	// 選択している時間
	int mSelectHour;
	// 選択している分
	int mSelectMinute;

	// 決定時のコールバック
	System.Action<int, int> mSubmitCallback;
	// キャンセル時のコールバック
	System.Action mCancelCallback;

	// 現在の時間
	int mCurrentHour;
	// 現在の分
	int mCurrentMinute;
	// フレーム毎の分増減値
	int mStepMinute;

	// ボタンインフォ
	public Transform ButtonInfoRoot{
		get { return mButtonInfoRoot; }
	}

	/// <summary>
	/// Both the displayed and the selected time start at min_hour:00, so the hands begin at rest on
	/// the minimum hour.
	/// </summary>
	public void Initialize(int min_hour, int max_hour, string info_text, System.Action<int, int> submit_callback, System.Action cancel_callback){
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );
		SetCloseAnimationHash( EXIT_ANIMATION_HASH );
		mMinHour = min_hour;
		mMaxHour = max_hour;

		mInfoText.text = info_text;

		mSubmitCallback = submit_callback;
		mCancelCallback = cancel_callback;

		mCurrentHour = mMinHour;
		mCurrentMinute = 0;
		UpdateClock( mCurrentHour, mCurrentMinute );
		SetClockHandAngle( mCurrentHour, mCurrentMinute );
	}

	public override void MoveLeftAction(){
		// Left and right reset the minutes to 0 and clamp the hour to the range mMinHour to
		// mMaxHour. At a limit, UpdateClock sees no change and returns false, which sets the
		// inherited sound-off flag.
		mIsCursorLeftSeOff = !UpdateClock( Mathf.Max( mSelectHour - 1, mMinHour ), 0 );
	}

	public override void MoveRightAction(){
		mIsCursorRightSeOff = !UpdateClock( Mathf.Min( mSelectHour + 1, mMaxHour ), 0 );
	}

	public override void SubmitAction(){
		if( mSubmitCallback != null ) {
			mSubmitCallback( mSelectHour, mSelectMinute );
		}
	}

	public override void CancelAction(){
		if( mCancelCallback != null ) {
			mCancelCallback();
		}
	}

	public void OnPointerDown( PointerEventData eventData ) {
		// Only the left button is handled. Other buttons return before the input is marked as
		// handled.
		if( eventData.button != PointerEventData.InputButton.Left ) {
			return;
		}

		// 操作ハンドリング
		SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

		// The object under the pointer decides the action. Clicks elsewhere are still reported to
		// InputManager but change nothing.
		GameObject target = eventData.pointerCurrentRaycast.gameObject;

		if( target == mSelectLeftArrowObject ) {
			MoveLeftAction();
		}else if( target == mSelectRightArrowObject ) {
			MoveRightAction();
		}
	}

	bool UpdateClock( int hour, int min ) {
		// Returns false and changes nothing when the requested time is already selected. Callers
		// use this to detect a refused move.
		if( mSelectHour == hour && mSelectMinute == min ) {
			return false;
		}

		mSelectHour = hour;
		mSelectMinute = min;

		// 矢印
		if( mSelectHour == mMinHour ) {
			// The arrow toward a limit is hidden while the selection sits on that limit. For
			// example, selecting mMaxHour hides the right arrow.
			SystemUtility.Deactivate( mSelectLeftArrowObject );
		}else{
			SystemUtility.Activate( mSelectLeftArrowObject );
		}

		if( mSelectHour == mMaxHour ) {
			SystemUtility.Deactivate( mSelectRightArrowObject );
		}else{
			SystemUtility.Activate( mSelectRightArrowObject );
		}

		// テキスト
		mNumText.text = string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1003_0005 ), mSelectHour, mSelectMinute );

		// The direction compares the displayed time with the new target: by minutes within the
		// same hour, otherwise by hours. If 3:40 is displayed, selecting 5:00 gives +5 and
		// selecting 2:00 gives -5.
		if( mCurrentHour == mSelectHour ) {
			mStepMinute = mCurrentMinute < mSelectMinute ? STEP_MINUTE_VALUE : -STEP_MINUTE_VALUE;
		}else{
			mStepMinute = mCurrentHour < mSelectHour ? STEP_MINUTE_VALUE : -STEP_MINUTE_VALUE;
		}

		return true;
	}

	// 針の角度設定
	void SetClockHandAngle( int hour, int min ) {

		// Hours are folded onto the 12-hour dial: 15 becomes 3, and 12 stays 12, which gives the
		// same angle as 0.
		if( hour > ZERO_ANGLE_HOUR ) {
			hour -= ZERO_ANGLE_HOUR;
		}

		// The hands turn about Z from the 12 o'clock position, so turning by 6*(60-min) matches
		// the minute position: 15 minutes gives 270. The hour hand turns 30 degrees per hour minus
		// 0.5 per minute, so 3:30 gives 30*9 - 15 = 255.
		float hand_angle_min = LONG_HAND_STEP_ANGLE * ( ZERO_ANGLE_MINUTE - min );
		float hand_angle_hour = SHORT_HAND_STEP_ANGLE * ( ZERO_ANGLE_HOUR - hour ) - SHORT_HAND_MINUTE_STEP_ANGLE * min; 

		mClockLongHandTran.localRotation = Quaternion.Euler( 0.0f, 0.0f, hand_angle_min );
		mClockShortHandTran.localRotation = Quaternion.Euler( 0.0f, 0.0f, hand_angle_hour );
	}

	// 更新
	void Update() {
		// Nothing happens once the displayed time equals the target. Otherwise the step is scaled
		// by frame time against 1/60 s and rounded: 5 minutes per frame at 60 fps, 10 at 30 fps,
		// and 0 on a very short frame.
		if( mCurrentHour == mSelectHour && mCurrentMinute == mSelectMinute ) {
			return;
		}

		// 分加算
		mCurrentMinute += Mathf.RoundToInt( mStepMinute * ( Time.deltaTime / ( 1.0f / 60.0f ) ) );

		// Going forward past MAX_MINUTES moves to the next hour. At the target hour the minutes
		// snap to 0 so the animation ends exactly on the hour; otherwise the overflow carries
		// over.
		if( mCurrentMinute >= Define.Time.MAX_MINUTES ) {
			// 時加算
			mCurrentHour++;

			if( mCurrentHour == mSelectHour ) {
				mCurrentMinute = 0;
			}else{
				mCurrentMinute -= Define.Time.MAX_MINUTES;
			}
		}else if( mCurrentMinute <= -1) {
			// Going backward below zero wraps the minutes by MAX_MINUTES and moves back one hour.
			// At the target hour they snap to 0 instead, which ends the animation because every
			// target set here has minute 0.
			if( mCurrentHour == mSelectHour ) {
				mCurrentMinute = 0;
			}else{
				// 時減少
				mCurrentMinute += Define.Time.MAX_MINUTES;
				mCurrentHour--;
			}
		}

		SetClockHandAngle( mCurrentHour, mCurrentMinute );
	}
}
