/*
 * Builds the cooking dialog and then does the cooking itself. Execute returns a prompt response
 * with three choices as its next responses: cook from a learned recipe, cook freely from chosen
 * materials, or decline. Each cooking choice opens a list UI. Its confirm callback calls
 * CompleteProcess and appends the result to that choice's own response object, so the dish is
 * shown after the list UI is popped. CompleteProcess checks every material before it uses any. It
 * then works out the dish or a failed dish, averages the quality, adds the dish to the inventory
 * and raises the cooking tool's proficiency.
 */
using System;

/// <summary>
/// 料理コマンド
/// </summary>
public class CookingCommand : AbstractCommand
{
    //========================================
    // 定数 : private
    //========================================
    /// <summary>
    /// 料理器具の熟練度を加算する値。１回使用につき１上昇する。
    /// 実行回数をかけて、料理器具に対する料理の成功回数を算出し、実行時に加算を行う。
    /// </summary>
    private int ADD_PROFICIENCY_VALUE = 1;

    //========================================
    // コンストラクタ(creator)
    //========================================
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CookingCommand()
    {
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
        response = null;

        // IsValid always returns true here, so Execute always builds the prompt and returns true.
        // The inventory-full check is done by CanExecute instead.
        if (this.IsValid())
        {
            // The prompt is spoken by the current player. The three choices are attached below as
            // its next responses, in the order recipe, free cooking, decline.
            response = new ResponseModel(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0023), SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id);

            // レシピから作る
            response.AddNextResponse(this.CreateCookingFromRecipeResponse());

            // 自由に作る
            response.AddNextResponse(this.CreateFreeCookingResponse());

            // いいえ
            response.AddNextResponse(new ResponseModel(string.Empty, SingletonMonoBehaviour<UserManager>.Instance.User.Player.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0027)));

