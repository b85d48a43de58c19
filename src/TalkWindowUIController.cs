using UnityEngine;

/// <summary>
/// 会話ウインドウ.
/// </summary>
public class TalkWindowUIController : UIController {

	/// <summary>
	/// アタッチしている会話ウインドウのアイテム.
	/// </summary>
	private TalkWindowUIPartController mTalkWindow = null;

	/// <summary>
	/// ウィンドウのサイズ.
	/// </summary>
	/// <value>The size.</value>
	public Vector2 Size {
		get {
			// Returns zero when no window part exists, which happens when Initialize got a null
			// argument or the factory did not produce a TalkWindowUIPartController.
			return mTalkWindow != null ? mTalkWindow.Size : Vector2.zero;
		}
	}

	/// <summary>
	/// ウィンドウのローカル座標.
	/// </summary>
	/// <value>The local position.</value>
	public Vector3 LocalPosition {
		get {
			// Falls back to the origin under the same conditions as Size, so callers positioning
			// against it get a zero offset rather than an exception.
			return mTalkWindow != null ? mTalkWindow.transform.localPosition : Vector3.zero;
		}
	}

	/// <summary>
	/// 開かれているか.
	/// </summary>
	/// <value><c>true</c> if this instance is opened; otherwise, <c>false</c>.</value>
	public bool IsOpened {
		get {
			// Unlike Size and LocalPosition this has no null check, so it throws if read before
			// Initialize has created the part or after a null argument.
			return mTalkWindow.IsOpened();
		}
	}

	#region Virtual Methods

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void Initialize(UIArgument arg) {
		// With a null argument no part is created at all, leaving mTalkWindow null and every
		// accessor in its fallback state.
		if (arg == null) {
			return;
		}

		// The part is created and attached even when the argument is not a
		// TalkWindowUIController.Argument; in that case it stays attached but uninitialised.
		mTalkWindow = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.TalkWindow, transform) as TalkWindowUIPartController;
		AttachUIParts(mTalkWindow);

