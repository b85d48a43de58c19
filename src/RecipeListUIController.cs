using System;

/// <summary>
/// レシピ一覧UIコントローラー
/// The player's recipes in the shop window frame, with the chosen recipe's description and the
/// dish counts in the bag and the refrigerator. A recipe goes on to the material list, which fills
/// the ingredients from the bag and the refrigerator and finishes with the callback.
/// </summary>
public class RecipeListUIController : UIController
{
    //--------------------------------------------------
    /// <summary>
    /// RecipeListUIControllerが使用する引数UIArgument
    /// </summary>
    public class Argument : UIArgument
    {
        public string Title { get; private set; }
        public CookingRecipeDataModel[] RecipeDatas { get; private set; }

        /// <summary>
        /// Gets the dish id, the chosen ingredients, the cooking tool and the number to cook. With
        /// none, the list only shows the recipes.
        /// </summary>
        public Action<int, ManageMaterialItemModel[], CookingToolModel, int> SelectedCallback { get; private set; }

        public Argument(string title, CookingRecipeDataModel[] recipe_datas, Action<int, ManageMaterialItemModel[], CookingToolModel, int> selected_callback)
        {
            this.Title = title;
            this.RecipeDatas = recipe_datas;
            this.SelectedCallback = selected_callback;
        }
    }
    //--------------------------------------------------

    /// <summary>
    /// Paired by position with the texts set in Initialize: submit first, cancel second.
    /// </summary>
    private static readonly int[] BUTTON_INFO_BUTTONS = new int[] { SUBMIT_BUTTON, CANCEL_BUTTON };

    private RecipeListUIPartController mRecipeListUIPartController;
    private ShopWindowUIPartController mShopWindowUIPartController;
    private ButtonGridUIPartController mButtonGrid;
    private Action<int, ManageMaterialItemModel[], CookingToolModel, int> mSelectedCallback;

    /// <summary>
    /// このUIを使用可能な状態にします
    /// </summary>
    public override void Initialize(UIArgument arg)
    {
        mRecipeListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.RecipeList, transform) as RecipeListUIPartController;
        AttachUIParts(mRecipeListUIPartController);
        RegisterActionTargetUIPart(mRecipeListUIPartController);

        mShopWindowUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ShopWindow, transform) as ShopWindowUIPartController;
        AttachUIParts(mShopWindowUIPartController);

        mButtonGrid = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonGrid, transform) as ButtonGridUIPartController;
        AttachUIParts(mButtonGrid);
        if (mButtonGrid != null)
        {
            string[] button_texts = {
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0002),
                SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0003),
            };
            mButtonGrid.Initialize();
            mButtonGrid.SetButtonInformations(button_texts, BUTTON_INFO_BUTTONS);
        }

        Argument recipe_arg = arg as Argument;
        if (recipe_arg == null)
        {
            return;
        }

        mSelectedCallback = recipe_arg.SelectedCallback;

        if (mShopWindowUIPartController != null)
        {
            mShopWindowUIPartController.Initialize(recipe_arg.Title, -1);
            // The list sits in the window's list slot.
            mShopWindowUIPartController.SetListUIPart(mRecipeListUIPartController);
        }

        if (mRecipeListUIPartController != null && recipe_arg.RecipeDatas != null && recipe_arg.RecipeDatas.Length > 0)
        {
            // Hooked up before Initialize so the first description is shown.
            mRecipeListUIPartController.OnSelectedItemCallback += OnSelectedRecipe;
            if (mShopWindowUIPartController != null)
            {
                mRecipeListUIPartController.OnSetItemExplainCallback += mShopWindowUIPartController.SetShopItemExplain;
            }
            mRecipeListUIPartController.Initialize(recipe_arg.RecipeDatas);
        }
    }

    /// <summary>
    /// レシピが選ばれた時: the recipe's ingredients are chosen on the material list.
    /// </summary>
    private void OnSelectedRecipe(CookingRecipeDataModel recipe)
    {
        if (mSelectedCallback == null)
        {
            return;
        }

        MaterialListUIController.Argument argument = new MaterialListUIController.Argument(
            recipe,
            mSelectedCallback,
            () =>
            {
                // Cancelling closes only the material list, back to the recipes.
                SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
            });
        SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.MaterialList, argument);
    }
}
