/*
 * Lets the player eat the edible item in hand, restoring stamina by the item's recovery value and
 * returning a chain of responses that plays the eating sequence. The chain disables input when the
 * sound step finishes and enables it again only after the final message, so input stays blocked
 * for the whole animation.
 */
using UnityEngine;

/// <summary>
/// 料理を食べるコマンドを表すクラス。
/// </summary>
public class ItemEatCommand : AbstractCommand
{
    /// <summary>
    /// コマンドを実行する
    /// </summary>
    /// <param name="response">結果</param>
    /// <returns>実行に成功したか</returns>
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid())
        {
            // The item is fetched before the stack is reduced; its recovery value, name and id are
            // used afterwards.
            ItemModel item = UserManager.Instance.User.Inventory.GetItemInHand();

            // If one item cannot be removed, no stamina is recovered and no response is built.
            if (!UserManager.Instance.User.Inventory.TryReduceItemInHand(1))
            {
                return false;
            }
            
            UserManager.Instance.User.Player.Stamina.Recover(item.Master.RecoveryValue);

            response = CreateEatResponse(item);
            return true;
        }

        return false;
    }

    /// <summary>
    /// コマンドの優先度を表す値を返す
    /// </summary>
    /// <returns>優先度</returns>
    public override int GetPriority()
    {
        return 40;
    }

    /// <summary>
    /// コマンドの名前を返す
    /// </summary>
    /// <returns>コマンドの名前</returns>
    public override string GetCommandName()
    {
        return MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5045_0000);
    }

    /// <summary>
    /// コマンドを使用するために必要なボタンを返す
    /// </summary>
    /// <returns>ボタン名</returns>
    public override int GetButton()
    {
        return 15;
    }

    /// <summary>
    /// コマンドの状態を返す
    /// <para>農場シーンのステートによってコマンドが有効かどうかが変化するため、ListCommandDebug()で印字するためだけに使用している</para>
    /// </summary>
    /// <returns>コマンドの状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// コマンドが有効かどうか返すメソッド
    /// </summary>
    /// <returns>有効かどうか</returns>
    public override bool IsValid()
    {
        ItemModel item = UserManager.Instance.User.Inventory.GetItemInHand();
        // Requires an item in hand whose master allows eating, and excludes the cheer-up bomb.
        return item != null && item.Master.CanEat && item.Id != Define.Item.ID_CHEER_UP_BOMB;
    }

    /// <summary>
    /// 料理を食べる際のレスポンスを作成する
    /// </summary>
    /// <returns>食べる際のレスポンス</returns>
    private ResponseModel CreateEatResponse(ItemModel item)
    {
        // Each step is a separate response, linked below in this order: sound and input lock, show
        // the item, eat, return to idle, then the message that unlocks input.
        ResponseModel foodSE = new ResponseModel(null, 100);
        foodSE.FinishedCallback += () => { DelaySoundPlayer.PlayOneShotSE(2004100, 0.45f, 1.0f); };
        foodSE.FinishedCallback += () => { UIManager.Instance.DisableInput(); };
        ResponseModel start = new ResponseModel(null, 100);
        // The camera's backward vector with its height removed gives a horizontal direction
        // pointing toward the camera.
        Vector3 dir = -Camera.main.transform.forward;
        dir.y = 0;
        start.SetAction(new ActionModel(Define.Action.Id.ShowStart, item.Id, true, dir, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
        ResponseModel eat = new ResponseModel(null, 100);
        eat.SetAction(new ActionModel(Define.Action.Id.Eat, item.Id, true, UnitNodeHolder.TypeEnum.Bag_Item_loc), false);
        ResponseModel idle = new ResponseModel(null, 100);
        idle.SetAction(new ActionModel(Define.Action.Id.Idle), true);
        ResponseModel itemEatresponse = new ResponseModel(string.Format(MasterManager.Instance.TextMaster.GetText(Define.Text.Command.ID_5045_0001), item.Name));
        itemEatresponse.SetItemId(item.Id);
        itemEatresponse.FinishedCallback += () => { UIManager.Instance.EnableInput(); };

        // Only the head of the chain is returned; the later steps follow through AddNextResponse.
        foodSE.AddNextResponse(start);
        start.AddNextResponse(eat);
        eat.AddNextResponse(idle);
        idle.AddNextResponse(itemEatresponse);

        return foodSE;
    }
}
