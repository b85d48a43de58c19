/*
 * Gathers player input each frame through Rewired player 0 and passes it to subscribers through
 * events. Update first rebuilds the frame state in UpdateInputs: the stick vectors and three
 * button sets (held, pressed this frame, released this frame), mapped from the user's key settings
 * across gamepad, keyboard and mouse. It then handles Alt+Return and cursor visibility, raises the
 * button and stick events, and last clears the one-frame state, which is the handled flags and the
 * forced raw inputs. A counter blocks all of this while any caller has disabled input, and
 * DisposeAtScene drops every event subscriber.
 */
using System;
using UnityEngine;
using Rewired;

/// <summary>
/// Inputクラス
/// </summary>
public class InputManager : SingletonMonoBehaviour<InputManager>, IDontDestroy
{
	//=========================================================================
	// 定数
	//=========================================================================
	//=========================================================================
	// 変数(const).
	private int mEnabledInputCount; // 入力可能数
	/// <summary>
	/// Rewired player 0, set in Start; most queries below go through it and need Start to have run
	/// first.
	/// </summary>
	private Player mMainPlayer; // メインのプレイヤー
	/// <summary>
	/// UpdateInputs skips keyboard mappings while this is set, and the end of Update clears it, so
	/// only a call made between two Updates affects the next frame.
	/// </summary>
	private bool mIsHandledKeyboardInput; // キーボード入力は処理済みかどうか
	/// <summary>
	/// Same one-frame rule as the keyboard flag, applied to mouse mappings.
	/// </summary>
	private bool mIsHandledMouseInput; // マウス入力は処理済みかどうか
	/// <summary>
	/// Set by ForceRawInputButtonDown and cleared at the end of each enabled Update; while it is
	/// set, the listed keys read as pressed and held, and their release is ignored.
	/// </summary>
	private KeyCode[] mForceInputKeyCodes; // 強制的に下げた扱いにするキーコード配列
	/// <summary>
	/// Same role as the forced key codes, for gamepad button element ids.
	/// </summary>
	private int[] mForceInputButtonElementIds; // 強制的に下げた扱いにするボタン要素ID配列
	/// <summary>
	/// Mouse position from the previous UpdateInputs, compared with MousePosition by IsMouseMoved.
	/// </summary>
	private Vector2 mOldMousePosition; // 前のマウス座標

	// 変数.
	private Vector2 mLStickInput = Vector2.zero; // L入力
	private Vector2 mRStickInput = Vector2.zero; // R入力
	/// <summary>
	/// Stick values from the previous enabled frame; the release events fire when the current value
	/// is inside the margin but this one was outside it.
	/// </summary>
	private Vector2 mLStickOldInput = Vector2.zero; // L過去入力
	private Vector2 mRStickOldInput = Vector2.zero; // R過去入力
	/// <summary>
	/// Actions held this frame; each of the three button sets is cleared and refilled by
	/// UpdateInputs.
	/// </summary>
	private InputButtonModel mInputButton = default(InputButtonModel); // 通常入力ボタンデータ
	private InputButtonModel mInputButtonDown = default(InputButtonModel); // 下降入力ボタンデータ
	private InputButtonModel mInputButtonUp = default(InputButtonModel); // 上昇入力ボタンデータ
	//=========================================================================
	//=========================================================================
	// コールバック
	//=========================================================================
	//=========================================================================
	/// <summary>
	/// [コールバック]入力ボタン下降時に行う処理を登録する
	/// </summary>
	public event Action<InputButtonModel> InputButtonDownCallback;

	/// <summary>
	/// [コールバック]入力ボタン押下時に行う処理を登録する
	/// </summary>
	public event Action<InputButtonModel> InputButtonCallback;

	/// <summary>
	/// [コールバック]入力ボタン上昇時に行う処理を登録する
	/// </summary>
	public event Action<InputButtonModel> InputButtonUpCallback;

	/// <summary>
	/// [コールバック]スティックL入力時に行う処理を登録する
	/// </summary>
	public event Action<Vector2> InputAnalogStickLCallback;

	/// <summary>
	/// [コールバック]L入力終了時に行う処理を登録する
	/// </summary>
	public event Action InputAnalogStickLReleaseCallback;

