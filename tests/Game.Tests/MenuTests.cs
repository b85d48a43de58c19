/*
 * Each fact runs one private static body through Isolated.Run so that singletons and loaded data
 * start fresh, and that body plays the game through Play key presses and frame waits. The UI and
 * User properties fetch the UIManager and UserManager singletons on every access, and Texts
 * gathers the active Text strings of one open UI. Some bodies hand StartOnFarm a callback that
 * receives the user model, in which they add items, register finished events or place the player.
 * After each step a body waits with WaitFor or RunUntil until the expected UI or farm state
 * appears, and it finally asserts that EngineLoop.Exceptions is empty.
 */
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
		// There is one slot for each child of ContentsRoot, so the loop presses E once per page;
		// the eleven expected entries require eleven children.
		string[] shown = new string[contents.childCount];
		for (int tab = 0; tab < shown.Length; tab++) {
			Assert.Equal(tab, menu.TabIndex);
			// Single throws when no tab, or more than one, is active, so this step also checks
			// that exactly one label is highlighted.
			TabController label = menu.GetComponentsInChildren<TabController>().Single(cell => cell.IsActive());
			// Each entry joins the names of the active pages with commas, then adds a colon and
			// the label's text. "Map:Map" means only the Map page is active and the label reads
			// Map; both animal pages carry the label Animals.
			shown[tab] = string.Join(",", Enumerable.Range(0, contents.childCount).Select(i => contents.GetChild(i)).Where(page => page.gameObject.activeSelf).Select(page => page.name)) + ":" + label.transform.Find("Text").GetComponent<Text>().text;
			Play.Press(KeyCode.E);
			Play.Frames(20);	// the tab row scrolls a quarter second
		}
		Assert.Equal(new[] { "Map:Map", "Status:Status", "Animals1:Animals", "Animals2:Animals", "Villagers:Villagers", "Helpers:Helpers", "Quests:Quests", "Important:Important", "Calendar:Calendar", "Achievements:Stamps", "System:System" }, shown);
		// After eleven presses on eleven pages, the index has wrapped back to 0.
		Assert.Equal(0, menu.TabIndex);		// round again to the map
		Play.Press(KeyCode.Escape);
		// RunUntil returns false when the condition is still unmet after the frame limit; a stack
		// count of 1 means the menu is no longer stacked on top.
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300), "the menu did not close");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCalendarTellsOfTheCookingContestOnItsDay()
	{
		Isolated.Run(typeof(MenuTests), nameof(CalendarIn));
	}

	private static void CalendarIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// Going back from the map, the tabs are System, Achievements, then Calendar, which is tab
		// 8.
		for (int i = 0; i < 3; i++) {
			Play.Press(KeyCode.Q);	// back round from the map to the calendar
			Play.Frames(20);
		}
		Assert.True(UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<CalendarMenuUIPartController>() != null);
		Play.Press(KeyCode.DownArrow);	// spring 1 -> 8
		Play.Press(KeyCode.DownArrow);	// -> 15
		Play.Press(KeyCode.LeftArrow);	// -> 14
		// Space opens the dialog for the selected day, spring 14.
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.CalenderDialog, 3);
		string[] dialog = Texts(Define.UI.TypeEnum.CalenderDialog);
		Assert.Contains("Cooking Contest", dialog);
		Assert.Contains("Bring your best dish to the town square.", dialog);
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMenuReopensOnItsLastTabAndTheBagKeyOpensTheBagInItsPlace()
	{
		Isolated.Run(typeof(MenuTests), nameof(MenuRulesIn));
	}

	private static void MenuRulesIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// Two presses of E bring the menu to tab 2, which the reopened menu is expected to
		// remember.
		Play.Press(KeyCode.E);
		Play.Frames(20);
		Play.Press(KeyCode.E);
		Play.Frames(20);
		Play.Press(KeyCode.M);		// the menu key closes it too
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300));
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Assert.Equal(2, UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<MenuUIPartController>().TabIndex);
		Play.Press(KeyCode.Tab);	// the bag
		Play.WaitFor(Define.UI.TypeEnum.Inventory, 2);
		// A null Menu controller shows that the bag replaced the menu instead of opening on top of
		// it.
		Assert.Null(UI.GetUIController(Define.UI.TypeEnum.Menu));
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
		// The stored list starts empty only because the isolated run gives this test its own copy
		// of the stub's state.
		Assert.Empty(Steamworks.SteamUserStats.GetStoredAchievementsForTest());
		Assert.True(User.TryAddItemToInventory(Define.Item.ID_DOKODEMO_DOOR, 0, 1));	// a secret tool got
		Play.Press(KeyCode.M);		// the checks run again when the farm is free after the menu
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		// The extra frames give the stamp's log line time to appear on the farm's top UI.
		Play.Frames(30);
		Assert.True(User.GetAchievementModel(48).IsClear);
		// The exact array checks that "48" is the only achievement stored, not merely that it is
		// present.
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
		Play.WalkUntilFacing<BulletinBoardCommand>(new Vector3(22, 0, 4));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.BulletinBoard, 2);
		UIController board = UI.GetUIController(Define.UI.TypeEnum.BulletinBoard);
		string[] texts = board.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		// Any of four openings is accepted, because which saying appears depends on the day.
		Assert.Contains(texts, text => text.StartsWith("A little work") || text.StartsWith("Plants love") || text.StartsWith("Say hello") || text.StartsWith("Rest well"));
		BulletinBoardEventCardUIPartController card = Assert.Single(board.GetComponentsInChildren<BulletinBoardEventCardUIPartController>());
		Assert.Equal("Cooking Contest", card.transform.Find("Name").GetComponent<Text>().text);	// spring 14th, the festival of spring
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
		// Straight after use, the status info shows the full two hours that remain.
		Assert.Equal("02:00", top.GetComponentInChildren<StatusInfoUIPartController>().GetComponentInChildren<Text>().text);	// its time left
		// Minutes since midnight at which the bracelet should end: used at 6:30, this gives (6 +
		// 2) * 60 + 30 = 510, which is 8:30.
		int ends_at = (used.UsedTime.Hour + 2) * 60 + used.UsedTime.Minute;
		Assert.True(Play.RunUntil(() => User.GetUsingGadget(Define.Item.ID_KERONPAS) == null, 10000), "the bracelet never wore off");
		// The clock is read on the frame when the gadget first clears, so this checks that the
		// effect lasted exactly two hours.
		Assert.Equal(ends_at, User.Time.Hour * 60 + User.Time.Minute);
		Assert.True(User.Player.Stamina.CanConsume);
		Play.Frames(2);
		// Two frames give the status part time to be removed once the effect is over.
		Assert.Null(top.GetComponentInChildren<StatusInfoUIPartController>());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheUpsideOilTurnsTheViewUpsideDown()
	{
		Isolated.Run(typeof(MenuTests), nameof(UpsideOilIn));
	}

	private static void UpsideOilIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_INVERT_OIL, 0, 1));	// in hand
		// VerticalDirection returns 0 while the value is unset, so NotEqual to -1 accepts both 0
		// and 1.
		Assert.NotEqual(-1f, VerticalDirection());	// the top post effect has rendered, the right way up
		Play.Press(KeyCode.Space);	// use it
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => VerticalDirection() == -1f, 600), "the view was not turned upside down");
		Assert.NotNull(User.GetUsingGadget(Define.Item.ID_INVERT_OIL));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>_VerticalDirection as the main camera's top post effect last set it on its material (0 unset).</summary>
	private static float VerticalDirection()
	{
		const System.Reflection.BindingFlags FIELDS = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		// The private field is read by name through reflection; if the name does not match,
		// GetField returns null and the GetValue call then throws.
		Material material = (Material)typeof(TopPostEffectController).GetField("mTopPostEffectMaterial", FIELDS).GetValue(Camera.main.GetComponent<TopPostEffectController>());
		Assert.NotNull(material);
		// Material's float properties sit in a private dictionary keyed by Shader.PropertyToID,
		// which is why the lookup below turns the property name into that ID first.
		System.Collections.Generic.Dictionary<int, float> floats = (System.Collections.Generic.Dictionary<int, float>)typeof(Material).GetField("mFloats", FIELDS).GetValue(material);
		float direction;
		// Gives 0 when the effect has never set the property.
		return floats.TryGetValue(Shader.PropertyToID("_VerticalDirection"), out direction) ? direction : 0f;
	}

	[Fact]
	public void ThePictureBookListsTheBugsAndOpensThePageOfOneCaught()
	{
		Isolated.Run(typeof(MenuTests), nameof(PictureBookIn));
	}

	private static void PictureBookIn()
	{
		Play.StartOnFarm(user => {
			user.BugPicturebookModel.GetItemInfoUpdate(6000100, 3, 4.5f);	// a cicada caught
			user.Player.Position = new Vector3(34, 0, 2);	// by the shelf
		});
		Play.WalkUntilFacing<PictureBookCommand>(new Vector3(36, 0, 2));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Play.Frames(40);		// "What will you do?" typed out
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// bugs
		Play.WaitFor(Define.UI.TypeEnum.PictureBookList, 2);
		string[] list = Texts(Define.UI.TypeEnum.PictureBookList);
		Assert.Contains("Cicada", list);
		Assert.Contains("100%", list);	// the only bug there is
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.PictureBookContents, 3);
		Assert.Contains(Texts(Define.UI.TypeEnum.PictureBookContents), text => text.StartsWith("A bug that sings on the trees."));
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.PictureBookList, 2);
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300), "the book did not close");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheGalleryFromThePictureBookShowsThePicturesOfTheOpening()
	{
		Isolated.Run(typeof(MenuTests), nameof(GalleryIn));
	}

	private static void GalleryIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(10000001);	// the opening seen
			user.Player.Position = new Vector3(34, 0, 2);
		});
		Play.WalkUntilFacing<PictureBookCommand>(new Vector3(36, 0, 2));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Play.Frames(40);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		// The four downs move the cursor past the four books onto the gallery choice.
		for (int i = 0; i < 4; i++) {
			Play.Press(KeyCode.DownArrow);	// past the four books
		}
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.GalleryList, 2);
		// The count takes the form seen/total, with the total being the number of thumbnail IDs.
		Assert.Contains("3/" + Define.Sprite.Gallery.GALLERY_THUMBNAIL_IDS.Length, Texts(Define.UI.TypeEnum.GalleryList));	// the opening's three
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Gallery, 3);
		Assert.Equal("EventImage_1000", UI.GetUIController(Define.UI.TypeEnum.Gallery).GetComponentInChildren<GalleryPanelUIPartController>().GetComponent<RawImage>().texture.name);
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.GalleryList, 2);
		Play.Press(KeyCode.Escape);
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && Play.FarmState() is FarmFreeState, 300), "the gallery did not close");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSignReadsItsLinesAndTheDailySignTheSayingOfTheWeekday()
	{
		Isolated.Run(typeof(MenuTests), nameof(SignsIn));
	}

	private static void SignsIn()
	{
		Play.StartOnFarm(user => user.Player.Position = new Vector3(40.5f, 0, 2));	// between the album and the sign
		Play.WalkUntilFacing<LookSignCommand>(new Vector3(42, 0, 2));
		Play.Press(KeyCode.Space);
		Play.Read("East field. Keep the gate shut, please.");
		Play.Read("The valley road: town to the south.");
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 300));
		// The day is checked to be Sunday, so the saying expected from the daily sign below is the
		// one for that weekday.
		Assert.Equal(Define.Time.DayOfWeek.Sunday, User.Time.DayOfWeek);
		ICollisionDetector detector = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().CollisionDetector;
		// CollidedObjects is checked for null before it is filtered, and walking stops as soon as
		// the detector touches a DailySignController.
		Play.WalkUntil(new Vector3(45, 0, 2), () => detector.CollidedObjects() != null && detector.CollidedObjects().OfType<DailySignController>().Any());	// on to the daily sign
		Play.Press(KeyCode.Space);
		Play.Read("A little work every day goes a long way.");
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BrushingAnOldStoneFindsItsLithographOnce()
	{
		Isolated.Run(typeof(MenuTests), nameof(LithographIn));
	}

	private static void LithographIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(20010002);	// told of the old stones
			user.Inventory.TryAddItem(Define.Item.ID_BRUSH, 0, 1);
			user.Player.Position = new Vector3(46.5f, 0, 2);
		});
		Play.WalkUntilFacing<GetLithographyCommand>(new Vector3(48, 0, 2));
		Play.Press(KeyCode.Escape);	// the B button
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Play.Frames(60);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 300));
		Assert.True(User.IsGotLithography(1));
		Assert.Equal(1, User.ImportantItemSlots.GetItemCount(Define.Item.ID_LITHOGRAPHY));
		// The first command of the stone is no longer valid, so the lithograph can only be found
		// once.
		Assert.False(GameObject.Find("Lithograph_1").GetComponent<GetLithographyController>().Commands[0].IsValid());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheStoneHatGoesOnUntilTakenOff()
	{
		Isolated.Run(typeof(MenuTests), nameof(ToolGadgetIn));
	}

	private static void ToolGadgetIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_STONE_HAT, 0, 1));	// in hand
		Play.Press(KeyCode.Space);	// put it on
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		// A tool gadget puts the farm into FarmUsingGadgetState until the player takes it off.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmUsingGadgetState, 600));
		Assert.Equal(Define.Item.ID_STONE_HAT, User.GetUsingToolGadget().ItemId);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<StoneHatController>());
		Play.Press(KeyCode.Escape);	// take it off
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Null(User.GetUsingToolGadget());
		// Taking the hat off leaves it in the inventory, so the count stays 1.
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_STONE_HAT));	// a tool, kept
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheAnywhereDoorInTheFarmhouseTakesThePlayerToTown()
	{
		Isolated.Run(typeof(MenuTests), nameof(AnywhereDoorIn));
	}

	private static void AnywhereDoorIn()
	{
		Play.StartOnFarm(user => {
			Assert.True(user.TryAddItemToInventory(Define.Item.ID_DOKODEMO_DOOR, 0, 1));
			user.InitDokodemoDoorData();
			user.DokodemoDoor.SetAreaIds(new[] { 1, 2 });	// set up at home (area 1) and in town (2)
		});
		// W is held rather than tapped so the player keeps walking until the map changes to 12000;
		// it is released right after that, so it does not stay held through the later steps.
		Input.PressKey(KeyCode.W);	// into the farmhouse
		Assert.True(Play.RunUntil(() => User.CurrentMapId == 12000, 120));
		Input.ReleaseKey(KeyCode.W);
		// Waiting for both the free state and InputManager input makes sure the next walk is not
		// ignored after the map change.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.WalkUntilFacing<DokodemoDoorCommand>(new Vector3(54, 0, 53.5f));
		Play.Press(KeyCode.Escape);	// the B button opens it
		Play.WaitFor(Define.UI.TypeEnum.DokodemoDoor, 2);
		Play.Press(KeyCode.RightArrow);	// from the farm to the town on the map
		Play.Press(KeyCode.Space);
		// Map 11200 is the town in this test, and the stack count of 1 shows the door's UI has
		// closed.
		Assert.True(Play.RunUntil(() => User.CurrentMapId == 11200 && Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 600), "the door did not lead to town");
		Assert.Equal(new Vector3(138.5f, 0, 14.5f), UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform.position);	// before the town's door
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFullStampCardIsLoggedAndItsRewardGivenTheNextMorning()
	{
		Isolated.Run(typeof(MenuTests), nameof(StampCardIn));
	}

	private static void StampCardIn()
	{
		// These are the six secret tools; adding all of them in the setup is meant to fill card
		// 44.
		int[] secret_tools = { Define.Item.ID_SL_CHIMNEY, Define.Item.ID_SEARCH_STICK, Define.Item.ID_STONE_HAT, Define.Item.ID_DOKODEMO_DOOR, Define.Item.ID_SUPER_GLOVES, Define.Item.ID_WEATHER_BOX };
		Play.StartOnFarm(user => {
			foreach (int tool in secret_tools) {
				Assert.True(user.TryAddItemToInventory(tool, 0, 1));
			}
		});
		AchievementModel card = User.GetAchievementModel(44);	// secret tools, 45-50
		Assert.True(card.IsClear);
		// The card is cleared, but its reward cannot be taken yet; the reward comes the next
		// morning.
		Assert.False(card.CanReward);
		Assert.Contains("44", Steamworks.SteamUserStats.GetStoredAchievementsForTest());
		// The full card is logged after the six single stamps, which is why this wait allows up to
		// 1500 frames.
		Assert.True(Play.RunUntil(() => Texts(Define.UI.TypeEnum.FarmTop).Contains("All stamps: Secret tools"), 1500), "the full card was not logged");	// after the six stamps

		Input.PressKey(KeyCode.W);	// to bed in the farmhouse
		Assert.True(Play.RunUntil(() => User.CurrentMapId == 12000, 120));
		Input.ReleaseKey(KeyCode.W);
		// UI.CanInput is also required here, so the Space that follows reaches the bed and is not
		// swallowed by a UI that is still busy.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// sleep until morning
		// Day 2 with one UI left and input open shows the night is over.
		Assert.True(Play.RunUntil(() => User.Time.Day == 2 && UI.GetUIStackCount() == 1 && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 1500));
		Play.Press(KeyCode.Space);	// up again
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		// The walk ends when the scene turns to Event, which is where the reward scene plays.
		Play.WalkUntil(new Vector3(49, 0, 58), () => SingletonMonoBehaviour<SceneManager>.Instance.Scene == Define.Scene.NameEnum.Event);	// out of the door
		Play.Read("Your stamp card is full: Secret tools!", Define.UI.TypeEnum.EventTalk);
		Play.Read("Here is your reward. Well done!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600));
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_GOODLUCK_MOON));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static string[] Texts(Define.UI.TypeEnum type)
	{
		// GetUIController can return null when that UI is not open, and this call then throws, so
		// it is only called after a WaitFor or inside a RunUntil on an open UI.
		return UI.GetUIController(type).GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
	}

	/// <summary>
	/// The user is fetched anew on every access, so it always belongs to the UserManager of the
	/// current load context.
	/// </summary>
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }
}
