/*
 * Command for using the held tool gadget on the farm. IsValid accepts it only when the held item
 * is an anytime-usable gadget in category 10, the body pump is not in use and no tool gadget is
 * already in use. CanExecute also blocks the search stick on two maps. Execute builds the
 * show-gadget response, runs the begin-use event from GadgetEventFactory for the held item id, and
 * then registers the end-use event for the tool gadget the user reports as in use, read after the
 * begin event has run.
 */
using UnityEngine;

/// <summary>
/// ギミック(工具)コマンド
/// </summary>
public class ToolGadgetUseCommand : AbstractCommand
{
    //========================================
    // 変数(private)
    //========================================
    /// <summary>
    /// 予定登録
    /// </summary>
    private FarmScheduleRegisterer mScheduleRegisterer;
    /// <summary>
    /// このTransform
    /// </summary>
    private Transform mTransform;
    /// <summary>
    /// ギミックイベント工場
    /// </summary>
    private GadgetEventFactory mGadgetEventFactory = new GadgetEventFactory();

    //========================================
    // コンストラクタ(creator)
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="schedule_registerer">予定登録</param>
    /// <param name="transform">使用は操作中プレイヤーのTransform</param>
    public ToolGadgetUseCommand(FarmScheduleRegisterer schedule_registerer, Transform transform)
    {
        // The transform is only passed on to the villager list UI when the search stick is held.
        this.mScheduleRegisterer = schedule_registerer;
        this.mTransform = transform;
    }

    //========================================
    // メソッド(public)
    //========================================
    /// <summary>
    /// 実行して反応データを生成する
    /// </summary>
    /// <param name="response">反応データ</param>
    /// <returns>成否</returns>
    public override bool Execute(out ResponseModel response)
    {
        // response stays null when IsValid fails.
        response = null;
        if (this.IsValid())
        {
            // 手持ちのアイテムId
            int _heldItemId = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand();

            // 反応データを生成する
            response = this.CreateShowingGadgetResponse();

            // 道具ギミック使用開始イベントを実行する
            IScheduledEvent _event = this.mGadgetEventFactory.CreateBeginUsingGadgetEvent(_heldItemId);
            // No begin event exists for this item id, so the method returns false with response
            // already assigned above.
            if (_event == null)
            {
                return false;
            }
            _event.Execute();

            // 道具ギミック使用終了イベントを登録する
            UsingGadgetModel _usingGadget = SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget();
            // The end event is registered for the tool gadget reported as in use after the begin
            // event ran.
            this.mScheduleRegisterer.RegisterEndUsingGadgetEvent(_usingGadget, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 実行優先度を取得する
    /// </summary>
    /// <returns>実行優先度</returns>
    public override int GetPriority()
    {
        // A fixed priority of 40, returned to whatever compares commands.
        return 40;
    }

    /// <summary>
    /// コマンド名を取得する
    /// </summary>
    /// <returns>コマンド名</returns>
    public override string GetCommandName()
    {
        // 「{道具名}を使用」
        return string.Format(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5041_0000),
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand());
    }

    /// <summary>
    /// キーコンフィグのボタン番号を取得する
    /// </summary>
    /// <returns></returns>
    public override int GetButton()
    {
        return (int)Define.System.KeyConfig.ConfigIndexEnum.Decision;
    }

    /// <summary>
    /// コマンドを実行できる状態を取得する
    /// </summary>
    /// <returns>コマンドを実行できる状態</returns>
    public override Define.Scene.Farm.StateEnum GetState()
    {
        return Define.Scene.Farm.StateEnum.CustomAction;
    }

    /// <summary>
    /// 実行可能かチェックを行う
    /// </summary>
    /// <returns>成否</returns>
    public override bool IsValid()
    {
        // 道具ギミックか
        if (!Define.Item.IsAnytimeUsableGadget(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()))
        {
            return false;
        }

        // 第２カテゴリ識別コードが道具類か
        if (Define.Item.GetCategoryId(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand()) != 10)
        {
            // Beyond the gadget check, the held item's category id must equal 10.
            return false;
        }

        // 特定のギミックを使用中か
        if (SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingGadget(Define.Item.ID_BODY_PUMP) != null)
        {
            // While the body pump gadget is in use, no tool gadget can start.
            return false;
        }

        // 道具ギミックを使用中でないか
        return SingletonMonoBehaviour<UserManager>.Instance.User.GetUsingToolGadget() == null;
    }

    /// <summary>
    /// コマンドを実行して良いかどうか
    /// </summary>
    /// <returns>状態 false:実行しない, true:実行する</returns>
    public override bool CanExecute()
    {
        // 現在いるマップのIDを求める
        int _currentMapId = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId;

        // 検索棒を手に持っている
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_SEARCH_STICK)
        {
            // 深い鉱山はダメ
            if (_currentMapId == Define.Map.ID_DEEP_MINING_SITE)
            {
                // The search stick is refused in the deep mining site and the underground lake.
                // Every other item and map passes.
                return false;
            }
            // 地底湖もダメ
            if (_currentMapId == Define.Map.ID_UNDERGROUND_LAKE)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// コマンドを実行できない時にコマンドに表示する警告メッセージを取得する
    /// </summary>
    /// <returns>警告メッセージ</returns>
    public override string GetWarningMessage()
    {
        // This text is shown on the command when CanExecute refuses it.
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0053);
    }

    //========================================
    // メソッド(private)
    //========================================
    /// <summary>
    /// ギミック使用時の反応データ生成を生成する
    /// </summary>
    /// <returns>反応データ</returns>
    private ResponseModel CreateShowingGadgetResponse()
    {
        // 検索棒の時は、村人一覧UIを次の反応データにする
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_SEARCH_STICK)
        {
            // For the search stick, the usage response is chained to a villager list UI built with
            // the stored transform. Other gadgets get no follow-up response.
            ResponseModel _next_response = new ResponseModel(Define.UI.TypeEnum.GadgetVillagerList, new VillagerListUIController.Argument(this.mTransform));
            return ResponseUtility.CreateUsingGadgetResponse(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand(), _next_response);
        }
        else
        {
            return ResponseUtility.CreateUsingGadgetResponse(SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand(), SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemNameInHand(), null);
        }
    }
}
