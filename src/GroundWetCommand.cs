/*
 * Waters the crop on one ground tile as a chargeable command, using the watering item in hand.
 * IsValid allows it only for a growing, dry, unwithered crop and a usable watering item.
 * ExecuteAtCharging wets the ground, charges stamina, uses the item, builds a message naming the
 * crop, notifies the charge and update callbacks, and plays an effect when the crop is harvestable
 * after watering. GetActions and GetChargingAction refill the base class's per-charge tables with
 * pour actions.
 */
using System;
using UnityEngine;

/// <summary>
/// 土に水をやるコマンドを表すクラス
/// </summary>
public class GroundWetCommand : AbstractChargeCommand
{
    /// <summary>
    /// グラウンドのデータ
    /// </summary>
    private GroundModel mGround;

    /// <summary>
    /// データを更新した際に通知するコールバック
    /// </summary>
    private Action<bool> mUpdatedCallback;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ground">グラウンドのデータ</param>
    /// <param name="updated_callback">データを更新した際に通知するコールバック</param>
    /// <param name="executed_charge_command_callback">チャージコマンドを実行した際に通知するコールバック</param>
    public GroundWetCommand(GroundModel ground, Action<bool> updated_callback, Action<GroundModel, int, Type> executed_charge_command_callback)
    {
        mGround = ground;
        mUpdatedCallback = updated_callback;
        mExecutedChargeCommandCallback = executed_charge_command_callback;
    }

    /// <summary>
    /// チャージコマンドを実行する際に呼ばれるメソッド
    /// </summary>
    /// <param name="charge_num">チャージ回数</param>
    /// <param name="is_executing_at_once">即時に実行するかどうか</param>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response)
    {
        // response stays null unless the watering happened.
        response = null;
        if (IsValid())
        {
            // The ground is wetted first, so the later CanHarvest check sees the state after
            // watering.
            mGround.Wet();

            // Stamina is charged through the user's tool rule with the charge count, and is
            // skipped for immediate execution.
            if (!is_executing_at_once)
            {
                UserManager.Instance.User.ConsumeStaminaInUsingTool(charge_num);
            }

            // Quick slots are refreshed before Use is called on the watering item in hand.
            UserManager.Instance.User.Inventory.UpdateQuickSlots();
            UserManager.Instance.User.Inventory.GetItemInHand().Use();
            // The message names the crop, and the crop's item id is attached to the response.
            response = new ResponseModel(string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5011_0001)
                , mGround.Crop.Name));
            response.SetItemId(mGround.Crop.Master.ItemId);

            // Only charged, non-immediate runs notify the charge callback, passing the ground, the
            // charge count and this type.
            if (!is_executing_at_once && charge_num > 0)
            {
                mExecutedChargeCommandCallback(mGround, charge_num, typeof(GroundWetCommand));
            }


            // IsValid required a crop that was not yet harvestable, so the effect plays only when
            // the crop became harvestable during this execution.
            if (mGround.Crop.CanHarvest)
            {
                PlayEffect();
            }

            if (mUpdatedCallback != null)
            {
                mUpdatedCallback(false);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// コマンドの名前を返すメソッド
    /// </summary>
    /// <returns>コマンドの名前</returns>
    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5011_0000);
    }

    /// <summary>
    /// このコマンドの使用に必要なボタンを返すメソッド
    /// </summary>
    /// <returns>使用に必要なボタン</returns>
    public override int GetButton()
    {
        return 12;
    }

    /// <summary>
    /// コマンドを実行する際に再生するアクション群を返すメソッド
    /// <para>要素0からそれぞれ0回、1回、2回、3回チャージ実行する際のアクション</para>
    /// </summary>
    /// <returns>コマンドを実行する際に再生するアクション群</returns>
    public override ActionModel[] GetActions()
    {
        mChargedActions.Clear();
        mChargedActions.Add(0, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Pour00, UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(1, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Pour01
            , UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(2, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Pour02
            , UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(3, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Pour03
            , UserManager.Instance.User.Inventory.GetItemIdInHand())
        });
        return base.GetActions();
    }

    /// <summary>
    /// コマンドのチャージを行うプレイヤーのアクションを返すメソッド
    /// </summary>
    /// <returns>コマンドのチャージに行うプレイヤーのアクション</returns>
    public override ActionModel GetChargingAction()
    {
        mChargingActions.Clear();
        mChargingActions.Add(0, new ActionModel(Define.Action.Id.PourCharge00, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(1, new ActionModel(Define.Action.Id.PourCharge01, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(2, new ActionModel(Define.Action.Id.PourCharge02, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(3, new ActionModel(Define.Action.Id.PourCharge03, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        return base.GetChargingAction();
    }

    /// <summary>
    /// コマンドが使用可能な状態かどうかを返すメソッド
    /// <para>使用可能であればtrue、その他の状態であればfalse</para>
    /// </summary>
    /// <returns>使用可能かどうか</returns>
    public override bool IsValid()
    {
        // Every condition must hold: ground present, watering item in hand, a crop present, ground
        // not already wet, crop neither harvestable nor withered, and the hand item still usable.
        // HasCrop is tested before any access to Crop.
        if (mGround == null)
        {
            return false;
        }

        if (!Define.Item.IsWateringItem(UserManager.Instance.User.Inventory.GetItemIdInHand()))
        {
            return false;
        }

        return mGround.HasCrop
            && !mGround.IsWet && !mGround.Crop.CanHarvest && !mGround.Crop.IsWithered && UserManager.Instance.User.Inventory.GetItemInHand().CanUse;
    }

    /// <summary>
    /// 水やり時のエフェクトを再生する
    /// </summary>
    private void PlayEffect()
    {
        // The effect is created asynchronously; a null result skips playback, otherwise the effect
        // is placed at the ground's position and played.
        EffectFactory.Instance.Create((int)Define.Effect.Id.CanHarvestCrop, (effect) =>
        {
            if (effect == null)
            {
                return;
            }

            effect.SetPosition(mGround.Position);
            effect.Play(true, 0f);
        }, false);
    }
}
