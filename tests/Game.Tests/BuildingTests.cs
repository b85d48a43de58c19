using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The carpenter's buildings: one bought at his counter, built by his day of work and standing on
/// the farm; upgrades that move the hens and the furniture into the bigger building behind the same
/// door; and what the buildings unlock (the bells for sale, the spare pocket's storages, the
/// material storing site).
/// </summary>
public class BuildingTests
{
	private static readonly Vector3 FACING_CARPENTER = new Vector3(222, 0, 18.5f);	// the carpenter's counter is (222, 0, 20)
	private static readonly Vector3 STORING_SITE = new Vector3(35, 0, 10);	// BuildingAnchor_129 on the farm

	[Fact]
	public void TheCarpenterBuildsTheStorageSiteWhichThenStandsOnTheFarmAndOpens()
	{
		Isolated.Run(typeof(BuildingTests), nameof(BuildIn));
	}

	private static void BuildIn()
	{
		UserModel user = TownTests.StartAt(11300, FACING_CARPENTER, 0, u => Assert.True(u.Inventory.TryAddItem(4002000, 0, 6)));	// lumber
		int money = user.Player.Money;
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(user.GetNpc(114).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// build
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.DownArrow);	// kitchen, barn, hen house, hen house silo, barn silo, storage site
		}
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, build it
		Assert.True(Play.RunUntil(() => user.Farm.GetUnderConstructionBuildingModel() != null, 300), "nothing under construction");
		Assert.Equal(new[] { 1, 6, 0 }, new[] { user.Time.Day, user.Time.Hour, user.Time.Minute });
		Assert.Equal(Define.Building.MATERIALSTORAGE_PARENT_BUILD_ID, user.Farm.GetUnderConstructionBuildingModel().ParentId);
		Assert.Equal(money - 1000, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(4002000));

		Play.WalkUntil(new Vector3(200, 0, 10), () => user.CurrentMapId == 11200);	// home: west town, the farm, the farmhouse
		Play.WalkUntil(new Vector3(100, 0, 10), () => user.CurrentMapId == Define.Map.ID_FARM);
		HomeTests.WaitForFarm();
		Play.WalkUntil(new Vector3(23, 0, 9), () => user.CurrentMapId == 12000);
		HomeTests.WaitForFarm();
		HomeTests.Sleep();	// the carpenter's day of work, from 6:00 when it was bought to the next morning
		Assert.Equal(12910, user.Farm.GetBuildingModel(Define.Building.MATERIALSTORAGE_PARENT_BUILD_ID).Id);

