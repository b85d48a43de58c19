using System.Globalization;

/// <summary>
/// The active keyboard layout as a language id (e.g. 1036 French AZERTY, 1031 German QWERTZ), which
/// OptionModel compares with Define.Input's layout lists to place the default keys.
/// </summary>
public static class KeyboardLayout
{
    /// <summary>
    /// There is no input-method API here; the layout id is the one .NET reports for the user's
    /// culture.
    /// </summary>
    public static int GetKeyboardLayout()
    {
        return CultureInfo.CurrentCulture.KeyboardLayoutId;
    }
}
