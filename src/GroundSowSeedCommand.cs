/*
 * Sows the seed held in hand into one ground tile as a chargeable command. IsValid gates every
 * path: the ground must exist, the hand item must be a seed and the tile must hold no crop.
 * ExecuteAtCharging then spends one seed, plants its crop with the seed's quality, charges stamina
 * and reports through the charge and update callbacks. GetActions and GetChargingAction refill the
 * base class's per-charge action tables from the item in hand before the base class picks one.
 */
using System;
using UnityEngine;

/// <summary>
/// 土に種をまくコマンドを表すクラス。
/// </summary>
public class GroundSowSeedCommand : AbstractChargeCommand
{
    /// <summary>
    /// グラウンドのデータ
    /// </summary>
    private GroundModel mGround;

    /// <summary>
    /// 土のデータを更新した際に通知するコールバック
    /// </summary>
    private Action<bool> mUpdatedCallback;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ground">グラウンドのデータ</param>
    /// <param name="updated_callback">土のデータを更新した際に通知するコールバック</param>
    /// <param name="executed_charge_command_callback">チャージコマンドを実行した際に通知するコールバック</param>
    public GroundSowSeedCommand(GroundModel ground, Action<bool> updated_callback, Action<GroundModel, int, Type> executed_charge_command_callback)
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
        // response stays null on every failing path, so a message exists only when sowing
        // succeeded.
        response = null;
        if (IsValid())
        {
            // The hand item is fetched before the stack is reduced, and its crop id, quality, name
            // and id are used afterwards for planting and for the message.
            ItemModel item = UserManager.Instance.User.Inventory.GetItemInHand();
            if (item == null)
            {
                return false;
            }

            // If one seed cannot be removed, execution stops before the ground is touched, so
            // nothing is planted without a seed being spent.
            if (!UserManager.Instance.User.Inventory.TryReduceItemInHand(1))
            {
                return false;
            }
            mGround.SowSeed(item.Master.CropId, item.Quality);
            response = new ResponseModel(string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5010_0001), item.Name));
            response.SetItemId(item.Id);
            // Immediate execution skips the stamina cost; otherwise the cost grows with the charge
            // count, e.g. charge_num 2 costs 1 + 2 = 3.
            if (!is_executing_at_once)
            {
                UserManager.Instance.User.Player.Stamina.Consume(1 + charge_num);
            }

            // Only a charged, non-immediate run calls the charge callback, passing the ground, the
            // charge count and this command's type; a charge count of zero never calls it.
            if (!is_executing_at_once && charge_num > 0)
            {
                mExecutedChargeCommandCallback(mGround, charge_num, typeof(GroundSowSeedCommand));
            }

            // The update callback is optional, and this command always passes false to it.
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
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5010_0000);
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
        // The table is cleared and rebuilt on every call, keyed by charge count 0 to 3, so each
        // action carries the item id in hand at this moment before the base class selects one.
        mChargedActions.Clear();
        mChargedActions.Add(0, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Seed00, UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(1, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Seed01, UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(2, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Seed02, UserManager.Instance.User.Inventory.GetItemIdInHand())
        });

        mChargedActions.Add(3, new ActionModel[]
        {
            new ActionModel(Define.Action.Id.Seed03, UserManager.Instance.User.Inventory.GetItemIdInHand())
        });
        return base.GetActions();
    }

    /// <summary>
    /// コマンドのチャージを行うプレイヤーのアクションを返すメソッド
    /// </summary>
    /// <returns>コマンドのチャージに行うプレイヤーのアクション</returns>
    public override ActionModel GetChargingAction()
    {
        // Same rebuild as in GetActions, this time for the charging animations, keyed 0 to 3.
        mChargingActions.Clear();
        mChargingActions.Add(0, new ActionModel(Define.Action.Id.SeedCharge00, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(1, new ActionModel(Define.Action.Id.SeedCharge01, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(2, new ActionModel(Define.Action.Id.SeedCharge02, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        mChargingActions.Add(3, new ActionModel(Define.Action.Id.SeedCharge03, UserManager.Instance.User.Inventory.GetItemIdInHand()));
        return base.GetChargingAction();
    }

    public override bool CanCharge()
    {
        // Charging is refused outside the Farm scene, without the super gloves in the important
        // item slots, and once the current charge count reaches MAX_CHARGE_NUM.
        if (SceneManager.Instance.Scene != Define.Scene.NameEnum.Farm)
        {
            return false;
        }

        return UserManager.Instance.User.ImportantItemSlots.GetItemCount(Define.Item.ID_SUPER_GLOVES) > 0
            && GetChargeNum() < Define.Item.MAX_CHARGE_NUM;
    }

    /// <summary>
    /// コマンドが使用可能な状態かどうかを返すメソッド
    /// <para>使用可能であればtrue、その他の状態であればfalse</para>
    /// </summary>
    /// <returns>使用可能かどうか</returns>
    public override bool IsValid()
    {
        // Checks run in this order: ground present, a seed in hand, then an empty tile; a tile
        // that already holds a crop cannot be sown.
        if (mGround == null)
        {
            return false;
        }

        if (!Define.Item.IsSeed(UserManager.Instance.User.Inventory.GetItemIdInHand()))
        {
            return false;
        }
        return !mGround.HasCrop;
    }
}
