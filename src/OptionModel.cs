/*
 * Holds the player's settings (volumes, input, graphics, display, language and key bindings), with
 * defaults set by the constructor. GenerateDefaultKeySettings builds the key bindings as a fixed
 * table and remaps them for AZERTY or QWERTZ keyboards. GetKeySetting then looks them up by action
 * id, and all three GetAssignment methods go through it. Language resolution runs through
 * GetLanguageType: an explicit Language wins, and when it is None the Steam language name is
 * translated instead; both GetLanguage and GetIsEFIGSLanguage use the result. Joystick connection
 * and gamepad type are run-time state that setters change and Unity does not serialize.
 */
using System;

using UnityEngine;

[Serializable]
public class OptionModel : INullableModel
{

    /// <summary>
    /// The setter swaps in the caller's array as it is, so its length and slot order are not
    /// checked here.
    /// </summary>
    [SerializeField] private float[] mArrayVolume;                  //BGM/SE/Voice
    [SerializeField] public bool IsUseJoystick;
    [SerializeField] public bool IsEnabledShadow;
    [SerializeField] public bool IsEnabledWaterReflect;
    [SerializeField] public bool IsEnabledWindShake;
    [SerializeField] public bool IsEnabledAntiAliasing;
    [SerializeField] public bool IsEnabledVSync;
    [SerializeField] public Define.Option.TextureQualityEnum TextureQuality;
    [SerializeField] public int FPSIndex;
    [SerializeField] public Define.Option.WindowModeEnum WindowMode;
    [SerializeField] public int ResolutionIndex;
    [SerializeField] public Define.Option.LanguageTypeEnum Language;
    [SerializeField] private KeySettingModel[] mKeySettings;
    /// <summary>
    /// Public, so Unity serializes it even without the attribute. It holds the Steam language name
    /// that GetLanguageTypeFromSteamAPI translates when Language is None.
    /// </summary>
    public string SteamAPILanguage;

    /// <summary>
    /// Private and without SerializeField, so Unity does not save it. SetJoystickConnected updates
    /// it at run time and IsUseJoystickButtonIcon reads it.
    /// </summary>
    private bool mIsJoystickConnected = false;

    public OptionModel()
    {
        // Three slots, filled in the same BGM, SE, voice order as the field's own comment.
        this.mArrayVolume = new float[3];
        mArrayVolume[0] = Define.Option.DEFAULT_BGM_VOLUME;
        mArrayVolume[1] = Define.Option.DEFAULT_SE_VOLUME;
        mArrayVolume[2] = Define.Option.DEFAULT_VOICE_VOLUME;
        this.IsUseJoystick = true;
        this.IsEnabledAntiAliasing = true;
        this.IsEnabledShadow = true;
        this.IsEnabledVSync = true;
        this.IsEnabledWaterReflect = true;
        this.IsEnabledWindShake = true;
        this.TextureQuality = Define.Option.DefaultTextureQuality;
        this.FPSIndex = Define.Option.DefaultFPSIndex;
        this.WindowMode = Define.Option.DefaultWindowMode;
        this.ResolutionIndex = Define.Option.DefaultResolutionIndex;
        this.Language = Define.Option.DefaultLanguage;
        // mKeySettings has no initializer, so a newly built model gets the default binding table
        // here, already adjusted for the keyboard layout.
        if (this.mKeySettings == null)
        {
            this.mKeySettings = this.GenerateDefaultKeySettings();
        }
    }

    /// <summary>
    /// Returns the live array, so edits to its entries change this model's bindings.
    /// </summary>
    public KeySettingModel[] KeySettings
    {
        get
        {
            return this.mKeySettings;
        }
    }

    public float[] ArrayVolume
    {
        get
        {
            return this.mArrayVolume;
        }
        set
        {
            this.mArrayVolume = value;
        }
    }

    /// <summary>
    /// True only when the player has joystick use turned on and a joystick is reported connected;
    /// if either is false, the result is false.
    /// </summary>
    public bool IsUseJoystickButtonIcon
    {
        get
        {
            if (!this.IsUseJoystick)
            {
                return false;
            }
            return this.mIsJoystickConnected;
        }
    }

