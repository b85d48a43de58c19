/*
 * Stores the bindings of one input action: a keyboard key, a mouse button id, a joystick button
 * id, and the controller types the action is offered on. The display name is looked up from the
 * text master by action on first read and cached in a field that is not serialized. The copy
 * constructor and Apply copy every serialized field.
 */
using UnityEngine;

[System.Serializable]
public class KeySettingModel
{
    private string mName;

    [SerializeField]
    private int mAction;

    [SerializeField]
    private Define.Input.ControllerType mAvailableControllerType;

    [SerializeField]
    private KeyCode mKeyboardKeyCode;

    [SerializeField]
    private int mMouseButtonId;

    [SerializeField]
    private int mJoystickButtonId;

    public KeySettingModel(KeySettingModel key_setting)
    {
        Apply(key_setting);
    }

    public KeySettingModel(int action, Define.Input.ControllerType controller_type, KeyCode keyboard_key, int mouse_key, int joystick_key)
    {
        mAction = action;
        mAvailableControllerType = controller_type;
        mKeyboardKeyCode = keyboard_key;
        mMouseButtonId = mouse_key;
        mJoystickButtonId = joystick_key;
    }

    public string Name
    {
        get
        {
            if (mName == null)
            {
                mName = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Option.GetKeySettingNameId(mAction));
            }
            return mName;
        }
    }
    public int Action { get { return mAction; } }
    public Define.Input.ControllerType AvailableControllerType { get { return mAvailableControllerType; } }
    public KeyCode KeyboardKeyCode { get { return mKeyboardKeyCode; } }
    public int MouseButtonId { get { return mMouseButtonId; } }
    public int JoystickButtonId { get { return mJoystickButtonId; } }

    /// <summary>
    /// Each setter changes one binding and leaves the others, so a keyboard key and a joystick
    /// button can both stay bound to the action.
    /// </summary>
    public void SetKeyboardKeyCode(KeyCode key)
    {
        mKeyboardKeyCode = key;
    }

    public void SetMouseButton(int element_id)
    {
        mMouseButtonId = element_id;
    }

    public void SetJoystickButton(int element_id)
    {
        mJoystickButtonId = element_id;
    }

    /// <summary>
    /// Copies field by field, so the two settings stay independent afterwards.
    /// </summary>
    public void Apply(KeySettingModel key_setting)
    {
        mAction = key_setting.Action;
        mAvailableControllerType = key_setting.AvailableControllerType;

        mKeyboardKeyCode = key_setting.KeyboardKeyCode;

        mMouseButtonId = key_setting.MouseButtonId;

        mJoystickButtonId = key_setting.JoystickButtonId;
    }
}
