/*
 * Runs a graphics settings screen made of nine option rows, one GraphicOptionContentsController
 * for each ContentsType, looked up by the enum value. Initialize fills in the labels, copies the
 * user's OptionModel into the toggles, hooks up the handlers that tie rows together and creates a
 * shared cursor. Directional input either moves inside a row, jumping three toggles per visual
 * line, or moves between rows and wraps around. Submit writes the toggles back into the user's
 * option, saves and applies it, clears the map and building caches and closes the screen.
 * LateUpdate moves the cursor whenever a row's selection changes without going through
 * UpdateCursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicOptionUIPartController : UIPartController {
	private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_KeyConfig_01_01");

	/// <summary>
	/// Each value is used as an index into mGraphicOptionContentsControllers and into the
	/// nine-entry title array, so the controller array in the inspector must follow this order.
	/// </summary>
	private enum ContentsType {
		AntiAiliasing,
		VSync,
		TreeSways,
		WaterReflection,
		Shadow,
		Texture,
		FPS,
		Window,
		Resolution,
	}


	/// <summary>
	/// Number of toggles on one visual line inside a row; MoveUpAction and MoveDownAction step the
	/// selection by this amount in rows that have more toggles than this.
	/// </summary>
	private const int TOGGLE_COLUMN_COUNT = 3;
	[SerializeField]
	private Text mTitleText = null;
	[SerializeField]
	private GraphicOptionContentsController[] mGraphicOptionContentsControllers = null;
	[SerializeField]
	private Transform mButtonInfoRoot;

	/// <summary>
	/// A single cursor instance created in Initialize; UpdateCursor hands its transform to
	/// whichever row is current.
	/// </summary>
	private CursorUIPartController mUICursor;
	private int mCurrentContentsIndex;
	/// <summary>
	/// Selected index of the current row at the last UpdateCursor call; LateUpdate compares against
	/// it to spot selection changes.
	/// </summary>
	private int mBeforeCursorIndex = -1;
	/// <summary>
	/// Button last reported by OnButtonEnter; used together with mCurrentContentsIndex so hovering
	/// the same button again plays no sound.
	/// </summary>
	private int mSubItemButtonIndex = -1;
    private GraphicOptionContentsController mCurrentGraphicOptionContentsController;
    /// <summary>
    /// Default-constructed model created on first use by InitializeSettings and only read by
    /// LoadOptionValues, so it can be reused across resets.
    /// </summary>
    private OptionModel mTempOptionModel;

	public Transform ButtonInfoRoot {
		get {
			return mButtonInfoRoot;
		}
	}

	/// <summary>
	/// Must run before any input or LateUpdate, because those use
	/// mCurrentGraphicOptionContentsController, which is first set by the UpdateCursor call at the
	/// end.
	/// </summary>
	public void Initialize() {
		SetOpenAnimationHash(ENTER_ANIMATION_HASH);

		if (mTitleText != null) {
			mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0000);
		}

		SetupContentsTexts();
		LoadOptionValues(SingletonMonoBehaviour<UserManager>.Instance.Option);
        // The window handler is attached after the stored values are loaded and is then called
        // directly with the loaded selection and true, so the resolution row's enabled buttons
        // match the stored window mode from the start.
        GraphicOptionContentsController window_controller = mGraphicOptionContentsControllers[(int)ContentsType.Window];
        window_controller.SetChangeToggleValueAction(OnChangeWindowToggleValue);
        OnChangeWindowToggleValue(window_controller, window_controller.GetSelectedIndex(), true);

		mUICursor = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Cursor, transform) as CursorUIPartController;
		mUICursor.ToNomal();
		SystemUtility.Activate(mUICursor);

		// Starts on the first row; UpdateCursor(-1) places the cursor on that row's loaded
		// selection.
		mCurrentContentsIndex = 0;
		UpdateCursor(-1);
	}

	/// <summary>
	/// In a row with more than three toggles whose selection is on the second visual line, tries to
	/// move up three first. For example, with five toggles and selection 4, the selection moves to
	/// 1 and the row stays current. If that doesn't apply, or AddSelectIndex returns false, the
	/// previous row becomes current, wrapping from 0 to the last row.
	/// </summary>
	public override void MoveUpAction() {
		if (mCurrentGraphicOptionContentsController.GetToggleCount() > TOGGLE_COLUMN_COUNT && mCurrentGraphicOptionContentsController.GetSelectedIndex() >= TOGGLE_COLUMN_COUNT) {
			if (mCurrentGraphicOptionContentsController.AddSelectIndex(-TOGGLE_COLUMN_COUNT))
			{
                UpdateCursor(-1);
				return;
			}
        }

		mCurrentContentsIndex--;
		if (mCurrentContentsIndex < 0) {
			mCurrentContentsIndex = mGraphicOptionContentsControllers.Length - 1;
		}
        UpdateCursor(-1);
	}

	/// <summary>
	/// Mirror of MoveUpAction. If the selection is on the first line (index below 3), it tries to
	/// move down three. Whether a target such as 2+3 in a five-toggle row is accepted is decided by
	/// AddSelectIndex. On false, or when the jump doesn't apply, the next row becomes current,
	/// wrapping from the last row back to 0.
	/// </summary>
	public override void MoveDownAction() {
		if (mCurrentGraphicOptionContentsController.GetToggleCount() > TOGGLE_COLUMN_COUNT && mCurrentGraphicOptionContentsController.GetSelectedIndex() < TOGGLE_COLUMN_COUNT) {
			if (mCurrentGraphicOptionContentsController.AddSelectIndex(TOGGLE_COLUMN_COUNT))
			{
				UpdateCursor(-1);
				return;
			}
        }

		mCurrentContentsIndex++;
		if (mCurrentContentsIndex >= mGraphicOptionContentsControllers.Length) {
			mCurrentContentsIndex = 0;
		}
        UpdateCursor(-1);
	}

	/// <summary>
	/// Left and right only change the selection inside the current row; UpdateCursor then moves the
	/// cursor onto the new selection.
	/// </summary>
	public override void MoveLeftAction() {
        mCurrentGraphicOptionContentsController.DecrementSelectIndex();
        UpdateCursor(-1);
	}

	public override void MoveRightAction() {
        mCurrentGraphicOptionContentsController.IncrementSelectIndex();
        UpdateCursor(-1);
	}

	/// <summary>
	/// Writes and saves the option before ApplyGraphicOptions, so the apply step sees the new
	/// values. The factory caches are then cleared before the screen is popped.
	/// </summary>
	public override void SubmitAction() {
		SaveOptionValues();
        SingletonMonoBehaviour<UserManager>.Instance.ApplyGraphicOptions();
        SingletonMonoBehaviour<MapFactory>.Instance.ClearAllCache();
        SingletonMonoBehaviour<BuildingFactory>.Instance.ClearAllCache();
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
	}

	/// <summary>
	/// Closes without SaveOptionValues, so toggle changes never reach the user's OptionModel.
	/// </summary>
	public override void CancelAction() {
        SingletonMonoBehaviour<UIManager>.Instance.Pop();
    }

	/// <summary>
	/// Opens a two-choice text dialog. The first callback pops the dialog and loads a fresh
	/// OptionModel's values into the toggles. The second callback only pops. The user's option
	/// stays unchanged until SubmitAction saves the toggles.
	/// </summary>
	public void InitializeSettings() {
		SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1727_1001), new string[]{
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
		}, () => {
			SingletonMonoBehaviour<UIManager>.Instance.Pop();

			if (mTempOptionModel == null) {
				mTempOptionModel = new OptionModel();
			}

			LoadOptionValues(mTempOptionModel);
		}, () => {
            SingletonMonoBehaviour<UIManager>.Instance.Pop();
        }));
	}

	/// <summary>
	/// For each row, sets the title from title_texts[i] and the button labels by row type, and
	/// attaches OnButtonEnter. VSync and FPS also get their linking handlers here, before
	/// LoadOptionValues runs in Initialize.
	/// </summary>
	private void SetupContentsTexts() {
		if (mGraphicOptionContentsControllers == null) {
			return;
		}

		string[] title_texts = new string[] {
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0001),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0002),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0003),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0004),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0005),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0006),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0007),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0008),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0009),
		};

		string[] on_off_texts = new string[] {
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0010),
			SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0011),
		};

		// Reassigned by every case, including default, before it is used below.
		string[] value_texts = null;

		for (int i = 0; i < mGraphicOptionContentsControllers.Length; ++i) {
			mGraphicOptionContentsControllers[i].SetTitleText(title_texts[i]);
			
			switch ((ContentsType)i) {
			case ContentsType.VSync:
				value_texts = on_off_texts;
				mGraphicOptionContentsControllers[i].SetChangeToggleValueAction(OnChangeVSyncButtonValue);
				break;
			// Position in this array is the toggle index, which SaveOptionValues casts straight to
			// TextureQualityEnum, so the label order has to follow that enum.
			case ContentsType.Texture:
				value_texts = new string[]{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0014),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0013),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0012),
				};
				break;
			case ContentsType.FPS:
				value_texts = new string[]{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0015),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0016),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0017),
				};
				mGraphicOptionContentsControllers[i].SetChangeToggleValueAction(OnChangeFPSButtonValue);
				break;
			case ContentsType.Window:
				value_texts = new string[]{
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0018),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0019),
					SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0020),
				};
				break;
			// One label per RESOLUSIONS entry, filling the format string with width as {0} and
			// height as {1}; a width of 1280f prints as "1280".
			case ContentsType.Resolution:
				string resolution_text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1725_0021);
				value_texts = new string[Define.Option.RESOLUSIONS.Length];
				for (int n = 0; n < Define.Option.RESOLUSIONS.Length; ++n) {
					Vector2 resolution = Define.Option.RESOLUSIONS[n];
					value_texts[n] = string.Format(resolution_text, resolution.x.ToString(), resolution.y.ToString());
				}
				break;
			// AntiAiliasing, TreeSways, WaterReflection and Shadow use the two on/off labels,
			// where index 0 is the enabled state, matching LoadOptionValues and SaveOptionValues.
			default:
				value_texts = on_off_texts;
				break;
			}

			// Only buttons 0 to value_texts.Length-1 get a label; any further buttons in the row
			// keep their text.
			for (int m = 0; m < value_texts.Length; ++m) {
				mGraphicOptionContentsControllers[i].SetButtonText(m, value_texts[m]);
			}
			mGraphicOptionContentsControllers[i].SetButtonEnterAction(OnButtonEnter);
		}
	}

	/// <summary>
	/// Copies an OptionModel into the toggles. A true boolean selects toggle 0 and false selects 1;
	/// for example, IsEnabledShadow false selects Shadow toggle 1. Enum and index fields are used
	/// directly as toggle positions.
	/// </summary>
	private void LoadOptionValues(OptionModel option) {
		for (int i = 0; i < mGraphicOptionContentsControllers.Length; ++i) {
			switch ((ContentsType)i) {
			case ContentsType.AntiAiliasing:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.IsEnabledAntiAliasing ? 0 : 1);
				break;
			case ContentsType.VSync:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.IsEnabledVSync ? 0 : 1);
				break;
			case ContentsType.TreeSways:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.IsEnabledWindShake ? 0 : 1);
				break;
			case ContentsType.WaterReflection:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.IsEnabledWaterReflect ? 0 : 1);
				break;
			case ContentsType.Shadow:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.IsEnabledShadow ? 0 : 1);
				break;
			case ContentsType.Texture:
				mGraphicOptionContentsControllers[i].SetToggleOn((int)option.TextureQuality);
				break;
			case ContentsType.FPS:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.FPSIndex);
				break;
			case ContentsType.Window:
				mGraphicOptionContentsControllers[i].SetToggleOn((int)option.WindowMode);
				break;
			case ContentsType.Resolution:
				mGraphicOptionContentsControllers[i].SetToggleOn(option.ResolutionIndex);
				break;
			}
		}
	}

	/// <summary>
	/// Inverse of LoadOptionValues: toggle 0 becomes true for the boolean rows, and other rows
	/// store the raw index or cast it to their enum. It writes into the live user option and then
	/// calls TrySaveOptionModel.
	/// </summary>
	private void SaveOptionValues() {
		OptionModel option = SingletonMonoBehaviour<UserManager>.Instance.Option;
		for (int i = 0; i < mGraphicOptionContentsControllers.Length; ++i) {
			switch ((ContentsType)i) {
			case ContentsType.AntiAiliasing:
				option.IsEnabledAntiAliasing = (mGraphicOptionContentsControllers[i].GetSelectedIndex() == 0);
				break;
			case ContentsType.VSync:
				option.IsEnabledVSync = (mGraphicOptionContentsControllers[i].GetSelectedIndex() == 0);
				break;
			case ContentsType.TreeSways:
				option.IsEnabledWindShake = (mGraphicOptionContentsControllers[i].GetSelectedIndex() == 0);
				break;
			case ContentsType.WaterReflection:
				option.IsEnabledWaterReflect = (mGraphicOptionContentsControllers[i].GetSelectedIndex() == 0);
				break;
			case ContentsType.Shadow:
				option.IsEnabledShadow = (mGraphicOptionContentsControllers[i].GetSelectedIndex() == 0);
				break;
			case ContentsType.Texture:
				option.TextureQuality = (Define.Option.TextureQualityEnum)mGraphicOptionContentsControllers[i].GetSelectedIndex();
				break;
			case ContentsType.FPS:
				option.FPSIndex = mGraphicOptionContentsControllers[i].GetSelectedIndex();
				break;
			case ContentsType.Window:
				option.WindowMode = (Define.Option.WindowModeEnum)mGraphicOptionContentsControllers[i].GetSelectedIndex();
				break;
			case ContentsType.Resolution:
				option.ResolutionIndex = mGraphicOptionContentsControllers[i].GetSelectedIndex();
				break;
			}
		}

		SingletonMonoBehaviour<UserManager>.Instance.TrySaveOptionModel();
	}

	/// <summary>
	/// With -1 the cursor goes to the row's current selection; with a button index, as from
	/// OnButtonEnter, it goes to that button. In both cases the selection is recorded for
	/// LateUpdate.
	/// </summary>
	private void UpdateCursor(int index = -1) {
		mCurrentGraphicOptionContentsController = mGraphicOptionContentsControllers[mCurrentContentsIndex];
		if (index == -1) {
			mCurrentGraphicOptionContentsController.SetCursorToCurrentSelect(mUICursor.transform);
		} else {
			mCurrentGraphicOptionContentsController.SetCursor(mUICursor.transform, index);
		}

		mBeforeCursorIndex = mCurrentGraphicOptionContentsController.GetSelectedIndex();
	}
	/// <summary>
	/// A pointer entering any row's button makes that row current. The cursor sound plays only when
	/// the row or button differs from the last one entered.
	/// </summary>
	private void OnButtonEnter(GraphicOptionContentsController controller, int button_index) {
		int contents_index = System.Array.IndexOf(mGraphicOptionContentsControllers, controller);
		if (mCurrentContentsIndex != contents_index || mSubItemButtonIndex != button_index) {
			PlayCursorSound();
		}
		mCurrentContentsIndex = contents_index;
		mSubItemButtonIndex = button_index;
		UpdateCursor(mSubItemButtonIndex);
	}

    /// <summary>
    /// Reacts only to a toggle being switched on. Turning VSync on (button 0) forces the FPS row to
    /// its last entry.
    /// </summary>
    private void OnChangeVSyncButtonValue(GraphicOptionContentsController controller, int button_index, bool is_on) {
        if (!is_on) {
            return;
        }

        if (button_index == 0) {
            mGraphicOptionContentsControllers[(int)ContentsType.FPS].SetToggleOn(Define.Option.FPS.Length-1);
        }
    }

    /// <summary>
    /// Picking any FPS entry other than the last one switches VSync off (button 1), so VSync on
    /// only stays paired with the last FPS entry.
    /// </summary>
    private void OnChangeFPSButtonValue(GraphicOptionContentsController controller, int button_index, bool is_on) {
        if (!is_on) {
            return;
        }

        if (button_index != Define.Option.FPS.Length-1) {
            mGraphicOptionContentsControllers[(int)ContentsType.VSync].SetToggleOn(1);
        }
    }

    /// <summary>
    /// Ignores toggles being switched off. Reads the current monitor size and the resolution index
    /// that Define.Option.GetMaxResolutionIndex returns for it, then restricts the resolution row
    /// to match the chosen window mode.
    /// </summary>
    private void OnChangeWindowToggleValue(GraphicOptionContentsController sender, int index, bool value) {
        if (!value) {
            return;
        }

        Vector2 current_monitor_resolution = Window.GetCurrentMonitorResolution();
        int current_resolution_width = (int)current_monitor_resolution.x;
        int current_resolution_height = (int)current_monitor_resolution.y;

        GraphicOptionContentsController resolution_contents = mGraphicOptionContentsControllers[(int)ContentsType.Resolution];
        int max_resolution_index = Define.Option.GetMaxResolutionIndex(current_resolution_width, current_resolution_height);
        // Full mode leaves only the max-index resolution enabled and selects it.
        if (index == (int)Define.Option.WindowModeEnum.Full) {
            for(int i=0; i<Define.Option.RESOLUSIONS.Length; ++i) {
                resolution_contents.SetButtonEnable(i, i == max_resolution_index);
            }
            resolution_contents.SetToggleOn(max_resolution_index);
        }
        else {
            // Other modes enable each resolution no larger than the monitor in both width and
            // height; on a 1920x1080 monitor a 2560x1440 entry is disabled.
            for(int i=0; i<Define.Option.RESOLUSIONS.Length; ++i) {
                Vector2 resolution = Define.Option.RESOLUSIONS[i];
                resolution_contents.SetButtonEnable(i, (current_resolution_width >= resolution.x) && (current_resolution_height >= resolution.y));
            }

            // Clamps only when the current selection is above the max index; lower selections are
            // kept.
            if (resolution_contents.GetSelectedIndex() > max_resolution_index) {
                resolution_contents.SetToggleOn(max_resolution_index);
            }
        }
    }

	/// <summary>
	/// Catches selection changes in the current row made without UpdateCursor, such as clicks or
	/// SetToggleOn from the linked handlers, and moves the cursor to follow them.
	/// </summary>
	private void LateUpdate() {
		if (mBeforeCursorIndex != mCurrentGraphicOptionContentsController.GetSelectedIndex()) {
			UpdateCursor();
        }
	}
}
