/*
 * Creates screen controllers and reusable UI parts. A screen is an empty GameObject named after
 * its enum value that receives the matching UIController subclass as a component, and it is
 * stretched to fill its parent when one is given. A part is instantiated from the resource path
 * its enum value maps to, and the call returns that part's UIPartController. AddLoadRequest queues
 * the part prefabs on a shared load helper once.
 */
using UnityEngine;

public class UIFactory : SingletonMonoBehaviour<UIFactory>, IDontDestroy
{
    /// <summary>
    /// Set after the first AddLoadRequest so the part prefabs are queued only once for the lifetime
    /// of this singleton.
    /// </summary>
    private bool mIsLoadedInAdvance = false;


    public void AddLoadRequest(IMultipleLoadHelper load_helper)
    {
        if (this.mIsLoadedInAdvance)
        {
            return;
        }

        // Casts each integer from 0 through 106 to a part type and requests the prefab at its
        // resource path, each as a Japanese-language prefab entry.
        for (int i = 0; i < 107; i++)
        {
            load_helper.AddRequest(Define.UI.GetResourcePath((Define.UI.PartTypeEnum)i), Define.System.Extension.PREFAB, Define.System.Language.JAPAN);
        }

        // Set only after all requests are queued; a second call returns before adding anything.
        this.mIsLoadedInAdvance = true;
    }

    /// <summary>
    /// Maps each screen type to its controller class. The created object is named with the enum's
    /// name, so a TextDialog request yields an object called TextDialog that carries a
    /// TextDialogUIController.
    /// </summary>
    public UIController Create(Define.UI.TypeEnum type, Transform parent)
    {
        switch (type)
        {
            case Define.UI.TypeEnum.SplashScreen:
                return this.CreateUIController<SplashUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.TitleTop:
                return this.CreateUIController<TitleTopUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.FarmTop:
                return this.CreateUIController<FarmTopUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.TalkWindow:
                return this.CreateUIController<TalkWindowUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.ChoicesWindow:
                return this.CreateUIController<ChoicesWindowUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Inventory:
                return this.CreateUIController<InventoryUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Chest:
                return this.CreateUIController<ChestUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Menu:
                return this.CreateUIController<MenuUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.EventTalk:
                return this.CreateUIController<EventTalkWindowUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.EventImage:
                return this.CreateUIController<EventImageUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.EventList:
                return this.CreateUIController<EventListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Movie:
                return this.CreateUIController<MovieUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.ShopList:
                return this.CreateUIController<ShopListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.BuyAnimal:
                return this.CreateUIController<BuyAnimalUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Save:
                return this.CreateUIController<SaveUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Volume:
                return this.CreateUIController<VolumeUIController>(type.ToString(), parent);

            // The dialog cases follow the same pattern. SortListDialog maps to
            // SortListUIController and CalenderDialog maps to CalenderDialogController, so the
            // class name does not always repeat the enum name.
            case Define.UI.TypeEnum.TextDialog:
                return this.CreateUIController<TextDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.ItemDescriptionDialog:
                return this.CreateUIController<ItemDescriptionDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.SelectItemCountDialog:
                return this.CreateUIController<SelectItemCountDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.SelectNumDialog:
                return this.CreateUIController<SelectNumDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.SortListDialog:
                return this.CreateUIController<SortListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.ShopListTradeDialog:
                return this.CreateUIController<ShopListTradeDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.CraftList:
                return this.CreateUIController<CraftListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.FurnitureList:
                return this.CreateUIController<FurnitureListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.CraftListTradeDialog:
                return this.CreateUIController<CraftListTradeDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.RecipeList:
                return this.CreateUIController<RecipeListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.CookingDialog:
                return this.CreateUIController<CookingDialogUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.MaterialList:
                return this.CreateUIController<MaterialListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.KitchenToolList:
                return this.CreateUIController<KitchenToolListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.GadgetGet:
                return this.CreateUIController<GadgetGetUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.SoftwareKeyboard:
                return this.CreateUIController<SoftwareKeyboardUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.DokodemoDoor:
                return this.CreateUIController<DokodemoDoorUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.PictureBookList:
                return this.CreateUIController<PictureBookUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.PictureBookContents:
                return this.CreateUIController<PictureBookContentsUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.BugRaceUI:
                return this.CreateUIController<BugRaceUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.ShootingUI:
                return this.CreateUIController<ShootingUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.WatermelonUI:
                return this.CreateUIController<WatermelonUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.HorseRaceUI:
                return this.CreateUIController<HorseRaceUIController>(type.ToString(), parent);
            // GadgetVillagerList creates a VillagerListUIController and PictureBookList creates a
            // PictureBookUIController. Look up the class here rather than deriving it from the
            // enum name.
            case Define.UI.TypeEnum.GadgetVillagerList:
                return this.CreateUIController<VillagerListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.RegisterUI:
                return this.CreateUIController<RegisterUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.SelectAnimal:
                return this.CreateUIController<SelectAnimalUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.LithographyUI:
                return this.CreateUIController<LithographyUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.TreasureUI:
                return this.CreateUIController<TreasureUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.BulletinBoard:
                return this.CreateUIController<BulletinBoardUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.NextDay:
                return this.CreateUIController<NextDayUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.Siesta:
                return this.CreateUIController<SiestaUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.GalleryList:
                return this.CreateUIController<GalleryListUIController>(type.ToString(), parent);
            case Define.UI.TypeEnum.Gallery:
                return this.CreateUIController<GalleryUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.CalenderDialog:
                return this.CreateUIController<CalenderDialogController>(type.ToString(), parent);

            case Define.UI.TypeEnum.EndRoll:
                return this.CreateUIController<EndRollUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.Jukebox:
                return this.CreateUIController<JukeboxUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.MiniGameTutorial:
                return this.CreateUIController<MiniGameTutorialUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.ParentalControl:
                return this.CreateUIController<ParentalControlUIController>(type.ToString(), parent);

            // EULA and PP are the only two types in this switch that share a controller class.
            // Only the object name, taken from the enum value, tells the two instances apart.
            case Define.UI.TypeEnum.EULA:
                return this.CreateUIController<EndUserLicenseAgreementUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.PP:
                return this.CreateUIController<EndUserLicenseAgreementUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.EventTop:
                return this.CreateUIController<EventTopUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.GraphicOption:
                return this.CreateUIController<GraphicOptionUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.SelectLanguage:
                return this.CreateUIController<SelectLanguageUIController>(type.ToString(), parent);

            case Define.UI.TypeEnum.KeyConfig:
                return this.CreateUIController<KeyConfigUIController>(type.ToString(), parent);
            // Any type without a case yields null, so callers must handle a null controller.
            default:
                return null;
        }
    }

