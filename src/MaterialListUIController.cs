/*
 * Runs the cooking material selection screen. On initialization it builds a material list part and
 * collects the player's material items from the inventory and the refrigerator, each merged by
 * item id and quality. It then sets up selection slots, either empty for free cooking or
 * pre-filled from a recipe. Tapping a slot opens a chest view, or a message dialog when nothing
 * fits; tapping the tool button opens the kitchen tool list; the next button opens a cooking
 * confirmation dialog with the filled slots. Confirming disables input, fades out, plays the tool
 * and completion sounds, calls the submit callback, then fades back in and re-enables input.
 * mSelectMaterialItems and mSelectCookingTool are the state these handlers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 素材リストUIコントローラー
/// </summary>
public class MaterialListUIController : UIController {

    #region 定数

    /// <summary>
    /// ボタンインフォメーションのボタン
    /// </summary>
    private static readonly int[] BUTTUN_INFO_BUTTONS = new int[] {
        UIController.SUBMIT_BUTTON,
        UIController.CANCEL_BUTTON
    };

    /// <summary>
    /// フェード時間
    /// </summary>
    private static readonly float FADE_TIME = 0.5f;

    /// <summary>
    /// 料理にかかる時間（調理器具の音の再生時間）
    /// </summary>
    private static readonly float COOKING_SOUND_TIME = 2.0f;

    /// <summary>
    /// 料理完成の音の再生時間
    /// </summary>
    private static readonly float COOKING_COMPLETE_SOUND_TIME = 1.0f;

    #endregion

    #region パブリック

    #region クラス

    /// <summary>
    /// 素材リストUIコントローラー引数
    /// </summary>
    public class Argument : UIArgument {

        #region プロパティ

        /// <summary>
        /// 料理レシピデータ
        /// </summary>
        public CookingRecipeDataModel RecipeData {
            get;
            private set;
        }

        /// <summary>
        /// コールバック情報
        /// </summary>
        public Action<int, ManageMaterialItemModel[], CookingToolModel, int> SubmitCallback {
            get;
            private set;
        }

        /// <summary>
        /// キャンセルコールバック情報
        /// </summary>
        public Action CancelCallback {
            get;
            private set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクター
        /// 素材の選択を行う。
        /// </summary>
        /// <param name="recipe">料理レシピ（nullの場合は全て）</param>
        /// <param name="submit">完了ボタンのコールバック</param>
        /// <param name="cancel">キャンセルボタンのコールバック</param>
        public Argument(CookingRecipeDataModel recipe, Action<int, ManageMaterialItemModel[], CookingToolModel, int> submit, Action cancel) {
            // パラメーター
            this.RecipeData = recipe;
            // The submit delegate's four arguments are, as CompleteCallback passes them: the item
            // id to make (-1 without a recipe), the non-empty material slots, the selected cooking
            // tool or null, and the number chosen in the cooking dialog.
            this.SubmitCallback = submit;
            // Stored here and later handed to the cooking dialog in SelectNextButton as that
            // dialog's cancel action.
            this.CancelCallback = cancel;
        }

        #endregion

    }

    #endregion

    #endregion

    #region プライベート

    // View情報

    /// <summary>
    /// 素材リストパーツUIコントローラー
    /// </summary>
    private MaterialListUIPartController mMaterialListUIPartController = null;

    /// <summary>
    /// ボタンインフォメーションUIコントローラー
    /// </summary>
    private ButtonInformationController mButtonInformationController = null;


    // 引数情報

    /// <summary>
    /// 料理レシピデータ
    /// </summary>
    private CookingRecipeDataModel mRecipeData = null;


    // 所持情報

    /// <summary>
    /// インベントリのアイテム
    /// </summary>
    private ItemModel[] mInventoryItems = null;

    /// <summary>
    /// 冷蔵庫のアイテム
    /// </summary>
    private ItemModel[] mStorageItems = null;

    /// <summary>
    /// 選択された素材アイテム
    /// </summary>
    private ManageMaterialItemModel[] mSelectMaterialItems = null;

    /// <summary>
    /// 選択された調理器具
    /// </summary>
    private CookingToolModel mSelectCookingTool = null;


    // その他

    /// <summary>
    /// 決定コールバック
    /// </summary>
    private Action<int, ManageMaterialItemModel[], CookingToolModel, int> mSubmitCallback = null;

    /// <summary>
    /// キャンセルコールバック
    /// </summary>
    private Action mCancelCallback = null;

    #endregion

    #region パブリック

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg">引数</param>
    public override void Initialize(UIArgument arg) {
        // 擬似的なコンストラクター処理

        // 通常動作の場合
        // パーツ生成・初期化
        mMaterialListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MaterialList, transform) as MaterialListUIPartController;
        // The part is created and attached before the argument is checked, so it exists even when
        // arg is not an Argument; in that case no slots are set up and mSelectMaterialItems stays
        // null.
        AttachUIParts(mMaterialListUIPartController);
        RegisterActionTargetUIPart(mMaterialListUIPartController);    // UIパーツを、アクションを許可されるように選択状態にしておく

        // 引数情報を保存し、UIに反映する
        Argument args = arg as Argument;
        // Any other UIArgument type, or null, skips all data setup, and only the button
        // information below is built.
        if (args != null) {
            // 引数情報の保存
            mRecipeData = args.RecipeData;
            // mRecipeData decides, here and later in SelectMaterialItemButton and
            // SelectNextButton, whether the screen works as free cooking (null) or recipe cooking.
            mSubmitCallback = args.SubmitCallback;
            mCancelCallback = args.CancelCallback;

            // View情報にIDを登録する
            if (mMaterialListUIPartController != null) {
                // 所持情報取得
                mInventoryItems = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemsFromCategory(Define.UI.Cooking.MATERIAL_ITEM_IDS);
                mStorageItems = SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.GetItemsFromCategory(Define.UI.Cooking.MATERIAL_ITEM_IDS);

                // After merging, each id and quality pair appears once with its total count,
                // ordered by id and then by quality; see UnionItems.
                mInventoryItems = UnionItems(mInventoryItems);
                mStorageItems = UnionItems(mStorageItems);

                // Every slot model receives both storages. The third SetItem argument used below
                // is 1 for refrigerator items and 0 otherwise, which lines up with the order of
                // this array.
                ItemSlotModel[] item_slots = new ItemSlotModel[] {
                    SingletonMonoBehaviour<UserManager>.Instance.User.Inventory,
                    SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator
                };

                // Free cooking uses a common header text and -1 for both picture ids, and wires
                // the cooking tool select and remove buttons. With a recipe, those three handlers
                // are passed as null instead.
                if (mRecipeData == null) {
                    // レシピがnullの場合

                    // 初期化
                    mMaterialListUIPartController.Initialize(
                        SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032)
                        , -1
                        , -1
                        , false
                        , null
                        , SelectMaterialItemButton
                        , SelectCookingToolButton
                        , SelectRemoveMaterialButton
                        , SelectRemoveCookingToolButton
                        , SelectNextButton);

                    // 画面選択情報初期化
                    mSelectMaterialItems = new ManageMaterialItemModel[mMaterialListUIPartController.MaxMaterialItemCount];
                    // Free cooking starts with MaxMaterialItemCount empty slots, each a fresh
                    // model, so the handlers can call SetItem and SetNull on any index.
                    for (int i = 0; i < mSelectMaterialItems.Length; i++) {
                        mSelectMaterialItems[i] = new ManageMaterialItemModel(item_slots);
                    }
                } else {
                    // レシピが指定されている場合

                    // 初期化
                    mMaterialListUIPartController.Initialize(
                        mRecipeData.Name
                        , mRecipeData.AtlasId
                        , mRecipeData.SpriteId
                        , true
                        , mRecipeData.MaterialItems
                        , SelectMaterialItemButton
                        , null
                        , null
                        , null
                        , SelectNextButton);

                    // 画面選択情報初期化
                    mSelectMaterialItems = new ManageMaterialItemModel[mRecipeData.MaterialItems.Length];

                    // One slot per recipe material, in recipe order. The inventory is searched
                    // first, so when both storages hold the material, the inventory stack is
                    // taken. Because the merged arrays are ordered by quality within an id,
                    // Array.Find returns the lowest quality present.
                    for (int i = 0; i < mRecipeData.MaterialItems.Length; i++) {
                        // インベントリまたは冷蔵庫を検索
                        ItemModel item = Array.Find(mInventoryItems, x => x.Id == mRecipeData.MaterialItems[i].Id);
                        bool is_storage_item = false;
                        if (item == null) {
                            item = Array.Find(mStorageItems, x => x.Id == mRecipeData.MaterialItems[i].Id);
                            // Example: a material held only in the refrigerator misses the
                            // inventory search, is found here, and gets storage flag 1.
                            is_storage_item = item != null;
                        }
                        // 見つからなければスキップ
                        if (item == null) {
                            // A material the player lacks leaves its slot null and its UI slot
                            // unset; SelectNextButton drops null slots, so it is not sent.
                            continue;
                        }

                        // 素材アイテム設定
                        mSelectMaterialItems[i] = new ManageMaterialItemModel(item_slots);
                        // Quality is passed as -1 when the item's master has no quality, otherwise
                        // as the merged stack's quality.
                        mSelectMaterialItems[i].SetItem(item.Id, item.Master.HasQuality ? item.Quality : -1, is_storage_item ? 1 : 0);
                        // 素材アイテムUI設定
                        mMaterialListUIPartController.SetMaterialItem(i, item);
                    }

                    // 調理器具が必要な場合は調理器具倉庫から探す
                    if (mRecipeData.IsNeedCookingTool) {
                        // 調理器具情報設定
                        mSelectCookingTool = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetCookingTool(mRecipeData.CookingToolId);
                    // 調理器具が不要な場合
                    } else {
                        // nullに設定
                        mSelectCookingTool = null;
                    }

                    // 調理器具UI設定
                    mMaterialListUIPartController.SetCookingTool(mSelectCookingTool);
                }
            }
        }

        // ボタンインフォメーションUIコントローラー生成
        string[] button_names = new string[] {
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
        };
        // Built even when the part could not be created, with a null root in that case. It gets
        // one entry per button in BUTTUN_INFO_BUTTONS, labelled with the two common texts in the
        // same order.
        mButtonInformationController = new ButtonInformationController(mMaterialListUIPartController == null ? null : mMaterialListUIPartController.ButtonInfoRoot, BUTTUN_INFO_BUTTONS.Length);
        // ボタンインフォメーション設定
        mButtonInformationController.SetButtonInformations(button_names, BUTTUN_INFO_BUTTONS);
    }

    #endregion

    #region プライベート

    /// <summary>
    /// 素材アイテム選択ボタンタップ時の処理
    /// </summary>
    /// <param name="index">アイテムのインデックス</param>
    private void SelectMaterialItemButton(int index) {
        ItemModel[] inventory_items = null;
        ItemModel[] storage_items = null;

        // Free cooking offers every material except those already placed in other slots. The
        // tapped slot is skipped, so its current item stays selectable. Example: slots hold ids 5
        // and 7; tapping slot 0 (id 5) removes only id 7 from both lists.
        if (mRecipeData == null) {
            List<ItemModel> tmp_inventory_items = new List<ItemModel>(mInventoryItems);
            List<ItemModel> tmp_storage_items = new List<ItemModel>(mStorageItems);

            // Null and emptied slots are skipped, so they take nothing away from the lists.
            for (int i = 0; i < mSelectMaterialItems.Length; i++) {
                if (i == index || mSelectMaterialItems[i] == null || mSelectMaterialItems[i].IsNull) {
                    continue;
                }
                // The match is on id alone, so every quality of an already chosen material is
                // removed.
                tmp_inventory_items.RemoveAll(x => x.Id == mSelectMaterialItems[i].ItemId);
                tmp_storage_items.RemoveAll(x => x.Id == mSelectMaterialItems[i].ItemId);
            }

            inventory_items = tmp_inventory_items.ToArray();
            storage_items = tmp_storage_items.ToArray();
        } else {
            // With a recipe, only stacks of this slot's recipe material are offered, from either
            // storage and at any quality.
            inventory_items = Array.FindAll(mInventoryItems, x => x.Id == mRecipeData.MaterialItems[index].Id);
            storage_items = Array.FindAll(mStorageItems, x => x.Id == mRecipeData.MaterialItems[index].Id);
        }

        // 選択できるアイテムがない場合
        if (inventory_items.Length + storage_items.Length == 0) {
            // When nothing can be chosen, a message dialog with the two common button labels is
            // opened instead of the chest, and both of its buttons just pop it.
            string[] button_names = new string[] {
                            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002)
                            , SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
                        };

            TextDialogUIController.Argument args = new TextDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1308_0001),
                button_names,
                delegate () {
                    // ポップして閉じる
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    return;
                }, delegate () {
                    // ポップして閉じる
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    return;
                });

            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, args);
        }
        // 選択できるアイテムがある場合
        else {
            // チェストビュー経由でアイテムを選択する
            ChestUIController.Argument2 args = new ChestUIController.Argument2(Define.Storage.TypeEnum.Refrigerator, storage_items, inventory_items
                , delegate (ItemModel item, bool is_storage_item) {
                    // 選択されたアイテムがnullならば何もしない
                    if (item == null) {
                        // A null selection returns before the pop, so neither the slot nor the
                        // chest view is changed here.
                        return;
                    }

                    // 選択したインデックスにアイテムを設定
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    mSelectMaterialItems[index].SetItem(item.Id, item.Master.HasQuality ? item.Quality : -1, is_storage_item ? 1 : 0);
                    mMaterialListUIPartController.SetMaterialItem(index, item);
                });

            // Refrigerator items go in as the chest's storage list and inventory items as the
            // second list. The callback's is_storage_item becomes the slot's storage flag.
            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.Chest, args);
        }
    }

    /// <summary>
    /// アイテムのユニオン
    /// </summary>
    /// <param name="items">アイテム</param>
    /// <returns>ユニオン されたアイテム</returns>
    private ItemModel[] UnionItems(ItemModel[] items) {
        // Keyed by item id, so the result comes out in ascending id order. Each value is an array
        // indexed by quality, holding at most one merged stack per quality.
        SortedList<int, ItemModel[]> tmp_items = new SortedList<int, ItemModel[]>();

        int item_id;
        int quality;
        // Counts distinct id and quality pairs, so the result array can be sized exactly.
        int union_count = 0;

        for (int i = 0; i < items.Length; i++) {
            // Null entries are skipped and add nothing to the result.
            if (items[i] == null) {
                continue;
            }

            item_id = items[i].Id;
            if (!tmp_items.ContainsKey(item_id)) {
                // The buckets cover qualities 0 through MAX_QUALITY.
                tmp_items.Add(item_id, new ItemModel[Define.Item.MAX_QUALITY + 1]);
            }
            // Items whose master has no quality all fall into bucket 0, so they merge whatever
            // their Quality value.
            quality = items[i].Master.HasQuality ? items[i].Quality : 0;
            if (tmp_items[item_id][quality] == null) {
                union_count++;
                // The first stack of each pair is copied into a new ItemModel, so adding counts
                // below leaves the caller's items unchanged.
                tmp_items[item_id][quality] = new ItemModel(items[i].Id, items[i].Quality, items[i].Count);
            } else {
                // Example: two stacks of id 3 and quality 2, with counts 4 and 6, become one entry
                // with count 10.
                tmp_items[item_id][quality].Count += items[i].Count;
            }
        }

        // union_count equals the number of buckets filled above, so every index of this array is
        // written below.
        ItemModel[] items_array = new ItemModel[union_count];

        int array_index = 0;
        // SortedList enumerates in ascending id, and the inner loop runs in ascending quality, so
        // the output is ordered by id and then by quality.
        foreach (var tmp_item in tmp_items) {
            for (int quality_index = 0; quality_index < tmp_item.Value.Length; quality_index++) {
                if (tmp_item.Value[quality_index] == null) {
                    continue;
                }
                items_array[array_index++] = tmp_item.Value[quality_index];
            }
        }

        return items_array;
    }

    /// <summary>
    /// 一つの素材アイテムを削除ボタンタップ時の処理
    /// </summary>
    /// <param name="index">アイテムのインデックス</param>
    private void SelectRemoveMaterialButton(int index) {
        // The slot model is kept and only emptied, so SelectNextButton and the free-cooking filter
        // treat it as empty through IsNull.
        mSelectMaterialItems[index].SetNull();
        mMaterialListUIPartController.SetMaterialItem(index, null);
    }

    /// <summary>
    /// 調理器具選択ボタンタップ時の処理
    /// </summary>
    private void SelectCookingToolButton() {
        // Lists every cooking tool on the farm. The chosen tool replaces mSelectCookingTool after
        // the list view is popped.
        KitchenToolListUIController.Argument args = new KitchenToolListUIController.Argument(
            SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingTools
            , cooking_tool => {
                // 選択した調理器具を設定
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                mSelectCookingTool = cooking_tool;
                mMaterialListUIPartController.SetCookingTool(mSelectCookingTool);
            }
            );

        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.KitchenToolList, args);
    }

    /// <summary>
    /// 調理器具削除ボタンタップ時の処理
    /// </summary>
    private void SelectRemoveCookingToolButton() {
        mSelectCookingTool = null;
        // With no tool, the cooking dialog gets -1 as the tool id, and CompleteCallback plays the
        // hand sound instead of a tool sound.
        mMaterialListUIPartController.SetCookingTool(null);
    }

    /// <summary>
    /// 決定ボタンタップ時の処理
    /// </summary>
    private void SelectNextButton() {
        // Copies the slots and drops null and emptied ones, so only filled slots, in slot order,
        // reach the dialog and the submit callback. Example: slots [A, empty, B] give [A, B].
        List<ManageMaterialItemModel> tmp_material_items = new List<ManageMaterialItemModel>(mSelectMaterialItems);
        tmp_material_items.RemoveAll(x => x == null || x.IsNull);
        ManageMaterialItemModel[] material_items = tmp_material_items.ToArray();

        // 素材が選択されていない場合はダイアログを表示
        if (material_items == null || material_items.Length == 0) {
            // With no material selected, a message dialog whose buttons both pop it is shown, and
            // the cooking dialog is not opened.
            string[] button_names = new string[]{
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003)
            };

            TextDialogUIController.Argument args = new TextDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1308_0000),
                button_names,
                delegate () {
                    // ポップして閉じる
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    return;
                }, delegate () {
                    // ポップして閉じる
                    SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
                    return;
                });

            SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TextDialog, args);
            return;
        }

        // In both branches the confirm delegate reads mSelectCookingTool when it runs, while
        // material_items is the array built above.
        CookingDialogUIController.Argument cooking_dialog_args;

        // Free cooking has no result item, so the dialog gets the common title, -1 for its picture
        // and item ids, and a recovery text built from -1. Its confirm delegate passes -1 as the
        // item id.
        if (mRecipeData == null) {
            // レシピが指定されていない場合
            cooking_dialog_args = new CookingDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0032)
                , -1
                , -1
                , -1
                , TextUtility.GetRecoveryValueString(-1)
                , -1
                , material_items
                , Define.Sprite.COOKING_TOOL_ATLAS_ID
                , mSelectCookingTool == null ? -1 : mSelectCookingTool.Id
                , delegate (int num) {
                    // アイテムIDを-1
                    CompleteCallback(-1, material_items, mSelectCookingTool, num);
                }
                , mCancelCallback
            );
        } else {
            // レシピが指定されている場合
            ItemModel recipe = new ItemModel(mRecipeData.ItemId);
            // With a recipe, an ItemModel built from the recipe's result item id supplies the name
            // and atlas. The result id, recovery text and sell price come from the recipe data.
            cooking_dialog_args = new CookingDialogUIController.Argument(
                recipe.Name
                , recipe.Master.AtlasId
                , recipe.Id
                , mRecipeData.ItemId
                , mRecipeData.RecoveryValueText
                , mRecipeData.SellPrice
                , material_items
                , Define.Sprite.COOKING_TOOL_ATLAS_ID
                , mSelectCookingTool == null ? -1 : mSelectCookingTool.Id
                , delegate (int num) {
                    // 渡されたアイテムID
                    CompleteCallback(mRecipeData.ItemId, material_items, mSelectCookingTool, num);
                }
                , mCancelCallback
            );
        }

        // 料理実行確認ビューを開く
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.CookingDialog, cooking_dialog_args);
    }

    /// <summary>
    /// 料理実行時の処理
    /// </summary>
    /// <param name="item_id">作成するアイテムID（レシピが指定されていない場合は -1）</param>
    /// <param name="material_items">素材アイテム-</param>
    /// <param name="cooking_tool">調理器具</param>
    /// <param name="num">料理回数</param>
    private void CompleteCallback(int item_id, ManageMaterialItemModel[] material_items, CookingToolModel cooking_tool, int num) {
		// Input stays disabled through the fade out, both sounds, the submit callback and the fade
		// in; it is re-enabled only in the fade-in completion.
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
        // 0.5 s fade out, 2.0 s tool sound, 1.0 s completion sound and 0.5 s fade in make the
        // sequence take at least 4 seconds. The coroutine runs on this controller, so Unity stops
        // it if the controller's GameObject is destroyed or deactivated first.
        SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(FADE_TIME,
            delegate() {
                // 調理器具の音を再生
                StartCoroutine(PlayCookingSoundCoroutine(
                    cooking_tool == null ? (int)Define.Sound.EffectIdEnum.CookingToolHand : cooking_tool.Master.SoundId,
                    delegate() {
                        // 料理処理
                        if (mSubmitCallback != null) {
                            // Runs while the screen is faded out, after both sounds have had their
                            // wait.
                            mSubmitCallback(item_id, material_items, cooking_tool, num);
                        }
                        
                        SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(FADE_TIME, 
                            delegate() {
                                SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
                            });
                    }
                ));
            }
        );
    }

    /// <summary>
    /// 調理器音再生コルーチン
    /// </summary>
    IEnumerator PlayCookingSoundCoroutine(int cooking_tool_sound_id, Action end_callback) {
        // 調理器具の音を再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(cooking_tool_sound_id);
        // The wait before the completion sound is fixed at COOKING_SOUND_TIME, whatever the tool
        // sound's real length.
        yield return new WaitForSeconds(COOKING_SOUND_TIME);

        // The completion sound id is fixed and does not depend on the tool.
        SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)Define.Sound.EffectIdEnum.CookingComplete);
        // end_callback runs only after this second wait; a null callback just ends the coroutine.
        yield return new WaitForSeconds(COOKING_COMPLETE_SOUND_TIME);

        // 終了処理を実行
        if (end_callback != null) end_callback();
    }

    #endregion
}
