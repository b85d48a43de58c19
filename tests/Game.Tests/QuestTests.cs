using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Villagers' quests (offered in talk, listed in the menu, delivered as a present, dropped past
/// their due date), the helpers' farm work and shop, and the restaurant, hospital and tackle shop,
/// from a save the game wrote (TownTests' helpers put the player where the job is).
/// </summary>
public class QuestTests
{
	private const int POTATO = 3000101, ONION_SEEDS = 2000106, RECIPE = 201140001, POT = 201130001;
	private static readonly Vector3 FACING_META = new Vector3(122, 0, 18.5f);	// the restaurant's counter hook is (122, 0, 20)

	[Fact]
	public void AVillagerOffersAQuestTheMenuListsItAndDeliveringItEarnsTheReward()
	{
		Isolated.Run(typeof(QuestTests), nameof(QuestIn));
	}

	private static void QuestIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(104, 0, 7.5f), 180, u => {	// facing Anna on her doorstep
			u.GetNpc(101).AddLikabilityDegree(400);	// rate 3, from which villagers ask favours
			Assert.True(u.Inventory.TryAddItem(POTATO, 0, 1));
		});
		NpcModel anna = user.GetNpc(101);
		string[] lines = Enumerable.Range(1, 40).Select(n => TownTests.Text(1310100000 + n)).Concat(new[] { TownTests.Text(1310100061) }).ToArray();
		for (int talks = 0; ; talks++) {	// she asks one talk in twenty
			Assert.True(talks < 150, "no quest offered");
			TownTests.Act(KeyCode.Space);
			TownTests.WaitForLine(lines);
			if (anna.HasQuest) {
				break;
			}
			Play.Press(KeyCode.Space);
		}
		Assert.Equal(POTATO, anna.Quest.RequestItem.Id);
		Play.Press(KeyCode.Space);
		TownTests.WaitForLine("I would love a Potato. I can give you Onion Seeds for it. Due: Spring 15");
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		TownTests.WaitForLine("Thank you! I will be waiting.");
		Play.Press(KeyCode.Space);

		TownTests.Act(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.Q);	// back round from the map to the quests
			Play.Frames(20);
		}
		QuestListMenuUIPartController page = TownTests.UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<QuestListMenuUIPartController>();
		string[] row = page.transform.Find("List/Content").GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		Assert.Equal(new[] { "Anna", "Give", "Potato", "Get", "Onion Seeds x3", "By Spring 15" }, row);
		Assert.False(page.transform.Find("Empty").gameObject.activeSelf);
		Play.Press(KeyCode.Escape);

		int likability = anna.LikabilityDegree;
		TownTests.Act(KeyCode.C);	// the potato in hand
		TownTests.WaitForLine("Oh, the Potato! Just what I wanted.");
		Play.Press(KeyCode.Space);
		TownTests.WaitForLine("Thank you so much!");
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600));
		Assert.False(anna.HasQuest);
		Assert.Equal(0, user.Inventory.GetItemCount(POTATO));
		Assert.Equal(3, user.Inventory.GetItemCount(ONION_SEEDS));
		Assert.Equal(likability + 300, anna.LikabilityDegree);	// the quest's AdditionalLikability, not a present's
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHiredHelperComesInTheMorningAndTendsTheFieldAtNoon()
	{
		Isolated.Run(typeof(QuestTests), nameof(HelperWorkIn));
	}

	private static void HelperWorkIn()
	{
		Play.StartOnFarm(u => {
			u.GetKorobokkur(126).Assist(3);	// hired for crop work, as TownTests hires it
			GroundUtility.InitializeGroundAreas(u.Farm.GetMap(Define.Map.ID_FARM), null,	// the field, laid out as the farm does
				SingletonMonoBehaviour<GroundFactory>.Instance.GetLoadedGround(Define.Map.ID_FARM).GetComponentsInChildren<GroundAreaCreator>());
			GroundModel ground = u.Farm.GetMap(Define.Map.ID_FARM).GroundAreas[0].Grounds[0];
			ground.Cultivate();
			ground.SowSeed(POTATO, 2);
		});
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		GroundModel field = user.Farm.GetMap(Define.Map.ID_FARM).GroundAreas[0].Grounds[0];
		Assert.Equal(126002, user.GetNpc(126).AIId);	// the morning's assist event gave it its work
		Assert.False(field.IsWet);
		NapToNoon(user);
		Assert.True(field.IsWet);
		Assert.Equal(2, user.GetKorobokkur(126).AssistDayCount);
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);	// up again
		Assert.True(Play.RunUntil(() => TownTests.UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentsInChildren<Text>().Any(text => text.text == "The fields were tended."), 600), "no log");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHensHelperShipsEveryEggInTheCoopAtItsOwnQuality()
	{
		Isolated.Run(typeof(QuestTests), nameof(HensHelperIn));
	}

	private static void HensHelperIn()
	{
		AnimalTests.StartWith(u => {
			u.GetKorobokkur(128).Assist(3);	// hired to gather the hens' eggs
			u.AddAnimal(114);	// one hen; the coop holds two of its eggs, laid at qualities 2 and 4
			MapModel coop = u.Farm.GetMap(Define.Animal.GetBarnMapId(114));
			coop.AddDailyGathering(600, new Vector3(-80, 0, -112), 2);
			coop.AddDailyGathering(601, new Vector3(-78, 0, -112), 4);
		});
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		NapToNoon(user);
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Assert.Equal(new[] { "3200100:2", "3200102:4" }, user.ShippingBox.Slots.Where(item => item != null).Select(item => item.Id + ":" + item.Quality).OrderBy(s => s));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AHelperSellsTheWeatherBoxWhichThenStandsOnTheFarmAndIsDelivered()
	{
		Isolated.Run(typeof(QuestTests), nameof(HelperShopIn));
	}

	private static void HelperShopIn()
	{
		UserModel user = TownTests.StartAt(11500, new Vector3(310, 0, 18.5f), 0,	// the red helper's counter is (310, 0, 20)
			u => Assert.True(u.Inventory.TryAddItem(Define.Work.Korobokkur.SHOP_TRADE_ITEM_ID, 0, 12)));	// helpers take pebbles, not money
		AskForWork(126, 0);	// the shop is its only work before helpers may assist
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.Space);	// the weather box, 10 pebbles
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		Assert.True(Play.RunUntil(() => user.Farm.GetGoodsAnchor(Define.Goods.ID_WEATHER_BOX).IsActivate, 300));
		Assert.Equal(2, user.Inventory.GetItemCount(Define.Work.Korobokkur.SHOP_TRADE_ITEM_ID));
		Play.Read("A handy gadget.");	// the item shown
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<SceneManager>.Instance.Scene == Define.Scene.NameEnum.Event, 600), "the purchase queued no delivery");
		Play.Read("Your weather box is on the farm now, by the pond.", Define.UI.TypeEnum.EventTalk);
		Play.Read("Put a weather card in it, and tomorrow's sky is yours to choose!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the delivery did not return to the riverside");
		Assert.True(user.FinishedEvent.CheckEventFinished(30005001));
		Assert.Equal(11500, user.CurrentMapId);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHospitalSellsMedicine()
	{
		Isolated.Run(typeof(QuestTests), nameof(HospitalIn));
	}

	private static void HospitalIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(116, 0, 18.5f), 0);	// the hospital's counter is (116, 0, 20)
		int money = user.Player.Money;
		AskForWork(121, -1);
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.Space);	// animal medicine, 100
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Assert.Equal(money - 100, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(1101020));
		Play.Press(KeyCode.Escape);
		TownTests.WaitForLine(TownTests.Text(user.GetNpc(121).Master.WorkEndTextId1));	// thanks for buying
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheTackleShopSellsARodOnce()
	{
		Isolated.Run(typeof(QuestTests), nameof(TackleIn));
	}

	private static void TackleIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(128, 0, 18.5f), 0);	// the tackle shop's counter is (128, 0, 20)
		int money = user.Player.Money;
		AskForWork(125, -1);
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.Space);	// the rod, 500
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);	// yes, buy: a tool is bought one at a time
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Assert.Equal(money - 500, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(Define.Item.ID_FISHING_ROD));
		Assert.Equal(new[] { "Fish Bait" }, TownTests.UI.GetUIController(Define.UI.TypeEnum.ShopList).GetComponentsInChildren<ShopListItemListController>()
			.Select(item => item.transform.Find("Name").GetComponent<Text>().text));	// a tool is sold once
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuyingARecipeAtTheRestaurantTeachesItToTheFarm()
	{
		Isolated.Run(typeof(QuestTests), nameof(RestaurantIn));
	}

	private static void RestaurantIn()
	{
		UserModel user = TownTests.StartAt(11200, FACING_META, 0);
		int money = user.Player.Money;
		AskForWork(123, 0);	// recipes
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Play.Press(KeyCode.Space);	// boiled potato, 500
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		Assert.True(Play.RunUntil(() => user.Farm.CookingRecipeIds.Contains(RECIPE), 300));
		Assert.Equal(money - 500, user.Player.Money);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);	// the list sold out and closed: back to what else to buy
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	// Rules the jobs rest on.

	[Fact]
	public void TheRestaurantSaysSoWhenItHasNothingLeftToSell()
	{
		Isolated.Run(typeof(QuestTests), nameof(NothingOnSaleIn));
	}

	private static void NothingOnSaleIn()
	{
		TownTests.StartAt(11200, FACING_META, 0, u => { u.Farm.AddCookingRecipe(RECIPE); u.Farm.AddCookingTool(POT); });	// all it sells of both
		AskForWork(123, 0);
		TownTests.WaitForLine(TownTests.Text(Define.Work.CookingShop.NOTHING_ON_SALE_RECIPE_TEXT_ID));
		Play.Press(KeyCode.Space);
		AskForWork(123, 3);
		TownTests.WaitForLine(TownTests.Text(Define.Work.CookingShop.NOTHING_ON_SALE_COOKING_TOOL_TEXT_ID));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AQuestPastItsDueDateEndsUndeliveredAtTheTurnOfTheDay()
	{
		Isolated.Run(typeof(QuestTests), nameof(DueIn));
	}

	private static void DueIn()
	{
		UserModel user = TownTests.StartAt(Define.Map.ID_FARM, new Vector3(20, 0, 6), 0, u => {
			NpcModel npc = u.GetNpc(101);
			npc.CurrentMapId = 11200;	// her talk reads the map she is on
			npc.AddLikabilityDegree(400);
			while (!npc.HasQuest) {	// asked on spring 1, due spring 15
				npc.Talk(0, u.GetCurrentWeather(), u.Time.Season, u.Time.Hour, u.Time.Minute, true);
			}
			u.Time.AdvanceDays(14);
			Assert.True(u.Time.TrySkip(Define.Time.MORNING - 1, 58));	// the last minutes of the due day
		});
		NpcModel anna = user.GetNpc(101);
		Assert.True(anna.HasQuest);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmOverworkState, 300));	// the day ends at 5:59
		Assert.True(Play.RunUntil(() => user.Time.Hour == Define.Time.NOON, 1200), "the day did not turn");	// spring 16: passed out, up at noon
		Assert.False(anna.HasQuest);
		Assert.False(anna.CanCreateQuest);	// the wait before the next quest has started
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>A nap from the farm's menu, from 7:00 to noon.</summary>
	private static void NapToNoon(UserModel user)
	{
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// nap
		Play.WaitFor(Define.UI.TypeEnum.Siesta, 2);
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.RightArrow);	// 7:00 to 12:00
		}
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => user.Time.Hour == Define.Time.NOON, 600), "the nap did not skip to noon");
	}

	/// <summary>
	/// Talks to the shopkeeper faced, says yes to the work and, where the work offers a list of
	/// shops, picks the one at this index (-1: the work is the shop).
	/// </summary>
	internal static void AskForWork(int npc_id, int choice)
	{
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc(npc_id).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		if (choice >= 0) {
			Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
			for (int i = 0; i < choice; i++) {
				Play.Press(KeyCode.DownArrow);
			}
			Play.Press(KeyCode.Space);
		}
	}
}
