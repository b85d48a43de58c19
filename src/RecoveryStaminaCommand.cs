/*
 * Uses the held item when it is Define.Item.ID_CHEER_UP_BOMB and no gadget with that id is in use.
 * Execute consumes one item, starts the gadget's begin-use event, and hands back a response whose
 * finish callback ends a RecoveryStaminaEvent. CanExecute also requires that the player's stamina
 * is not full, and the other overrides supply the command name, priority, button, state and
 * warning text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スタミナ回復コマンド.
/// </summary>
public class RecoveryStaminaCommand : AbstractCommand
{
    /// <summary>
    /// ガジェットのイベントファクトリ.
    /// </summary>
    private GadgetEventFactory mGadgetEventFactory = new GadgetEventFactory();

    /// <summary>
    /// コマンドを実行する.
    /// </summary>
    /// <returns>bool値</returns>
    public override bool Execute(out ResponseModel response)
    {
        // 受け取らせてもらうレスポンスの初期化
        response = null;

        // 有効かどうかのチェック
        if (this.IsValid() == false)
        {
            // response is still null here, so a failed check hands back no response.
            return false;
        }

        // 持っているアイテムのIDを取得
        int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

        // 受け取る「使用したガジェットを表示」のレスポンスを作成する
        response = this.CreateShowingGadgetResponse();

        // アイテムを使用する
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryReduceItemInHand(1) == false)
        {
            // When the item cannot be reduced, false is returned, but response still holds the
            // gadget response built above.
            return false;
        }

        // 使用開始のイベントを作成して実行
        var gadget_event = this.mGadgetEventFactory.CreateBeginUsingGadgetEvent(item_id);
        // item_id was read before TryReduceItemInHand, so the event is created for the item as it
        // was held before the count changed.
        if (gadget_event == null)
        {
            return false;
        }
        gadget_event.Execute();
        return true;
    }

    /// <summary>
	/// レスポンスの優先度を取得する.
	/// </summary>
	/// <returns>優先度</returns>
	public override int GetPriority()
    {
        return 40;
    }

    /// <summary>
    /// コマンド名の取得.
    /// </summary>
    /// <returns>コマンド名</returns>
    public override string GetCommandName()
    {
        // The text from TextMaster is a format string whose first argument receives the held
        // item's name.
        return string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5041_0000),
                              SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand());
    }

    /// <summary>
    /// ボタンID.
    /// </summary>
    /// <returns>ボタンのID</returns>
    public override int GetButton()
    {
        return 12;
    }

    /// <summary>
    /// 有効になる状態の取得.
    /// </summary>
    /// <returns>ステート</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// 警告メッセージの取得.
    /// </summary>
    /// <returns>警告メッセージ</returns>
    public override string GetWarningMessage()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0041);
    }

    /// <summary>
    /// 有効かどうかの判定.
    /// </summary>
    /// <returns>有効な場合はtrue</returns>
    public override bool IsValid()
    {
        // 使用しているアイテムのIDが指定のものではなかったらfalse
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() != Define.Item.ID_CHEER_UP_BOMB) { return false; }

        // ガジェットが今使用されていたらfalse
        return SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) == null;
    }

    public override bool CanExecute()
    {
        // Unlike IsValid, this looks only at stamina, so the command cannot run while stamina is
        // full.
        return !SingletonMonoBehaviour<UserManager>.Instance.User.Player.Stamina.IsFull;
    }

    /// <summary>
    /// ガジェットの使用して終了したレスポンスを作る.
    /// </summary>
    /// <returns>レスポンス</returns>
    private ResponseModel CreateShowingGadgetResponse()
    {
        // アイテムIDを取得
        int item_id = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

        // アイテム名を取得
        string item_name = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand();

        // 終了時のコールバック
        ResponseModel response = new ResponseModel(null, 100);
        // The lambda captures item_id, so the callback keeps the id from when the response was
        // built; EndEvent runs when the response's FinishedCallback fires.
        response.FinishedCallback += () => EndEvent(item_id);

        return ResponseUtility.CreateUsingGadgetResponse(item_id, item_name, response);
    }

    /// <summary>
    /// スタミナ回復を終了させる.
    /// </summary>
    /// <param name="item_id">アイテムID</param>
    private void EndEvent(int item_id)
    { 
        // A new RecoveryStaminaEvent is created on each call, so the command keeps no event state
        // between uses.
        var recovery_event = new RecoveryStaminaEvent();

        recovery_event.EndEvent();
    }
}