	/// <summary>
	/// [コールバック]スティックR入力時に行う処理を登録する
	/// </summary>
	public event Action<Vector2> InputAnalogStickRCallback;

	/// <summary>
	/// [コールバック]R入力終了時に行う処理を登録する
	/// </summary>
	public event Action InputAnalogStickRReleaseCallback;
	//=========================================================================
	//=========================================================================
	// プロパティ
	//=========================================================================
	//=========================================================================
	// Get/Setter.
	//=========================================================================
	// Get.
	public Vector2 MousePosition { get; private set; } // マウス座標
	/// <summary>
	/// Compares positions from the last two UpdateInputs calls, so it keeps its last value while
	/// input is disabled.
	/// </summary>
	public bool IsMouseMoved { get { return mOldMousePosition != MousePosition; } } // マウスが移動したか
	//=========================================================================
	//=========================================================================
	// Public.
	//=========================================================================
	public void Dispose()
	{
		// コールバック.
		InputButtonDownCallback = null;
		// Nulling each event drops every subscriber at once; the stick and button state of this
		// instance is left as it is.
		InputButtonCallback = null;
		InputButtonUpCallback = null;
		InputAnalogStickLCallback = null;
		InputAnalogStickLReleaseCallback = null;
		InputAnalogStickRCallback = null;
		InputAnalogStickRReleaseCallback = null;
	}

	//=========================================================================
	/// <summary>
	/// 入力可能状態にする
	/// </summary>
	public void EnableInput()
	{
		// Input is blocked by a nesting count: each DisableInput adds one, each EnableInput
		// removes one, and input resumes only at zero; for example, two DisableInput calls need
		// two EnableInput calls.
		mEnabledInputCount -= 1;

		if (mEnabledInputCount < 0)
		{
			// Clamping stops an extra EnableInput from driving the count negative, which would
			// leave CanInput false.
			mEnabledInputCount = 0;
		}
	}

	//=========================================================================
	/// <summary>
	/// 入力不可状態にする
	/// </summary>
	public void DisableInput()
	{
		mEnabledInputCount += 1;
	}

	//=========================================================================
	/// <summary>
	/// 入力を行っていいかどうか
	/// </summary>
	/// <returns>入力を行っていいか</returns>
	public bool CanInput()
	{
		// Update returns early when this is false, so no events fire and no one-frame state is
		// cleared.
		return mEnabledInputCount == 0;
	}

	//=========================================================================
	/// <summary>
	/// 強制的に下げられた扱いにする
	/// </summary>
	///  <param name="action_button">強制的に下げた扱いにする入力ボタン</param>
	public void ForceInputButtonDown(int action_button)
	{
		// 入力ボタンを記録しておく
		mInputButtonDown.On(action_button);
		// Invoked only when a handler is registered. The forced
		// button is added to this frame's down data, which the next UpdateInputs clears.
		if (InputButtonDownCallback != null)
		{
			InputButtonDownCallback(mInputButtonDown);
		}
	}

	//=========================================================================
	/// <summary>
	/// 強制的に下げられた扱いにする
	/// </summary>
	///  <param name="action_buttons">強制的に下げた扱いにする入力ボタン</param>
	public void ForceInputButtonDown(int[] action_buttons)
	{
		// Every listed action is marked down before the event fires, so the handler sees them
		// together in one call; an empty array still fires the event with the current down set.
		for (int i = 0; i < action_buttons.Length; i++)
		{
			// 入力ボタンを記録しておく
			mInputButtonDown.On(action_buttons[i]);
		}
		if (InputButtonDownCallback != null)
		{
			InputButtonDownCallback(mInputButtonDown);
		}
	}

	//=========================================================================
	/// <summary>
	/// 強制的に下げられた扱いにする
	/// </summary>
	/// <param name="key_codes">強制的に下げられた扱いにするキーコード</param>
	/// <param name="button_element_ids">強制的に下げられた扱いにするボタン要素ID</param>
	public void ForceRawInputButtonDown(KeyCode[] key_codes, int[] button_element_ids)
	{
		// The arrays are kept by reference, not copied, and last until Update clears them at its
		// end.
		mForceInputKeyCodes = key_codes;
		mForceInputButtonElementIds = button_element_ids;
	}

