/*
 * Represents a plain tile whose only command is cultivating it, which reports through
 * change_type_callback. It draws nothing, so its sprite, outline and LateUpdate members have empty
 * bodies.
 */
using System;

/// <summary>
/// 地面を扱うクラスです。
/// </summary>
public class FlatGround : IGround
{
    // フィールド
    //// キャッシュ
	
    private ICommand[] mCommands;

    public void Initialize(UnityEngine.Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        // The same array instance is returned by every GetCommands call.
        mCommands = new ICommand[] {
            new GroundCultivateCommand(ground, change_type_callback,executed_charge_command_callback),
        };
    }

    /// <summary>
    /// インスタンスを破棄します。
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// 実行可能なコマンドを取得します。
    /// </summary>
    public ICommand[] GetCommands()
    {
        return mCommands;
    }

    public void UpdateSprite()
    {
    }

    public void LateUpdate()
    {
    }

    public void ShowOutline()
    {
    }

    public void HideOutline()
    {
    }

    public bool CanActivateRangeMark()
    {
        return true;
    }
}