		Argument a = arg as Argument;
		if (a != null && mTalkWindow != null) {
			mTalkWindow.Initialize(a.TalkerName,
				                   a.TalkText,
				                   a.TalkerLikabilityDegreeRate,
				                   a.WindowType,
				                   a.LocationType,
								   a.Time,
								   a.Node,
								   a.GetCompletedCallback(),
				                   a.IsAutoDestroy,
				                   a.IsBgMask,
				                   a.BgMaskFadeStartTime,
				                   a.BgMaskFadeEndTime,
				                   a.IsShowChoiceImmidiately,
								   a.WindowScale);
		}
	}

	/// <summary>
	/// 入力ボタン押下.
	/// </summary>
	/// <param name="buttons">Buttons.</param>
	public override void InputButtonDownCallback(InputButtonModel buttons) {
		// Both submit and cancel advance the window in the same way, so a cancel press cannot be
		// used to close or skip it differently.
		if (mTalkWindow != null && buttons.Has(new int[] { SUBMIT_BUTTON, CANCEL_BUTTON })) {
			mTalkWindow.SubmitAction();
		}
	}

	#endregion // Virtual Methods

	/// <summary>
	/// 強制終了.
	/// </summary>
	public void ForceExit() {
		if (mTalkWindow != null) {
			// Does nothing if the window was never created, so it is harmless to call before or
			// without Initialize.
			mTalkWindow.ForceExit();
		}
	}

	/// <summary>
	/// 会話ウインドウの引数.
	/// </summary>
	public class Argument : UIArgument {

		/// <summary>
		/// 完了時のコールバック.
		/// </summary>
		private System.Action mCompletedCallback = null;


		#region Accessor

		/// <summary>
		/// 会話パートナー名.
		/// </summary>
		/// <value>The name of the talker.</value>
		public string TalkerName { get; private set; }

		/// <summary>
		/// 会話テキスト.
		/// </summary>
		/// <value>The talk text.</value>
		public string TalkText { get; private set; }

		/// <summary>
		/// 会話パートナーの好感度レート.
		/// </summary>
		/// <value>The talker likability degree rate.</value>
		public int TalkerLikabilityDegreeRate { get; private set; }

		/// <summary>
		/// ウインドウの見た目のタイプ.
		/// </summary>
		/// <value>The type of the window.</value>
		public Define.UI.Talk.WindowTypeEnum WindowType { get; private set; }

		/// <summary>
		/// ウインドウの出現位置タイプ.
		/// </summary>
		/// <value>The type of the location.</value>
		public Define.UI.Talk.WindowLocationTypeEnum LocationType { get; private set; }

		/// <summary>
		/// 表示位置基準のTransform.
		/// </summary>
		/// <value>The transform.</value>
		public Transform Node { get; private set; }


		/// <summary>
		/// 完了時のコールバック.
		/// </summary>
		/// <returns>The callback.</returns>
		public System.Action GetCompletedCallback() { return mCompletedCallback; }

		/// <summary>
		/// 表示時間.
		/// </summary>
		/// <value>The time.</value>
		public float Time { get; private set; }

		/// <summary>
		/// 完了時に自分を破棄するか.
		/// </summary>
		/// <value><c>true</c> if this instance is auto destroy; otherwise, <c>false</c>.</value>
		public bool IsAutoDestroy { get; private set; }

		/// <summary>
		/// 背景にマスクを入れるかどうか
		/// </summary>
		public bool IsBgMask { get; private set; }

		/// <summary>
		/// 背景マスクのフェード開始時間
		/// </summary>
		public float BgMaskFadeStartTime { get; private set; }

		/// <summary>
		/// 背景マスクのフェード終了時間
		/// </summary>
		public float BgMaskFadeEndTime { get; private set; }

		/// <summary>
		/// 返答なしの時に選択肢を即表示するかどうか
		/// </summary>
		public bool IsShowChoiceImmidiately { get; private set; }

		/// <summary>
		/// ウィンドウの大きさ
		/// </summary>
		public float WindowScale { get; private set; }

		#endregion // Accessor

		#region Constructor

		/// <summary>
		/// トークウィンドウの初期化.
		/// </summary>
		/// <param name="talker_name">Talker_name.</param>
		/// <param name="talk_text">Talk_text.</param>
		/// <param name="talker_likability_degree_rate">Talker_likability_degree_rate.</param>
		/// <param name="window_type">Window_type.</param>
		/// <param name="location_type">Location_type.</param>
		public Argument(string talker_name,
			            string talk_text,
			            int talker_likability_degree_rate,
			            Define.UI.Talk.WindowTypeEnum window_type,
			            Define.UI.Talk.WindowLocationTypeEnum location_type,
						Transform node,
			            System.Action completed_callback,
			            float time = 0.0f,
			            bool is_auto_destroy = false,
						bool is_bg_mask = false,
						float bg_mask_fade_start = 0.0f,
						float bg_mask_fade_end = 0.0f,
						bool is_show_choice_immidiately = false,
						float window_scale = 1.0f) {

			TalkerName = talker_name;
			TalkText = talk_text;
			TalkerLikabilityDegreeRate = talker_likability_degree_rate;
			WindowType = window_type;
			LocationType = location_type;
			Node = node;
			// The callback is kept private and exposed only through GetCompletedCallback, so it
			// can be read but not replaced after construction; it may be null.
			mCompletedCallback = completed_callback;
			// Time defaults to 0, and WindowScale defaults to 1, which leaves the window at its
			// normal size.
			Time = time;
			IsAutoDestroy = is_auto_destroy;
			IsBgMask = is_bg_mask;
			BgMaskFadeStartTime = bg_mask_fade_start;
			BgMaskFadeEndTime = bg_mask_fade_end;
			IsShowChoiceImmidiately = is_show_choice_immidiately;
			WindowScale = window_scale;
		}

		#endregion // Constructor
	}
}