	//=========================================================================
	/// <summary>
	/// Inputボタンの押下(Rewiredから入力を取得する)
	/// </summary>
	/// <param name="action_element_id">アクション要素ID</param>
	/// <returns>入力ボタンが入力されているかどうか</returns>
	public bool IsActionElementDown(int action_element_id)
	{
		// Uses GetButton, so this is true on every frame the action is held, not only the first.
		return mMainPlayer.GetButton(action_element_id);
	}

	//=========================================================================
	/// <summary>
	/// キーボードの入力を処理済みにする
	/// </summary>
	public void HandledKeyboardInput()
	{
		mIsHandledKeyboardInput = true;
	}

	//=========================================================================
	/// <summary>
	/// マウスの入力を処理済みにする
	/// </summary>
	public void HandledMouseInput()
	{
		mIsHandledMouseInput = true;
	}

	//=========================================================================
	/// <summary>
	/// キーやボタンが押されたかどうか
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="joystick_button_id">ゲームパッドのボタンID</param>
	/// <returns>入力されたかどうか</returns>
	public bool IsKeyOrButtonDown(KeyCode key, int joystick_button_id)
	{
		// キーを見る
		if (key != KeyCode.None)
		{
			// A key listed by ForceRawInputButtonDown counts as pressed even when the keyboard
			// reports nothing; KeyCode.None skips the keyboard check entirely.
			if (mMainPlayer.controllers.Keyboard.GetKeyDown(key) || mForceInputKeyCodes != null && Array.IndexOf(mForceInputKeyCodes, key) != -1)
			{
				return true;
			}
		}

		// ゲームパッドを見る
		if (joystick_button_id != (int)Define.Input.ID.INVALID)
		{
			// The gamepad check runs only when the keyboard check did not return; INVALID skips
			// it.
			if (mMainPlayer.GetButtonDown(joystick_button_id) || mForceInputButtonElementIds != null && Array.IndexOf(mForceInputButtonElementIds, joystick_button_id) != -1)
			{
				return true;
			}
		}

		return false;
	}

	//=========================================================================
	/// <summary>
	/// キーやボタンが押されているかどうか
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="joystick_button_id">ゲームパッドのボタンID</param>
	/// <returns>入力されたかどうか</returns>
	public bool IsKeyOrButton(KeyCode key, int joystick_button_id)
	{
		// キーを見る
		if (key != KeyCode.None)
		{
			if (mMainPlayer.controllers.Keyboard.GetKey(key) || mForceInputKeyCodes != null && Array.IndexOf(mForceInputKeyCodes, key) != -1)
			{
				return true;
			}
		}

		// ゲームパッドを見る
		if (joystick_button_id != (int)Define.Input.ID.INVALID)
		{
			if (mMainPlayer.GetButton(joystick_button_id) || mForceInputButtonElementIds != null && Array.IndexOf(mForceInputButtonElementIds, joystick_button_id) != -1)
			{
				return true;
			}
		}

		return false;
	}

	//=========================================================================
	/// <summary>
	/// キーやボタンが離されたかどうか
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="joystick_button_id">ゲームパッドのボタンID</param>
	/// <returns>入力されたかどうか</returns>
	public bool IsKeyOrButtonUp(KeyCode key, int joystick_button_id)
	{
		// キーを見る
		if (key != KeyCode.None)
		{
			// A real key release is reported only when the key is not in the forced list, so a
			// forced key never reads as released in the same frame.
			if (mMainPlayer.controllers.Keyboard.GetKeyUp(key))
			{
				if (mForceInputKeyCodes == null || Array.IndexOf(mForceInputKeyCodes, key) == -1)
				{
					return true;
				}
			}
		}

		// ゲームパッドを見る
		if (joystick_button_id != (int)Define.Input.ID.INVALID)
		{
			if (mMainPlayer.GetButtonUp(joystick_button_id))
			{
				if (mForceInputButtonElementIds == null || Array.IndexOf(mForceInputButtonElementIds, joystick_button_id) == -1)
				{
					return true;
				}
			}
		}

		return false;
	}