		Play.WalkUntil(new Vector3(49, 0, 58), () => user.CurrentMapId == Define.Map.ID_FARM);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && user.Farm.GetConstructionEndEventId() == -1
			&& Stands("BuildingAnchor_129", "pre_parent_build_1291/pre_build_12910"), 1200), "the storage site does not stand");	// after its end event 10129101 played on the way in
		Play.WalkUntilFacing<MaterialStoringSiteCommand>(STORING_SITE);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => TownTests.UI.GetUIController(Define.UI.TypeEnum.Chest) != null, 300), "the storing site did not open");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBarnAndHenHouseUpgradesPutTheBellsOnSale()
	{
		Isolated.Run(typeof(BuildingTests), nameof(BellsIn));
	}

	private static void BellsIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(216, 0, 18.5f), 0, u => {	// the cattle shop's counter is (216, 0, 20)
			Built(u, Define.Building.BARN_PARENT_BUILD_ID, 2);
			Built(u, Define.Building.CHICK_COOP_BUILD_ID, 2);
		});
		OpenShop(user.GetNpc(112), 2);	// a cow, a sheep, the shop
		Assert.Subset(ShopListNames().ToHashSet(), new[] { Define.Item.ID_CATTLE_BELL, Define.Item.ID_SHEEP_BELL }.Select(ItemName).ToHashSet());
		for (int i = 0; i < 9; i++) {
			Play.Press(KeyCode.DownArrow);	// down the list to its last row
			Play.Frames(30);	// the list scrolls
		}
		Assert.Contains(ItemName(Define.Item.ID_LEAD_BELL), ShopListNames());
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.DownArrow);	// from the shop on to never mind
		Play.Press(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(user.GetNpc(112).Master.WorkEndTextId2));
		Play.Press(KeyCode.Space);
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Play.WalkUntil(new Vector3(210, 0, 18.5f), () => player.transform.position.x < 210.2f);	// the chicken shop's counter is (210, 0, 20)
		Play.Frames(10);
		Play.Press(KeyCode.LeftArrow);	// to +z
		OpenShop(user.GetNpc(108), 1);	// a hen, the shop
		Assert.Contains(ItemName(Define.Item.ID_HEN_BELL), ShopListNames());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSparePocketOffersTheKitchensFridgeAndTheStorageSite()
	{
		Isolated.Run(typeof(BuildingTests), nameof(SparePocketIn));
	}

	private static void SparePocketIn()
	{
		Play.StartOnFarm(user => {
			Built(user, Define.Building.MY_HOME_PARENT_BUILD_ID, 1);
			Built(user, Define.Building.MATERIALSTORAGE_PARENT_BUILD_ID, 1);
			Assert.True(user.TryAddItemToInventory(Define.Item.ID_SPARE_POCKET, 1, 1));
			Assert.True(user.MaterialStorage.TryAddItem(4002000, 0, 3));	// lumber
		});
		Play.Press(KeyCode.V);	// the spare pocket
		TownTests.WaitForLine(TownTests.Text(Define.Text.Command.ID_5067_0001));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		string[] choices = TownTests.UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow).GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		Assert.Equal(new[] { Define.Text.Command.ID_5067_0002, Define.Text.Command.ID_5067_0003, Define.Text.Command.ID_5067_0004, Define.Text.Command.ID_5067_0005, Define.Text.Command.ID_5067_0006 }.Select(TownTests.Text), choices.Take(5));
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.DownArrow);	// the storage site
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Chest, 2);
		Assert.Contains(TownTests.Text(1000000000 + 4002000), TownTests.UI.GetUIController(Define.UI.TypeEnum.Chest).GetComponentsInChildren<Text>().Select(text => text.text));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheUpgradedHenHouseTakesItsHensAndItsDoorLeadsIntoIt()
	{
		Isolated.Run(typeof(BuildingTests), nameof(HenHouseIn));
	}

	private static void HenHouseIn()
	{
		Play.StartOnFarm(u => {
			u.AddAnimal(114);
			u.Time.AdvanceDays(1);
			u.Farm.ConstructionStart(Define.Building.CHICK_COOP_BUILD_ID, u.Time);	// bought on spring 2 at 6:00
			InFarmhouse(u);
		});
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		HomeTests.Sleep();
		Assert.Equal(12210, user.Farm.GetBuildingModel(Define.Building.CHICK_COOP_BUILD_ID).Id);
		AnimalModel hen = user.GetAnimals(new[] { 114 })[0];
		Assert.Equal(12210, hen.CurrentMapId);
		Assert.Equal(12210, hen.BarnHookId / 100);

		Play.WalkUntil(new Vector3(49, 0, 58), () => user.CurrentMapId == Define.Map.ID_FARM);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && user.Farm.GetConstructionEndEventId() == -1
			&& Stands("BuildingAnchor_122", "pre_parent_build_1221/pre_build_12210"), 1200), "the hen house does not stand");
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Play.WalkUntil(new Vector3(11, 0, 6), () => player.transform.position.x < 11.5f);
		Play.WalkUntil(new Vector3(8, 0, 6), () => user.CurrentMapId != Define.Map.ID_FARM);	// its door, from the field
		Assert.Equal(12210, user.CurrentMapId);
		Assert.True(Play.RunUntil(() => UnityEngine.Object.FindObjectOfType<AnimalGroupController>().GetAnimalControllerFromAnimalId(114) != null, 300), "no hen in the hen house");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheFarmhouseWithAKitchenTakesItsFurnitureAndItsDoorLeadsIntoIt()
	{
		Isolated.Run(typeof(BuildingTests), nameof(KitchenIn));
	}

	private static void KitchenIn()
	{
		Play.StartOnFarm(u => {
			u.Time.AdvanceDays(1);
			u.Farm.ConstructionStart(Define.Building.MY_HOME_PARENT_BUILD_ID, u.Time);	// bought on spring 2 at 6:00
			InFarmhouse(u);
		});
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		HomeTests.Sleep();
		Assert.Equal(12010, user.Farm.GetBuildingModel(Define.Building.MY_HOME_PARENT_BUILD_ID).Id);
		Play.WalkUntil(new Vector3(49, 0, 58), () => user.CurrentMapId == Define.Map.ID_FARM);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && user.Farm.GetConstructionEndEventId() == -1
			&& Stands("BuildingAnchor_120", "pre_parent_build_1201/pre_build_12010"), 1200), "the farmhouse with a kitchen does not stand");
		Play.WalkUntil(new Vector3(23, 0, 9), () => user.CurrentMapId != Define.Map.ID_FARM);
		Assert.Equal(12010, user.CurrentMapId);
		HomeTests.WaitForFarm();
		HomeTests.Sleep();	// in the bed brought over from the old farmhouse
		Assert.Equal(4, user.Time.Day);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>Whether the farm's building anchor holds the building (parent building / building).</summary>
	private static bool Stands(string anchor, string building)
	{
		GameObject anchor_object = GameObject.Find(anchor);
		return anchor_object != null && anchor_object.transform.Find(building) != null;
	}

	/// <summary>The building raised to the level by the carpenter's construction, a day each.</summary>
	internal static void Built(UserModel user, int parent_id, int level)
	{
		while (user.Farm.GetBuildingModel(parent_id).Level < level) {
			user.Farm.ConstructionStart(parent_id, user.Time);
			TimeModel next_day = new TimeModel(user.Time);
			next_day.AdvanceDays(1);
			user.Farm.ConstructionProgress(next_day);
		}
		user.Farm.ClearConstructionEndEventId();
	}

	/// <summary>Talk to the shopkeeper at the counter, yes, and the menu's choice (0 first) that opens the shop list.</summary>
	private static void OpenShop(NpcModel npc, int choice)
	{
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(npc.Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		for (int i = 0; i < choice; i++) {
			Play.Press(KeyCode.DownArrow);
		}
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
	}

	private static string[] ShopListNames()
	{
		return TownTests.UI.GetUIController(Define.UI.TypeEnum.ShopList).GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
	}

	private static string ItemName(int item_id)
	{
		return TownTests.Text(1000000000 + item_id);
	}

	/// <summary>The player in the farmhouse, before the bed.</summary>
	private static void InFarmhouse(UserModel user)
	{
		user.CurrentMapId = 12000;
		user.Player.Position = new Vector3(48, 0, 53.5f);
		user.Player.Rotation = Quaternion.LookRotation(Vector3.back);
	}
}
