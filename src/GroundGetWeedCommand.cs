/*
 * Pulls weeds from a weedy tile into the inventory as a single, non-charging command. CanExecute
 * asks the inventory whether one weed fits. When the tile is Weedy, Execute adds the weed first
 * and only then flattens the tile, builds a message from the weed's master name and fires the
 * change callback. GetWarningMessage supplies a narration text as the command's warning.
 */
using System;

//=========================================
// 地面の雑草アイテム取得コマンド
//=========================================
public class GroundGetWeedCommand : AbstractCommand
{
    // 地面の情報モデル
    private GroundModel mGround;

    // 地面状態の変更ハンドラー
    private Action mChangeTypeCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundGetWeedCommand(GroundModel ground, Action change_type_callback) {
        mGround = ground;
        mChangeTypeCallback = change_type_callback;
    }

    //=========================================
    // 実行
    //=========================================
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        // The command is valid only on Weedy tiles, so a tile that has already been flattened
        // cannot yield a second weed.
        if (IsValid())
        {
            // アイテムを足して
            if(false == SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(Define.Item.ID_WEED, 1, 1, -1))
            {
                // 受け付けられなかった場合は抜ける
                return false;
            }

            // The tile is flattened only after the inventory accepts the weed. A refused item
            // leaves the weeds in place and returns false.
            mGround.Flatten ();

            // The displayed name comes from the item master's text id, not from an inventory
            // entry.
            var itemMaster = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(Define.Item.ID_WEED);
            // メッセージ作成
            response = new ResponseModel(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5003_0001), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(itemMaster.NameId)));
            response.SetItemId(itemMaster.Id);

            if (null != mChangeTypeCallback) {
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
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5003_0000);
    }

    //==============================================
    // ボタン取得
    //==============================================
    public override int GetButton() {
        return 13;
    }

    //=========================================
    // アニメーションID取得
    //=========================================
    public override ActionModel[] GetActions() {
        // A single fixed action is returned with the weed item id; there are no per-charge tables
        // because this command does not charge.
        return new ActionModel[]{ new ActionModel(Define.Action.Id.BagIn, Define.Item.ID_WEED, true, UnitNodeHolder.TypeEnum.Bag_Item_loc) };
    }

    //=========================================
    // 農場ステート取得
    //=========================================
    public override Define.Scene.Farm.StateEnum GetState() {
        // アイテム入手は任意アニメーション中
        return Define.Scene.Farm.StateEnum.Action;
    }

    //==============================================
    // 警告を返す
    //==============================================
    public override string GetWarningMessage() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
    }

    //=========================================
    // 有効か
    //=========================================
    public override bool IsValid() {
        if (null == mGround) {
            return false;
        }
        return mGround.Type == Define.Ground.TypeEnum.Weedy;
    }

    //=========================================
    // 実行できるか
    //=========================================
    public override bool CanExecute() {
        // アイテムを追加できるか確認
        return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem (Define.Item.ID_WEED, 1, 1);
    }
}