	//=========================================================================
	/// <summary>
	/// マウスのボタンが押されたかどうか
	/// </summary>
	/// <param name="mouse_button_id">マウスのボタン</param>
	/// <returns>入力されたかどうか</returns>
	public bool IsMouseButtonDown(int mouse_button_id)
	{
		// マウスを見る
		if (mouse_button_id != (int)Define.Input.ID.INVALID)
		{
			if (mMainPlayer.controllers.Mouse.GetButtonDown(mouse_button_id))
			{
				return true;
			}
		}

		return false;
	}

	//=========================================================================
	/// <summary>
	/// キーボードが入力されているかどうかをポーリングする
	/// </summary>
	/// <returns>入力されているキー</returns>
	public KeyCode PollingKeyboardKey()
	{
		// Polls every keyboard element through ReInput directly, not through the main player, and
		// logs the first key it finds down.
		ControllerPollingInfo _info_ = ReInput.controllers.Keyboard.PollForFirstElementDown();

		if (_info_.success)
		{
			Debug.LogFormat("{0}: {1}({2}), KeyCode={3}", _info_.controllerName, _info_.elementIdentifierName, _info_.elementIdentifierId, _info_.keyboardKey);
			return _info_.keyboardKey;
		}

		return KeyCode.None;
	}

	//=========================================================================
	/// <summary>
	/// マウスが入力されているかどうかをポーリングする
	/// </summary>
	/// <returns>入力されているボタンID</returns>
	public int PollingMouseButton()
	{
		// Action ids 30 through 36 are tried in ascending order and the first one pressed this
		// frame is returned; INVALID is returned when none is pressed.
		for (int _action_id_ = 30; _action_id_ <= 36; _action_id_++)
		{
			if(mMainPlayer.GetButtonDown(_action_id_))
			{
				Debug.LogFormat("{0}: {1}", "Mouse", _action_id_);
				return _action_id_;
			}
		}

		return (int)Define.Input.ID.INVALID;
	}

	//=========================================================================
	/// <summary>
	/// ゲームパッドが入力されているかどうかをポーリングする
	/// </summary>
	/// <param name="is_exclude_stick">スティック系の入力を除外するかどうか</param>
	/// <returns>入力されているボタンID</returns>
	public int PollingJoystickButton(bool is_exclude_stick)
	{
		// Action ids 4 through 29 are tried in ascending order; with is_exclude_stick, ids in
		// JOYSTICK_STICK_BUTTON_IDS are passed over and the search goes on to the next id.
		for (int _action_id_ = 4; _action_id_ <= 29; _action_id_++)
		{
			if (mMainPlayer.GetButtonDown(_action_id_))
			{
				if(is_exclude_stick)
				{
					if(Array.IndexOf(Define.Input.JOYSTICK_STICK_BUTTON_IDS, _action_id_) != -1)
					{
						continue; 
					}
				}

				Debug.LogFormat("{0}: {1}", "Joystick", _action_id_);
				return _action_id_;
			}
		}

		return (int)Define.Input.ID.INVALID;
	}
	//=========================================================================
	//=========================================================================
	// Private.
	//=========================================================================
	/// <summary>
	/// 開始時
	/// </summary>
	void Start()
	{
		// 入力用
		mInputButton.Init();
		mInputButtonDown.Init();
		mInputButtonUp.Init();

		// Rewiredのプレイヤーを作る
		mMainPlayer = ReInput.players.GetPlayer(0);

		// 取得したコントローラをプレイヤーに紐づける
		var _controllers_ = ReInput.controllers.Controllers;
		// Every controller Rewired knows at start is given to the main player, and the gamepad
		// type is stored for each joystick, so with several attached the option keeps the type of
		// the one handled last.
		for (int i = 0; i < ReInput.controllers.controllerCount; i++)
		{
			mMainPlayer.controllers.AddController(_controllers_[i], true);

			// ゲームパッドの種類を記憶しておく
			if (_controllers_[i].type == ControllerType.Joystick)
			{
				UserManager.Instance.Option.SetConnectedGamepadType(GetGamepadType(_controllers_[i]));
			}
		}

		// 接続と切断のイベントを登録する
		ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
		// These handlers keep the player's controller list and the connection option in step with
		// later plugs and unplugs.
		ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;

		// Records whether at least one joystick is assigned to the main player after the loop.
		UserManager.Instance.Option.SetJoystickConnected(mMainPlayer.controllers.joystickCount > 0);

		// マウスカーソル
		Texture2D _texture_ = AssetBundleManager.Instance.LoadAsset<Texture2D>(Define.UI.Cursor.GetResourcePath(), Define.System.Extension.TEXTURE, Define.System.Language.JAPAN);
		// The cursor texture comes from the asset bundle and is drawn in software mode.
		Cursor.SetCursor(_texture_, new Vector2(11, 3), CursorMode.ForceSoftware);
		SystemUtility.CursorConfined();
	}

