/// <summary>
/// Buttons by their pad names, as the event scenes refer to them. Each value is the action index
/// (Define.Input.ActionButton) that the button drives on this version's key configuration, so it
/// can be given to InputButtonModel.Has. Several "open" buttons share the one action that opens
/// what is in front of the player; the number shortcuts have no action here and use None, which is
/// never pressed.
/// </summary>
public enum InputButton
{
    /// <summary>Skips the event.</summary>
    CANCEL = Define.Input.ActionButton.Menu_EventSkip,

    OPEN_STATUS_UI = Define.Input.ActionButton.Menu_OpenMenu,
    OPEN_CHEST_UI = Define.Input.ActionButton.Basic_Open,
    OPEN_SHIPPING_BOX_UI = Define.Input.ActionButton.Shipping_OpenBox,
    OPEN_RECIPE_UI = Define.Input.ActionButton.Basic_Open,
    OPEN_MATERIAL_STORAGE_UI = Define.Input.ActionButton.Basic_Open,
    OPEN_REFRIGERATOR_UI = Define.Input.ActionButton.Basic_Open,
    OPEN_OVEN_UI = Define.Input.ActionButton.Basic_Open,
    OPEN_PLACEMENT_UI = Define.Input.ActionButton.Furniture_Put,

    A_POSITIVE = Define.Input.ActionButton.Basic_UseItem,
    B_POSITIVE = Define.Input.ActionButton.Basic_ChargeCancel,
    X_POSITIVE = Define.Input.ActionButton.Basic_Harvest,
    Y_POSITIVE = Define.Input.ActionButton.Basic_Open,

    /// <summary>Quick slot scrolling in the event top UI.</summary>
    QUICK_LEFT_1 = Define.Input.ActionButton.Bag_MoveTabLeft,
    QUICK_RIGHT_1 = Define.Input.ActionButton.Bag_MoveTabRight,
    /// <summary>Quick slot scrolling in the farm top UI.</summary>
    QUICK_LEFT_SHIFT_1 = Define.Input.ActionButton.Menu_MoveTabLeft,
    QUICK_RIGHT_SHIFT_1 = Define.Input.ActionButton.Menu_MoveTabRight,
    QUICK_LEFT_SHIFT_2 = Define.Input.ActionButton.Menu_MoveWindowLeft,
    QUICK_RIGHT_SHIFT_2 = Define.Input.ActionButton.Menu_MoveWindowRight,

    QUICK_NUMBER_1 = Define.Input.ActionButton.None,
    QUICK_NUMBER_2 = Define.Input.ActionButton.None,
    QUICK_NUMBER_3 = Define.Input.ActionButton.None,
}