    /// <summary>
    /// Instantiates the prefab mapped to a part type under the parent. It returns null when the
    /// type has no resource path, when the object could not be created, or when the prefab has no
    /// UIPartController component.
    /// </summary>
    public UIPartController Create(Define.UI.PartTypeEnum part_type, Transform parent)
    {
        // This is the same path lookup that AddLoadRequest uses, so parts whose numeric value
        // falls in 0–106 resolve to prefabs queued there.
        string path = Define.UI.GetResourcePath(part_type);

        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        var obj = SystemUtility.CreateGameObject(path, parent);
        return obj != null ? obj.GetComponent<UIPartController>() : null;
    }

    /// <summary>
    /// Builds a bare GameObject, parents it when a parent is given, and adds the controller
    /// component T, returning it as the base UIController type.
    /// </summary>
    private UIController CreateUIController<T>(string name, Transform parent) where T : UIController
    {
        var obj = new GameObject(name);

        // With a null parent, the object stays at the scene root with an ordinary Transform and is
        // not stretched.
        if (parent != null)
        {
            // Passing false keeps the local position, rotation and scale rather than the world
            // ones, so the new object starts at its parent's origin and is not offset to keep its
            // world placement.
            obj.transform.SetParent(parent.transform, false);
            // Adding a RectTransform replaces the plain Transform. Anchors at 0 and 1 with a zero
            // size delta make the rect match the parent's bounds exactly, so a 1920×1080 parent
            // gives a 1920×1080 child.
            var rect = obj.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }

        // AddComponent<T> runs T's Awake immediately, before the caller receives the controller.
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// Scene transitions need no work here. Nothing is cleared, so the one-time preload flag stays
    /// set across scenes.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }

    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to)
    {
    }
}