	//=========================================================================
	/// <summary>
	/// 更新時
	/// </summary>
	void Update()
	{
		// 入力を行っていいかどうか
		if (!CanInput())
		{
			// While input is disabled nothing below runs: no events fire, the stick history is not
			// updated, and the handled flags and forced inputs stay set until the first enabled
			// frame.
			return;
		}

		// 入力を更新する
		UpdateInputs();

		// 画面の切り替え
		CheckSwitchScreenInput();

		CheckCursorVisible();

		// 下降した時の処理がある
		if (mInputButtonDown.IsAnyInput && InputButtonDownCallback != null)
		{
			// Events fire in this order each frame: down, held, left stick, right stick, up, then
			// the stick releases.
			InputButtonDownCallback(mInputButtonDown);
		}

		// ボタンが押されているかどうか
		if (mInputButton.IsAnyInput && InputButtonCallback != null)
		{
			InputButtonCallback(mInputButton);
		}

		// スティックLが入力されているかどうか
		if (Mathf.Abs(mLStickInput.x) > Define.Input.MARGIN ||
			Mathf.Abs(mLStickInput.y) > Define.Input.MARGIN)
		{
			// 入力がある
			if (InputAnalogStickLCallback != null)
			{
				// The left stick event fires on every frame either axis exceeds MARGIN, not only
				// when the value changes.
				InputAnalogStickLCallback(mLStickInput);
			}
		}

		// スティックRが入力されているかどうか
		if (Mathf.Abs(mRStickInput.x) > Define.Input.MARGIN ||
			Mathf.Abs(mRStickInput.y) > Define.Input.MARGIN)
		{
			// 入力がある
			if (InputAnalogStickRCallback != null)
			{
				InputAnalogStickRCallback(mRStickInput);
			}
		}

		// 上昇した時の処理がある
		if (mInputButtonUp.IsAnyInput && InputButtonUpCallback != null)
		{
			InputButtonUpCallback(mInputButtonUp);
		}

		// スティックLが入力されているかどうか
		if (Mathf.Abs(mLStickInput.x) <= Define.Input.MARGIN &&
			Mathf.Abs(mLStickInput.y) <= Define.Input.MARGIN)
		{
			// Release fires once, on the first frame both axes are within MARGIN after a frame
			// where either was outside it.
			if (Mathf.Abs(mLStickOldInput.x) > Define.Input.MARGIN ||
				Mathf.Abs(mLStickOldInput.y) > Define.Input.MARGIN)
			{
				// 入力がなくなった
				if (InputAnalogStickLReleaseCallback != null)
				{
					InputAnalogStickLReleaseCallback();
				}
			}
		}

		// スティックRが入力されているかどうか
		if (Mathf.Abs(mRStickInput.x) <= Define.Input.MARGIN &&
			Mathf.Abs(mRStickInput.y) <= Define.Input.MARGIN)
		{
			if (Mathf.Abs(mRStickOldInput.x) > Define.Input.MARGIN ||
				Mathf.Abs(mRStickOldInput.y) > Define.Input.MARGIN)
			{
				// 入力がなくなった
				if (InputAnalogStickRReleaseCallback != null)
				{
					InputAnalogStickRReleaseCallback();
				}
			}
		}

		// History is stored after the release checks, which is why those checks compare against
		// the previous frame.
		mLStickOldInput = mLStickInput;
		mRStickOldInput = mRStickInput;

		// 処理済み
		if (mIsHandledKeyboardInput)
		{
			mIsHandledKeyboardInput = false;
		}

		// 処理済み
		if (mIsHandledMouseInput)
		{
			mIsHandledMouseInput = false;
		}

		// 強制
		mForceInputKeyCodes = null;
		// Forced raw inputs last for one Update, so a new ForceRawInputButtonDown is needed for
		// each frame.
		mForceInputButtonElementIds = null;
	}

