/*
 * Builds a picture book's list screen from the master data and the player's PicturebookModel.
 * Initialize creates the list and button grid parts; then, if a model came in, it takes the book
 * type from the model, builds the entries once and gives them to the list part with the title and
 * ShowContentsCallback. The same entry list goes to the contents screen, so the indices on both
 * screens match. A Cooking book is built from recipes, and any other type from item ids filtered
 * by category.
 */
using System.Collections.Generic;
using Define;
using UnityEngine;

/// <summary>
/// 図鑑リストUIコントローラー
/// Lists every entry of one book (crops, bugs, fish or dishes) with what the player's book model
/// has recorded for it; submitting an entry opens the pages of the book at that entry.
/// </summary>
public class PictureBookUIController : UIController
{
    //--------------------------------------------------
    /// <summary>
    /// PictureBookUIControllerが使用する引数UIArgument
    /// </summary>
    public class Argument : UIArgument
    {
        /// <summary> 図鑑の記録（種類もここから決まる） </summary>
        public PicturebookModel PicturebookModel { get; private set; }

        public Argument(PicturebookModel picturebook_model)
        {
            this.PicturebookModel = picturebook_model;
        }
    }
    //--------------------------------------------------

    // ボタン入力をしたときに反応するボタンインデックス
    private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { SUBMIT_BUTTON, CANCEL_BUTTON };

