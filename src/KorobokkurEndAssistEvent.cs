/*
 * Runs one day of korobokkur assistance. Each korobokkur that is assisting and whose NPC is on its
 * assist work AI loses one assist day and does its job. Jobs are shipping harvestable crops after
 * wetting the farm, filling feed troughs, or shipping animal produce. If any job touched the map
 * the user is on, scene objects are refreshed, behind a fade and talk window unless skipped. Each
 * worker then gets log lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class KorobokkurEndAssistEvent : IScheduledEvent {
	public KorobokkurEndAssistEvent(UserModel user, AnimalGroupController animal, GroundController ground, GatheringGroupController gathering) {
		mUser = user;
		mAnimalGroupController = animal;
		mGroundController = ground;
		mGatheringGroupController = gathering;
	}

	public void Execute() {
		ExecuteAssits(false);
	}
	
	public void ExecuteWhenSkipped() {
		ExecuteAssits(true);
	}

	public bool IsPermanent() {
		return true;
	}

	private void ExecuteAssits(bool is_skip) {
		KorobokkurModel[] korobokkurs = mUser.GetAllKorobokkur();
		if (korobokkurs == null) {
			return;
		}
		// Workers that did their job in this run, logged after all work is done.
		List<KorobokkurModel> log_list = new List<KorobokkurModel>();
		NpcModel npc;
		// Set true once any job affected the map the user is currently on; once true, later jobs
		// never reset it.
		bool is_effect = false;
		for (int i = 0; i < korobokkurs.Length; i++) {
			npc = mUser.GetNpc(korobokkurs[i].NpcId);
			// A korobokkur without an NPC record is skipped and gets no log line.
			if (npc == null) {
				continue;
			}
			// Both conditions are needed: an assisting korobokkur whose NPC runs another AI does
			// no work that day.
			if (korobokkurs[i].IsAssisting && npc.AIId == korobokkurs[i].AssistWorkAIId) {
				// The count is lowered before logging, so OutputLog reads IsAssisting after this
				// change.
				korobokkurs[i].ReduceAssistDayCount(1);
				switch (korobokkurs[i].AssistType) {
					case Define.Character.Korobokkur.AssistType.CropWork:
						CropWork();
						if (!is_effect) {
							is_effect = (mUser.CurrentMapId == Define.Map.ID_FARM);
						}
						break;
					case Define.Character.Korobokkur.AssistType.FeedingToHen:
						FeedingToHens();
						if (!is_effect) {
							is_effect = (mUser.CurrentMapId == Define.Animal.GetBarnMapId(114));
						}
						break;
					case Define.Character.Korobokkur.AssistType.HarvestWorkOfHen:
						HarvestFromHens();
						if (!is_effect) {
							is_effect = (mUser.CurrentMapId == Define.Animal.GetBarnMapId(114));
						}
						break;
					case Define.Character.Korobokkur.AssistType.FeedingToCowAndSheep:
						FeedingToCowAndSheep();
						if (!is_effect) {
							is_effect = (mUser.CurrentMapId == Define.Animal.GetBarnMapId(110));
						}
						break;
					case Define.Character.Korobokkur.AssistType.HarvestWorkOfCowAndSheep:
						HarvestFromCowAndSheep();
						if (!is_effect) {
							is_effect = (mUser.CurrentMapId == Define.Animal.GetBarnMapId(110));
						}
						break;
					// An unlisted assist type still loses a day and is logged, but does no work.
					default:
						break;
				}
				log_list.Add(korobokkurs[i]);
			}
		}
		// Only an unskipped run that changed the current map shows the fade. Otherwise objects are
		// refreshed silently if needed, and the log is written at once.
		if (is_effect && !is_skip) {
			SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
			// Input stays disabled until the talk window's close callback, which pops the window,
			// enables input and then writes the log.
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(
				0.5f,
				delegate() {
					// Objects are refreshed in the fade-out callback, before the talk window opens
					// and the 1.5 second fade-in starts.
					UpdateObjects();
					TalkWindowUIController.Argument arg = new TalkWindowUIController.Argument(null, SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.UI.ID_1207_0006), 0,
						Define.UI.Talk.WindowTypeEnum.Normal, Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, null, 
						delegate() {
							SingletonMonoBehaviour<UIManager>.Instance.Pop(null);
							SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
							OutputLog(log_list.ToArray());
						}
					);
					SingletonMonoBehaviour<UIManager>.Instance.Open(Define.UI.TypeEnum.TalkWindow, arg);
					SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(1.5f, null);
				}
			);
		} else {
			if (is_effect) {
				UpdateObjects();
			}
			OutputLog(log_list.ToArray());
		}
	}

	/// <summary>
	/// Wets every ground on the farm map. Each harvestable crop is shipped as one item at the
	/// crop's quality, then harvested. Without a farm map, nothing happens.
	/// </summary>
	private void CropWork() {
		MapModel map = mUser.Farm.GetMap(Define.Map.ID_FARM);
		if (map == null) {
			return;
		}
		map.WetGrounds();
		CropModel crop;
		for (int i = 0; i < map.GroundAreas.Length; ++i) {
			for (int j = 0; j < map.GroundAreas[i].Grounds.Length; ++j) {
				if (map.GroundAreas[i].Grounds[j].HasCrop && map.GroundAreas[i].Grounds[j].Crop.CanHarvest) {
					crop = map.GroundAreas[i].Grounds[j].Crop;
					mUser.ShippingBox.AddItem(new ItemModel(crop.Master.ItemId, crop.Quality, 1, -1));
					map.GroundAreas[i].Grounds[j].HarvestCrop();
				}
			}
		}
	}

	/// <summary>
	/// Fills feed troughs with feed type 1, passing the count of animals with id 114 or 115; with
	/// none, the troughs are left alone.
	/// </summary>
	private void FeedingToHens() {
		AnimalModel[] hens = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 114, 115 });
		if (hens == null || hens.Length == 0) {
			return;
		}
		int feed_type = 1;
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.FillFeedTroughs(feed_type, hens.Length);
	}

	/// <summary>
	/// Map ids, gathering id and special gathering id come from the first animal found. On each of
	/// those maps, every existing daily gathering with either id is shipped as one item and reset.
	/// </summary>
	private void HarvestFromHens() {
		AnimalModel[] hens = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 114 });
		if (hens == null || hens.Length == 0) {
			return;
		}
		int[] hen_map_ids = Define.Animal.GetAllowedMapIds(hens[0].AnimalId);
		int gathering_id = hens[0].Master.GatheringId;
		int special_gathering_id = hens[0].Master.SpecialGatheringId;
		MapModel map;
		List<GatheringModel> daily_gatherings;
		for (int i = 0; i < hen_map_ids.Length; i++) {
			map = mUser.Farm.GetMap(hen_map_ids[i]);
			if (map == null){
				continue;
			}
			daily_gatherings = map.DailyGatherings;
			if (daily_gatherings == null) {
				continue;
			}
			for (int j = 0; j < daily_gatherings.Count; j++) {
				if (daily_gatherings[j].Exists) {
					if (daily_gatherings[j].Id == gathering_id || daily_gatherings[j].Id == special_gathering_id) {
						SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.AddItem(new ItemModel(
							daily_gatherings[j].Master.ItemId, daily_gatherings[j].Quality, 1, -1));
						daily_gatherings[j].Reset();
					}
				}
			}
		}
	}

	/// <summary>
	/// Same as FeedingToHens, but with feed type 0 and the count of animals with ids 110 to 113.
	/// </summary>
	private void FeedingToCowAndSheep() {
		AnimalModel[] cows_and_sheeps = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 110, 111, 112, 113 });
		if (cows_and_sheeps == null || cows_and_sheeps.Length == 0) {
			return;
		}
		int feed_type = 0;
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.FillFeedTroughs(feed_type, cows_and_sheeps.Length);
	}

	/// <summary>
	/// Harvests each animal with id 110 or 112 at the current time. A non-null product goes to the
	/// shipping box, and the animal's controller, if found, rechecks its harvested state.
	/// </summary>
	private void HarvestFromCowAndSheep() {
		AnimalModel[] cows = SingletonMonoBehaviour<UserManager>.Instance.User.GetAnimals(new int[] { 110, 112 });
		if (cows == null || cows.Length == 0) {
			return;
		}
		TimeModel time = SingletonMonoBehaviour<UserManager>.Instance.User.Time;
		ItemModel production;
		for (int i = 0; i < cows.Length; i++) {
			production = cows[i].Harvest(time);
			if (production != null) {
				SingletonMonoBehaviour<UserManager>.Instance.User.ShippingBox.AddItem(production);
				AnimalController controller = mAnimalGroupController.GetAnimalController(cows[i].Id);
				if (controller != null) {
					controller.CheckHarvestedState();
				}
			}
		}
	}

	/// <summary>
	/// Brings the ground, animal, feed trough and gathering objects in the scene in line with the
	/// changed models.
	/// </summary>
	private void UpdateObjects() {
		mGroundController.UpdateGrounds();
		mAnimalGroupController.UpdateHarvestedState();
		SingletonMonoBehaviour<FarmManager>.Instance.UpdateFeedTroughs();
		mGatheringGroupController.SetupGatherings();
	}

	/// <summary>
	/// Nothing is logged without a FarmTop UI controller. Each worker gets its assist-type line
	/// with its sprite; one no longer assisting also gets the end-of-assist line with its NPC name.
	/// </summary>
	private void OutputLog(KorobokkurModel[] korobokkurs) {
		FarmTopUIController farm_top_ui_controller = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
		if (farm_top_ui_controller == null) {
			return;
		}
		NpcModel npc;
		for (int i = 0; i < korobokkurs.Length; i++) {
			npc = new NpcModel(korobokkurs[i].NpcId);
			farm_top_ui_controller.AddCharacterLogRequest(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.GetAssistLogTextId(korobokkurs[i].AssistType)), npc.Master.SpriteId);
			if (!korobokkurs[i].IsAssisting) {
				farm_top_ui_controller.AddCharacterLogRequest(string.Format(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Work.Korobokkur.END_OF_ASSIST_LOG_TEXT_ID), npc.Name), npc.Master.SpriteId);
			}
		}
	}

	private UserModel mUser = null;
	private AnimalGroupController mAnimalGroupController = null;
	private GroundController mGroundController = null;
	private GatheringGroupController mGatheringGroupController = null;
}