	//=========================================================================
	/// <summary>
	/// 入力を更新する
	/// </summary>
	private void UpdateInputs()
	{
		// スティックの方向
		mLStickInput.Set(0f, 0f);
		mRStickInput.Set(0f, 0f);

		// 入力をクリアする
		mInputButton.Clear();
		mInputButtonDown.Clear();
		// All three button sets start empty each frame, which also drops anything a
		// ForceInputButtonDown call added since the last Update.
		mInputButtonUp.Clear();

		var _key_setting_ = UserManager.Instance.Option.KeySettings;

		// スティックの方向
		mLStickInput.Set(mMainPlayer.GetAxis((int)Define.Input.ID.LEFT_STICK_XAXIS), mMainPlayer.GetAxis((int)Define.Input.ID.LEFT_STICK_YAXIS));
		// Gamepad stick axes are read first, and the keyboard and mouse mappings below then add to
		// these values.
		mRStickInput.Set(mMainPlayer.GetAxis((int)Define.Input.ID.RIGHT_STICK_XAXIS), mMainPlayer.GetAxis((int)Define.Input.ID.RIGHT_STICK_YAXIS));

		var _keyboard_ = mMainPlayer.controllers.Keyboard;
		bool isMoveUp = false, isMoveDown = false, isMoveLeft = false, isMoveRight = false, isSelUp = false, isSelDown = false;

		for (int i = 0; i < _key_setting_.Length; i++)
		{
			// Each key setting names one action, so at most one of these flags is true, and that
			// flag picks which stick component the key drives.
			isMoveUp = _key_setting_[i].Action == Define.Input.Button.MOVE_UP;
			isMoveDown = _key_setting_[i].Action == Define.Input.Button.MOVE_DOWN;
			isMoveLeft = _key_setting_[i].Action == Define.Input.Button.MOVE_LEFT;
			isMoveRight = _key_setting_[i].Action == Define.Input.Button.MOVE_RIGHT;
			isSelUp = _key_setting_[i].Action == Define.Input.Button.SEL_UP;
			isSelDown = _key_setting_[i].Action == Define.Input.Button.SEL_DOWN;

			// ゲームパッド
			if ((_key_setting_[i].AvailableControllerType & Define.Input.Type.GAMEPAD) > 0)
			{
				// 入力ボタン
				if (mMainPlayer.GetButton(_key_setting_[i].JoystickButtonId))
				{
					mInputButton.On(_key_setting_[i].Action);
				}

				// 入力ボタン下降
				if (mMainPlayer.GetButtonDown(_key_setting_[i].JoystickButtonId))
				{
					mInputButtonDown.On(_key_setting_[i].Action);
				}

				// 入力ボタン上昇
				if (mMainPlayer.GetButtonUp(_key_setting_[i].JoystickButtonId))
				{
					mInputButtonUp.On(_key_setting_[i].Action);
				}

				// 強制下げ
				if (mForceInputButtonElementIds != null && Array.IndexOf(mForceInputButtonElementIds, _key_setting_[i].JoystickButtonId) != -1)
				{
					// A forced gamepad element id marks its action as pressed this frame, in
					// addition to any real press.
					mInputButtonDown.On(_key_setting_[i].Action);
				}
			}

			// キーボード
			if (!mIsHandledKeyboardInput && (_key_setting_[i].AvailableControllerType & Define.Input.Type.KEYBOARD) > 0)
			{
				// 入力ボタン
				if (_keyboard_.GetKey(_key_setting_[i].KeyboardKeyCode))
				{
					mInputButton.On(_key_setting_[i].Action);

					// スティック情報を移し替える
					if (isMoveUp)
					{
						// Keyboard movement is added, not assigned, so opposite keys cancel and
						// diagonals combine; for example, up plus right gives (1, 1), and up plus
						// down gives 0 on y.
						mLStickInput.y += 1f;
					}
					else if (isMoveDown)
					{
						mLStickInput.y -= 1f;
					}
					else if (isMoveLeft)
					{
						mLStickInput.x -= 1f;
					}
					else if (isMoveRight)
					{
						mLStickInput.x += 1f;
					}
					else if (isSelUp)
					{
						mRStickInput.y += 1f;
					}
					else if (isSelDown)
					{
						mRStickInput.y -= 1f;
					}
				}

				// 入力ボタン下降
				if (_keyboard_.GetKeyDown(_key_setting_[i].KeyboardKeyCode))
				{
					mInputButtonDown.On(_key_setting_[i].Action);
				}

				// 入力ボタン上昇
				if (_keyboard_.GetKeyUp(_key_setting_[i].KeyboardKeyCode))
				{
					mInputButtonUp.On(_key_setting_[i].Action);
				}

				// 強制下げ
				if (mForceInputKeyCodes != null && Array.IndexOf(mForceInputKeyCodes, _key_setting_[i].KeyboardKeyCode) != -1)
				{
					// Forced keys give only a down entry, not a held one.
					mInputButtonDown.On(_key_setting_[i].Action);
				}
			}

			// マウス
			if (!mIsHandledMouseInput && (_key_setting_[i].AvailableControllerType & Define.Input.Type.MOUSE) > 0)
			{
				// 入力ボタン
				if (mMainPlayer.GetButton(_key_setting_[i].MouseButtonId))
				{
					mInputButton.On(_key_setting_[i].Action);

					// スティック情報を移し替える
					if (isSelUp)
					{
						// Mouse bindings can move only the right stick's y, through SEL_UP and
						// SEL_DOWN.
						mRStickInput.y += 1f;
					}
					else if (isSelDown)
					{
						mRStickInput.y -= 1f;
					}
				}

				// 入力ボタン下降
				if (mMainPlayer.GetButtonDown(_key_setting_[i].MouseButtonId))
				{
					mInputButtonDown.On(_key_setting_[i].Action);
				}

				// 入力ボタン上昇
				if (mMainPlayer.GetButtonUp(_key_setting_[i].MouseButtonId))
				{
					mInputButtonUp.On(_key_setting_[i].Action);
				}
			}
		}

		// L_STICK_00が押されていればスティック情報は半分にする
		if (mLStickInput.x != 0f || mLStickInput.y != 0f)
		{
			// While L_STICK_00 is held, the whole left vector is halved; for example, (1, 1) from
			// two keys becomes (0.5, 0.5), and an all-zero vector is skipped.
			if (mInputButton.Has(Define.Input.Button.L_STICK_00))
			{
				mLStickInput *= 0.5f;
			}
		}

		// マウス座標更新
		mOldMousePosition = MousePosition;
		// The old position is saved before the new one is read, which gives IsMouseMoved its
		// frame-to-frame comparison.
		MousePosition = mMainPlayer.controllers.Mouse.screenPosition;
	}

