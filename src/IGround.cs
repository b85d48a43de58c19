using System;
using UnityEngine;

/// <summary>
/// The behaviour of one ground chip for its current ground type. GroundChipController creates a
/// new one through GroundFactory whenever the type changes.
/// </summary>
public interface IGround
{
    /// <summary>
    /// change_type_callback asks the chip to rebuild the ground after the model's type changed.
    /// </summary>
    void Initialize(Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback);

    void Dispose();

    ICommand[] GetCommands();

    void UpdateSprite();

    void ShowOutline();

    void HideOutline();

    bool CanActivateRangeMark();
}
