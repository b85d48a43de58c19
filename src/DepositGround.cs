/*
 * Represents a mine-floor tile. It offers mining and stair commands and keeps the ground sprite in
 * step with the model's type. It also adds a rope object the first time the tile's type is Rope.
 * Mining calls UpdateSprite back after changing the model. Dispose hides the ground sprite and
 * destroys the rope.
 */
using System;
using UnityEngine;

/// <summary>
/// 採掘場の地面を扱うクラスです。
/// </summary>
public class DepositGround : IGround
{
    // フィールド
    //// キャッシュ

    private Transform mParent;
    private GroundModel mGroundModel;
    private ICommand[] mCommands;
    private GroundSpriteController mGroundSpriteController;
    private GameObject mRope;

    public void Initialize(Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        mParent = parent;
        mGroundModel = ground;

        // Only the stair commands use updated_grounds_callback and moving_map_callback. The other
        // callbacks passed to Initialize are not used here.
        mCommands = new ICommand[] {
            new GroundMineCommand(mGroundModel, UpdateSprite),
            new GroundGoDownstairsCommand(mGroundModel, updated_grounds_callback, moving_map_callback),
            new GroundGoUpstairsCommand(mGroundModel, moving_map_callback),
        };
        mGroundSpriteController = parent.GetComponentInChildren<GroundSpriteController>(true);
        UpdateSprite();
    }

    /// <summary>
    /// インスタンスを破棄します。
    /// </summary>
    public void Dispose()
    {
        SystemUtility.Deactivate(mGroundSpriteController);
        if(mRope != null)
        {
            GameObject.Destroy(mRope);
            mRope = null;
        }
    }

    /// <summary>
    /// 実行可能なコマンドを取得します。
    /// </summary>
    public ICommand[] GetCommands()
    {
        return mCommands;
    }
    
    /// <summary>
    /// スプライトを更新します。
    /// </summary>
    public void UpdateSprite()
    {
        if (mGroundSpriteController != null)
        {
            // A fertilizer id of -1 is passed here, where CultivatedGround passes the model's
            // FertilizerId.
            mGroundSpriteController.UpdateSprite(mGroundModel.Type, -1);
        }

        // The mRope check means the rope is created once. Later updates leave it as is, even if
        // the type changes.
        if (mGroundModel.Type == Define.Ground.TypeEnum.Rope && mRope == null)
        {
            mRope = SingletonMonoBehaviour<GroundFactory>.Instance.CreateRope(mParent);
            mRope.transform.rotation = Camera.main.transform.localRotation * Quaternion.AngleAxis(180.0f, Vector3.up);
        }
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