    private PictureBookListUIPartController mPictureBookListUIPartController;                // リスト
    private ButtonGridUIPartController mButtonGrid;                                          // ボタングリッド
    /// <summary>
    /// Set only when Initialize received a model and a list part. It is passed whole to the
    /// contents screen, so list indices and page indices refer to the same entries.
    /// </summary>
    private List<PictureBookListUIPartController.PictureBookListDesc> mPictureBookListDesc;  // 図鑑リスト項目の設定データ
    /// <summary>
    /// Stays None unless a model arrives in the argument.
    /// </summary>
    private UI.PictureBook.PictureBookTypeEnum mType = UI.PictureBook.PictureBookTypeEnum.None;

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        mPictureBookListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.PictureBookList, transform) as PictureBookListUIPartController;
        AttachUIParts(mPictureBookListUIPartController);
        RegisterActionTargetUIPart(mPictureBookListUIPartController);

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        if (mButtonGrid != null)
        {
            // Paired by position with BUTTON_INFO_BUTTONS: the submit text comes first and the
            // close text second.
            string[] button_info_texts = new string[]{
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0002),	// "決定"
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0004),	// "閉じる"
            };
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(button_info_texts, BUTTON_INFO_BUTTONS);
        }

        Argument picturebook_arg = arg as Argument;
        PicturebookModel model = (picturebook_arg != null) ? picturebook_arg.PicturebookModel : null;
        // Without a model or a list part, the button grid is still set up, but no entries are
        // built and mType stays None.
        if (model == null || mPictureBookListUIPartController == null)
        {
            return;
        }

        mType = model.Type;
        mPictureBookListDesc = CreateListDescs(model);

        mPictureBookListUIPartController.Initialize(GetTitle(mType), ShowContentsCallback);
        mPictureBookListUIPartController.CreatePicureBookList(mPictureBookListDesc, 0);
    }

    /// <summary>
    /// 選んだ項目から図鑑の詳細を開く
    /// </summary>
    private void ShowContentsCallback(int show_list_index)
    {
        // An index outside the entries is ignored. For example, with 5 entries only 0 to 4 open a
        // page.
        if (show_list_index < 0 || show_list_index >= mPictureBookListDesc.Count)
        {
            return;
        }

        // The whole list goes with the index so the contents screen can page to the neighbouring
        // entries from there.
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.PictureBookContents,
            new PictureBookContentsUIController.Argument(mPictureBookListDesc, show_list_index, mType));
    }

    /// <summary>
    /// One entry per item of the book in id order: crops, bugs and fish by item category, dishes by
    /// the recipes that make them. Items without quality are left out, because a book records only
    /// items that have one.
    /// </summary>
    private static List<PictureBookListUIPartController.PictureBookListDesc> CreateListDescs(PicturebookModel model)
    {
        var descs = new List<PictureBookListUIPartController.PictureBookListDesc>();

        if (model.Type == UI.PictureBook.PictureBookTypeEnum.Cooking)
        {
            CookingRecipeMasterModel[] recipes = SingletonMonoBehaviour<MasterManager>.Instance.CookingRecipeMaster.GetAllRecipeData();
            var sorted_recipes = new List<CookingRecipeMasterModel>(recipes);
            // Sorting by dish item id, then by recipe id, groups each dish's recipes with the
            // lowest recipe id first. For example, recipes 7 and 3 that both make item 100 sort as
            // 3, 7, so recipe 3 is the one kept.
            sorted_recipes.Sort((a, b) => a.ItemId != b.ItemId ? a.ItemId.CompareTo(b.ItemId) : a.Id.CompareTo(b.Id));
            var added_item_ids = new HashSet<int>();
            for (int i = 0; i < sorted_recipes.Count; ++i)
            {
                // A dish made by several recipes is listed once, with its first recipe.
                if (!IsRecordable(sorted_recipes[i].ItemId) || !added_item_ids.Add(sorted_recipes[i].ItemId))
                {
                    // added_item_ids.Add returns false for an id already added. Because of the
                    // short-circuit, it is reached only for recordable dishes, so an unrecordable
                    // dish never enters the set.
                    continue;
                }
                descs.Add(CreateListDesc(model, sorted_recipes[i].ItemId, sorted_recipes[i].Id));
            }
            return descs;
        }

        // Book types other than Crop, Bug and Fish map to -1 here.
        int category = GetItemCategory(model.Type);
        // The item ids are copied into a new list, so sorting does not reorder the master's own
        // collection.
        var item_ids = new List<int>(SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.ItemIds);
        item_ids.Sort();
        for (int i = 0; i < item_ids.Count; ++i)
        {
            // The category is checked first, so the item master is looked up only for items of
            // this book.
            if (Item.GetCategoryId(item_ids[i]) != category || !IsRecordable(item_ids[i]))
            {
                continue;
            }
            descs.Add(CreateListDesc(model, item_ids[i], -1));
        }
        return descs;
    }

    /// <summary>
    /// recipe_id is -1 for entries that do not come from a recipe, that is, the crop, bug and fish
    /// books.
    /// </summary>
    private static PictureBookListUIPartController.PictureBookListDesc CreateListDesc(PicturebookModel model, int item_id, int recipe_id)
    {
        var desc = new PictureBookListUIPartController.PictureBookListDesc();
        desc.ItemId = item_id;
        desc.RecipeId = recipe_id;
        desc.TypeEnum = model.Type;

        PicturebookModel.PicturebookInfo info = model.GetPicturebookInfo(item_id);
        // IsGet is true exactly when the model holds a record for the item. Without one, the max
        // quality and max size flags keep their defaults.
        desc.IsGet = (info != null);
        if (info != null)
        {
            desc.HasMaxQuality = info.MaxQuality;
            desc.HasMaxSize = info.MaxSize;
        }
        return desc;
    }

    private static bool IsRecordable(int item_id)
    {
        ItemMasterModel master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);
        // An id missing from the item master counts as not recordable, just like an item without
        // quality.
        return master != null && master.HasQuality;
    }

    private static int GetItemCategory(UI.PictureBook.PictureBookTypeEnum type)
    {
        switch (type)
        {
            case UI.PictureBook.PictureBookTypeEnum.Crop:
                return (int)Item.CategoryEnum.Crop;
            case UI.PictureBook.PictureBookTypeEnum.Bug:
                return (int)Item.CategoryEnum.Bug;
            case UI.PictureBook.PictureBookTypeEnum.Fish:
                return (int)Item.CategoryEnum.Fish;
            default:
                return -1;
        }
    }

    /// <summary>
    /// The book's name, as the picture book command labels it.
    /// </summary>
    private static string GetTitle(UI.PictureBook.PictureBookTypeEnum type)
    {
        int text_id;
        // Any type without a title, None included, returns an empty string before the text master
        // is asked.
        switch (type)
        {
            case UI.PictureBook.PictureBookTypeEnum.Bug:
                text_id = Text.UI.ID_1723_0000;
                break;
            case UI.PictureBook.PictureBookTypeEnum.Fish:
                text_id = Text.UI.ID_1723_0001;
                break;
            case UI.PictureBook.PictureBookTypeEnum.Crop:
                text_id = Text.UI.ID_1723_0002;
                break;
            case UI.PictureBook.PictureBookTypeEnum.Cooking:
                text_id = Text.UI.ID_1723_0003;
                break;
            default:
                return string.Empty;
        }
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(text_id);
    }
}
