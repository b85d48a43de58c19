/*
 * Tills one ground tile with a cultivating tool as a chargeable command. ExecuteAtCharging acts
 * only when IsValid holds: it tills the model and spends stamina. For a charged swing, it also
 * reports back through the range callback so the same command type can run on the surrounding
 * tiles. The three animation getters rebuild their per-charge-level tables with the item currently
 * in hand before handing off to the base implementation.
 */
using System;
using UnityEngine;

//=========================================
// 地面の耕作コマンド
//=========================================
public class GroundCultivateCommand : AbstractChargeCommand
{
    // 地面の情報モデル
    private GroundModel mGround;

    // 地面状態の変更ハンドラー
    private Action mChangeTypeCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundCultivateCommand(GroundModel ground, Action change_type_callback, Action<GroundModel, int, Type> executed_charge_command_callback) {
        mGround = ground;
        mChangeTypeCallback = change_type_callback;
        // The range callback is stored in the inherited field and is used below to spread a
        // charged action to nearby tiles.
        mExecutedChargeCommandCallback = executed_charge_command_callback;
    }

    //=========================================
    // 溜め状態での実行
    //=========================================
    protected override bool ExecuteAtCharging(int charge_num, bool is_executing_at_once, out ResponseModel response) {
        response = null;
        // An invalid tile or tool returns false with a null response and changes nothing.
        if (IsValid())
        {
            // 地面を耕して
            mGround.Cultivate ();

            // スタミナ消費
            if (false == is_executing_at_once) {
                // The stamina cost scales with charge_num and is skipped when executing at once,
                // so a tile handled as part of a range is not charged again.
                SingletonMonoBehaviour<UserManager>.Instance.User.ConsumeStaminaInUsingTool (charge_num);    
            }

            // 周りへの影響
            if (false == is_executing_at_once && charge_num > 0) {
                // This is skipped when executing at once or at charge level 0. The at-once flag is
                // what keeps tiles reached through the range callback from spreading again.
                mExecutedChargeCommandCallback(mGround, charge_num, typeof(GroundCultivateCommand));
            }

            // エフェクト
            if (0 < charge_num && charge_num < 3) {
                // The effect plays only at charge levels 1 and 2; level 0 and levels of 3 or more
                // play none.
                PlayEffect(Define.Effect.Id.Cultivate);
            }

            // ハンドラー発火
            if (null != mChangeTypeCallback) {
                // This fires last, after the tile model has already changed.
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
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5000_0000);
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
        // Keys 0 to 3 are charge levels. The table is cleared and rebuilt on every call so each
        // entry carries the item id held at that moment.
        mChargedActions.Add (0, new ActionModel[]{ new ActionModel (Define.Action.Id.Hoe00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (1, new ActionModel[]{ new ActionModel (Define.Action.Id.Hoe01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (2, new ActionModel[]{ new ActionModel (Define.Action.Id.Hoe02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });
        mChargedActions.Add (3, new ActionModel[]{ new ActionModel (Define.Action.Id.Hoe03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()) });

        return base.GetActions();
    }

    //=========================================
    // チャージアニメーションID取得
    //=========================================
    public override ActionModel GetChargingAction() {
        // チャージレベルごとにアクションをセット
        mChargingActions.Clear ();
        // The charging pose table is rebuilt the same way, so a tool swap between calls is
        // reflected.
        mChargingActions.Add (0, new ActionModel (Define.Action.Id.HoeCharge00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (1, new ActionModel (Define.Action.Id.HoeCharge01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (2, new ActionModel (Define.Action.Id.HoeCharge02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mChargingActions.Add (3, new ActionModel (Define.Action.Id.HoeCharge03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));

        return base.GetChargingAction ();
    }

    //=========================================
    // チャージ終了アニメーションID取得
    //=========================================
    public override ActionModel GetEndAction() {
        mEndActions.Clear ();
        // The end poses are also refreshed per call, covering charge levels 0 to 3.
        mEndActions.Add (0, new ActionModel (Define.Action.Id.HoeEnd00, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (1, new ActionModel (Define.Action.Id.HoeEnd01, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (2, new ActionModel (Define.Action.Id.HoeEnd02, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));
        mEndActions.Add (3, new ActionModel (Define.Action.Id.HoeEnd03, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ()));

        return base.GetEndAction ();
    }

    //=========================================
    // 有効か
    //=========================================
    public override bool IsValid() {
        // A missing ground model makes the command unavailable whatever tool is held.
        if (null == mGround) {
            return false;
        }

        // 耕作ツールか
        return Define.Item.IsCultivatingItem (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand ());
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
            // The effect arrives through this callback, and a null one is ignored so nothing
            // plays. The tile position is read at the moment the callback runs.
            if(null == effect){
                return;
            }
            // 地面の位置にセット
            effect.SetPosition(mGround.Position);
            effect.Play ();
        });
    }
}