	//=========================================================================
	/// <summary>
	/// 画面の切り替えを確認する
	/// </summary>
	void CheckSwitchScreenInput()
	{
		// ウィンドウモードの切り替え
		var _keyboard_ = mMainPlayer.controllers.Keyboard;
		// Alt+Return cycles the window mode and then applies the graphics options; if UserManager
		// has no instance, nothing changes.
		if (_keyboard_.GetModifierKey(ModifierKey.Alt) && _keyboard_.GetKeyDown(KeyCode.Return))
		{
			if (UserManager.Instance == null)
			{
				return;
			}

			UserManager.Instance.Option.IncreaseWindowMode();
			UserManager.Instance.ApplyGraphicOptions();
		}
	}

	//=========================================================================
	/// <summary>
	/// マウスカーソルを非表示にするかどうか
	/// </summary>
	void CheckCursorVisible()
	{
		// ゲームパッドを動かしたら非表示にする
		for (int i = 0; i < mMainPlayer.controllers.joystickCount; i++)
		{
			// A joystick whose last active time equals the current unscaled time was used this
			// frame, and that hides the cursor at once.
			if (mMainPlayer.controllers.Joysticks[i].GetLastTimeActive() == ReInput.time.unscaledTime)
			{
				Cursor.visible = false;
				return;
			}
		}

		if (Cursor.visible)
		{
			// 一秒間入力がなければ非表示にする
			// ※一フレームだと入力に少しかかってちらつくので、余裕を持たせて一秒間にしている
			if (ReInput.time.unscaledTime - mMainPlayer.controllers.Mouse.GetLastTimeActive() >= 1f)
			{
				// A visible cursor is hidden once the mouse has been idle for at least one second
				// of unscaled time; for example, last active at 10.2 and now 11.2 hides it.
				Cursor.visible = false;
			}
		}
		else
		{
			// マウス入力があったら表示する
			if (mMainPlayer.controllers.Mouse.GetLastTimeActive() == ReInput.time.unscaledTime)
			{
				// A hidden cursor reappears on the frame the mouse was active.
				Cursor.visible = true;
			}
		}
	}