            return true;
        }
        return false;
    }

    /// <summary>
    /// コマンド名を取得する
    /// </summary>
    /// <returns>コマンド名</returns>
    public override string GetCommandName()
    {
        // 「料理をする」
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5049_0000);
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
    /// コマンドを実行できない時にコマンドに表示する警告メッセージを取得する
    /// </summary>
    /// <returns>警告メッセージ</returns>
    public override string GetWarningMessage()
    {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Narration.ID_6000_0000);
    }

    /// <summary>
    /// コマンドを実行して良いかどうか
    /// </summary>
    /// <returns>状態 false:実行しない, true:実行する</returns>
    public override bool CanExecute()
    {
        // Cooking is refused while the inventory is full, because every finished path through
        // CompleteProcess tries to add an item to the inventory. GetWarningMessage gives the text
        // shown in that case.
        return !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull();
    }

    /// <summary>
    /// 実行可能かチェックを行う
    /// </summary>
    /// <returns>成否</returns>
    public override bool IsValid()
    {
        return true;
    }

    //========================================
    // メソッド(private)
    //========================================
    /// <summary>
    /// レシピを使って料理を作る場合の反応データ生成を生成する
    /// </summary>
    /// <returns>反応データ</returns>
    private ResponseModel CreateCookingFromRecipeResponse()
    {
        // res is declared before the lambda so the callback can capture it. The callback only runs
        // after the user picks a recipe, and by then res has been assigned below.
        ResponseModel res = null;

        // レシピ一覧の取得
        int[] recipe_ids = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.CookingRecipeIds;

        // レシピがない場合
        if (recipe_ids.Length == 0)
        {
            // With no learned recipes, this choice becomes a one-button text dialog. Both of its
            // callbacks only pop the dialog, so nothing is cooked.
            TextDialogUIController.Argument argument = new TextDialogUIController.Argument(
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0003),
                new[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) },
                () => { SingletonMonoBehaviour<UIManager>.Instance.Pop(null); },
                () => { SingletonMonoBehaviour<UIManager>.Instance.Pop(null); },
                null);
            return new ResponseModel(Define.UI.TypeEnum.TextDialog, argument, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0001));
        }

        // 料理レシピ項目配列を作る
        CookingRecipeDataModel[] datas = new CookingRecipeDataModel[recipe_ids.Length];
        // One CookingRecipeDataModel is made per stored recipe id, in the same order. For example,
        // ids {12, 7} give two entries with 12 first.
        for (int i = 0; i < recipe_ids.Length; i++)
        {
            datas[i] = new CookingRecipeDataModel(recipe_ids[i]);
        }

        // レシピを選択したら、完成処理の反応データを次の反応データに設定する
        RecipeListUIController.Argument recipe_argument = new RecipeListUIController.Argument(
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0000),
            datas,
            (cooking_item_id, material_items, cooking_tool, num) =>
            {
                // The completion response becomes the next response of res. It may be the made
                // dish, a failed dish or a missing-material dialog. Every UI except the bottom one
                // is then closed so that response can play.
                res.AddNextResponse(this.CompleteProcess(cooking_item_id, material_items, cooking_tool, num));
                SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom(null);
            });
        res = new ResponseModel(Define.UI.TypeEnum.RecipeList, recipe_argument, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0001));

        return res;
    }

    /// <summary>
    /// 自由に料理を作る場合の反応データ生成を生成する
    /// </summary>
    /// <returns>反応データ</returns>
    private ResponseModel CreateFreeCookingResponse()
    {
        ResponseModel res = null;

        // The first argument is passed as null. The last callback is the cancel path: it only pops
        // the material list and leaves res with no next response.
        res = new ResponseModel(Define.UI.TypeEnum.MaterialList, new MaterialListUIController.Argument(
            null,
            (cooking_item_id, material_items, cooking_tool, num) =>
            {
                res.AddNextResponse(this.CompleteProcess(cooking_item_id, material_items, cooking_tool, num));
                SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom(null);
            },
            () =>
            {
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            }), SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0002));

        return res;
    }

    /// <summary>
    /// 素材アイテムの減算をする
    /// </summary>
    /// <param name="material_items">素材アイテム配列</param>
    /// <param name="num">料理個数</param>
    /// <returns></returns>
    private bool ReduceMaterialItems(ItemModel[] material_items, int num)
    {
        // 素材のアイテム消費
        if (material_items != null)
        {
            // 減算する前にトランザクションを開始させる
            SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.BeginTransaction();
            // Each item's Count in the caller's array is multiplied by num before it is reduced;
            // for example Count 2 with num 3 becomes 6. The first failed reduction rolls back all
            // earlier reductions in this transaction.
            for (int i = 0; i < material_items.Length; i++)
            {
                // 個数を考慮
                material_items[i].Count *= num;
                if (!SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.TryReduceItem(material_items[i].Id, material_items[i].Quality, material_items[i].Count))
                {
                    // 1件でもダメならロールバックして終了
                    SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.RollBack();
                    return false;
                }
            }
            // 全部成功ならコミット
            SingletonMonoBehaviour<UserManager>.Instance.User.Refrigerator.Commit();
        }

        // When material_items is null, nothing is reduced and the method still reports success.
        return true;
    }

    /// <summary>
    /// 素材リストの完成処理
    /// </summary>
    /// <param name="cooking_item_id">料理アイテムのID</param>
    /// <param name="manage_material_items">管理込み素材アイテム配列</param>
    /// <param name="cooking_tool">料理器具の情報</param>
    /// <param name="num">料理作成数</param>
    /// <returns></returns>
    private ResponseModel CompleteProcess(int cooking_item_id, ManageMaterialItemModel[] manage_material_items, CookingToolModel cooking_tool, int num)
    {
        // 素材の所持数チェック(２回目以降の料理作成)
        for (int i = 0; i < manage_material_items.Length; i++)
        {
            // Every material is checked for num servings before any is reduced. A shortfall in any
            // one leaves all materials untouched and returns an error dialog instead of a dish.
            if (!manage_material_items[i].CheckReduceMaterial(num))
            {
                // 素材を持っていない場合
                TextDialogUIController.Argument argument = new TextDialogUIController.Argument(
                 SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0025),
                 new[] { SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004) },
                 () => { SingletonMonoBehaviour<UIManager>.Instance.Pop(null); },
                 () => { SingletonMonoBehaviour<UIManager>.Instance.Pop(null); },
                 null);
                return new ResponseModel(Define.UI.TypeEnum.TextDialog, argument);
            }
        }

        // 素材アイテムの減算をする
        for (int i = 0; i < manage_material_items.Length; i++)
        {
            // Each of these reductions was already checked by CheckReduceMaterial with the same
            // num in the loop above.
            manage_material_items[i].TryReduceMaterial(num);
        }

        // 失敗判定
        if (cooking_item_id == -1)
        {
            // idから取得
            int[] materials = new int[manage_material_items.Length];
            for (int i = 0; i < manage_material_items.Length; i++)
            {
                materials[i] = manage_material_items[i].ItemId;
            }

            // When the caller passes -1, the dish is looked up from the material item ids and the
            // tool id. A tool id of -1 is used when there is no tool.
            cooking_item_id = SingletonMonoBehaviour<MasterManager>.Instance.CookingRecipeMaster.GetCookingItemId(materials, cooking_tool == null ? -1 : cooking_tool.Id);

            // 該当する料理が無い場合は料理失敗になる
            if (cooking_item_id == -1)
            {
                // 失敗料理を作成する
                ItemModel cooking_item = new ItemModel(Define.Item.ID_FAILED_COOKING_ITEM, num);

                // The failed dish is added as num items. The picture book and achievement updates
                // run only if the inventory accepts it, but the show-item response is returned
                // either way.
                if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(cooking_item.Id, cooking_item.Quality, cooking_item.Count, -1))
                {
                    SingletonMonoBehaviour<UserManager>.Instance.User.CookingPicturebookModel.GetItemInfoUpdate(cooking_item);
                    SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckExecuteCommand(this);
                }
                return ResponseUtility.CreateShowItemResponse(cooking_item.Id, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5049_0002), true, true, Define.Sound.ShowActionSETypeEnum.Cooking, null);
            }
        }

        // 料理アイテムとして作成
        // 品質は使った素材の平均値
        // 素材に料理道具の加算がある場合は加算
        int quality = 0;
        // Worked example: materials of quality 3 and 5 plus a tool with ProficiencyRate 2 give
        // (3+5+2)/3 = 3 after integer division. Materials with quality -1 are left out of both the
        // sum and the count.
        int valid_material_count = 0; // 作成された時点の有効な素材の個数
        for (int i = 0; i < manage_material_items.Length; i++)
        {
            if (manage_material_items[i].ItemQuality > -1)
            {
                quality += manage_material_items[i].ItemQuality;
                valid_material_count++;
            }
        }

        // 道具の加算値を考慮
        if (cooking_tool != null)
        {
            // The tool's proficiency rate counts as one more term in the average, not as a flat
            // bonus.
            quality += cooking_tool.ProficiencyRate;
            valid_material_count++;
        }

        // This guards against dividing by zero: with no valid material and no tool, the quality
        // stays 0.
        if (valid_material_count > 0)
        {
            quality = quality / valid_material_count;
        }

        ItemModel get_cooking_item = new ItemModel(cooking_item_id, quality, num, -1);

        // 追加に失敗したら何もしない
        if (SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.TryAddItem(get_cooking_item.Id, get_cooking_item.Quality, get_cooking_item.Count, -1))
        {
            SingletonMonoBehaviour<UserManager>.Instance.User.CookingPicturebookModel.GetItemInfoUpdate(get_cooking_item);
            SingletonMonoBehaviour<FarmManager>.Instance.AchievementChecker.CheckExecuteCommand(this);
        }

        if (cooking_tool != null)
        {
            // 料理器具の熟練度を加算する
            // レイティングの値が増えたら段階が上がった
            int before_rating = cooking_tool.ProficiencyRate;
            // Proficiency rises by ADD_PROFICIENCY_VALUE per dish, so 3 dishes add 3.
            // ProficiencyRate is read before and after so that a rating change can be detected.
            cooking_tool.AddProficiency(ADD_PROFICIENCY_VALUE * num);
            // レイティングが上がったら専用ログを作る
            if (cooking_tool.ProficiencyRate > before_rating)
            {
                // The rating-up log is added only when a FarmTopUIController is returned. The text
                // is formatted with the tool's name and tagged with the tool's master id.
                FarmTopUIController farm_top_ui = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
                if (farm_top_ui != null)
                {
                    string raitng_up = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1005_0004);
                    farm_top_ui.AddLogRequest(string.Format(raitng_up, cooking_tool.Name), cooking_tool.Master.Id);
                }
            }
        }
        // The result text is formatted with the dish name. This response is returned whether or
        // not the inventory add succeeded.
        return ResponseUtility.CreateShowItemResponse(get_cooking_item.Id, string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5049_0001), get_cooking_item.Name), true, true, Define.Sound.ShowActionSETypeEnum.Cooking, null);
    }
}