    /// <summary>
    /// An auto-property, so Unity does not serialize it; SetConnectedGamepadType is its public
    /// writer.
    /// </summary>
    public Define.Input.GamepadType ConnectedGamepadType { get; private set; }

  
    /// <summary>
    /// Always reports a real model, so null-model checks never treat the options as empty.
    /// </summary>
    public bool IsNull()
    {
        return false;
    }

    public void CleanupNullModel()
    {

    }

    /// <summary>
    /// Builds a new array on every call, so callers can edit the result without touching the
    /// current bindings. Each row gives an action id, the controller types allowed for it, and its
    /// default inputs. Several action ids share the same keys, so one key can serve more than one
    /// action. Action 16 is keyboard only, and action 52 is mouse only with KeyCode.None.
    /// </summary>
    public KeySettingModel[] GenerateDefaultKeySettings()
    {
        // All three controller types combined as flags, used for ordinary actions.
        Define.Input.ControllerType defaultController = Define.Input.ControllerType.Keyboard | Define.Input.ControllerType.Mouse | Define.Input.ControllerType.JoyStick;
        // Movement rows leave the mouse flag out.
        Define.Input.ControllerType moveController = Define.Input.ControllerType.Keyboard | Define.Input.ControllerType.JoyStick;

        KeySettingModel[] key_settings = new KeySettingModel[]
        {
            new KeySettingModel(1,  defaultController,  KeyCode.Tab,        -1,  13),
            new KeySettingModel(2,  defaultController,  KeyCode.M,          -1,  12),
            new KeySettingModel(3,  defaultController,  KeyCode.Q,          -1,  10),
            new KeySettingModel(4,  defaultController,  KeyCode.E,          -1,  11),
            new KeySettingModel(5,  defaultController,  KeyCode.R,          -1,  4),
            new KeySettingModel(6,  defaultController,  KeyCode.T,          -1,  5),
            new KeySettingModel(7,  defaultController,  KeyCode.Space,      30,  6),
            new KeySettingModel(8,  defaultController,  KeyCode.Escape,     31,  7),
            new KeySettingModel(9,  defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(10, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(11, defaultController,  KeyCode.Tab,        -1,  13),
            new KeySettingModel(12, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(13, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(14, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(15, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(16, Define.Input.ControllerType.Keyboard,   KeyCode.LeftAlt,    -1,  -1),
            new KeySettingModel(17, defaultController,  KeyCode.Escape,     -1,  7),
            new KeySettingModel(18, defaultController,  KeyCode.Escape,     -1,  7),
            new KeySettingModel(19, defaultController,  KeyCode.Escape,     -1,  7),
            new KeySettingModel(20, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(21, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(22, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(23, defaultController,  KeyCode.Q,          -1,  10),
            new KeySettingModel(24, defaultController,  KeyCode.E,          -1,  11),
            new KeySettingModel(25, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(26, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(27, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(28, defaultController,  KeyCode.Escape,     -1,  7),
            new KeySettingModel(29, defaultController,  KeyCode.R,          -1,  4),
            new KeySettingModel(30, defaultController,  KeyCode.T,          -1,  5),
            new KeySettingModel(31, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(32, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(33, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(34, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(35, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(36, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(37, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(38, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(39, defaultController,  KeyCode.Space,      -1,  6),
            new KeySettingModel(40, defaultController,  KeyCode.C,          -1,  8),
            new KeySettingModel(41, defaultController,  KeyCode.V,          -1,  9),
            new KeySettingModel(42, moveController,     KeyCode.A,          -1,  21),
            new KeySettingModel(43, moveController,     KeyCode.W,          -1,  22),
            new KeySettingModel(44, moveController,     KeyCode.S,          -1,  23),
            new KeySettingModel(45, moveController,     KeyCode.D,          -1,  20),
            new KeySettingModel(46, moveController,     KeyCode.LeftArrow,  -1,  19),
            new KeySettingModel(47, moveController,     KeyCode.UpArrow,    -1,  16),
            new KeySettingModel(48, moveController,     KeyCode.DownArrow,  -1,  18),
            new KeySettingModel(49, moveController,     KeyCode.RightArrow, -1,  17),
            new KeySettingModel(50, defaultController,  KeyCode.O,          33,  26),
            new KeySettingModel(51, defaultController,  KeyCode.L,          34,  27),
            new KeySettingModel(52, Define.Input.ControllerType.Mouse,      KeyCode.None,       30,  -1),
        };
        // Remaps letter keys in place before the table is returned, so the defaults match the
        // detected keyboard layout.
        ApplyKeyboardLayoutKey(ref key_settings);

        return key_settings;
    }

    /// <summary>
    /// Resolves the language through GetLanguageType, then turns it into a culture tag. For
    /// example, Language None with SteamAPILanguage "latam" becomes LATIN_AMERICAN_SPANISH and then
    /// "es-419". Any value without a case, including None, returns null.
    /// </summary>
    public string GetLanguage()
    {
        switch(GetLanguageType())
        {
            case Define.Option.LanguageTypeEnum.AMERICAN_ENGLISH:
                return "en-US";
            case Define.Option.LanguageTypeEnum.FRENCH:
                return "fr";
            case Define.Option.LanguageTypeEnum.SPANISH:
                return "es";
            case Define.Option.LanguageTypeEnum.LATIN_AMERICAN_SPANISH:
                return "es-419";
            case Define.Option.LanguageTypeEnum.GERMAN:
                return "de";
            case Define.Option.LanguageTypeEnum.ITALIAN:
                return "it";
            case Define.Option.LanguageTypeEnum.CHINESE:
                return "zh";
            case Define.Option.LanguageTypeEnum.SIMPLIFIED_CHINESE:
                return "zh-Hans";
            case Define.Option.LanguageTypeEnum.TRADITIONAL_CHINESE:
                return "zh-Hant";
            case Define.Option.LanguageTypeEnum.KOREAN:
                return "ko";
        }
        return null;
    }

    /// <summary>
    /// Maps Steam's language names to the enum. The match is exact and case sensitive, so any other
    /// string, including null, gives None. No Steam name maps to the plain CHINESE value.
    /// </summary>
    public Define.Option.LanguageTypeEnum GetLanguageTypeFromSteamAPI()
    {
        switch (this.SteamAPILanguage) {
            case "english":
                return Define.Option.LanguageTypeEnum.AMERICAN_ENGLISH;
            case "french":
                return Define.Option.LanguageTypeEnum.FRENCH;
            case "spanish":
                return Define.Option.LanguageTypeEnum.SPANISH;
            case "latam":
                return Define.Option.LanguageTypeEnum.LATIN_AMERICAN_SPANISH;
            case "german":
                return Define.Option.LanguageTypeEnum.GERMAN;
            case "italian":
                return Define.Option.LanguageTypeEnum.ITALIAN;
            case "schinese":
                return Define.Option.LanguageTypeEnum.SIMPLIFIED_CHINESE;
            case "tchinese":
                return Define.Option.LanguageTypeEnum.TRADITIONAL_CHINESE;
            case "koreana":
                return Define.Option.LanguageTypeEnum.KOREAN;
        }
        return Define.Option.LanguageTypeEnum.None;
    }

    /// <summary>
    /// High, Middle and Low give 0, 1 and 2; any other value falls back to 0, the same as High.
    /// </summary>
    public int GetTextureLimit()
    {
        switch(TextureQuality)
        {
            case Define.Option.TextureQualityEnum.High:
                return 0;
            case Define.Option.TextureQualityEnum.Middle:
                return 1;
            case Define.Option.TextureQualityEnum.Low:
                return 2;
        }
        return 0;
    }

    public int GetFPS()
    {
        // FPSIndex must be a valid index into Define.Option.FPS, or the array access throws.
        return Define.Option.FPS[this.FPSIndex];
    }

    public Vector2 GetResolution()
    {
        // ResolutionIndex must be a valid index into RESOLUSIONS, or the array access throws.
        return Define.Option.RESOLUSIONS[this.ResolutionIndex];
    }

    /// <summary>
    /// Checks the resolved language, so the Steam fallback applies here too. Chinese in any form,
    /// Korean and None all give false.
    /// </summary>
    public bool GetIsEFIGSLanguage()
    {
        switch(GetLanguageType())
        {
            case Define.Option.LanguageTypeEnum.AMERICAN_ENGLISH:
            case Define.Option.LanguageTypeEnum.FRENCH:
            case Define.Option.LanguageTypeEnum.SPANISH:
            case Define.Option.LanguageTypeEnum.LATIN_AMERICAN_SPANISH:
            case Define.Option.LanguageTypeEnum.GERMAN:
            case Define.Option.LanguageTypeEnum.ITALIAN:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns 0, which is KeyCode.None, when no setting exists for the action.
    /// </summary>
    public KeyCode GetAssignmentKeyboardKey(int button)
    {
        KeySettingModel key_setting = this.GetKeySetting(button);
        if (key_setting == null)
        {
            return 0;
        }
        return key_setting.KeyboardKeyCode;
    }

    /// <summary>
    /// Returns -1 when no setting exists for the action.
    /// </summary>
    public int GetAssignmentJoystickButton(int button)
    {
        KeySettingModel key_setting = this.GetKeySetting(button);
        if (key_setting == null)
        {
            return -1;
        }
        return key_setting.JoystickButtonId;
    }

    /// <summary>
    /// Also returns -1 for a missing action, like the joystick lookup.
    /// </summary>
    public int GetAssignmentMouseButton(int button)
    {
        KeySettingModel key_setting = this.GetKeySetting(button);
        if (key_setting == null)
        {
            return -1;
        }
        return key_setting.MouseButtonId;
    }

    /// <summary>
    /// Linear search that returns the first entry whose Action matches, or null when none does. If
    /// two entries share an action id, only the first is ever found. Throws if the array has been
    /// set to null.
    /// </summary>
    public KeySettingModel GetKeySetting(int action)
    {
        return Array.Find(this.mKeySettings, x => x.Action == action);
    }

    /// <summary>
    /// Stores the caller's array itself rather than a copy, so later changes to that array show up
    /// here.
    /// </summary>
    public void SetKeySettings(KeySettingModel[] key_settings)
    {
        this.mKeySettings = key_settings;
    }

    /// <summary>
    /// Steps to the next window mode by its integer value and wraps: any result of 3 or more
    /// becomes FullScreen, so from value 2 the next call lands on FullScreen.
    /// </summary>
    public void IncreaseWindowMode()
    {
        WindowMode = (Define.Option.WindowModeEnum)((int)WindowMode + 1);
        if ((int)WindowMode >= 3) WindowMode = Define.Option.WindowModeEnum.FullScreen;
    }

    public void SetJoystickConnected(bool is_connected)
    {
        this.mIsJoystickConnected = is_connected;
    }

    public void SetConnectedGamepadType(Define.Input.GamepadType type)
    {
        ConnectedGamepadType = type;
    }

    /// <summary>
    /// Reads the layout id once, checks the AZERTY list first and tries the QWERTZ list only if
    /// that fails. Each entry passes through the switch once, so a swapped pair is not swapped
    /// back. With the AZERTY defaults, A (action 42) becomes Q, and Q (actions 3 and 23) becomes A.
    /// </summary>
    private void ApplyKeyboardLayoutKey(ref KeySettingModel[] key_settings)
    {
        int keyboard_layout = KeyboardLayout.GetKeyboardLayout();
        if(Array.IndexOf(Define.Input.KEYBOARD_AZERTY_LAYOUTS, keyboard_layout) != -1)
        {
            for (int i = 0; i < key_settings.Length; i++)
            {
                switch (key_settings[i].KeyboardKeyCode)
                {
                    case KeyCode.A:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.Q);
                        break;
                    case KeyCode.Q:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.A);
                        break;
                    case KeyCode.W:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.Z);
                        break;
                    case KeyCode.Z:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.W);
                        break;
                }
            }
        }
        else if(Array.IndexOf(Define.Input.KEYBOARD_QWERTZ_LAYOUTS, keyboard_layout) != -1)
        {
            for (int i = 0; i < key_settings.Length; i++)
            {
                switch (key_settings[i].KeyboardKeyCode)
                {
                    case KeyCode.Y:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.Z);
                        break;
                    case KeyCode.Z:
                        key_settings[i].SetKeyboardKeyCode(KeyCode.Y);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// An explicit Language takes priority. Only None falls back to the Steam name, which can
    /// itself still give None.
    /// </summary>
    private Define.Option.LanguageTypeEnum GetLanguageType()
    {
        Define.Option.LanguageTypeEnum type = this.Language;
        if (type == Define.Option.LanguageTypeEnum.None)
        {
            type = this.GetLanguageTypeFromSteamAPI();
        }
        return type;
    }

}