	//=========================================================================
	/// <summary>
	/// ゲームパッドから該当のゲームパッドの種類を取得する
	/// </summary>
	/// <param name="controller">ゲームパッド</param>
	/// <returns>ゲームパッドの種類</returns>
	private Define.Input.GamepadType GetGamepadType(Controller controller)
	{
		// Extensions are tried in this order: Xbox One, then DualShock 4, then the PS4 gamepad.
		// Both PlayStation checks map to PS4, and a controller with none of them is Unknown.
		if (controller.GetExtension<Rewired.Platforms.XboxOne.XboxOneGamepadExtension>() != null)
		{
			return Define.Input.GamepadType.XboxOne;
		}
		else if (controller.GetExtension<Rewired.ControllerExtensions.DualShock4Extension>() != null)
		{
			return Define.Input.GamepadType.PS4;
		}
		else if (controller.GetExtension<Rewired.Platforms.PS4.PS4GamepadExtension>() != null)
		{
			return Define.Input.GamepadType.PS4;
		}
		else
		{
			return Define.Input.GamepadType.Unknown;
		}
	}

	//=========================================================================
	/// <summary>
	/// コントローラ接続時
	/// </summary>
	/// <param name="obj">コントローラの状態</param>
	private void ReInput_ControllerConnectedEvent(ControllerStatusChangedEventArgs obj)
	{
		// New controllers join the main player, the connection flag is recomputed from the
		// player's joystick count, and the UI's button guide is refreshed.
		mMainPlayer.controllers.AddController(obj.controller, true);

		if (obj.controllerType == ControllerType.Joystick)
		{
			UserManager.Instance.Option.SetConnectedGamepadType(GetGamepadType(obj.controller));
		}

		UserManager.Instance.Option.SetJoystickConnected(mMainPlayer.controllers.joystickCount > 0);
		// 操作ガイドボタンを更新する
		UIManager.Instance.UpdateButtonInfo();
	}

	//=========================================================================
	/// <summary>
	/// コントローラ切断時
	/// </summary>
	/// <param name="obj">コントローラの状態</param>
	private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
	{
		// On unplug, only the player's list and the joystick-connected flag change; the stored
		// gamepad type is left as it was.
		mMainPlayer.controllers.RemoveController(obj.controller);

		UserManager.Instance.Option.SetJoystickConnected(mMainPlayer.controllers.joystickCount > 0);
		// 操作ガイドボタンを更新する
		UIManager.Instance.UpdateButtonInfo();
	}

	/// <summary>
	/// シーン遷移での構築処理
	/// </summary>
	/// <param name="from">シーン名（出発）</param>
	/// <param name="to">シーン名（行き先）</param>
	public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
	}

	/// <summary>
	/// シーン遷移での廃棄処理
	/// </summary>
	/// <param name="from">シーン名（出発）</param>
	/// <param name="to">シーン名（行き先）</param>
	public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
	{
		// Delegates to Dispose, so every event subscriber is dropped whenever this runs, and
		// handlers must subscribe again afterwards.
		Dispose();
	}
	//=========================================================================
}
