/* ファイル概要
 * クラフトアイテムリストの確認ダイアログを操作するクラス
 * ひとまず、クラフト、建築用のものを作成する。
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the purchase confirmation for one craft-shop entry in two steps. Initialize fills a dialog
/// part with the entry's name, icon, materials, price and the player's money. The dialog's yes
/// action calls ShowConfirmDialog, which reads the quantity picked in that dialog and asks a second
/// yes/no question worded by item type. Only that second yes runs ReduceMaterialItemAndMoney, which
/// checks inventory room or the current wall and floor, then money, then materials, before taking
/// materials and money. The fields copied from the Argument in Initialize are the state the later
/// steps read, so Initialize must run first.
/// </summary>
public class CraftListTradeDialogUIController : AbstractDialogUIController
{
    /// <summary>
    /// Filled once by the opener and read only by Initialize. BoughtCallback receives the chosen
    /// quantity, and CloseCallback is run on both the no and yes paths of the dialogs.
    /// </summary>
    public class Argument : UIArgument
    {
        public Argument(Define.UI.Shop.CraftShopItemTypeEnum type, string name, int atlas_id, int sprite_id, string append_text, ItemModel[] material_items, int price, int item_id, bool is_need_to_empty_inventory, System.Action<int> bought_callback, System.Action close_callback)
        {
            ItemType = type;
            Name = name;
            AtlasId = atlas_id;
            SpriteId = sprite_id;
            AppendText = append_text;
            // The array reference is stored, not copied, so the count scaling in
            // ReduceMaterialItemAndMoney acts on the same elements the opener holds.
            MaterialItems = material_items;
            Price = price;
            BoughtCallback = bought_callback;
            CloseCallback = close_callback;
            ItemId = item_id;
            IsNeedToEmptyInventory = is_need_to_empty_inventory;
        }
        public Define.UI.Shop.CraftShopItemTypeEnum ItemType { get; private set; }
        public string Name { get; private set; }
        public int AtlasId { get; private set; }
        public int SpriteId { get; private set; }
        public string AppendText { get; private set; }
        public ItemModel[] MaterialItems { get; private set; }
        public int Price { get; private set; }
        public System.Action<int> BoughtCallback { get; private set; }
        public System.Action CloseCallback { get; private set; }
        public int ItemId { get; private set; }
        public bool IsNeedToEmptyInventory { get; private set; }
    }

    private Define.UI.Shop.CraftShopItemTypeEnum mItemType;
    private string mItemName;
    private int mPrice;
    private ItemModel[] mMaterialItems;
    /// <summary>
    /// Set to -1 for every item type in Initialize and overwritten only in the MultipleCraft case.
    /// ShowConfirmDialog chooses its MultipleCraft text from it.
    /// </summary>
    private int mFurnitureType;

    private int mItemId;
    /// <summary>
    /// Chooses which pre-check ReduceMaterialItemAndMoney runs: inventory room when true, or the
    /// comparison with the map's current wall and floor when false. The two are never run together.
    /// </summary>
    private bool mIsNeedToEmptyInventory;

    public override void Initialize(UIArgument arg)
    {
        // If the factory result is not a DialogUIPartController, the cast gives null and
        // Initialize returns at the check below, leaving every field at its default.
        mDialog = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, base.transform) as DialogUIPartController;

        // @add UIPartの管理設定を追加
        AttachUIParts(mDialog);
        RegisterActionTargetUIPart(mDialog);

        if (mDialog == null) { return; }
        mDialog.Initialize();

        Argument cast_arg = arg as Argument;
        if (cast_arg != null)
        {
            mItemType = cast_arg.ItemType;
            mItemName = cast_arg.Name;
            mPrice = cast_arg.Price;
            mMaterialItems = cast_arg.MaterialItems;
            mFurnitureType = -1;

            mItemId = cast_arg.ItemId;
            mIsNeedToEmptyInventory = cast_arg.IsNeedToEmptyInventory;

            // Yes/no labels shared by all three dialog variants. The yes action leads to
            // ShowConfirmDialog and the no action goes straight to the opener's close callback.
            string[] yes_no_text = { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                                     SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };

            switch (cast_arg.ItemType)
            {
                case Define.UI.Shop.CraftShopItemTypeEnum.Build:
                    // Build and SingleCraft both use ShowSingleCraft. They differ only in the
                    // prompt text (ID_1303_0000 here, ID_1304_0000 below) and the boolean
                    // argument, which is true here and false for SingleCraft.
                    mDialog.ShowSingleCraft(cast_arg.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1303_0000), cast_arg.Name), cast_arg.AtlasId, cast_arg.SpriteId, true, cast_arg.AppendText, cast_arg.MaterialItems, cast_arg.Price, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money, yes_no_text, () =>
                    {
                        ShowConfirmDialog(cast_arg.BoughtCallback, cast_arg.CloseCallback);
                    }, cast_arg.CloseCallback);
                    break;

                case Define.UI.Shop.CraftShopItemTypeEnum.SingleCraft:
                    mDialog.ShowSingleCraft(cast_arg.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1304_0000), cast_arg.Name), cast_arg.AtlasId, cast_arg.SpriteId, false, cast_arg.AppendText, cast_arg.MaterialItems, cast_arg.Price, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money, yes_no_text, () =>
                    {
                        ShowConfirmDialog(cast_arg.BoughtCallback, cast_arg.CloseCallback);
                    }, cast_arg.CloseCallback);
                    break;

                case Define.UI.Shop.CraftShopItemTypeEnum.MultipleCraft:
                    // The item master entry keyed by cast_arg.SpriteId, and then the furniture
                    // entry it names, give the furniture type stored in mFurnitureType for
                    // ShowConfirmDialog.
                    ItemMasterModel item_master_model = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(cast_arg.SpriteId);
                    FurnitureMasterModel furniture_master_model = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(item_master_model.FurnitureId);
                    mFurnitureType = furniture_master_model.Type;

                    // Types 5 and 6 are the ones ReduceMaterialItemAndMoney compares with the
                    // map's wall and floor ids. For them the SingleCraft prompt is reused and
                    // ShowCraft gets is_single true. Any other type gets the ID_1305_0000 prompt.
                    bool is_single = (mFurnitureType == 5 || mFurnitureType == 6);
                    int id_text = is_single ? Define.Text.UI.ID_1304_0000 : Define.Text.UI.ID_1305_0000;

                    mDialog.ShowCraft(cast_arg.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id_text), cast_arg.Name), cast_arg.AtlasId, cast_arg.SpriteId, cast_arg.SpriteId, cast_arg.AppendText, cast_arg.MaterialItems, cast_arg.Price, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money, yes_no_text, () =>
                    {
                        ShowConfirmDialog(cast_arg.BoughtCallback, cast_arg.CloseCallback);
                    }, cast_arg.CloseCallback, is_single);
                    break;

            }
        }
    }

    /// <summary>
    /// 確認ダイアログを表示.
    /// </summary>
    /// <param name="bought_callback">購入後コールバック.</param>
    /// <param name="close_callback">キャンセルコールバック.</param>
    private void ShowConfirmDialog(System.Action<int> bought_callback, System.Action close_callback)
    {
        // Guards against an Initialize that returned early without creating a dialog part.
        if (mDialog == null) { return; }

        // The quantity chosen in the first dialog is read once here and captured by the yes action
        // below. The material and money reduction and the bought callback therefore all use the
        // same value.
        int num = mDialog.SelectNum;
        // The generic submit sound is switched off here, so the buy sound at the end of the yes
        // action is the only one played for a purchase.
        SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);

        // Stays null if mItemType matches none of the cases below.
        string text = null;

        switch (mItemType)
        {
            case Define.UI.Shop.CraftShopItemTypeEnum.Build:
                text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1303_0001), mItemName);
                break;

            case Define.UI.Shop.CraftShopItemTypeEnum.SingleCraft:
                text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1304_0001), mItemName);
                break;

            case Define.UI.Shop.CraftShopItemTypeEnum.MultipleCraft:
                // Types 5 and 6 get their own texts, formatted with the name only. Every other
                // furniture type uses ID_1305_0001, formatted with both name and quantity: for
                // example, quantity 3 fills the second placeholder with 3.
                if (mFurnitureType == 5)
                {
                    text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0003), mItemName);
                }
                else if (mFurnitureType == 6)
                {
                    text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1306_0004), mItemName);
                }
                else
                {
                    text = string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1305_0001), mItemName, num);
                }
                break;
        }

        string[] str_arr = { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                                   SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001) };
        // On yes, close_callback runs before the purchase attempt, whatever that attempt's
        // outcome. On no, only close_callback runs.
        mDialog.ShowFullText(text, str_arr, () =>
        {
            if (close_callback != null)
            {
                close_callback();
            }
            // A false result means ReduceMaterialItemAndMoney has already opened its own message
            // dialog, so nothing more is done here.
            if (ReduceMaterialItemAndMoney(mItemId, mMaterialItems, mPrice, num))
            {
                if (bought_callback != null)
                {
                    // The buy sound sits inside the null check. Without a bought callback, no
                    // sound plays even when the purchase succeeds.
                    bought_callback(num);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mDialog.SubmitBuySE);
                }
            }
        }, close_callback);
    }

    /// <summary>
    /// 素材アイテムをダイアログ確認の上減らす.
    /// </summary>
    /// <param name="item_id">アイテムＩＤ.</param>
    /// <param name="material_items">素材アイテム.</param>
    /// <param name="price">値段.</param>
    /// <param name="num">数量.</param>
    /// <returns>素材アイテムの減算が出来たらtrue,材料が足りなかったらfalse</returns>
    private bool ReduceMaterialItemAndMoney(int item_id, ItemModel[] material_items, int price, int num)
    {
        // A single label used by every failure message dialog opened below.
        string[] right_text = { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) };

        if (mIsNeedToEmptyInventory)
        {
            // Asks whether num of the crafted item fit in the inventory. For example, num 3 checks
            // room for three of item_id at this model's quality.
            ItemModel item_model = new ItemModel(item_id, num);
            if (!SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.CanAddItem(item_model.Id, item_model.Quality, item_model.Count))
            {
                // Each failure opens a TextDialog whose action pops it again, with its submit
                // sound turned off. Returning false stops before any money or material is taken.
                TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0026), right_text, null, () =>
                {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                }, null);
                TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
                txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
                return false;
            }
        }
        else
        {
            // Items with no master entry, or no furniture entry, skip the wall and floor check
            // entirely.
            ItemMasterModel item_master_model = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);
            if (item_master_model != null)
            {
                FurnitureMasterModel furniture_master_model = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(item_master_model.FurnitureId);
                if (furniture_master_model != null)
                {
                    // The map whose wall and floor are compared is found through building 120's
                    // current level.
                    BuildingModel building_model = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetBuildingModel(120);
                    int map_id = Define.Building.GetBuildingId(120, building_model.Level);

                    // 建築用アイテム（壁、床）が現在設定中のものと同じかチェック
                    if ((furniture_master_model.Type == 5) && (item_master_model.FurnitureId == SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map_id).WallFurnitureId))
                    {
                        // Buying the wall furniture already set on that map is refused. The branch
                        // below does the same for type 6 against FloorFurnitureId.
                        TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0007), right_text, null, () =>
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                        }, null);
                        TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
                        txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
                        return false;
                    }
                    else if ((furniture_master_model.Type == 6) && (item_master_model.FurnitureId == SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map_id).FloorFurnitureId))
                    {
                        TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1204_0008), right_text, null, () =>
                        {
                            SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                        }, null);
                        TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
                        txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
                        return false;
                    }
                }
            }

        }

        // Moneyが足りているか.
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Player.Money < (price * num))
        {
            // Runs before the material step, so a money shortfall leaves materials untouched. For
            // example, price 100 with num 3 needs 300, so a player holding 250 gets this message.
            // This dialog fills both callback slots with a pop, where the checks above fill only
            // the second.
            TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024), right_text, () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, null);
            TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
            txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
            return false;
        }

        // 素材アイテムが足りているか
        if (material_items != null)
        {
            // 複数アイテムが存在すると、減らすたびに足りるかどうかを確認しにいくため、最初に数量を一括で計算して、計算方法を渡す
            int[] counts = new int[material_items.Length];
            // Scales each entry to the total need and saves the per-unit value. For example, Count
            // 2 with num 3 becomes 6, and 2 is kept in counts.
            for (int i = 0; i < material_items.Length; i++)
            {
                counts[i] = material_items[i].Count;
                material_items[i].Count = material_items[i].Count * num;
            }

            // TryReduceItems receives the scaled array. The saved counts are written back on both
            // outcomes, because the same elements stay referenced by this controller's Argument
            // and the shop entry it came from.
            if (!SingletonMonoBehaviour<UserManager>.Instance.User.TryReduceItems(material_items))
            {
                TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0025), right_text, () =>
                {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                }, () =>
                {
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                }, null);
                TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
                txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);

                for (int i = 0; i < material_items.Length; i++)
                {
                    material_items[i].Count = counts[i];
                }

                return false;
            }
            else
            {
                for (int i = 0; i < material_items.Length; i++)
                {
                    material_items[i].Count = counts[i];
                }
            }
        }

        // Money is taken after the materials, using the same price * num total checked earlier.
        if (!SingletonMonoBehaviour<UserManager>.Instance.User.Player.TryReduceMoney(price * num))
        {
            TextDialogUIController.Argument argument = new TextDialogUIController.Argument(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0024), right_text, () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }, null);
            TextDialogUIController txt_dialog = SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, argument) as TextDialogUIController;
            txt_dialog.SetSubmitSeType(DialogUIPartController.SubmitSeTypeEnum.Off);
            return false;
        }

        // Receives the same total that was just taken from the player.
        SingletonMonoBehaviour<UserManager>.Instance.User.AddRegisterExpendditure(price * num);

        // Quick slots are refreshed after materials have left the inventory.
        SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.UpdateQuickSlots();
        // True only after both the material and the money reduction succeeded.
        return true;
    }
}
