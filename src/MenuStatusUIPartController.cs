/*
 * Fills the menu's status page from the current user's data: farm name and stamina gauge, building
 * sprites and level labels, which cooking tools are owned and their proficiency rates, livestock
 * counts against hook capacity, which buildings are shown, and the horse, dog and cat entries.
 * Initialize returns early once IsInitialized is set; otherwise it hides the three pet entries,
 * lets SetInfo read the UserManager, MasterManager and FarmManager singletons and write straight
 * into the serialized UI references, and calls the base initialization last. Building sprites are
 * assigned in AtlasFactory callbacks, which may run after SetInfo has returned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューのステータスUIパーツのクラス.
/// </summary>
public class MenuStatusUIPartController : MenuContentUIPartController
{
	//----- params -----
    private static readonly int[] ARRAY_ANIMAL_LIVE_STOCK = new int[]
    {
        110,
        111,
        112,
        113,
        114,
        115
    };
    /// <summary>
    /// Pet ids fetched for the animal list; each matches one branch of the last loop in SetInfo,
    /// which fills the horse, dog or cat entry.
    /// </summary>
    private static readonly int[] ARRAY_ANIMAL_THEY_KEEP = new int[]
    {
        Define.Animal.ID_HORSE,
        Define.Animal.ID_DOG,
        Define.Animal.ID_CAT
    };

	//----- field -----
    [SerializeField]
    private Text mTextTitle = null;

    [SerializeField]
    private Text mTextHPTitle = null;

    [SerializeField]
    private Text mTextHP = null;

    [SerializeField]
    private Image mImageGauge = null;

    [SerializeField]
    private Image mImageCharacter = null;

    //----- farm -----
    [SerializeField]
    private Image mImageHome = null;

    [SerializeField]
    private Text mTextHomeLevel = null;

    [SerializeField]
    private Text mTextKitchenToolName = null;

    /// <summary>
    /// Slots 01 to 05 are bound in SetInfo to pot set, eggbeater, oven, rolling pin and frying pan
    /// in that order, each paired with the rate icon field that follows it.
    /// </summary>
    [SerializeField]
    private Image mImageKitchienTool01 = null;

    [SerializeField]
    private RateIconController mKitchienIcon01RateIconController = null;

    [SerializeField]
    private Image mImageKitchienTool02 = null;

    [SerializeField]
    private RateIconController mKitchienIcon02RateIconController = null;

    [SerializeField]
    private Image mImageKitchienTool03 = null;

    [SerializeField]
    private RateIconController mKitchienIcon03RateIconController = null;

    [SerializeField]
    private Image mImageKitchienTool04 = null;

    [SerializeField]
    private RateIconController mKitchienIcon04RateIconController = null;

    [SerializeField]
    private Image mImageKitchienTool05 = null;

    [SerializeField]
    private RateIconController mKitchienIcon05RateIconController = null;

    [SerializeField]
    private Image mImageBarn = null;

    [SerializeField]
    private Text mTextBarnLevel = null;

    [SerializeField]
    private Text mTextCowNum = null;

    [SerializeField]
    private Text mTextSheepNum = null;

    [SerializeField]
    private Image mImageFarmSilo = null;

    [SerializeField]
    private Text mTextFarmSilo = null;

    [SerializeField]
    private Image mImageChickenCoop = null;

    [SerializeField]
    private Text mTextChickenCoopLevel = null;

    [SerializeField]
    private Text mTextChickenNum = null;

    /// <summary>
    /// Shown only when building 125 exists with a level above zero; its label text comes from the
    /// parent building's level-1 name.
    /// </summary>
    [SerializeField]
    private Image mImageChiekenSilo = null;

    [SerializeField]
    private Text mTextChickenSilo = null;

    [SerializeField]
    private Image mImageStable = null;

    [SerializeField]
    private Image mImageMaterialsStorage = null;

    [SerializeField]
    private Image mImageVinylHouse = null;

    [SerializeField]
    private Image mImageSeedsMaker = null;

    [SerializeField]
    private Image mImageFlourMill = null;

    [SerializeField]
    private Image mImageMayonnaiseMaker = null;

    [SerializeField]
    private Image mImageCheeseMakger = null;

    [SerializeField]
    private Image mImageYogurtMaker = null;

    [SerializeField]
    private Image mImageKnittingWoolMaker = null;

    //----- animalList -----
    [SerializeField]
    private GameObject mObjectHorse = null;
    [SerializeField]
    private Image mImageHorseVictory = null;
    [SerializeField]
    private Text mTexHorseName = null;
    [SerializeField]
    private RateIconController mHorseRateIconController = null;
    [SerializeField]
    private Image mHorseSickIcon = null;
    [SerializeField]
    private GameObject mObjectDog = null;
    [SerializeField]
    private Image mImageDogVictory = null;
    [SerializeField]
    private Text mTexDogName = null;
    [SerializeField]
    private RateIconController mDogRateIconController = null;
    [SerializeField]
    private Image mDogSickIcon = null;
    /// <summary>
    /// The cat entry has a victory image field but SetInfo never sets it, and there is no sick icon
    /// for the cat.
    /// </summary>
    [SerializeField]
    private GameObject mObjectCat = null;
    [SerializeField]
    private Image mImageCatVictory = null;
    [SerializeField]
    private Text mTexCatName = null;
    [SerializeField]
    private RateIconController mCatRateIconController = null;

    //----- method -----
    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Initialize()
    {
        // Repeated calls change nothing, so the page keeps the values read on the first call.
        if (IsInitialized)
        {
            return;
        }

		// Pets are hidden before SetInfo so only owned ones are switched back on; swapping these
		// two calls would hide every pet entry.
		InitializeAnimal();
		SetInfo();

        base.Initialize();
    }

    //========================================
    /// <summary>
    /// 情報のセット.
    /// </summary>
    //----------------------------------------
	private void SetInfo()
	{
		mTextTitle.text = UserManager.Instance.User.Farm.Name;
		mTextHPTitle.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0001);
		// Shown as now/max, e.g. Now 30 and Max 50 give "30/50".
		mTextHP.text = UserManager.Instance.User.Player.Stamina.Now + "/" + UserManager.Instance.User.Player.Stamina.Max;
		// Both values are cast to float so the division is not integer division: 30 and 50 give
		// 0.6. A Max of 0 gives a non-finite value, not an exception.
		mImageGauge.fillAmount = (float)UserManager.Instance.User.Player.Stamina.Now / (float)UserManager.Instance.User.Player.Stamina.Max;

        //----- farm -----
        BuildingModel buildingModel = UserManager.Instance.User.Farm.GetBuildingModel(120);
        // The home sprite is set inside the callback; the level label below does not depend on it.
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
            Define.Sprite.BUILDING_ATLAS_ID,
            buildingModel.Master.SpriteId,
            (Sprite sprite) =>
            {
                mImageHome.sprite = sprite;
            }
        );
        // Two text entries followed by the level plus one, so a stored Level of 0 displays as 1.
        mTextHomeLevel.text = 
            MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0003) + 
            MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0002) + 
            (buildingModel.Level + 1);

        // Each flag shows one tool slot and each rate feeds its icon. A tool missing from
        // CookingTools keeps false and 0, and if an id appears twice the later entry's rate is
        // kept.
        bool is_pot_set_flag = false;
        bool is_eggbeater_flag = false;
        bool is_oven_flag = false;
        bool is_rolling_pin_flag = false;
        bool is_frying_pan_flag = false;
        int pot_set_rate = 0;
        int eggbeater_rate = 0;
        int oven_rate = 0;
        int rolling_pin_rate = 0;
        int frying_pan_rate = 0;
        CookingToolModel[] cooking_tools = UserManager.Instance.User.Farm.CookingTools;
        // Ids other than the five tool ids fall through every branch and are ignored.
        for (int i = 0; i < cooking_tools.Length; ++i)
        {
            if (cooking_tools[i].Id == Define.Item.ID_POT_SET)
            {
                is_pot_set_flag = true;
                pot_set_rate = cooking_tools[i].ProficiencyRate;
            }
            else if (cooking_tools[i].Id == Define.Item.ID_EGGBEATER)
            {
                is_eggbeater_flag = true;
                eggbeater_rate = cooking_tools[i].ProficiencyRate;
            }
            else if (cooking_tools[i].Id == Define.Item.ID_OVEN)
            {
                is_oven_flag = true;
                oven_rate = cooking_tools[i].ProficiencyRate;
            }
            else if (cooking_tools[i].Id == Define.Item.ID_ROLLING_PIN)
            {
                is_rolling_pin_flag = true;
                rolling_pin_rate = cooking_tools[i].ProficiencyRate;
            }
            else if (cooking_tools[i].Id == Define.Item.ID_FRYING_PAN)
            {
                is_frying_pan_flag = true;
                frying_pan_rate = cooking_tools[i].ProficiencyRate;
            }
        }
        mTextKitchenToolName.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0006);
        // For all five slots the rate icon is initialized and then given its rate, even when the
        // slot is hidden.
        mImageKitchienTool01.gameObject.SetActive(is_pot_set_flag);
        mKitchienIcon01RateIconController.Initialize();
        mKitchienIcon01RateIconController.SetRate(pot_set_rate);
        mImageKitchienTool02.gameObject.SetActive(is_eggbeater_flag);
        mKitchienIcon02RateIconController.Initialize();
        mKitchienIcon02RateIconController.SetRate(eggbeater_rate);
        mImageKitchienTool03.gameObject.SetActive(is_oven_flag);
        mKitchienIcon03RateIconController.Initialize();
        mKitchienIcon03RateIconController.SetRate(oven_rate);
        mImageKitchienTool04.gameObject.SetActive(is_rolling_pin_flag);
        mKitchienIcon04RateIconController.Initialize();
        mKitchienIcon04RateIconController.SetRate(rolling_pin_rate);
        mImageKitchienTool05.gameObject.SetActive(is_frying_pan_flag);
        mKitchienIcon05RateIconController.Initialize();
        mKitchienIcon05RateIconController.SetRate(frying_pan_rate);

        // The variable is reused for the next building; the earlier callback writes to mImageHome
        // and does not read this variable.
        buildingModel = UserManager.Instance.User.Farm.GetBuildingModel(121);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
            Define.Sprite.BUILDING_ATLAS_ID,
            buildingModel.Master.SpriteId,
            (Sprite sprite) =>
            {
                mImageBarn.sprite = sprite;
            }
        );
        mTextBarnLevel.text = 
            MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0004) +
            MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0002) +
            (buildingModel.Level + 1);
        AnimalModel[] animal_models;
        animal_models = UserManager.Instance.User.GetAnimals(ARRAY_ANIMAL_LIVE_STOCK);
        int cow = 0;
        int sheep = 0;
        int porker = 0;
        // Capacity is the hook count for the barn map of id 110. Without a FarmManager instance it
        // falls back to 5, and that one figure is the denominator for both the cow and sheep
        // lines.
        int map_id = Define.Animal.GetBarnMapId(110);
        int max_hook = FarmManager.Instance == null ? 5 : FarmManager.Instance.AnimalHookHolder.GetMaxHook(map_id);

        // Worked example: ids 110, 111 and 113 give cow 2, sheep 1 and porker 0.
        for (int i = 0; i < animal_models.Length; ++i)
        {
            if (animal_models[i].AnimalId == 110 || animal_models[i].AnimalId == 111)
            {
                ++cow;
            }
            else if (animal_models[i].AnimalId == 112 || animal_models[i].AnimalId == 113)
            {
                ++sheep;
            }
            else if (animal_models[i].AnimalId == 114 || animal_models[i].AnimalId == 115)
            {
                ++porker;
            }
        }
        // With cow 2 and max_hook 5 this reads as the label followed by "2/5".
        mTextCowNum.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0007) + cow + "/" + max_hook;
        mTextSheepNum.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0008) + sheep + "/" + max_hook;
        BuildingModel farm_silo_model = UserManager.Instance.User.Farm.GetBuildingModel(126);
        // A silo at level 0 is hidden just like a missing one.
        mImageFarmSilo.gameObject.SetActive((farm_silo_model != null && farm_silo_model.Level > 0));
        mTextFarmSilo.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0011);

        buildingModel = UserManager.Instance.User.Farm.GetBuildingModel(122);
        SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(
            Define.Sprite.BUILDING_ATLAS_ID,
            buildingModel.Master.SpriteId,
            (Sprite sprite) =>
            {
                mImageChickenCoop.sprite = sprite;
            }
        );
        BuildingModel chicken_silo_model = UserManager.Instance.User.Farm.GetBuildingModel(125);
        // map_id and max_hook are recomputed from id 114 so the coop line gets its own capacity,
        // again 5 when there is no FarmManager.
        map_id = Define.Animal.GetBarnMapId(114);
        max_hook = FarmManager.Instance == null ? 5 : FarmManager.Instance.AnimalHookHolder.GetMaxHook(map_id);
        mImageChickenCoop.gameObject.SetActive((buildingModel != null));
		mTextChickenCoopLevel.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0009) +
			MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0002) + 
			(buildingModel.Level + 1);
        // The count is the porker counter from the barn loop, i.e. animals with ids 114 and 115.
        mTextChickenNum.text = MasterManager.Instance.TextMaster.GetText(Define.Text.UI.ID_1720_0010) + porker + "/" + max_hook;
        mImageChiekenSilo.gameObject.SetActive((chicken_silo_model != null && chicken_silo_model.Level > 0));
        // The silo label uses the name of the level-1 building derived from the silo's ParentId;
        // it is set only when chicken_silo_model exists.
        if (chicken_silo_model != null)
        {
            int chicken_building_id = Define.Building.GetBuildingId(chicken_silo_model.ParentId, 1);
            BuildingMasterModel buildingMasterModel = MasterManager.Instance.BuildingMaster.GetBuildingData(chicken_building_id);
            mTextChickenSilo.text = MasterManager.Instance.TextMaster.GetText(buildingMasterModel.NameId);
        }

        // Each of these three images is shown only when its building exists with a level above
        // zero.
        BuildingModel stable_model = UserManager.Instance.User.Farm.GetBuildingModel(124);
        BuildingModel material_house_model = UserManager.Instance.User.Farm.GetBuildingModel(129);
        BuildingModel ground_model = UserManager.Instance.User.Farm.GetBuildingModel(123);
        mImageStable.gameObject.SetActive((stable_model != null && stable_model.Level > 0));
        mImageMaterialsStorage.gameObject.SetActive((material_house_model != null && material_house_model.Level > 0));
        mImageVinylHouse.gameObject.SetActive((ground_model != null && ground_model.Level > 0));

        //----- factry -----
        BuildingModel building_model_seed_maker = UserManager.Instance.User.Farm.GetBuildingModel(130);
        BuildingModel building_model_flour_mill = UserManager.Instance.User.Farm.GetBuildingModel(131);
        BuildingModel building_model_mayonnaise_maker = UserManager.Instance.User.Farm.GetBuildingModel(132);
        BuildingModel building_model_yogurt_maker = UserManager.Instance.User.Farm.GetBuildingModel(133);
        BuildingModel building_model_cheese_maker = UserManager.Instance.User.Farm.GetBuildingModel(134);
        BuildingModel building_model_knitting_wool_maker = UserManager.Instance.User.Farm.GetBuildingModel(135);
        mImageSeedsMaker.gameObject.SetActive((building_model_seed_maker != null));
        mImageFlourMill.gameObject.SetActive((building_model_flour_mill != null));
        mImageMayonnaiseMaker.gameObject.SetActive((building_model_mayonnaise_maker != null));
        mImageCheeseMakger.gameObject.SetActive((building_model_cheese_maker != null));
        mImageYogurtMaker.gameObject.SetActive((building_model_yogurt_maker != null));
        mImageKnittingWoolMaker.gameObject.SetActive((building_model_knitting_wool_maker != null));

        //----- animalList -----
        AnimalModel[] animal_model = UserManager.Instance.User.GetAnimals(ARRAY_ANIMAL_THEY_KEEP);
        // Only ids that match a branch change anything, so a pet the user lacks stays hidden from
        // InitializeAnimal; if two animals share an id, the later one overwrites the entry.
        for (int i = 0; i < animal_model.Length; ++i)
        {
            if (animal_model[i].AnimalId == Define.Animal.ID_HORSE)
            {
                mObjectHorse.SetActive(true);
                mImageHorseVictory.gameObject.SetActive(animal_model[i].IsVictory);
                mTexHorseName.text = animal_model[i].NickName;
                mHorseRateIconController.Initialize();
                mHorseRateIconController.SetRate(animal_model[i].AffectionDegreeRate);
                // Set in both directions so the icon always matches the current IsSick value.
                if(animal_model[i].IsSick) {
                    SystemUtility.Activate(mHorseSickIcon);
                } else {
                    SystemUtility.Deactivate(mHorseSickIcon);
                }
            }
            else if (animal_model[i].AnimalId == Define.Animal.ID_DOG)
            {
                mObjectDog.SetActive(true);
                mImageDogVictory.gameObject.SetActive(animal_model[i].IsVictory);
                mTexDogName.text = animal_model[i].NickName;
                mDogRateIconController.Initialize();
                mDogRateIconController.SetRate(animal_model[i].AffectionDegreeRate);
                if(animal_model[i].IsSick) {
                    SystemUtility.Activate(mDogSickIcon);
                } else {
                    SystemUtility.Deactivate(mDogSickIcon);
                }
            }
            else if (animal_model[i].AnimalId == Define.Animal.ID_CAT)
            {
                mObjectCat.SetActive(true);
                mTexCatName.text = animal_model[i].NickName;
                mCatRateIconController.Initialize();
                mCatRateIconController.SetRate(animal_model[i].AffectionDegreeRate);
            }
        }
    }

    //========================================
    /// <summary>
    /// アニマルのイニシャライズ.
    /// </summary>
    //----------------------------------------
    private void InitializeAnimal()
    {
        // This hidden state is the starting point for SetInfo, which enables only the pets the
        // user owns.
        mObjectHorse.SetActive(false);
        mObjectDog.SetActive(false);
        mObjectCat.SetActive(false);
    }
}
