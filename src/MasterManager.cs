/*
 * Owns one instance of each master-data collection and exposes it through a read-only property, so
 * game code reaches master data through this singleton. SetupMasters walks the collections in a
 * fixed order and calls Setup on each one whose ShouldSetup returns true. Collections that no
 * longer request setup are skipped on later calls. No code here reassigns the collection fields,
 * so references taken from the properties stay valid across calls to SetupMasters.
 */
using UnityEngine;

public class MasterManager : SingletonMonoBehaviour< MasterManager > , IDontDestroy {
    /// <summary>
    /// Each collection field is created together with the manager, so its property returns an
    /// instance even before SetupMasters runs; its data is simply not loaded until then.
    /// </summary>
    private FarmMasterCollection mFarmMaster = new FarmMasterCollection();
    public FarmMasterCollection FarmMaster { get { return mFarmMaster; } }

    private CharacterMasterCollection mCharacterMaster = new CharacterMasterCollection();
    public CharacterMasterCollection CharacterMaster { get { return mCharacterMaster; } }

    private ItemMasterCollection mItemMaster = new ItemMasterCollection();
    public ItemMasterCollection ItemMaster { get { return mItemMaster; } }

    private TextMasterCollection mTextMaster = new TextMasterCollection();
    public TextMasterCollection TextMaster { get { return mTextMaster; } }

    private EventMasterCollection mEventMaster = new EventMasterCollection();
    public EventMasterCollection EventMaster { get { return mEventMaster; } }

    private MapMasterCollection mMapMaster = new MapMasterCollection();
    public MapMasterCollection MapMaster { get { return mMapMaster; } }

    private AnimalMasterCollection mAnimalMaster = new AnimalMasterCollection();
    public AnimalMasterCollection AnimalMaster { get { return mAnimalMaster; } }
    private ShopMasterCollection mShopMaster = new ShopMasterCollection();
    public ShopMasterCollection ShopMaster { get { return mShopMaster; } }

    private FishingMasterCollection mFishingMaster = new FishingMasterCollection();
    public FishingMasterCollection FishingMaster { get { return mFishingMaster; } }

    private FurnitureMasterCollection mFurnitureMaster = new FurnitureMasterCollection();
    public FurnitureMasterCollection FurnitureMaster { get { return mFurnitureMaster; } }

    private MineMasterCollection mMineMaster = new MineMasterCollection();
    public MineMasterCollection MineMaster { get { return mMineMaster; } }

    private BugMasterCollection mBugMaster = new BugMasterCollection();
    public BugMasterCollection BugMaster { get { return mBugMaster; } }

    private BuildingMasterCollection mBuildingMaster = new BuildingMasterCollection();
    public BuildingMasterCollection BuildingMaster { get { return mBuildingMaster; } }

    private QuestMasterCollection mQuestMaster = new QuestMasterCollection();
    public QuestMasterCollection QuestMaster { get { return mQuestMaster; } }

    private CookingToolMasterCollection mCookingToolMaster = new CookingToolMasterCollection();
    public CookingToolMasterCollection CookingToolMaster { get { return mCookingToolMaster; } }

    private CookingRecipeMasterCollection mCookingRecipeMaster = new CookingRecipeMasterCollection();
    public CookingRecipeMasterCollection CookingRecipeMaster { get { return mCookingRecipeMaster; } }

    private AreaMasterCollection mAreaMaster = new AreaMasterCollection();
    public AreaMasterCollection AreaMaster { get { return mAreaMaster; } }

    private CarnivalMasterCollection mCarnivalMaster = new CarnivalMasterCollection();
    public CarnivalMasterCollection CarnivalMaster { get { return mCarnivalMaster; } }

    private AchievementMasterCollection mAchievementMaster = new AchievementMasterCollection();
    public AchievementMasterCollection AchievementMaster { get { return mAchievementMaster; } }

    private TodaysWordMasterCollection mTodaysWordMaster = new TodaysWordMasterCollection();
    public TodaysWordMasterCollection TodaysWordMaster { get { return mTodaysWordMaster; } }

    private DigMasterCollection mDigMaster = new DigMasterCollection();
    public DigMasterCollection DigMaster { get { return mDigMaster; } }

    private EndRollMasterCollection mEndRollMaster = new EndRollMasterCollection();
    public EndRollMasterCollection EndRollMaster { get { return mEndRollMaster; } }

    private BgmMasterCollection mBgmMaster = new BgmMasterCollection();
    public BgmMasterCollection BgmMaster { get { return mBgmMaster; } }

    private MiniGameTutorialMasterCollection mMiniGameTutorialMaster = new MiniGameTutorialMasterCollection();
    public MiniGameTutorialMasterCollection MiniGameTutorialMaster { get { return mMiniGameTutorialMaster; } }

    private NgWordMasterCollection mNgWordMaster = new NgWordMasterCollection();
    public NgWordMasterCollection NgWordMaster { get { return mNgWordMaster; } }



    /// <summary>
    /// Cached array behind Collections; it stays null until Collections is first read.
    /// </summary>
    IMasterCollection[] mCollections;
    private IMasterCollection[] Collections {
        get {
            if (mCollections == null) {
                // The order of this array is the setup order. A collection added as a field must
                // also be listed here, or SetupMasters will never load it.
                mCollections = new IMasterCollection[] {
                    mFarmMaster       ,
                    mCharacterMaster  ,
                    mItemMaster       ,
                    mTextMaster       ,
                    mEventMaster      ,
                    mMapMaster        ,
                    mAnimalMaster     ,
                    mShopMaster       ,
                    mFishingMaster    ,
                    mFurnitureMaster  ,
                    mMineMaster       ,
                    mBugMaster        ,
                    mBuildingMaster   ,
                    mQuestMaster      ,
                    mCookingToolMaster,
                    mCookingRecipeMaster,
                    mAreaMaster,
                    mCarnivalMaster,
                    mAchievementMaster,
                    mTodaysWordMaster ,
                    mDigMaster        ,
                    mEndRollMaster    ,
                    mBgmMaster        ,
                    mMiniGameTutorialMaster,
                    mNgWordMaster   ,
                };
            }
            return mCollections;
        }
    }
    
    public void SetupMasters() {
        // Collections is read on every pass but builds the array only once, so the loop always
        // sees the same array.
        for (int i = 0; i < Collections.Length; ++i) {
            // A collection is loaded only when its own ShouldSetup asks for it, so calling
            // SetupMasters again reloads just those collections that still request setup.
            if (Collections[i].ShouldSetup()) {
                Collections[i].Setup();
            }
        }
    }

    /// <summary>
    /// No work is done here on a scene change, and loaded master data is left in place.
    /// </summary>
    public void CreateAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
    }

    /// <summary>
    /// Likewise does nothing on a scene change, so no master data is released here.
    /// </summary>
    public void DisposeAtScene(Define.Scene.NameEnum from, Define.Scene.NameEnum to) {
    }
}
