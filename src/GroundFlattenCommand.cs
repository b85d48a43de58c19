/*
 * Levels a crop-free tile with a breaking tool as a chargeable command. A valid run flattens the
 * ground model and spends stamina unless executing at once. It returns a message tagged with the
 * held item, spreads to nearby tiles through the range callback when charged, plays the flatten
 * effect at every charge level and finally fires the change callback. The animation getters
 * rebuild per-charge-level hammer tables with the current held item.
 */
using System;
using UnityEngine;

//=========================================
// 地面のならしコマンド
//=========================================
public class GroundFlattenCommand : AbstractChargeCommand
{
    // 地面の情報モデル
    private GroundModel mGround;

    // 地面状態の変更ハンドラー
    private Action mChangeTypeCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundFlattenCommand(GroundModel ground, Action change_type_callback, Action<GroundModel, int, Type> executed_charge_command_callback) {
        mGround = ground;
        mChangeTypeCallback = change_type_callback;
        mExecutedChargeCommandCallback = executed_charge_command_callback;
    }

    //=========================================
    // 溜め状態での実行
    //=========================================
    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response) {
        response = null;
        // The command is invalid when there is no model, the tool is not a breaking tool, or a
        // crop sits on the tile. In that case it returns false and the response stays null.
        if (IsValid())
        {
            // 地面をならして
            mGround.Flatten ();

            // スタミナ消費
            if (false == is_executing_at_once) {
                // The cost grows with charge_num and is not paid again for tiles that run at once
                // as part of a range.
                SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool (charge_num);
            }

            // メッセージ作成
            response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5002_0001));
            // The response is tagged with the tool in hand, not with anything produced by the
            // action.
            response.SetItemId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand());

            // 周りへの影響
            if (false == is_executing_at_once && charge_num > 0)
            {
                // Only a charged, directly performed action spreads; the at-once flag stops tiles
                // reached by the range from spreading again.
                mExecutedChargeCommandCallback(mGround, charge_num, typeof(GroundFlattenCommand));
            }

            // エフェクト
            PlayEffect(Define.Effect.Id.Flatten);

            // ハンドラー発火
            if (null != mChangeTypeCallback) {
                // This fires after the model change and the effect request, so handlers see the
                // tile already flattened.
                mChangeTypeCallback ();
            }

            return true;
        }
        return false;
    }

    //==============================================
    // コマンドの名称取得
    //==============================================
    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5002_0000);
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
        // チャージレベルごとにアクションをセット
        mChargedActions.Clear ();
        // Keys 0 to 3 are charge levels. The tables are cleared first so repeated calls never hit
        // a duplicate key on Add.
        mChargedActions.Add (0, new ActionModel[]{ new ActionModel (Define.Action.Id.Hammer00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (1, new ActionModel[]{ new ActionModel (Define.Action.Id.Hammer01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (2, new ActionModel[]{ new ActionModel (Define.Action.Id.Hammer02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (3, new ActionModel[]{ new ActionModel (Define.Action.Id.Hammer03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });

        return base.GetActions();
    }

    //=========================================
    // チャージアニメーションID取得
    //=========================================
    public override ActionModel GetChargingAction() {
        mChargingActions.Clear ();
        // The charging poses follow the same four-level layout with the HammerCharge set.
        mChargingActions.Add (0, new ActionModel (Define.Action.Id.HammerCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (1, new ActionModel (Define.Action.Id.HammerCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (2, new ActionModel (Define.Action.Id.HammerCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (3, new ActionModel (Define.Action.Id.HammerCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        return base.GetChargingAction ();
    }

    //=========================================
    // チャージ終了アニメーションID取得
    //=========================================
    public override ActionModel GetEndAction() {
        mEndActions.Clear ();
        // The end poses use the HammerEnd set, again rebuilt with the item id held at call time.
        mEndActions.Add (0, new ActionModel (Define.Action.Id.HammerEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (1, new ActionModel (Define.Action.Id.HammerEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (2, new ActionModel (Define.Action.Id.HammerEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (3, new ActionModel (Define.Action.Id.HammerEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));

        return base.GetEndAction ();
    }

    //=========================================
    // 有効か
    //=========================================
    public override bool IsValid() {
        if (null == mGround) {
            return false;
        }

        // 破壊ツールか
        if (false == Define.Item.IsBreakingItem (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ())) {
            // The tool check comes before the crop check, and failing either makes the command
            // invalid.
            return false;
        }

        // 作物があったらだめ
        return !mGround.HasCrop;
    }

    //=========================================
    // エフェクト再生
    //=========================================
    private void PlayEffect(Define.Effect.Id effect_id) {
        if (null == mGround) {
            return;
        }

        // エフェクト生成
        SingletonMonoBehaviour<EffectFactory>.Instance.Create ((int)effect_id, (effect) => {
            // The effect arrives through the callback, and a null one is ignored so nothing plays
            // at the tile.
            if(null == effect){
                return;
            }
            // 地面の位置にセット
            effect.SetPosition(mGround.Position);
            effect.Play ();
        });
    }
}
