using System;
using UnityEngine;
using Xunit;

/// <summary>
/// What the town's makers and shops sell, bought as a player does and put to use: the carpenter's
/// outdoor furniture, the blacksmith's makers and their tutorials, the restaurant's cooking tool,
/// the poultry farmer's fine fodder for the hen trough, the mill's flour and the mayonnaise maker's
/// mayonnaise.
/// </summary>
public class ShopTests
{
	private const int LUMBER = 4002000, GATE_ITEM = 7120100, POT = 201130001, FINE_FODDER = 1101010, WHEAT = 3000501, FLOUR = 3400105, EGG = 3200100, MAYONNAISE = 3400107;

	[Fact]
	public void TheCarpenterMakesAnOutdoorGate()
	{
		Isolated.Run(typeof(ShopTests), nameof(OutdoorFurnitureIn));
	}

	private static void OutdoorFurnitureIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(222, 0, 18.5f), 0, u => Assert.True(u.Inventory.TryAddItem(LUMBER, 0, 6)));	// the carpenter's counter is (222, 0, 20)
		int money = user.Player.Money;
		QuestTests.AskForWork(114, 2);	// building, indoor furniture, outdoor furniture
		Play.WaitFor(Define.UI.TypeEnum.FurnitureList, 2);
		Play.Press(KeyCode.Space);	// the gate: 4 lumber and 300
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, make it
		Play.WaitFor(Define.UI.TypeEnum.FurnitureList, 2);
		Assert.Equal(money - 300, user.Player.Money);
		Assert.Equal(2, user.Inventory.GetItemCount(LUMBER));
		Assert.Equal(1, user.Inventory.GetItemCount(GATE_ITEM));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBlacksmithMakesTheSeedMakerAndItsTutorialPlays()
	{
		Isolated.Run(typeof(ShopTests), nameof(MakerIn));
	}

	private static void MakerIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(228, 0, 18.5f), 0, u => Assert.True(u.TryAddItemToInventory(Define.Item.ID_HATSUMAKER, 0, 1)));	// the smithy's counter is (228, 0, 20)
		int money = user.Player.Money;
		QuestTests.AskForWork(115, 2);	// tools, ores, makers
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		BuyTheChosenMaker(user, 81170010);	// the seed maker, 1500
		Assert.Equal(money - 1500, user.Player.Money);
		Assert.NotNull(user.Farm.GetBuildingModel(Define.Building.SEEDS_MAKER_PARENT_BUILD_ID));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheFirstToolUpgradePlaysItsTutorial()
	{
		Isolated.Run(typeof(ShopTests), nameof(UpgradeIn));
	}

	private static void UpgradeIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(228, 0, 18.5f), 0, u => {
			Assert.True(u.Inventory.TryAddItem(1001000, 0, 1));	// the hoe
			Assert.True(u.Inventory.TryAddItem(4001000, 0, 2));
		});
		int money = user.Player.Money;
		QuestTests.AskForWork(115, 0);	// tools
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		Play.Press(KeyCode.Space);	// the copper hoe: the hoe, 2 iron ore and 1000
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, make it
		AnimalTests.TalkUntil(() => user.FinishedEvent.CheckEventFinished(81170002), 60);
		Assert.Equal(money - 1000, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(1001001));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheRestaurantSellsThePotAndShowsIt()
	{
		Isolated.Run(typeof(ShopTests), nameof(CookingToolIn));
	}

	private static void CookingToolIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(122, 0, 18.5f), 0);	// the restaurant's counter is (122, 0, 20)
		int money = user.Player.Money;
		QuestTests.AskForWork(123, 3);	// recipes, dishes, crops, cooking tools
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.Space);	// the pot, 1500
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		AnimalTests.TalkUntil(() => UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow) != null && UI.GetUIStackCount() == 3, 60);	// shown, put away, back to what else to buy
		Assert.Equal(money - 1500, user.Player.Money);
		Assert.Contains(user.Farm.CookingTools, tool => tool.Id == POT);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FineFodderFromThePoultryFarmerFillsTheHenTrough()
	{
		Isolated.Run(typeof(ShopTests), nameof(FodderIn));
	}

	private static void FodderIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(210, 0, 18.5f), 0, u => u.AddAnimal(114));	// the poultry farmer's counter is (210, 0, 20)
		int money = user.Player.Money;
		QuestTests.AskForWork(108, 1);	// buy a hen, buy goods
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.UpArrow);	// round to the last, fine fodder at 10
		Play.Frames(20);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Assert.Equal(money - 10, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(FINE_FODDER));
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.DownArrow);	// from the goods on to goodbye
		Play.Press(KeyCode.Space);
		AnimalTests.TalkUntil(() => Play.FarmState() is FarmFreeState, 60);

		Play.WalkUntil(new Vector3(200, 0, 10), () => user.CurrentMapId == 11200);	// home through west town
		Play.WalkUntil(new Vector3(100, 0, 10), () => user.CurrentMapId == Define.Map.ID_FARM);
		Play.WalkUntil(new Vector3(8, 0, 6), () => user.CurrentMapId == 12200);
		Play.WalkUntilFacing<SlopFeedCommand>(new Vector3(-75, 0, -122));
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => user.Farm.GetIsFeedTroughFilled((int)Define.Animal.FeedTroughIdEnum.Hen, 0) && Play.FarmState() is FarmFreeState, 300), "not slopped in");
		Assert.Equal(0, user.Inventory.GetItemCount(FINE_FODDER));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMillMadeByTheBlacksmithGrindsWheatIntoFlour()
	{
		Isolated.Run(typeof(ShopTests), nameof(MillIn));
	}

	private static void MillIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(228, 0, 18.5f), 0, u => {
			Assert.True(u.TryAddItemToInventory(Define.Item.ID_HATSUMAKER, 0, 1));
			Assert.True(u.Inventory.TryAddItem(WHEAT, 0, 2));
		});
		QuestTests.AskForWork(115, 2);	// makers
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		Play.Press(KeyCode.DownArrow);	// the seed maker, then the mill at 2000
		BuyTheChosenMaker(user, 81170011);
		Assert.Equal(0, user.Farm.GetBuildingModel(Define.Building.FLOUR_MILL_PARENT_BUILD_ID).Level);	// building 13100

		MakeOneAtHome<MillMakerCommand>(user, new Vector3(38, 0, 10), WHEAT, FLOUR);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMayonnaiseMakerIsOfferedOnceTheHenHouseIsBiggestAndTurnsAnEggIntoMayonnaise()
	{
		Isolated.Run(typeof(ShopTests), nameof(MayonnaiseMakerIn));
	}

	private static void MayonnaiseMakerIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(228, 0, 18.5f), 0, u => {
			Assert.True(u.TryAddItemToInventory(Define.Item.ID_HATSUMAKER, 0, 1));
			Assert.True(u.Inventory.TryAddItem(EGG, 0, 2));
			u.Player.AddMoney(1000);	// 3000, the maker's 2500 over the new game's 2000
		});
		QuestTests.AskForWork(115, 2);	// makers, the hen house at level 0
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		Assert.Equal(new[] { "Seed Maker", "Mill" }, MakerNames());
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.DownArrow);	// from the makers on to goodbye
		Play.Press(KeyCode.Space);
		AnimalTests.TalkUntil(() => Play.FarmState() is FarmFreeState, 60);

		BuildingTests.Built(user, Define.Building.CHICK_COOP_BUILD_ID, 2);
		int money = user.Player.Money;
		QuestTests.AskForWork(115, 2);
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		Assert.Equal(new[] { "Seed Maker", "Mill", "Mayonnaise Maker" }, MakerNames());
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.DownArrow);	// the mayonnaise maker at 2500
		BuyTheChosenMaker(user, 81170012);
		Assert.Equal(money - 2500, user.Player.Money);
		Assert.Equal(0, user.Farm.GetBuildingModel(Define.Building.MAYONNAISE_MAKER_PARENT_BUILD_ID).Level);	// building 13200

		MakeOneAtHome<MakerCommand>(user, new Vector3(37, 0, 14), EGG, MAYONNAISE);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	/// <summary>The maker the cursor is on bought at the blacksmith: shown, "it's yours", then its tutorial, back in the free state.</summary>
	private static void BuyTheChosenMaker(UserModel user, int tutorial_id)
	{
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, make it
		AnimalTests.TalkUntil(() => user.FinishedEvent.CheckEventFinished(tutorial_id), 60);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 1200), "not back from the tutorial");
	}

	/// <summary>Home through west town to the maker at the given place, one of two inputs put in and its product got.</summary>
	private static void MakeOneAtHome<TCommand>(UserModel user, Vector3 maker, int input_id, int product_id)
	{
		Play.WalkUntil(new Vector3(200, 0, 10), () => user.CurrentMapId == 11200);
		Play.WalkUntil(new Vector3(100, 0, 10), () => user.CurrentMapId == Define.Map.ID_FARM);
		Play.WalkUntilFacing<TCommand>(maker);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.SelectItemCountDialog, 2);
		Play.Press(KeyCode.Space);	// one
		Play.Press(KeyCode.Space);	// yes
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && user.Inventory.GetItemCount(product_id) == 1, 600), "no product");
		Assert.Equal(1, user.Inventory.GetItemCount(input_id));
	}

	/// <summary>The names of the makers the blacksmith's list offers.</summary>
	private static string[] MakerNames()
	{
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(UI.GetUIController(Define.UI.TypeEnum.CraftList).GetComponentsInChildren<CraftListItemController>(), row => row.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text));
	}
}
