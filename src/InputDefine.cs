/// <summary>
/// Input constants by pad button name.
/// </summary>
public static class InputDefine
{
    /// <summary>
    /// Action indexes (Define.Input.ActionButton) of the pad buttons, for InputButtonModel.Has.
    /// </summary>
    public static class ButtonId
    {
        /// <summary>The B button in the field: cancels what the player is doing.</summary>
        public const int B = Define.Input.ActionButton.Basic_ChargeCancel;
    }
}
