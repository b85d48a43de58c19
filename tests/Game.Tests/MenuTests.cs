using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The farm menu and its tab pages, the picture book, achievements (in game and in Steam), the
/// bulletin board, signs and the gadgets, played from a loaded farm.
/// </summary>
public class MenuTests
{
	[Fact]
	public void TheMenuStepsThroughEveryTabPageAndCloses()
	{
		Isolated.Run(typeof(MenuTests), nameof(MenuTabsIn));
	}

	private static void MenuTabsIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		MenuUIPartController menu = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<MenuUIPartController>();
		Transform contents = menu.ContentsRoot;
		string[] shown = new string[contents.childCount];
		for (int tab = 0; tab < shown.Length; tab++) {
			Assert.Equal(tab, menu.TabIndex);
			shown[tab] = string.Join(",", Enumerable.Range(0, contents.childCount).Select(i => contents.GetChild(i)).Where(page => page.gameObject.activeSelf).Select(page => page.name));
			Play.Press(KeyCode.E);
			Play.Frames(20);	// the tab row scrolls a quarter second
		}
		Assert.Equal(new[] { "Map", "Status", "Animals1", "Animals2", "Villagers", "Helpers", "Quests", "Important", "Calendar", "Achievements", "System" }, shown);
		Assert.Equal(0, menu.TabIndex);		// round again to the map
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300), "the menu did not close");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AStampReachedOnTheFarmIsLoggedAndStoredInSteam()
	{
		Isolated.Run(typeof(MenuTests), nameof(AchievementIn));
	}

	private static void AchievementIn()
	{
		Play.StartOnFarm();
		Assert.Empty(Steamworks.SteamUserStats.GetStoredAchievementsForTest());
		Assert.True(User.TryAddItemToInventory(Define.Item.ID_DOKODEMO_DOOR, 0, 1));	// a secret tool got
		Play.Press(KeyCode.M);		// the checks run again when the farm is free after the menu
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Play.Frames(30);
		Assert.True(User.GetAchievementModel(48).IsClear);
		Assert.Equal(new[] { "48" }, Steamworks.SteamUserStats.GetStoredAchievementsForTest());
		Assert.Contains("Stamp: Get the anywhere door", UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentsInChildren<Text>().Select(text => text.text));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheBulletinBoardShowsTheSayingOfTheDayAndTheSeasonsFestival()
	{
		Isolated.Run(typeof(MenuTests), nameof(BulletinBoardIn));
	}

	private static void BulletinBoardIn()
	{
		Play.StartOnFarm();
		WalkUntilFacing<BulletinBoardCommand>(KeyCode.D);	// the board down the right of the start
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.BulletinBoard, 2);
		UIController board = UI.GetUIController(Define.UI.TypeEnum.BulletinBoard);
		string[] texts = board.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		Assert.Contains(texts, text => text.StartsWith("A little work") || text.StartsWith("Plants love") || text.StartsWith("Say hello") || text.StartsWith("Rest well"));
		BulletinBoardEventCardUIPartController card = Assert.Single(board.GetComponentsInChildren<BulletinBoardEventCardUIPartController>());
		Assert.Equal("Cooking Contest", card.transform.Find("Name").GetComponent<Text>().text);	// spring 25th, the festival of spring
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300), "the board did not close");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void UsingTheStaminaBraceletStopsStaminaUseForTwoHours()
	{
		Isolated.Run(typeof(MenuTests), nameof(ConsumableGadgetIn));
	}

	private static void ConsumableGadgetIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_KERONPAS, 0, 1));	// in hand
		Play.Press(KeyCode.Space);	// use it
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600));
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_KERONPAS));
		UsingGadgetModel used = User.GetUsingGadget(Define.Item.ID_KERONPAS);
		Assert.NotNull(used);
		Assert.False(User.Player.Stamina.CanConsume);
		UIController top = UI.GetUIController(Define.UI.TypeEnum.FarmTop);
		Assert.Equal("02:00", top.GetComponentInChildren<StatusInfoUIPartController>().GetComponentInChildren<Text>().text);	// its time left
		int ends_at = (used.UsedTime.Hour + 2) * 60 + used.UsedTime.Minute;
		Assert.True(Play.RunUntil(() => User.GetUsingGadget(Define.Item.ID_KERONPAS) == null, 10000), "the bracelet never wore off");
		Assert.Equal(ends_at, User.Time.Hour * 60 + User.Time.Minute);
		Assert.True(User.Player.Stamina.CanConsume);
		Play.Frames(2);
		Assert.Null(top.GetComponentInChildren<StatusInfoUIPartController>());
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>Walks with the key held until the player faces an object offering a T.</summary>
	private static void WalkUntilFacing<T>(KeyCode key)
	{
		ICollisionDetector detector = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().CollisionDetector;
		Input.PressKey(key);
		bool found = Play.RunUntil(() => detector.CollidedObjects() != null && detector.CollidedObjects().Any(holder => holder.Commands != null && holder.Commands.OfType<T>().Any()), 300);
		Input.ReleaseKey(key);
		Assert.True(found, "walked past every " + typeof(T).Name);
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 60));
	}

	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }
}
