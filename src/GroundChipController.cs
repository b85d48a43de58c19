/*
 * MonoBehaviour for one ground tile. It exposes the tile's commands to the command system and owns
 * the IGround that draws and commands the tile. GroundFactory builds the IGround from the model's
 * type. UpdateGround replaces it when the raw type differs and otherwise only redraws. The private
 * Ground property replaces it lazily when the interface type for the model's type changes. Each
 * new IGround gets ReplaceGround as its type-change callback. Initialize must run first, since the
 * properties read mGroundModel.
 */
using System;
using UnityEngine;

/// <summary>
/// 地面マスを扱うクラスです。
/// </summary>
public class GroundChipController : MonoBehaviour, ICommandHolderObject
{
    // インターフェース
    //// C#
    public int Id
    {
        get
        {
            return mGroundModel.Id;
        }
    }

    public Define.Object.TypeEnum Type
    {
        get
        {
            return Define.Object.TypeEnum.Ground;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return this.transform.localPosition;
        }
    }

    public ICommand[] Commands
    {
        get
        {
            // Reads mGround directly rather than Ground, so no replacement happens here.
            return mGround != null ? mGround.GetCommands() : null;
        }
    }

    public IUnitController UnitController
    {
        get
        {
            return null;
        }
    }

    public INavMeshAgentController NavMeshAgentController
    {
        get
        {
            return null;
        }
    }

    // フィールド
    //// キャッシュ
    private GroundModel mGroundModel;
    private Define.Ground.TypeEnum mGroundType;
    private IGround mGround;
    private Action mSpawnedGatheringCallback;
    private Action mUpdatedGroundsCallback;
    private Action<GroundModel, int, Type> mExecutedChargeCommandCallback;
    private Action<WarpPointModel, bool, Action> mMovingMapCallback;

    // プロパティ
    //// モデル
    public GroundModel GroundModel
    {
        get
        {
            return mGroundModel;
        }
    }

    //// ビュー
    private IGround Ground
    {
        get
        {
            // Compares interface types, not raw types, so a type change that keeps the same
            // IGround class keeps the current instance.
            if (Define.Ground.TypeToInterfaceType(mGroundType) != Define.Ground.TypeToInterfaceType(mGroundModel.Type))
            {
                this.ReplaceGround();
            }
            return mGround;
        }
    }

    // メソッド
    //// 公開
    /// <summary>
    /// 初期化します。
    /// </summary>
    /// <param name="model"></param>
    public void Initialize(GroundModel model, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        mGroundModel = model;
        // None, together with the still-unset mGround, makes UpdateGround build the first IGround.
        mGroundType = Define.Ground.TypeEnum.None;
        mSpawnedGatheringCallback = spawned_gathering_callback;
        mUpdatedGroundsCallback = updated_grounds_callback;
        mExecutedChargeCommandCallback = executed_charge_command_callback;
        mMovingMapCallback = moving_map_callback;

        this.UpdateGround();
    }

    /// <summary>
    /// 地面を更新します。
    /// </summary>
    public void UpdateGround()
    {
        // Here any raw type change replaces the ground, unlike the Ground property, which compares
        // interface types.
        if (mGroundType == mGroundModel.Type && mGround != null)
        {
            // ゲット プロパティで持ち替えチェックするのでこういう書き方をしている。
            mGround.UpdateSprite();
        }
        else
        {
            this.ReplaceGround();
        }
    }

    /// <summary>
    /// アウトラインを表示します。
    /// </summary>
    public void ShowOutline()
    {
        if (Ground != null)
        {
            Ground.ShowOutline();
        }
    }

    /// <summary>
    /// アウトラインを非表示にします。
    /// </summary>
    public void HideOutline()
    {
        if (Ground != null)
        {
            Ground.HideOutline();
        }
    }

    public bool CanActivateRangeMark()
    {
        return Ground != null ? Ground.CanActivateRangeMark() : false;
    }

    // 非公開

    /// <summary>
    /// 地面を置き換えます。
    /// </summary>
    private void ReplaceGround()
    {
        // Unity's overloaded == makes this true once the component is destroyed, so a type-change
        // callback arriving afterwards does nothing.
        if(this == null)
        {
            // 建設地ダミーが全面と置換している。
            return;
        }

        if (mGround != null)
        {
            mGround.Dispose();
        }

        mGround = SingletonMonoBehaviour<GroundFactory>.Instance.Create(mGroundModel.Type);
        // The type is recorded even when the factory returns null. The Ground property then
        // returns null without retrying until the interface type changes.
        mGroundType = mGroundModel.Type;
        if (mGround != null)
        {
            mGround.Initialize(this.transform, mGroundModel, this.ReplaceGround, mSpawnedGatheringCallback, mUpdatedGroundsCallback, mExecutedChargeCommandCallback, mMovingMapCallback);
        }
    }

}
