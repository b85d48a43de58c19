/*
 * Applies the fertilizer in hand to a growing crop, consuming one item per successful run. IsValid
 * requires the held item to be fertilizer and the crop to be present, unfertilized, not
 * harvestable and not withered. ExecuteAtCharging then takes one item, fertilizes the tile, builds
 * the result message and, when charged, hands the tile to the range callback. Charging itself is
 * allowed only in the farm scene, while the player owns super gloves and is below the maximum
 * charge.
 */
using System;
using UnityEngine;

//=========================================
// 地面の肥料コマンド
//=========================================
public class GroundFertilizeCommand : AbstractChargeCommand
{
    // 地面の情報モデル
    private GroundModel mGround;

    // 終了ハンドラー
    private Action<bool> mUpdatedCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundFertilizeCommand(GroundModel ground, Action<bool> updated_callback, Action<GroundModel, int, Type> executed_charge_command_callback) {
        mGround = ground;
        mUpdatedCallback = updated_callback;
        mExecutedChargeCommandCallback = executed_charge_command_callback;
    }

    //=========================================
    // 溜め状態での実行
    //=========================================
    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response) {
        response = null;
        if (IsValid())
        {
            // 手に持っているアイテムを取得
            ItemModel item = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemInHand();
            // The item is read before the stack is reduced, and that reference supplies the id and
            // name used below.
            if (null == item) {
                return false;
            }

            // アイテムを一つ減らして、減らせた場合実行開始
            if (false == SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1)) {
                // The tile is changed only after one item has actually been removed. A failed
                // reduction returns false with nothing applied.
                return false;
            }

            // 肥料を与えて
            mGround.Fertilize (item.Id);

            // メッセージ作成
            response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5001_0001), mGround.Crop.Name, item.Name));
            response.SetItemId(item.Id);

            // 周りへの影響
            if (false == is_executing_at_once && charge_num > 0)
            {
                // No stamina is spent here, unlike the tool commands. A charged run still spreads
                // to its range unless it is executing at once.
                mExecutedChargeCommandCallback(mGround, charge_num, typeof(GroundFertilizeCommand));
            }

            if (null != mUpdatedCallback) {
                // true is passed on every successful run, since failures return before reaching
                // this point.
                mUpdatedCallback(true);
            }
            return true;
        }
        return false;
    }

    //==============================================
    // コマンドの名称取得
    //==============================================
    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5001_0000);
    }

    //==============================================
    // ボタン取得
    //==============================================
    public override int GetButton() {
        return 12;
    }

    //=========================================
    // アニメーションID取得
    //=========================================
    public override ActionModel[] GetActions() {
        mChargedActions.Clear ();
        // Charge levels 0 to 3 map to the Seed action set, rebuilt on each call with the held item
        // id.
        mChargedActions.Add (0, new ActionModel[]{ new ActionModel (Define.Action.Id.Seed00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (1, new ActionModel[]{ new ActionModel (Define.Action.Id.Seed01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (2, new ActionModel[]{ new ActionModel (Define.Action.Id.Seed02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (3, new ActionModel[]{ new ActionModel (Define.Action.Id.Seed03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        return base.GetActions();
    }

    //=========================================
    // チャージアニメーションID取得
    //=========================================
    public override ActionModel GetChargingAction() {
        mChargingActions.Clear ();
        // The charging poses use the SeedCharge set, keyed by the same four charge levels.
        mChargingActions.Add (0, new ActionModel (Define.Action.Id.SeedCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (1, new ActionModel (Define.Action.Id.SeedCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (2, new ActionModel (Define.Action.Id.SeedCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (3, new ActionModel (Define.Action.Id.SeedCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        return base.GetChargingAction ();
    }

    //=========================================
    // チャージできるか
    //=========================================
    public override bool CanCharge() {
        // 現在地が農場か
        if (SingletonMonoBehaviour<SceneManager>.Instance.Scene != Define.Scene.NameEnum.Farm) {
            // Charging is refused outside the farm scene, even when the command is otherwise
            // valid.
            return false;
        }

        // スーパーグローブを持っているか、溜める上限値に達してないか
        return (SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.GetItemCount (Define.Item.ID_SUPER_GLOVES) > 0) && GetChargeNum () < Define.Item.MAX_CHARGE_NUM;
    }

    //=========================================
    // 有効か
    //=========================================
    public override bool IsValid() {
        if (null == mGround) {
            return false;
        }

        // 肥料か
        if (false == Define.Item.IsFertilizer (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ())) {
            // Validity is checked against the current held item on each call, so switching items
            // changes the result without rebuilding the command.
            return false;
        }

        // 作物があり、肥料未使用で、収穫可能でも枯れてもいなければ蒔ける
        return mGround.HasCrop && mGround.IsFertilized == false && !mGround.Crop.CanHarvest && !mGround.Crop.IsWithered;
    }
}
