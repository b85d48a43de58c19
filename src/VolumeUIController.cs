/*
 * Runs the volume settings screen. Initialize snapshots the current volumes, creates the volume
 * part and three button guides. InputButtonDownCallback then handles one button per press,
 * checking submit, cancel and test voice in that order. Submit leaves and saves; cancel asks for
 * confirmation and restores the snapshot if confirmed. The test voice is rate-limited by a timer
 * that Update advances each frame.
 */
using Rewired;

//========================================
// 音量調整シーンのUIController
//========================================

public class VolumeUIController : UIController {
	/// <summary>
	/// 音量調整の制御クラス
	/// </summary>
	private ButtonInfoUIPartController mButtonInfo = null;
	private VolumeUIPartController mVolumeUIPartController = null;

	private float[] mArrayVolumeOld = null;
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void Initialize ( UIArgument arg ) {
		// The volumes are copied element by element into a new array, so later in-place changes to
		// Option.ArrayVolume do not reach the snapshot that cancel restores.
		mArrayVolumeOld = new float[SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume.Length];
		for( int i = 0; i < mArrayVolumeOld.Length; ++i ){
			mArrayVolumeOld[i] = SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[i];
		}

		mVolumeUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Volume, transform ) as VolumeUIPartController;
		if( mVolumeUIPartController != null ){
			mVolumeUIPartController.Initialize();
		}

		AttachUIParts( mVolumeUIPartController );
		RegisterActionTargetUIPart( mVolumeUIPartController );

		#region ボタン表示
		// 戻る
		ButtonInfoUIPartController btn = SingletonMonoBehaviour<UIFactory>.Instance.Create (
			Define.UI.PartTypeEnum.ButtonInfo,
			mVolumeUIPartController.GetButtonInfoRoot()
		) as ButtonInfoUIPartController;
		if (btn != null) {
			btn.Initialize ();
		}

		AttachUIParts( btn );
		btn.SetInfo( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.Common.ID_0000_0002), SUBMIT_BUTTON);

		ButtonInfoUIPartController btn2 = SingletonMonoBehaviour<UIFactory>.Instance.Create (
			Define.UI.PartTypeEnum.ButtonInfo,
			mVolumeUIPartController.GetButtonInfoRoot()
		) as ButtonInfoUIPartController;
		if (btn2 != null) {
			btn2.Initialize ();
		}

		AttachUIParts( btn2 );
		btn2.SetInfo( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.Common.ID_0000_0003), CANCEL_BUTTON);

		// テストボイス
		ButtonInfoUIPartController btn3 = SingletonMonoBehaviour<UIFactory>.Instance.Create (
			Define.UI.PartTypeEnum.ButtonInfo,
			mVolumeUIPartController.GetButtonInfoRoot()
		) as ButtonInfoUIPartController;
		if (btn3 != null) {
			btn3.Initialize ();
		}

		AttachUIParts( btn3 );
		// Button id 10 labels the test-voice row and is the same id that InputButtonDownCallback
		// checks before playing the voice.
		btn3.SetInfo( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.UI.ID_1208_0004), 10 );
		#endregion // ボタン表示
	}

	private readonly float VOICE_INTERVAL = 3.0f;
	private bool mCanPlayVoice = true;
	WaitTimer mVoiceIntervalTimer = new WaitTimer();

	/// <summary>
	/// デバイスの入力で押されたボタンが通知される
	/// </summary>
	/// <param name="buttons">押されたボタンのIdの集合体</param>
	public override void InputButtonDownCallback( InputButtonModel buttons )
	{
		// 決定ボタンが押されたら
		if( buttons.Has( SUBMIT_BUTTON ) ){
			// 戻る
			SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
			// The screen is popped first and the option model saved afterwards, keeping whatever
			// volumes were set.
			SingletonMonoBehaviour<UserManager>.Instance.TrySaveOptionModel();
		}
		// キャンセルボタンが押されたら
		else if( buttons.Has( CANCEL_BUTTON ) ){
			TextDialogUIController.Argument arg = new TextDialogUIController.Argument(
				SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText((Define.Text.UI.ID_1208_0005)),
				new string[] {
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.Common.ID_0000_0000 ),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText ( Define.Text.Common.ID_0000_0001 )
				},
				//　決定すれば、戻る
				()=>{
					// Two Pops remove two UI layers, the confirmation dialog and the volume screen
					// beneath it; the snapshot array then replaces the option's volume array,
					// discarding the changes.
					SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
					SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
					// 音量変更を戻す
					SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume = mArrayVolumeOld;
				},
				//　キャンセルすれば、何もしない
				()=>{
					// Declining only closes the dialog and leaves the edited volumes in place.
					SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
				}
			);

			SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TextDialog, arg );
		}
		else if( mCanPlayVoice && buttons.Has( 10 ) ){
			SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice( Define.Sound.TEST_VOICE_ID );
			mCanPlayVoice = false;
			// mCanPlayVoice is cleared before the timer starts and set back by its callback, so
			// extra presses of button 10 are ignored for VOICE_INTERVAL, 3 seconds.
			mVoiceIntervalTimer.Start( VOICE_INTERVAL, () => { mCanPlayVoice = true; } );
		}
	}

	void Update(){
		mVoiceIntervalTimer.Update();
	}
}
