using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The town's jobs from a save the game's own UserManager wrote, the player put where the job is:
/// villagers placed by their AI on the town maps' hooks, talk, presents, the shops (variety shop,
/// carpenter), the helpers, the search stick, the shipping box and the ledger.
/// </summary>
public class TownTests
{
	private static readonly Vector3 FACING_ANNA = new Vector3(104, 0, 7.5f);	// Anna's doorstep hook is (104, 0, 6), facing +z
	private static readonly Vector3 FACING_ROSA = new Vector3(110, 0, 18.5f);	// the variety shop's counter hook is (110, 0, 20)

	[Fact]
	public void TalkingToAVillagerShowsHerLineAndRaisesLikability()
	{
		Isolated.Run(typeof(TownTests), nameof(TalkIn));
	}

	private static void TalkIn()
	{
		UserModel user = StartAt(11200, FACING_ANNA, 180);
		NpcModel anna = user.GetNpc(101);
		string[] lines = Enumerable.Range(1, 40).Select(n => Text(1310100000 + n)).ToArray();
		Act(KeyCode.Space);
		WaitForLine(lines);
		Assert.IsType<FarmTalkState>(Play.FarmState());
		Assert.Equal("Anna", UI.GetUIController(Define.UI.TypeEnum.TalkWindow).GetComponentInChildren<TalkWindowUIPartController>().transform.Find("Window/Name").GetComponent<Text>().text);
		Assert.Equal(Define.Character.Npc.LikabilityDegree.IncreaseValue.TALK, anna.LikabilityDegree);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GivingAVillagerALikedPresentRaisesLikability()
	{
		Isolated.Run(typeof(TownTests), nameof(PresentIn));
	}

	private static void PresentIn()
	{
		UserModel user = StartAt(11200, FACING_ANNA, 180, u => Assert.True(u.Inventory.TryAddItem(3000101, 0, 2)));	// potatoes, which Anna likes
		Assert.Equal(3000101, user.Inventory.GetItemIdInHand());
		Act(KeyCode.C);
		WaitForLine(Text(user.GetNpc(101).Master.LikeItemResponseTextId));
		Assert.Equal(Define.Character.Npc.LikabilityDegree.IncreaseValue.GOOD_PRESENT, user.GetNpc(101).LikabilityDegree);
		Assert.Equal(1, user.Inventory.GetItemCount(3000101));
		Play.Press(KeyCode.Space);
		Act(KeyCode.C);	// one present a day
		WaitForLine(Text(user.GetNpc(101).Master.AlreadyReceivedTextId));
		Assert.Equal(Define.Character.Npc.LikabilityDegree.IncreaseValue.GOOD_PRESENT, user.GetNpc(101).LikabilityDegree);
		Assert.Equal(1, user.Inventory.GetItemCount(3000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuyingSeedsAtTheVarietyShopTakesMoneyAndGivesSeeds()
	{
		Isolated.Run(typeof(TownTests), nameof(BuyIn));
	}

	private static void BuyIn()
	{
		UserModel user = StartAt(11200, FACING_ROSA, 0);
		int money = user.Player.Money;
		OpenVarietyShop(user);
		Play.Press(KeyCode.DownArrow);	// potato, then onion seeds
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.RightArrow);	// two
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, buy
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
		Assert.Equal(money - 2 * 110, user.Player.Money);
		Assert.Equal(2, user.Inventory.GetItemCount(2000106));
		Assert.Equal(SystemUtility.GetMoneyString(user.Player.Money), UI.GetUIController(Define.UI.TypeEnum.ShopList).GetComponentInChildren<ShopWindowUIPartController>().transform.Find("Money/Num").GetComponent<Text>().text);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCarpenterMakesAChestFromLumberAndMoney()
	{
		Isolated.Run(typeof(TownTests), nameof(CarpenterIn));
	}

	private static void CarpenterIn()
	{
		UserModel user = StartAt(11300, new Vector3(222, 0, 18.5f), 0, u => Assert.True(u.Inventory.TryAddItem(4002000, 0, 6)));	// lumber; the carpenter's counter is (222, 0, 20)
		int money = user.Player.Money;
		Act(KeyCode.Space);
		WaitForLine(Text(user.GetNpc(114).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.DownArrow);	// furniture
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.FurnitureList, 2);
		Play.Press(KeyCode.DownArrow);	// bed, then chest: 5 lumber and 800
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, make it
		Play.WaitFor(Define.UI.TypeEnum.FurnitureList, 2);
		Assert.Equal(money - 800, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(4002000));
		Assert.Equal(1, user.Inventory.GetItemCount(7110060));	// the chest, furniture 10060
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBlacksmithMakesAHoeFromItsToolList()
	{
		Isolated.Run(typeof(TownTests), nameof(BlacksmithIn));
	}

	private static void BlacksmithIn()
	{
		UserModel user = StartAt(11300, new Vector3(228, 0, 18.5f), 0);	// the smithy's counter is (228, 0, 20)
		int money = user.Player.Money;
		Act(KeyCode.Space);
		WaitForLine(Text(user.GetNpc(115).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// tools
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		Play.Press(KeyCode.Space);	// the hoe, 100
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, make it
		Assert.True(Play.RunUntil(() => user.Inventory.GetItemCount(1001000) == 1, 300));
		Assert.Equal(money - 100, user.Player.Money);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheRedHelperTakesOnFarmWorkOnceTheFarmHasCrops()
	{
		Isolated.Run(typeof(TownTests), nameof(HelperIn));
	}

	private static void HelperIn()
	{
		UserModel user = StartAt(11500, new Vector3(310, 0, 18.5f), 0, u => u.FinishedEvent.Register(10005005));	// helpers may assist; the red one's counter is (310, 0, 20)
		GroundModel ground = user.Farm.GetMap(Define.Map.ID_FARM).GroundAreas[0].Grounds[0];
		ground.Cultivate();
		ground.SowSeed(3000101, 2);	// crop work needs a crop
		Act(KeyCode.Space);
		WaitForLine(Text(user.GetNpc(126).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// crop work
		WaitForLine(Text(Define.Work.Korobokkur.GetAssistPositiveResponseTextId(126)));
		Assert.True(user.GetKorobokkur(126).IsAssisting);
		Assert.Equal(126002, user.GetKorobokkur(126).AssistWorkAIId);	// the AI the morning assist event gives it
		Assert.NotNull(user.GetNpc(126).Master.GetAI(126002));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheRedHelperGoneInForTheNightComesBackOnTheFarmForFarmWork()
	{
		Isolated.Run(typeof(TownTests), nameof(HelperComesBackIn));
	}

	private static void HelperComesBackIn()
	{
		UserModel user = StartAt(11500, new Vector3(310, 0, 18.5f), 0, u => {
			Assert.True(u.GetNpc(126).TryChangeAI(126008));	// going in at its door hook (map 11500)
			u.GetNpc(126).HookId = 1150052;
		});
		NpcModel red = user.GetNpc(126);
		Assert.True(Play.RunUntil(() => red.Status == Define.Character.Npc.AI.StatusEnum.Disappear, 1200), "the helper did not go in");
		UnityEngine.Object.FindObjectOfType<NpcGroupController>().ChangeAI(126, 126002, false);	// its farm work, while the clock runs
		Assert.Equal(Define.Map.ID_FARM, red.CurrentMapId);	// not back in town, where the player is
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSearchStickListsTheVillagersAndPointsToTheOneChosen()
	{
		Isolated.Run(typeof(TownTests), nameof(SearchIn));
	}

	private static void SearchIn()
	{
		UserModel user = StartAt(11200, new Vector3(130, 0, 9), 0, u => Assert.True(u.Inventory.TryAddItem(Define.Item.ID_SEARCH_STICK, 0, 1)));
		Play.Frames(30);
		Play.Press(KeyCode.Space);	// use it: the player holds it up
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.GadgetVillagerList) != null && UI.CanInput(), 300));	// the farm's buttons stay off while the gadget is out
		Play.Frames(30);
		Play.Press(KeyCode.RightArrow);	// Anna, then Ben
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmUsingGadgetState, 120));
		Assert.Equal(102, user.SearchNpc.Id);
		Play.Frames(60);
		Vector3 player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform.position;
		Vector3 pointer = UnityEngine.Object.FindObjectOfType<VillagerSearchController>().transform.position - player;
		Assert.True(Vector3.Dot(pointer, user.GetNpc(102).Position - player) > 0, "the pointer does not lead to Ben");	// Ben is on his doorstep (106.5, 0, 6)
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheVillagerBoardInTownListsTheVillagersAndKeepsTheOneChosen()
	{
		Isolated.Run(typeof(TownTests), nameof(VillagerBoardIn));
	}

	private static void VillagerBoardIn()
	{
		UserModel user = StartAt(11200, new Vector3(145, 0, 14.5f), 0);	// facing the villager board at (145, 0, 16)
		for (int i = 0; i < 2; i++) {
			Act(KeyCode.Space);
			Play.WaitFor(Define.UI.TypeEnum.GadgetVillagerList, 2);
			Assert.IsType<FarmUIState>(Play.FarmState());
			Play.Frames(30);
			if (i == 0) {
				Play.Press(KeyCode.Escape);	// closed, no one chosen
			} else {
				Play.Press(KeyCode.RightArrow);	// Anna, then Ben
				Play.Press(KeyCode.Space);
			}
			Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 300), "the list did not close");
			Assert.Equal(i == 0 ? null : user.GetNpc(102), user.SearchNpc);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AVillagerWalksToHerNextHookWhenHerAIChangesOnTheHour()
	{
		Isolated.Run(typeof(TownTests), nameof(AIIn));
	}

	private static void AIIn()
	{
		UserModel user = StartAt(11200, FACING_ROSA, 0);
		NpcController anna = UnityEngine.Object.FindObjectOfType<NpcGroupController>().GetComponentsInChildren<NpcController>().First(n => n.Id == 101);
		Assert.Equal(new Vector3(104, 0, 6), anna.transform.position);	// 6:00-6:59 on her doorstep
		Assert.True(Play.RunUntil(() => user.Time.Hour == 7, 4000));
		Play.Frames(30);
		Assert.True(anna.NpcModel.Status.Has(Define.Character.Npc.AI.StatusEnum.Move));
		Assert.InRange(anna.transform.position.z, 6.5f, 11.5f);
		Assert.True(Play.RunUntil(() => !anna.NpcModel.Status.Has(Define.Character.Npc.AI.StatusEnum.Move), 300), "Anna did not arrive");
		Assert.InRange(Vector3.Distance(new Vector3(104, 0, 12), anna.transform.position), 0, 0.4f);	// 7:00-17:59 about the street
		Assert.Equal(101002, anna.NpcModel.AIId);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShippedCropsAreSoldAt18AndTheLedgerListsThem()
	{
		Isolated.Run(typeof(TownTests), nameof(ShipIn));
	}

	private static void ShipIn()
	{
		UserModel user = StartAt(Define.Map.ID_FARM, new Vector3(25.5f, 0, 9), 90, u => {	// facing the shipping box at (27, 0, 9)
			u.Time.AdvanceMinutes(11 * 60 + 58);
			Assert.True(u.Inventory.TryAddItem(3000101, 0, 5));
		});
		int money = user.Player.Money;
		Act(KeyCode.Space);	// ship all
		Assert.True(Play.RunUntil(() => user.Inventory.GetItemCount(3000101) == 0 && Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(5, user.ShippingBox.Slots.Single(item => item != null).Count);
		Assert.Equal(money, user.Player.Money);

		Assert.True(Play.RunUntil(() => user.Time.Hour == 18, 300));
		Assert.Equal(money + 5 * 80, user.Player.Money);
		Assert.All(user.ShippingBox.Slots, item => Assert.Null(item));

		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Input.PressKey(KeyCode.W);	// round the box to the ledger
		Assert.True(Play.RunUntil(() => player.CollisionDetector.CollidedObjects() != null && player.CollisionDetector.CollidedObjects()[0].Commands[0] is RegisterCommand, 60));
		Input.ReleaseKey(KeyCode.W);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.RegisterUI, 2);
		Transform ledger = UI.GetUIController(Define.UI.TypeEnum.RegisterUI).GetComponentInChildren<RegisterUIPartController>().transform;
		Transform row = ledger.Find("List/Content").Cast<Transform>().First(cell => cell.gameObject.activeSelf);
		Assert.Equal(new[] { "Potato", "5", "400" }, new[] { "Name", "Num", "Price" }.Select(n => row.Find(n).GetComponent<Text>().text));
		Assert.Equal("400", ledger.Find("Income/Num").GetComponent<Text>().text);
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.FarmTop, 1);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShippingSomeOfTheHeldCropsThenOpeningTheShippingBox()
	{
		Isolated.Run(typeof(TownTests), nameof(ShipSomeIn));
	}

	private static void ShipSomeIn()
	{
		UserModel user = StartAt(Define.Map.ID_FARM, new Vector3(25.5f, 0, 9), 90, u => Assert.True(u.Inventory.TryAddItem(3000101, 0, 5)));
		Act(KeyCode.V);	// ship some
		Play.WaitFor(Define.UI.TypeEnum.SelectItemCountDialog, 2);
		Play.Press(KeyCode.RightArrow);	// two
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(3, user.Inventory.GetItemCount(3000101));
		Assert.Equal(2, user.ShippingBox.Slots.Single(item => item != null).Count);

		Act(KeyCode.C);	// open the box
		Play.WaitFor(Define.UI.TypeEnum.Chest, 2);
		Assert.Same(user.ShippingBox, typeof(ChestUIController).GetField("mStorage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UI.GetUIController(Define.UI.TypeEnum.Chest)));
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.FarmTop, 1);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheShopRefusesAPurchaseWithoutTheMoneyOrTheRoomForIt()
	{
		Isolated.Run(typeof(TownTests), nameof(RefuseIn));
	}

	private static void RefuseIn()
	{
		int[] crops = { 3000100, 3000102, 3000108, 3000200, 3000201, 3000202, 3000203, 3000204 };
		UserModel user = StartAt(11200, FACING_ROSA, 0, u => Array.ForEach(crops, id => u.Inventory.TryAddItem(id, 0, 1)));
		Assert.False(user.Inventory.CanAddItem(2000101, 0, 1));
		int money = user.Player.Money;
		OpenVarietyShop(user);
		Play.Press(KeyCode.UpArrow);	// round to the last, the bigger bag at 3000
		Play.Frames(20);	// the list scrolls round
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Assert.Equal(Text(Define.Text.Common.ID_0000_0024), DialogText());	// not enough money
		Play.Press(KeyCode.Escape);	// the notice closes on cancel only
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);

		Play.Press(KeyCode.DownArrow);	// round to potato seeds at 120
		Play.Frames(20);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ShopListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Assert.Equal(Text(Define.Text.Common.ID_0000_0026), DialogText());	// no room in the bag
		Assert.Equal(money, user.Player.Money);
		Assert.Equal(0, user.Inventory.GetItemCount(2000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	internal static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	internal static string Text(int id)
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id);
	}

	/// <summary>Talk to Rosa at her counter and say yes to the shop.</summary>
	private static void OpenVarietyShop(UserModel user)
	{
		Act(KeyCode.Space);
		WaitForLine(Text(user.GetNpc(117).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ShopList, 2);
	}

	internal static string DialogText()
	{
		return UI.GetUIController(Define.UI.TypeEnum.TextDialog).GetComponentInChildren<DialogUIPartController>().transform.Find("FullText").GetComponent<Text>().text;
	}

	/// <summary>On until the talk window has opened and typed this line (or one of these).</summary>
	internal static void WaitForLine(params string[] lines)
	{
		Assert.True(Play.RunUntil(() => lines.Contains(TalkText()) && ((TalkWindowUIController)UI.GetUIController(Define.UI.TypeEnum.TalkWindow)).IsOpened
			&& UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600), "not said: " + lines[0]);
		Play.Frames(lines.Max(line => line.Length) * 2 + 10);	// the window shows the whole line at first to size itself, then types 30 letters a second
	}

	/// <summary>Presses a key at what the player faces, once the farm is free and takes input.</summary>
	internal static void Act(KeyCode key)
	{
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && player.CollisionDetector.CollidedObjects() != null
			&& UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300), "the player faces nothing");
		Play.Frames(2);	// the farm takes buttons again from the frame after a state change
		Play.Press(key);
	}

	private static string TalkText()
	{
		UIController talk = UI.GetUIController(Define.UI.TypeEnum.TalkWindow);
		TalkWindowUIPartController part = talk == null ? null : talk.GetComponentInChildren<TalkWindowUIPartController>();
		return part == null ? null : part.transform.Find("Window/Text").GetComponent<Text>().text.Replace('\n', ' ');	// lines wrap at spaces
	}

	/// <summary>
	/// A new game past its tutorial, the player put on a map at a place and facing (y degrees) and
	/// given what the job needs, saved to Save1 by the game and loaded from the title.
	/// </summary>
	internal static UserModel StartAt(int map_id, Vector3 position, float facing, Action<UserModel> setup = null)
	{
		Play.Start();
		UserManager users = SingletonMonoBehaviour<UserManager>.Instance;
		users.GenerateNewUserModel();
		users.User.FinishedEvent.Register(81001003);
		users.User.CurrentMapId = map_id;
		users.User.Player.Position = position;
		users.User.Player.Rotation = Quaternion.Euler(0, facing, 0);
		if (setup != null) {
			setup(users.User);
		}
		Assert.True(users.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
		return users.User;
	}
}
