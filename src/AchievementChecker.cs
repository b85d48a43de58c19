/// <summary>
/// Marks the player's achievements as cleared and posts log messages for them, working on the
/// models held by the user. Check does nothing during the tutorial. Otherwise it scans NPC
/// likability, animal affection, inventory and important items, finished events, the current map
/// and the shipping box. Unless an event is queued, it then logs each cleared child achievement
/// that can open a log, and CheckReward clears parents whose sub-items are all clear and logs their
/// reward. The other public Check methods are called from game events such as commands, obstacles,
/// fishing, purchases or shops, and only set a matching achievement that is not yet clear. The
/// FarmTop UI controller is looked up lazily and cached.
/// </summary>
public class AchievementChecker
{
	private static readonly int STAMP_ICON_ID = 201190010;

	private FarmTopUIController mUIController;

	public void Check()
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial())
		{
			return;
		}
		this.CheckNpcsLikabillity();
		this.CheckAnimalsAffection();
		this.CheckInventory();
		this.CheckImportantItem();
		this.CheckFinishedEvent();
		this.CheckCurrentMap();
		this.CheckShippingBox();
		AchievementModel[] achievementModels = SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels;
		if (achievementModels == null)
		{
			return;
		}
		if (this.mUIController == null)
		{
			this.mUIController = (SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController);
		}
		if (SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing)
		{
			return;
		}
		for (int i = 0; i < achievementModels.Length; i++)
		{
			if (achievementModels[i].IsClear && achievementModels[i].CanOpenLog && this.mUIController != null && achievementModels[i].ParentId != -1)
			{
				this.mUIController.AddOtherIconLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(achievementModels[i].LogTextId), AchievementChecker.STAMP_ICON_ID);
				achievementModels[i].SetOpenLog();
			}
		}
		this.CheckReward();
	}

	public void CheckExecuteCommand(ICommand execute_command)
	{
		if (execute_command == null || SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (execute_command is GroundCultivateCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CULTIVATE_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CULTIVATE_ID).SetClear();
		}
		else if (execute_command is GroundSowSeedCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SOW_SEED_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SOW_SEED_ID).SetClear();
		}
		else if (execute_command is GroundWetCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.WET_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.WET_ID).SetClear();
		}
		else if (execute_command is GroundMineCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.MINE_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.MINE_ID).SetClear();
		}
		else if (execute_command is GetLithographyCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.GET_LITHOGRAPHY_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.GET_LITHOGRAPHY_ID).SetClear();
		}
		else if (execute_command is CookingCommand && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.COOKING_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.COOKING_ID).SetClear();
		}
	}

	public void CheckBreakObstacle(Define.Obstacle.TypeEnum type)
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (type == Define.Obstacle.TypeEnum.Tree && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CUT_WOOD).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CUT_WOOD).SetClear();
		}
		else if (type == Define.Obstacle.TypeEnum.Stump && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CUT_STUMP).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CUT_STUMP).SetClear();
		}
	}

	public void CheckFishing(ItemModel model)
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (model.Size != 0f && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.FISHING_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.FISHING_ID).SetClear();
		}
	}

	public void CheckBugCatch()
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (!SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUG_CATCH_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUG_CATCH_ID).SetClear();
		}
	}

	public void CheckShippingBox()
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (!SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SHIPPINGBOX_ID).IsClear)
		{
			ItemModel[] slots = SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.Slots;
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null && slots[i].Master.Id >= Define.Item.ID_CROP_100 && slots[i].Master.Id <= Define.Item.ID_CROP_501)
				{
					SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SHIPPINGBOX_ID).SetClear();
				}
			}
		}
	}

	public void CheckBuyAnimal(int animal_id)
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (animal_id == 110 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_COW_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_COW_ID).SetClear();
		}
		else if (animal_id == 112 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_SHEEP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_SHEEP_ID).SetClear();
		}
		else if (animal_id == 114 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_HEN_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.BUY_HEN_ID).SetClear();
		}
	}

	public void CheckConfinement(int animal_id)
	{
		if (SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (animal_id == 111 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_COW_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_COW_ID).SetClear();
		}
		else if (animal_id == 113 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_SHEEP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_SHEEP_ID).SetClear();
		}
		else if (animal_id == 115 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_HEN_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CONFINEMENT_HEN_ID).SetClear();
		}
	}

	public void CheckShopping(NpcModel npc_model)
	{
		if (npc_model == null || SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (npc_model.Id == 108 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CHICKEN_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.CHICKEN_SHOP_ID).SetClear();
		}
		else if (npc_model.Id == 112 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.ANIMAL_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.ANIMAL_SHOP_ID).SetClear();
		}
		else if (npc_model.Id == 115 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SMITH_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.SMITH_SHOP_ID).SetClear();
		}
		else if (npc_model.Id == 117 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.VARIETY_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.VARIETY_SHOP_ID).SetClear();
		}
		else if (npc_model.Id == 123 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.COOKING_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.COOKING_SHOP_ID).SetClear();
		}
		else if (npc_model.Id == 121 && !SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.HOSPITAL_SHOP_ID).IsClear)
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(Define.Achievement.HOSPITAL_SHOP_ID).SetClear();
		}
	}

	public void CheckCurrentMap()
	{
		int mapAchievementId = Define.Achievement.GetMapAchievementId(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
		if (mapAchievementId == -1 || SingletonMonoBehaviour<UserManager>.Instance.User.AchievementModels == null)
		{
			return;
		}
		if (this.mUIController == null)
		{
			this.mUIController = (SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController);
		}
		AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(mapAchievementId);
		if (!achievementModel.IsClear)
		{
			achievementModel.SetClear();
			if (achievementModel.CanOpenLog && this.mUIController != null)
			{
				this.mUIController.AddOtherIconLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(achievementModel.LogTextId), AchievementChecker.STAMP_ICON_ID);
				achievementModel.SetOpenLog();
			}
		}
	}

	private void CheckNpcsLikabillity()
	{
		NpcModel[] npcs = SingletonMonoBehaviour<UserManager>.Instance.User.Npcs;
		if (npcs == null)
		{
			return;
		}
		for (int i = 0; i < npcs.Length; i++)
		{
			int npcAchievementId = Define.Achievement.GetNpcAchievementId(npcs[i].Id);
			if (npcAchievementId != -1)
			{
				AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(npcAchievementId);
				if (achievementModel == null)
				{
					break;
				}
				if (npcs[i].LikabilityDegreeRate >= Define.Achievement.CLEAR_LIKABILLITY && !achievementModel.IsClear)
				{
					achievementModel.SetClear();
				}
			}
		}
	}

	private void CheckAnimalsAffection()
	{
		AnimalModel[] animals = SingletonMonoBehaviour<UserManager>.Instance.User.Animals;
		if (animals == null)
		{
			return;
		}
		for (int i = 0; i < animals.Length; i++)
		{
			int animalAchievementId = Define.Achievement.GetAnimalAchievementId(animals[i].AnimalId);
			if (animalAchievementId != -1)
			{
				AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(animalAchievementId);
				if (achievementModel == null)
				{
					break;
				}
				if (animals[i].AffectionDegreeRate >= Define.Achievement.CLEAR_LIKABILLITY && !achievementModel.IsClear)
				{
					achievementModel.SetClear();
				}
			}
		}
	}

	private void CheckInventory()
	{
		ItemModel[] slots = SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.Slots;
		if (slots == null)
		{
			return;
		}
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i] != null)
			{
				if (slots[i].Master.FurnitureId == -1)
				{
					int itemAchievementId = Define.Achievement.GetItemAchievementId(slots[i].Id);
					if (itemAchievementId != -1)
					{
						AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(itemAchievementId);
						if (achievementModel == null)
						{
							break;
						}
						if (!achievementModel.IsClear)
						{
							achievementModel.SetClear();
						}
					}
				}
				else
				{
					FurnitureModel furnitureModel = new FurnitureModel(slots[i].Master.FurnitureId, 0);
					if (furnitureModel == null)
					{
						break;
					}
					int furnitureCategoryAchievementId = Define.Achievement.GetFurnitureCategoryAchievementId(furnitureModel.Master.Category);
					if (furnitureCategoryAchievementId != -1)
					{
						AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(furnitureCategoryAchievementId);
						if (achievementModel == null)
						{
							break;
						}
						if (!achievementModel.IsClear)
						{
							achievementModel.SetClear();
						}
					}
				}
			}
		}
	}

	private void CheckImportantItem()
	{
		ItemModel[] slots = SingletonMonoBehaviour<UserManager>.Instance.User.ImportantItemSlots.Slots;
		if (slots == null)
		{
			return;
		}
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i] != null)
			{
				int itemAchievementId = Define.Achievement.GetItemAchievementId(slots[i].Id);
				if (itemAchievementId != -1)
				{
					AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(itemAchievementId);
					if (achievementModel == null)
					{
						break;
					}
					if (!achievementModel.IsClear)
					{
						achievementModel.SetClear();
					}
				}
			}
		}
	}

	private void CheckFinishedEvent()
	{
		for (int i = 0; i < Define.Achievement.EVENT_IDS.Length; i++)
		{
			int eventAchievementId = Define.Achievement.GetEventAchievementId(Define.Achievement.EVENT_IDS[i]);
			if (eventAchievementId != -1)
			{
				AchievementModel achievementModel = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementModel(eventAchievementId);
				if (achievementModel == null)
				{
					break;
				}
				if (!achievementModel.IsClear && SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.CheckEventFinished(Define.Achievement.EVENT_IDS[i]))
				{
					achievementModel.SetClear();
				}
			}
		}
	}

	private void CheckReward()
	{
		AchievementModel[] achievementItemModels = SingletonMonoBehaviour<UserManager>.Instance.User.GetAchievementItemModels();
		if (achievementItemModels == null || this.mUIController == null)
		{
			return;
		}
		for (int i = 0; i < achievementItemModels.Length; i++)
		{
			if (achievementItemModels[i].ParentId == -1)
			{
				int clearSubItem = SingletonMonoBehaviour<UserManager>.Instance.User.GetClearSubItem(achievementItemModels[i].Id);
				int num = SingletonMonoBehaviour<UserManager>.Instance.User.GetSubItemModels(achievementItemModels[i].Id).Length;
				if (clearSubItem == num && !achievementItemModels[i].IsClear)
				{
					achievementItemModels[i].SetClear();
				}
			}
		}
		for (int j = 0; j < achievementItemModels.Length; j++)
		{
			if (achievementItemModels[j].ParentId == -1 && achievementItemModels[j].IsClear && achievementItemModels[j].CanReward && achievementItemModels[j].CanOpenLog)
			{
				this.mUIController.AddLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(achievementItemModels[j].LogTextId), AchievementChecker.STAMP_ICON_ID);
				achievementItemModels[j].SetReward();
				achievementItemModels[j].SetOpenLog();
			}
		}
	}
}
