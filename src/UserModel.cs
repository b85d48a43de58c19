/*
 * Holds the whole per-player game state: the player, the clock, the item containers, the farm,
 * NPCs, animals, gadgets, picture books, achievements and assorted progress flags. Unity
 * serializes the fields marked SerializeField and leaves the rest as runtime-only state. Item
 * calls pick between the regular inventory and the important-item slots by looking the item up in
 * the item master, and reductions that span several containers run inside per-container
 * transactions. Reads through Time return a forced override when one is set, so weather, stamina
 * and gadget start times follow it, while animal creation and register bookkeeping use the real
 * clock. NPCs, patrol animals, korobokkurs and achievements stay null until their Create methods
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserModel : INullableModel, ISerializationCallbackReceiver
{
    // NOTE: シリアライズされるもの
    [SerializeField]    PlayerModel                 mPlayer = new PlayerModel(100);
    [SerializeField]    TimeModel                   mTime = new TimeModel();
                        /// <summary>
                        /// Override that Time returns while it is set. It is not serialized, so a
                        /// forced time does not survive save and load.
                        /// </summary>
                        TimeModel                   mForceChangeTime;
    [SerializeField]    InventoryModel              mInventory = new InventoryModel(1);
    [SerializeField]    StorageModel                mChest = new StorageModel(Define.Storage.TypeEnum.Chest);
    [SerializeField]    StorageModel                mRefrigerator = new StorageModel(Define.Storage.TypeEnum.Refrigerator);
    [SerializeField]    StorageModel                mMaterialStorage = new StorageModel(Define.Storage.TypeEnum.MaterialStoringSite);
    [SerializeField]    ImportantItemSlotModel      mImportantItemSlots = new ImportantItemSlotModel();
    [SerializeField]    ShippingBoxModel            mShippingBox = new ShippingBoxModel();
    [SerializeField]    RegisterModel               mRegister = new RegisterModel();
    [SerializeField]    FarmModel                   mFarm = new FarmModel();
    /// <summary>
    /// Null until CreateNpcs runs. CleanupNullModel, GetQuestNum and CreateNpcTable read it
    /// directly.
    /// </summary>
    [SerializeField]    NpcModel[]                  mNpcs;
                        /// <summary>
                        /// Id lookup cache that GetNpc fills from mNpcs on first use and never
                        /// rebuilds, so CreateNpcs must run before the first GetNpc call. It is not
                        /// serialized, so it is rebuilt on the first lookup after a load.
                        /// </summary>
                        Dictionary<int, NpcModel>   mNpcTable;
    /// <summary>
    /// Ordered by the slot index that GetEmptyAnimalIndex picks, because AddAnimal inserts at that
    /// index.
    /// </summary>
    [SerializeField]    List<AnimalModel>           mAnimals = new List<AnimalModel>();
                        /// <summary>
                        /// Master id of an animal waiting for a pending affection bonus; -1 when
                        /// none is reserved. It is runtime only, so a reservation is lost across
                        /// save and load.
                        /// </summary>
                        int                         mReserveAnimalId = -1;
    [SerializeField]    PatrolAnimalModel[]         mPatrolAnimals;
    /// <summary>
    /// Starts at -1. CurrentMap and CurrentAreaId derive from it, and the parameterless jukebox
    /// getters use it as their map key.
    /// </summary>
    [SerializeField]    int                         mCurrentMapId = -1;
    [SerializeField]    FinishedEventModel          mFinishedEvent = new FinishedEventModel();
    [SerializeField]    List<UsingGadgetModel>      mUsingGadgets = new List<UsingGadgetModel>();
    [SerializeField]    PicturebookModel            mBugPicturebookModel = new PicturebookModel(Define.UI.PictureBook.PictureBookTypeEnum.Bug);
    [SerializeField]    PicturebookModel            mFishPicturebookModel = new PicturebookModel(Define.UI.PictureBook.PictureBookTypeEnum.Fish);
    [SerializeField]    PicturebookModel            mCropPicturebookModel = new PicturebookModel(Define.UI.PictureBook.PictureBookTypeEnum.Crop);
    [SerializeField]    PicturebookModel            mCookingPicturebookModel = new PicturebookModel(Define.UI.PictureBook.PictureBookTypeEnum.Cooking);
    [SerializeField]    MiniGameRecordModel         mMiniGameRecordModel = new MiniGameRecordModel();
    /// <summary>
    /// Null until CreateKorobokkurs runs, and GetKorobokkur depends on that.
    /// </summary>
    [SerializeField]    KorobokkurModel[]           mKorobokkurs;
    [SerializeField]    DokodemoDoorModel           mDokodemoDoorModel;
    [SerializeField]    double                      mPlayTime;
    [SerializeField]    bool                        mIsActivateSierra;
    [SerializeField]    AchievementModel[]          mAchievementModels;
    [SerializeField]    int                         mBulletinBoardNumber;
    /// <summary>
    /// Holds unique ids only, because AddGotLithographyId skips ids already present.
    /// </summary>
    [SerializeField]    List<int>     mGotLithographies = new List<int>();
                        // NOTE: シリアライズ時にList<int>に変換する
    [SerializeField]    List<int>     mPlayedBgmList = new List<int>();
                        /// <summary>
                        /// Runtime set of played BGM ids. The serialization callbacks mirror it
                        /// through mPlayedBgmList, since a HashSet itself is not stored.
                        /// </summary>
                        HashSet<int>  mPlayedBgmHash = new HashSet<int>();

    /// <summary>
    /// Jukebox entry for one map, pairing the floor chip id with the BGM id that the GetJukebox
    /// getters return.
    /// </summary>
    private struct SJukeboxData
    {
        public int mFloorChipId;
        public int mBgmId;
        public SJukeboxData(int chip_id, int bgm_id)
        {
            mFloorChipId = chip_id;
            mBgmId = bgm_id;
        }
    }
                        /// <summary>
                        /// Keyed by map id. It is not serialized, so jukebox choices last only for
                        /// the running session.
                        /// </summary>
                        Dictionary<int, SJukeboxData> mJukeboxBgmDic = new Dictionary<int, SJukeboxData>();

    // NOTE: シリアライズ不要な変数
                        UsingGadgetModel        mUsingToolGadget;
                        /// <summary>
                        /// Action run once when RemoveUsingToolGadget clears the tool gadget; set
                        /// through SetUsingToolGadget.
                        /// </summary>
                        Action                  mUsingToolGadgetCallback;
                        NpcModel                mSearchNpc;
                        int                     mCurrentMenuIndex;
                        bool                    mIsMiniGamePracticeMode;
                        bool                    mIsMiniGameTutorialChoice;
                        /// <summary>
                        /// Holds the farm inventory while ChangeMiniGameInventory has a mini-game
                        /// inventory swapped in.
                        /// </summary>
                        InventoryModel          mInventoryBuffer;
                        bool                    mIsGameCleared;
                        /// <summary>
                        /// Affection granted to the reserved animal when it is added; always set
                        /// together with mReserveAnimalId.
                        /// </summary>
                        int                     mReserveAnimalAffection;

    /// <summary>
    /// New state puts the player at a fixed start position. ResetPlayerInitialPosition uses
    /// separate home point constants instead.
    /// </summary>
    public UserModel()
    {
        // NOTE: ゲーム開始時に自宅脇に移動する
        Player.Position = new Vector3(20, 0, 6);
    }

    public PlayerModel Player
    {
        get { return mPlayer; }
    }

    /// <summary>
    /// Returns the forced override when present and the real clock otherwise, so every caller of
    /// Time sees a forced season, hour and minute.
    /// </summary>
    public TimeModel Time
    {
        get { return (mForceChangeTime == null) ? mTime : mForceChangeTime; }
    }

    /// <summary>
    /// Always the real clock, whatever override is set.
    /// </summary>
    public TimeModel OriginalTime
    {
        get { return mTime; }
    }

    public InventoryModel Inventory
    {
        get { return mInventory; }
    }

    public StorageModel Chest
    {
        get { return mChest; }
    }

    public StorageModel Refrigerator
    {
        get { return mRefrigerator; }
    }

    public StorageModel MaterialStorage
    {
        get { return mMaterialStorage; }
    }

    public ImportantItemSlotModel ImportantItemSlots
    {
        get { return mImportantItemSlots; }
    }

    public ShippingBoxModel ShippingBox
    {
        get { return mShippingBox; }
    }

    public RegisterModel Register
    {
        get { return mRegister; }
    }

    public FarmModel Farm
    {
        get { return mFarm; }
    }

    public NpcModel[] Npcs
    {
        get { return mNpcs; }
    }

    /// <summary>
    /// Builds the id table from mNpcs on the first call and serves every later lookup from it. The
    /// result for an unknown id is whatever SystemUtility.GetValue returns.
    /// </summary>
    public NpcModel GetNpc(int id)
    {
        if (mNpcTable == null)
        {
            mNpcTable = CreateNpcTable();
        }

        return SystemUtility.GetValue(mNpcTable, id);
    }

    /// <summary>
    /// ToArray returns a new array, so animals cannot be added or removed through it; use AddAnimal
    /// and RemoveAnimal.
    /// </summary>
    public AnimalModel[] Animals
    {
        get { return mAnimals.ToArray(); }
    }

    public PatrolAnimalModel[] PatrolAnimals
    {
        get { return mPatrolAnimals; }
    }

    /// <summary>
    /// MEMO: 永続的なマップID
    /// </summary>
    public int CurrentMapId
    {
        get { return mCurrentMapId; }
        set { mCurrentMapId = value; }
    }

    public MapModel CurrentMap
    {
        get { return Farm.GetMap(CurrentMapId); }
    }

    public int CurrentAreaId
    {
        get
        {
            var current_map = CurrentMap;
            // Gives -1 when the current map id does not resolve to a map in Farm.
            return (current_map == null) ? -1 : current_map.Master.AreaId;
        }
    }

    public FinishedEventModel FinishedEvent
    {
        get { return mFinishedEvent; }
    }

    public int[] FinishedEventList
    {
        get { return FinishedEvent.EventList; }
    }

    /// <summary>
    /// Also a new array, like Animals, so edits go through UseGadget and RemoveUsingGadget.
    /// </summary>
    public UsingGadgetModel[] UsingGadgets
    {
        get { return mUsingGadgets.ToArray(); }
    }

    public PicturebookModel BugPicturebookModel
    {
        get { return mBugPicturebookModel; }
    }

    public PicturebookModel FishPicturebookModel
    {
        get { return mFishPicturebookModel; }
    }

    public PicturebookModel CropPicturebookModel
    {
        get { return mCropPicturebookModel; }
    }

    public PicturebookModel CookingPicturebookModel
    {
        get { return mCookingPicturebookModel; }
    }

    public MiniGameRecordModel MiniGameRecordModel
    {
        get { return mMiniGameRecordModel; }
    }

    public DokodemoDoorModel DokodemoDoor
    {
        get { return mDokodemoDoorModel; }
    }

    //--------------------------------------
    #region シリアライズ不要データ
    //--------------------------------------

    public UsingGadgetModel UsingToolGadget
    {
        get { return mUsingToolGadget; }
    }

    public NpcModel SearchNpc
    {
        get { return mSearchNpc; }
    }

    public int CurrentMenuIndex
    {
        get { return mCurrentMenuIndex; }
    }

    public double PlayTime
    {
        get { return mPlayTime; }
    }

    public bool IsActivateSierra
    {
        get { return mIsActivateSierra; }
    }

    public AchievementModel[] AchievementModels
    {
        get
        { 
            return mAchievementModels != null ? mAchievementModels : null;
        }
    }

    public int BulletinBoardNumber
    {
        get{ return mBulletinBoardNumber; }
    }

    public bool IsMiniGamePracticeMode
    {
        get { return mIsMiniGamePracticeMode; }
        set { mIsMiniGamePracticeMode = value; }
    }

    public bool IsMiniGameTutorialChoice
    {
        get { return mIsMiniGameTutorialChoice; }
        set { mIsMiniGameTutorialChoice = value; }
    }

    public bool IsGameCleared
    {
        get { return mIsGameCleared; }
        set { mIsGameCleared = value; }
    }

    /// <summary>
    /// Always false, so this model is never treated as the null placeholder.
    /// </summary>
    public bool IsNull()
    {
        return false;
    }

    /// <summary>
    /// Forwards cleanup to every owned model and to each NPC, animal and patrol animal. mNpcs and
    /// mPatrolAnimals are read without a check, so CreateNpcs and CreatePatrolAnimals must have run
    /// first.
    /// </summary>
    public void CleanupNullModel()
    {
        // WARN: mReserveAnimalIdは安全なのでクリーナップしない

        // NOTE: プレイヤーはnull作れないので、nullにならない

        mPlayer.CleanupNullModel();
        mTime.CleanupNullModel();
        mInventory.CleanupNullModel();
        mChest.CleanupNullModel();
        mRefrigerator.CleanupNullModel();
        mMaterialStorage.CleanupNullModel();
        mImportantItemSlots.CleanupNullModel();
        mShippingBox.CleanupNullModel();
        mRegister.CleanupNullModel();

        mFarm.CleanupNullModel();

        mFinishedEvent.CleanupNullModel();

        // NOTE: NULLチェック
        for (int i = 0; i < mNpcs.Length; i++)
        {
            mNpcs[i].CleanupNullModel();
        }

        for (int i = 0; i < mAnimals.Count; i++)
        {
            mAnimals[i].CleanupNullModel();
        }

        for (int i = 0; i < mPatrolAnimals.Length; i++)
        {
            mPatrolAnimals[i].CleanupNullModel();
        }
    }

    /// <summary>
    /// Clearing first keeps the saved list equal to the set's current contents instead of growing
    /// on every save.
    /// </summary>
    public void OnBeforeSerialize()
    {
        mPlayedBgmList.Clear();

        foreach (var i in mPlayedBgmHash)
        {
            mPlayedBgmList.Add(i);
        }
    }

    /// <summary>
    /// Adds the loaded ids into the existing set without clearing it, creating the set first if it
    /// is null. Repeated ids collapse into one entry.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (mPlayedBgmHash == null)
        {
            mPlayedBgmHash = new HashSet<int>();
        }

        foreach (var i in mPlayedBgmList)
        {
            mPlayedBgmHash.Add(i);
        }
    }

    #endregion シリアライズ不要データ
    //--------------------------------------

    public void ConsumeStaminaInUsingTool(int charge_num = 0)
    {
        // An empty hand, or a held item that is not a tool, consumes no stamina.
        var item = Inventory.GetItemInHand();
        if (item == null || item.Tool == null)
            {
            return;
            }

        // The charge adds to the tool's base cost. For example, a cost of 2 with charge_num 3
        // consumes 5.
        Player.Stamina.Consume(item.Tool.StaminaConsumption + charge_num);
    }

    public void RecoverWithSleep()
    {
        // Passes the hour and minute from Time, so an active override supplies the forced values.
        Player.Stamina.RecoverWithSleep(Time.Hour, Time.Minute);
    }

    /// <summary>
    /// All four weather getters pass Time.Hour, so a forced time changes which hour is asked about.
    /// The Original variants call the weather model's original lookups.
    /// </summary>
    public Define.Weather.TypeEnum GetCurrentWeather()
    {
        return Farm.Weather.GetWeather(Time.Hour, false);
    }

    public Define.Weather.TypeEnum GetCurrentOriginalWeather()
    {
        return Farm.Weather.GetOriginalWeather(Time.Hour, false);
    }

    public Define.Weather.TypeEnum GetNextWeather()
    {
        return Farm.Weather.GetNextWeather(Time.Hour);
    }

    public Define.Weather.TypeEnum GetNextOriginalWeather()
    {
        return Farm.Weather.GetNextOriginalWeather(Time.Hour);
    }
    /// <summary>
    /// Advances a new TimeModel built from Time, so SkipToNextDay does not move the shared clock.
    /// It then checks the carnival master for that day and tells the weather model whether tomorrow
    /// is a carnival day.
    /// </summary>
    public void FixTomorrowWeathers()
    {
        var tmp = new TimeModel(Time);
        tmp.SkipToNextDay();
        // The carnival lookup uses OriginalSeason, while the weather call below gets Season; both
        // come from the same advanced time.
        var carniva_master_data = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetCarnivalData(tmp.OriginalSeason, tmp.Day);
        Farm.Weather.FixTomorrowWeathers(tmp.Season, tmp.Day, carniva_master_data != null);
    }

    public void RewriteTomorrowWeathers( Define.Weather.TypeEnum weather )
    {
        var tmp  = new TimeModel( Time );
        tmp.SkipToNextDay();
        var carniva_master_data = SingletonMonoBehaviour<MasterManager>.Instance.CarnivalMaster.GetCarnivalData( tmp.OriginalSeason, tmp.Day );
        // When tomorrow has carnival data, the requested weather is ignored and nothing is
        // rewritten.
        if ( carniva_master_data == null )
        {
            Farm.Weather.RewriteTomorrowWeathers( weather );
        }
    }

    /// <summary>
    /// Asks the weather model whether it has rained up to the current hour of Time.
    /// </summary>
    public bool IsRainedToday()
    {
        return Farm.Weather.IsRainedBy(Time.Hour);
    }

    /// <summary>
    /// Takes the first free slot index, creates the animal with the real clock, inserts it at that
    /// index and then applies any matching reservation.
    /// </summary>
    public AnimalModel AddAnimal(int animal_id)
    {
        var index = GetEmptyAnimalIndex();
        
        var animal = new AnimalModel(index, animal_id, mTime);
        mAnimals.Insert(index, animal);

        // NOTE: 予約対象動物なら親愛度チェック
        if (animal_id == mReserveAnimalId)
        {
            // The reservation is used once. The bonus goes to the first animal added with the
            // reserved master id, and both fields then go back to -1.
            animal.AddAffection(mReserveAnimalAffection);
            mReserveAnimalId = mReserveAnimalAffection = -1;
        }

        return animal;
    }

    public void RemoveAnimal(AnimalModel animal)
    {
        // Removing an animal can leave a gap that the next AddAnimal fills. For example, removing
        // Id 1 from Ids 0,1,2 makes GetEmptyAnimalIndex return 1.
        mAnimals.Remove(animal);
    }

    /// <summary>
    /// Matches on master id, not slot Id, and keeps list order. It returns an empty array, never
    /// null, when nothing matches.
    /// </summary>
    public AnimalModel[] GetAnimals( int[] animal_ids )
    {
        var animals = new List<AnimalModel>( mAnimals.Count );
        for ( int idx = 0; idx < mAnimals.Count; ++idx )
        {
            if ( Array.IndexOf( animal_ids, mAnimals[ idx ].Master.Id ) != -1 )
            {
                animals.Add( mAnimals[ idx ] );
            }
        }

        return animals.ToArray();
    }

    /// <summary>
    /// Returns the first position that is smaller than the Id stored there, otherwise Count. Ids
    /// 0,1,3 give 2; Ids 0,1,2 give 3; an empty list gives 0.
    /// </summary>
    int GetEmptyAnimalIndex()
    {
        for (int i = 0; i < mAnimals.Count; i++)
        {
            if (i < mAnimals[ i ].Id)
            {
                return i;
            }
        }

        return mAnimals.Count;
    }

    /// <summary>
    /// Replaces any existing patrol animals with one model per master patrol id, in master order.
    /// </summary>
    public void CreatePatrolAnimals()
    {
        var loop_animal_ids = SingletonMonoBehaviour<MasterManager>.Instance.AnimalMaster.PatrolAnimalIds;
        mPatrolAnimals = new PatrolAnimalModel[loop_animal_ids.Length];
        for (int i = 0; i < mPatrolAnimals.Length; i++)
        {
            mPatrolAnimals[i] = new PatrolAnimalModel(loop_animal_ids[i]);
        }
    }

    public void LotteryActivateSierra()
    {
        // True for any lottery result other than index 0 of the rate table.
        mIsActivateSierra = 0 != SystemUtility.GetLotteryIndex(Define.Animal.SIERRA_ACTIVATE_RATES);
    }

    /// <summary>
    /// The next AddAnimal with this master id receives the affection. A second call before that
    /// overwrites the pending reservation.
    /// </summary>
    public void RegisterReserveAnimal(int animal_id, int affection)
    {
        mReserveAnimalId = animal_id;
        mReserveAnimalAffection = affection;
    }

    public void CreateNpcs()
    {
        var npc_ids = SingletonMonoBehaviour<MasterManager>.Instance.CharacterMaster.CharacterIds;
        var list = new List<NpcModel>(npc_ids.Length);

        for (int i = 0; i < npc_ids.Length; i++)
        {
            // Id 100 is skipped, so no NpcModel is created for it.
            if (npc_ids[i] != 100)
            {
                list.Add(new NpcModel(npc_ids[i]));
            }
        }

        mNpcs = list.ToArray();
    }

    /// <summary>
    /// Counts the NPCs whose HasQuest is set; CreateNpcs must have run first.
    /// </summary>
    public int GetQuestNum()
    {
        int num = 0;
        for (int n = 0; n < mNpcs.Length; n++)
        {
            if (mNpcs[n].HasQuest)
            {
                num++;
            }
        }

        return num;
    }

    Dictionary<int, NpcModel> CreateNpcTable()
    {
        var table = new Dictionary<int, NpcModel>(mNpcs.Length);
        for (int i = 0; i < mNpcs.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so NPC ids must be unique.
            table.Add(mNpcs[i].Id, mNpcs[i]);
        }

        return table;
    }
    /// <summary>
    /// Sums the chest and material storage, plus the refrigerator unless it is excluded, passing
    /// quality through unchanged. For example, 2 in the chest, 1 in the refrigerator and 4 in
    /// material storage gives 7, or 6 when the refrigerator is excluded.
    /// </summary>
    public int GetStorageItemCount(int item_id, int quality = -1, bool is_exclusion_refrigerator = false)
    {
        if (is_exclusion_refrigerator)
        {
            return mChest.GetItemCount(item_id, quality) + mMaterialStorage.GetItemCount(item_id, quality);
        }
        else
        {
            return mChest.GetItemCount(item_id, quality) + mRefrigerator.GetItemCount(item_id, quality) + mMaterialStorage.GetItemCount(item_id, quality);
        }
    }

    /// <summary>
    /// Removes a whole list of items across several containers, all or nothing. By default it
    /// searches the inventory, chest, refrigerator, material storage and important slots, in that
    /// order.
    /// </summary>
    public bool TryReduceItems(ItemModel[] reduce_items, ItemSlotModel[] item_slots = null)
    {
        if (item_slots == null)
        {
            item_slots = new ItemSlotModel[]
            {
                mInventory,
                mChest,
                mRefrigerator,
                mMaterialStorage,
                mImportantItemSlots
            };
        }

        // トランザクションを開始する
        for (int i = 0; i < item_slots.Length; i++)
        {
            item_slots[i].BeginTransaction();
        }

        // アイテムを減らす（足りない場合はロールバック）
        for (int i = 0; i < reduce_items.Length; i++)
        {
            ItemModel reduce_item = reduce_items[i];
            int reduce_count = reduce_item.Count;
            // Each container gives up as much as it can and the rest moves to the next one. For
            // example, needing 5 with 2 in the inventory and 4 in the chest takes 2 and then 3.
            for (int j = 0; j < item_slots.Length && reduce_count > 0; j++)
            {
                reduce_count -= item_slots[ j ].ReduceItemAsMuchAsPossible(reduce_item.Id, reduce_item.Quality, reduce_count);
            }
            if (reduce_count > 0)
            {
                // ロールバック
                for (int j = 0; j < item_slots.Length; j++)
                {
                    // Rolls back every container, which also restores items already taken for
                    // earlier entries of reduce_items in this call.
                    item_slots[ j ].RollBack();
                }
                return false;
            }
        }

        // 成功したのでコミットする
        for (int i = 0; i < item_slots.Length; ++i)
        {
            item_slots[ i ].Commit();
        }
        // An empty reduce_items array still begins and commits each transaction, and returns true.
        return true;
    }

    /// <summary>
    /// Important items go to the important slots, and a successful add there also updates the bag
    /// level. Every other item, including an id missing from the item master, goes to the regular
    /// inventory.
    /// </summary>
    public bool TryAddItemToInventory(int item_id, int quality, int count)
    {
        var item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);

        // NOTE: 大事なものスロットに追加
        if (item_master != null && item_master.IsImportantItem == true)
        {
            var is_added = ImportantItemSlots.TryAddItem( item_id, quality, count );
            if ( is_added )
            {
                Inventory.SetLevel( Define.Item.GetBagLevel( item_id ) );
            }
            return is_added;
        }
        else
        {
            return Inventory.TryAddItem(item_id, quality, count);
        }
    }

    /// <summary>
    /// Uses the same important-item routing as TryAddItemToInventory but leaves the bag level
    /// alone.
    /// </summary>
    public bool TryReduceItemFromInventory(int item_id, int quality, int count)
    {
        var item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);

        // NOTE: 大事なものスロットから減らす
        if (item_master != null && item_master.IsImportantItem == true)
        {
            return ImportantItemSlots.TryReduceItem(item_id, quality, count);
        }
        else
        {
            return Inventory.TryReduceItem(item_id, quality, count);
        }
    }

    /// <summary>
    /// Counts only the container the item routes to; storage is counted separately by
    /// GetStorageItemCount.
    /// </summary>
    public int GetItemCountFromInventory(int item_id, int quality = -1)
    {
        var item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);

        // NOTE: 大事なものスロットから数える
        if (item_master != null && item_master.IsImportantItem == true)
        {
            return ImportantItemSlots.GetItemCount(item_id, quality);
        }
        else
        {
            return Inventory.GetItemCount(item_id, quality);
        }
    }

    public ItemModel[] GetItemsFromInventory(int item_id)
    {
        var item_master = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id);

        // NOTE: 大事なものスロットから取得する
        if (item_master != null && item_master.IsImportantItem == true)
        {
            return ImportantItemSlots.GetItems(item_id);
        }
        else
        {
            return Inventory.GetItems(item_id);
        }
    }

    /// <summary>
    /// インベントリと倉庫にアイテムを一つでも持っているかどうかを返す
    /// MEMO:ILLUST-843
    /// </summary>
    /// <param name="item_id"></param>
    /// <returns></returns>
    public bool IsPossessItem(int item_id)
    {
        // Storage is counted with its defaults, so the refrigerator is included.
        return (GetItemCountFromInventory(item_id) > 0 || GetStorageItemCount(item_id) > 0);
    }



    /// <summary>
    /// Calls RestoreItemCount on every item container and on the shipping box.
    /// </summary>
    public void RestoreItemCount()
    {
        mInventory.RestoreItemCount();
        mImportantItemSlots.RestoreItemCount();
        mChest.RestoreItemCount();
        mRefrigerator.RestoreItemCount();
        mMaterialStorage.RestoreItemCount();
        mShippingBox.RestoreItemCount();
    }

    public UsingGadgetModel GetUsingGadget(int item_id)
    {
        // First gadget with this item id, or null when none is in use.
        return mUsingGadgets.Find((UsingGadgetModel gadget) => { return gadget.ItemId == item_id; });
    }

    /// <summary>
    /// Adds a gadget stamped with a new TimeModel built from Time, but only when none exists for
    /// this id. Using it again keeps the first start time.
    /// </summary>
    public void UseGadget(int item_id)
    {
        var gadget = GetUsingGadget(item_id);
        if (gadget == null)
        {
            gadget = new UsingGadgetModel(item_id, new TimeModel(Time));
            mUsingGadgets.Add(gadget);
        }
    }

    public void RemoveUsingGadget(int item_id)
    {
        // Removes every entry with this id, not just the first.
        mUsingGadgets.RemoveAll((UsingGadgetModel gadget) => { return gadget.ItemId == item_id; });
    }

    public UsingGadgetModel GetUsingToolGadget()
    {
        // NOTE: 使用中でない場合
        if (mUsingToolGadget == null)
        {
            return null;
        }

        // NOTE: 使用中だが、アイテムがない場合（非アクティブ時間制限ミニアイテム期限切れ）
        if (mUsingToolGadget.ItemId == 0)
        {
            // A tool gadget whose ItemId is 0 is reported as no tool gadget at all.
            return null;
        }
        return mUsingToolGadget;
    }

    /// <summary>
    /// Starts a tool gadget only when none exists or the current one has ItemId 0. While another
    /// tool gadget is active, the call is ignored.
    /// </summary>
    public void UseToolGadget(int item_id)
    {
        if (mUsingToolGadget == null)
        {
            mUsingToolGadget = new UsingGadgetModel(item_id, new TimeModel(Time));
        }
        else if (mUsingToolGadget.ItemId == 0)
        {
            mUsingToolGadget = new UsingGadgetModel(item_id, new TimeModel(Time));
        }
    }

    public void SetUsingToolGadget(Action tool_gadget)
    {
        // Replaces any earlier callback. RemoveUsingToolGadget fires it once.
        mUsingToolGadgetCallback = tool_gadget;
    }

    /// <summary>
    /// Clears the tool gadget before running the callback, so the callback already sees no tool
    /// gadget in use. The callback is dropped after one call.
    /// </summary>
    public void RemoveUsingToolGadget()
    {
        mUsingToolGadget = null;

        // NOTE: 道具がアクティブ時間制限により使い切った際の後処理
        if (mUsingToolGadgetCallback != null)
        {
            mUsingToolGadgetCallback();
            mUsingToolGadgetCallback = null;
        }
    }

    public void SetSearchNpc(NpcModel npc)
    {
        mSearchNpc = npc;
    }

    public void ResetPlayerInitialPosition()
    {
        mCurrentMapId = Define.Map.ID_FARM;
        mPlayer.Position = Define.Character.Player.HOME_POINT_POSITION;
        mPlayer.Rotation = Define.Character.Player.HOME_POINT_ROTATION;
    }

    //--------------------------------------
    #region コロボックル
    //--------------------------------------

    public void CreateKorobokkurs()
    {
        var ids = Define.Character.Korobokkur.NPC_IDS;
        // When the id table is null, mKorobokkurs keeps its previous value, which may still be
        // null.
        if (ids == null)
        {
            return;
        }

        mKorobokkurs = new KorobokkurModel[ids.Length];
        for (int i = 0; i < ids.Length; ++i)
        {
            mKorobokkurs[i] = new KorobokkurModel(ids[i]);
        }
    }

    public KorobokkurModel GetKorobokkur(int npc_id)
    {
        // Array.Find throws on a null array, so CreateKorobokkurs must run first. The result is
        // null when no id matches.
        var data = Array.Find(mKorobokkurs, x => x.NpcId == npc_id);
        if (data == null)
        {
            return null;
        }
        return data;
    }

    public KorobokkurModel[] GetAllKorobokkur()
    {
        return mKorobokkurs;
    }

    /// <summary>
    /// True when the NPC has a korobokkur and the farm has work of its assist type: crops for crop
    /// work, or at least one animal with the listed master ids for the feeding and harvest types.
    /// Any other assist type gives false.
    /// </summary>
    public bool GetCanAssistKorobokkur(int npc_id)
    {
        var data = GetKorobokkur(npc_id);
        if (data == null)
        {
            return false;
        }

        switch (data.AssistType)
        {
            case Define.Character.Korobokkur.AssistType.CropWork:
                return (Farm.GetCropCount() > 0);

            case Define.Character.Korobokkur.AssistType.FeedingToHen:
            case Define.Character.Korobokkur.AssistType.HarvestWorkOfHen:
                // GetAnimals never returns null, so only the length check decides the result.
                var hen_animals = GetAnimals(new int[] { 114, 115, });
                return (hen_animals != null && hen_animals.Length > 0);

            case Define.Character.Korobokkur.AssistType.FeedingToCowAndSheep:
            case Define.Character.Korobokkur.AssistType.HarvestWorkOfCowAndSheep:
                var cow_and_sheep_animals = GetAnimals(new int[]
                {
                    110,
                    111,
                    112,
                    113,
                });
                return (cow_and_sheep_animals != null && cow_and_sheep_animals.Length > 0);
        }


        return false;
    }

    /// <summary>
    /// Needs both the NPC and its korobokkur. The assist length comes from the NPC's likability
    /// rate and must be positive.
    /// </summary>
    public bool TryAssistKorobokkur(int npc_id)
    {
        var model = GetNpc(npc_id);
        if (model == null)
        {
            return false;
        }

        var korobokkur = GetKorobokkur(npc_id);
        if (korobokkur == null)
        {
            return false;
        }

        int day_count = Define.Character.Korobokkur.GetAssistDayCount(model.LikabilityDegreeRate);
        if (day_count <= 0)
        {
            return false;
        }

        // Likability drops only after a positive day count is confirmed, so a refused assist costs
        // nothing.
        model.AddLikabilityDegree(-Define.Character.Korobokkur.REDUCE_ASSIST_LIKABILITY_VALUE);
        korobokkur.Assist(day_count);

        return true;
    }

    #endregion コロボックル
    //--------------------------------------


    //--------------------------------------
    #region どこでもドア
    //--------------------------------------

    public void InitDokodemoDoorData()
    {
        // Replaces any existing door model with a new one built from a single fixed entry.
        mDokodemoDoorModel = new DokodemoDoorModel(new int[] { 10 });
    }

    #endregion どこでもドア
    //--------------------------------------

    //--------------------------------------
    #region 出荷箱
    //--------------------------------------

    public int AddShippingItem(ItemModel add_item)
    {
        // Returns the shipping box's result unchanged.
        return mShippingBox.AddItem( add_item );
    }

    #endregion 出荷箱

    /// <summary>
    /// 時間強制切り替え
    /// </summary>
    /// <param name="season"></param>
    public void ForceChangeSeason(Define.Time.SeasonEnum season)
    {
        // Keeps the real hour and minute from mTime and changes only the season.
        ForceChangeSeasonAndTime(season, mTime.Hour, mTime.Minute);
    }

    /// <summary>
    /// 時間強制切り替え
    /// </summary>
    /// <param name="hour"></param>
    /// <param name="min"></param>
    public void ForceChangeTime(int hour, int min)
    {
        // Takes the season from Time, so an active override's season carries over.
        ForceChangeSeasonAndTime(Time.OriginalSeason, hour, min);
    }

    /// <summary>
    /// 時間強制切り替え
    /// 特別な理由がない限り消さないデバック機能
    /// </summary>
    /// <param name="season"></param>
    /// <param name="hour"></param>
    /// <param name="min"></param>
    public void ForceChangeSeasonAndTime(Define.Time.SeasonEnum season, int hour, int min = 0)
    {
        // Builds the override from a fixed year constant, the given season, and the real day and
        // weekday. A later call replaces it.
        mForceChangeTime = new TimeModel(Define.Time.FORCE_CHANGE_TIME_YEAR, season, mTime.Day, mTime.DayOfWeek, hour, min );
    }

    /// <summary>
    /// 時間強制切り替えを解除する
    /// </summary>
    public void ClearForceChangeTime()
    {
        mForceChangeTime = null;
    }

    /// <summary>
    /// 時間強制切り替えを適用する
    /// </summary>
    public void ApplyForceChangeTime()
    {
        // Without an override this does nothing.
        if (mForceChangeTime == null)
        {
            return;
        }

        // Moves the real clock only to the forced hour and minute through TrySkip. The override's
        // season and day are not applied, and the override stays set until ClearForceChangeTime.
        mTime.TrySkip(mForceChangeTime.Hour, mForceChangeTime.Minute);
    }

    public void AddPlayTime(double value)
    {
        // Adds value while the sum stays below MAX_PLAY_TIME; a sum at or above it sets the total
        // to exactly MAX_PLAY_TIME.
        if (Define.Time.MAX_PLAY_TIME > mPlayTime + value)
        {
            mPlayTime += value;
        }
        else
        {
            mPlayTime = Define.Time.MAX_PLAY_TIME;
        }
    }

    public void SetMenuIndex(int set_index)
    {
        mCurrentMenuIndex = set_index;
    }

    /// <summary>
    /// マイクラで使うインベントリに切り替え
    /// </summary>
    public void ChangeMiniGameInventory()
    {
        // Must be paired with ChangeFarmInventory. Calling this twice in a row would store the
        // mini-game inventory as the saved farm one.
        mInventoryBuffer = mInventory;

        // 農牧場のインベントリにはないマイクラゲーム用に作る
        var inventory = new InventoryModel(1);
        // The mini-game inventory holds exactly one dig item and one whistle.
        inventory.TryAddItem(Define.Treasure.DIG_ITEM_ID, 0, 1, -1);
        inventory.TryAddItem(Define.Treasure.WHISTLE_ITEM_ID, 0, 1, -1);
        mInventory = inventory;
    }

    /// <summary>
    /// 農牧場のインベントリに切り替え
    /// </summary>
    public void ChangeFarmInventory()
    {
        // Restores whatever the buffer holds, without clearing the buffer.
        mInventory = mInventoryBuffer;
    }

    /// <summary>
    /// 実績モデルの生成
    /// </summary>
    public void CreateAchievements()
    {
        // Creates one model per master entry and replaces any earlier array.
        AchievementMasterModel[]  list_AchievementMasterModels = SingletonMonoBehaviour<MasterManager>.Instance.AchievementMaster.GetAchievementDatas();

        List<AchievementModel>    tmp_achievementModels = new List<AchievementModel>();
        for( int i = 0; i < list_AchievementMasterModels.Length; i++ )
        {
            AchievementModel        achievement_model = new AchievementModel( list_AchievementMasterModels[ i ] );

            tmp_achievementModels.Add( achievement_model );
        }

        mAchievementModels = tmp_achievementModels.ToArray();
    }

    /// <summary>
    /// 実績情報の取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AchievementModel GetAchievementModel( int id )
    {
        // Linear search that skips null slots and returns the first match. It returns null when
        // there is no match or when achievements were never created.
        AchievementModel[]      achievementModels = AchievementModels;

        if( achievementModels == null )
        {
            return null;
        }

        for(int i = 0; i < achievementModels.Length; i++)
        {
            if( achievementModels[ i ] == null )
            {
                continue;
            }

            if( achievementModels[ i ].Id == id )
            {
                return achievementModels[ i ];
            }
        }

        return null;
    }

    /// <summary>
    /// Top-level entries are the ones whose ParentId is -1.
    /// </summary>
    public AchievementModel[] GetAchievementItemModels()
    {
        AchievementModel[]      achievementModels = AchievementModels;

        if( achievementModels == null )
        {
            return null;
        }

        List<AchievementModel>      parentAchievementModels = new List<AchievementModel>();
        for( int i = 0; i < achievementModels.Length; i++ )
        {
            if( achievementModels[ i ].ParentId == -1 )
            {
                parentAchievementModels.Add( achievementModels[ i ] );
            }
        }

        return parentAchievementModels.ToArray();
    }

    /// <summary>
    /// Returns null when parent_id is itself a child entry; otherwise it collects every entry whose
    /// ParentId equals it, in array order. parent_id must exist.
    /// </summary>
    public AchievementModel[] GetSubItemModels( int parent_id )
    {
        AchievementModel        parentAchievementModel  = GetAchievementModel( parent_id );
        if( parentAchievementModel.ParentId != -1 )                             { return null; }

        AchievementModel[]      achievementModels       = AchievementModels;

        List<AchievementModel>      subAchievementModels = new List<AchievementModel>();
        for( int i = 0; i < achievementModels.Length; i++ )
        {
            // The lookup by Id returns the first model with that Id.
            AchievementModel        achievementModel_Search = GetAchievementModel( achievementModels[ i ].Id );

            if( parentAchievementModel.Id == achievementModel_Search.ParentId )
            {
                subAchievementModels.Add( achievementModel_Search );
            }
        }

        return subAchievementModels.ToArray();
    }

    /// <summary>
    /// クリアされてるサブアイテム数
    /// </summary>
    /// <param name="parent_id"></param>
    /// <returns></returns>
    public int GetClearSubItem( int parent_id )
    {
        // Returns -1 for a child id; otherwise it counts the cleared children. For example, three
        // children with two cleared gives 2.
        if( GetAchievementModel( parent_id ).ParentId != -1 )   { return -1; }

        int             count   = 0;
        AchievementModel[]      achievementModels   = GetSubItemModels( parent_id );
        for( int i = 0; i < achievementModels.Length; i++ )
        {
            if( achievementModels[ i ].IsClear )
            {
                count++;
            }
        }
        return count;
    }

    public void AddGotLithographyId( int id )
    {
        if( IsGotLithography( id ) == true )    { return; }       // すでに入っている

        mGotLithographies.Add( id );
    }

    public bool IsGotLithography( int id )
    {
        return mGotLithographies.Contains( id );
    }

    public bool IsGotAllLithographies()
    {
        return mGotLithographies.Count >= 7; // 石板は7枚ある
    }

    public void UpdateBulletinBoardNumber()
    {
        // Stores whole seconds since the application started, truncated, so 123.9 becomes 123.
        mBulletinBoardNumber = (int)UnityEngine.Time.realtimeSinceStartup;
    }

    public void AddPlayedBgm( int id )
    {
        // Set semantics mean a BGM played many times is recorded once.
        mPlayedBgmHash.Add( id );
        return;
    }
    public bool IsPlayedBgm( int id )
    {
        return mPlayedBgmHash.Contains( id );
    }

    public void AddJukeboxBgmId( int map_id, int floor_chip_id, int bgm_id )
    {
        // One entry per map: a later call for the same map replaces both ids.
        if( mJukeboxBgmDic.ContainsKey( map_id ) == true )
        {
            // TileIDが更新されてたら、置きなおす
            mJukeboxBgmDic[map_id] = new SJukeboxData( floor_chip_id, bgm_id );
        }
        else
        {
            // 登録されていないので、新規登録
            mJukeboxBgmDic.Add( map_id, new SJukeboxData( floor_chip_id, bgm_id ) );
        }
    }
    /// <summary>
    /// Uses the current persistent map id.
    /// </summary>
    public int GetJukeboxBgmId()
    {
        return GetJukeboxBgmId( mCurrentMapId );
    }
    public int GetJukeboxBgmId( int map_id )
    {
        // Returns -1 when the map has no jukebox entry.
        int ret = -1;
        if( mJukeboxBgmDic.ContainsKey( map_id ) == true )
        {
            ret = mJukeboxBgmDic[map_id].mBgmId;
        }
        return ret;
    }
    public int GetJukeboxFloorChipId()
    {
        return GetJukeboxFloorChipId( mCurrentMapId );
    }
    public int GetJukeboxFloorChipId( int map_id )
    {
        int ret = -1;
        if( mJukeboxBgmDic.ContainsKey( map_id ) == true )
        {
            ret = mJukeboxBgmDic[map_id].mFloorChipId;
        }
        return ret;
    }

    /// <summary>
    /// Adds each non-null shipping slot to the register, stamped with the real clock rather than a
    /// forced override.
    /// </summary>
    public void AddRegisterItem()
    {
        if( mShippingBox.Slots == null )
        {
            return;
        }

        for( int i = 0; i < mShippingBox.Slots.Length; i++ )
        {
            if( mShippingBox.Slots[ i ] == null )
            {
                continue;
            }

            Register.AddItem( mShippingBox.Slots[ i ], mTime );
        }
    }

    /// <summary>
    /// Also stamped with the real clock.
    /// </summary>
    public void AddRegisterExpendditure( int money )
    {
        Register.AddExpendditure( money, mTime );
    }
}
