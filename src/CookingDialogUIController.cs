/*
 * Shows a cooking dialog for one item and then a confirmation. Initialize builds the item view
 * from the argument, converting each material entry into a one-count ItemModel with a parallel
 * array of priority slot indexes. Submitting the first dialog opens ShowConfirmDialog, which reads
 * the chosen amount and, on confirmation, passes it to SubmitCallback. CloseCallback is attached
 * to both steps.
 */
using System;

/// <summary>
/// クッキングダイアログのUI制御.
/// </summary>
public class CookingDialogUIController : UIController
{
    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument : UIArgument
    {
        public Argument(string name, int atlas_id, int sprite_id, int item_id, string recovery_value_text, int sell_price, ManageMaterialItemModel[] material_items, int use_tool_atlas_id, int use_tool_sprite_id, Action<int> submit_callback, Action close_callback)
        {
            Name = name;
            AtlasId = atlas_id;
            SpriteId = sprite_id;
            ItemId = item_id;
            RecoveryValueText = recovery_value_text;
            SellPrice = sell_price;
            MaterialItems = material_items;
            UseToolAtlasId = use_tool_atlas_id;
            UseToolSpriteId = use_tool_sprite_id;
            SubmitCallback = submit_callback;
            CloseCallback = close_callback;
        }

        public string Name { get; private set; }

        public int AtlasId { get; private set; }

        public int SpriteId { get; private set; }

        public int ItemId { get; private set; }

        public string RecoveryValueText { get; private set; }

        public int SellPrice { get; private set; }

        public ManageMaterialItemModel[] MaterialItems { get; private set; }

        public int UseToolAtlasId { get; private set; }

        public int UseToolSpriteId { get; private set; }

        public Action<int> SubmitCallback { get; private set; }

        public Action CloseCallback { get; private set; }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        // ダイアログ取得
        mDialogUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.Dialog, this.transform) as DialogUIPartController;
        this.AttachUIParts(mDialogUIPartController);

        // 初期状態でアクションを受け付けるようにする
        RegisterActionTargetUIPart(mDialogUIPartController);

        // The part is registered as action target before this check; with no part, Initialize
        // stops with nothing shown.
        if (null == mDialogUIPartController)
        {
            return;
        }
        mDialogUIPartController.Initialize();

        // 確認ダイアログ
        Argument cast_arg = arg as Argument;
        // Any argument other than Argument leaves the dialog initialized but empty.
        if (cast_arg != null)
        {
            mItemName = cast_arg.Name;
            mMaterialItems = cast_arg.MaterialItems;

            string[] button_texts = new string[]
            {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
            };

            // ManageMaterialItemModelの配列からItemModelの配列と優先スロットIndexの配列を生成する
            ItemModel[] materialItems = new ItemModel[mMaterialItems.Length];
            // Index i in both arrays describes the same material; for example, three materials
            // give three ItemModels and three priority indexes in the same order.
            int[] prioritySlotIndexes = new int[mMaterialItems.Length];
            for (int i = 0; i < mMaterialItems.Length; i++)
            {
                // Each material is shown with count 1, whatever quantity the entry holds.
                materialItems[i] = new ItemModel(mMaterialItems[i].ItemId, mMaterialItems[i].ItemQuality, 1);
                prioritySlotIndexes[i] = mMaterialItems[i].PrioritySlotIndex;
            }

            // The message line is the cooking text formatted with the item name.
            mDialogUIPartController.ShowCookingItem(cast_arg.Name, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1305_0000), cast_arg.Name),
                                                    cast_arg.AtlasId, cast_arg.SpriteId, cast_arg.ItemId, cast_arg.RecoveryValueText, cast_arg.SellPrice,
                                                    materialItems, prioritySlotIndexes, button_texts,
                                                    delegate ()
                                                    {
                                                        // The confirm step is built only when the first
                                                        // dialog submits, so it reads the amount selected
                                                        // there.
                                                        this.ShowConfirmDialog(cast_arg.SubmitCallback, cast_arg.CloseCallback);
                                                    },
                                                    cast_arg.CloseCallback);
        }
    }

    /// <summary>
    /// 確認ダイアログ.
    /// </summary>
    private void ShowConfirmDialog(Action<int> submit_callback, Action close_callback)
    {
        if (null == mDialogUIPartController)
        {
            return;
        }

        // 数を取得
        int amount = mDialogUIPartController.SelectNum;

        // amount was read once just above and is captured by the closure, so submit_callback
        // receives the same value the confirm text shows.
        string[] button_texts = new string[]
        {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0000),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0001),
        };

        // ダイアログ表示
        mDialogUIPartController.ShowFullText(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1305_0001), mItemName, amount), button_texts,
        delegate ()
        {
            // With a null submit_callback, confirming calls nothing.
            if (null != submit_callback)
            {
                submit_callback(amount);
            }
        },
        close_callback);
    }

    // ------------------------------------------
    // Private

    /// <summary>
    /// 名前.
    /// </summary>
    private string mItemName;

    /// <summary>
    /// 材料アイテム.
    /// </summary>
    private ManageMaterialItemModel[] mMaterialItems;

    /// <summary>
    /// ダイアログ.
    /// </summary>
    private DialogUIPartController mDialogUIPartController;
}
