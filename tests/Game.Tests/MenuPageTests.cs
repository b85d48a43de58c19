/*
 * Each public fact passes the name of one private static body to Isolated.Run, which invokes that
 * body inside a fresh load context, so every body starts from new static state. A body starts a
 * farm through Play, opens the menu with M, steps to a page with Q (back) or E (forward) and waits
 * frames for the tab row to settle, scrolls with the arrow keys or a wheel event, then reads the
 * Text components under that page's controller. The last check in each body is that
 * EngineLoop.Exceptions stayed empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the farm menu's pages show: the mini map, the helper list, the stamp and villager lists
/// to their ends, opened with the menu key from a loaded farm.
/// </summary>
public class MenuPageTests
{
	[Fact]
	public void TheStampListScrollsDownToTheEventsCard()
	{
		// Run looks the method up with static binding flags, so the body must stay static; nameof
		// keeps the name in step with a rename.
		Isolated.Run(typeof(MenuPageTests), nameof(StampListIn));
	}

	private static void StampListIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Play.Press(KeyCode.Q);	// back round from the map to the system page
		Play.Frames(20);
		Play.Press(KeyCode.Q);	// the stamps
		Play.Frames(20);
		// The List transform is taken once and read after scrolling; GetComponentsInChildren
		// without arguments skips inactive objects, so only the texts on screen are compared.
		Transform list = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<AchievementListMenuUIPartController>().transform.Find("List");
		// Sixteen frames after each press let one scroll finish before the next press starts
		// another.
		for (int i = 0; i < 62; i++) {
			Play.Press(KeyCode.DownArrow);
			Play.Frames(16);	// a quarter second's scroll
		}
		string[] shown = list.GetComponentsInChildren<Text>().Select(text => text.text).ToArray();
		Assert.Contains("Events", shown);	// the last card, 56-61
		Assert.Contains("Event seen: 10000014", shown);
		Assert.DoesNotContain("Villagers", shown);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHelperPageListsTheFiveHelpers()
	{
		Isolated.Run(typeof(MenuPageTests), nameof(HelperListIn));
	}

	private static void HelperListIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// With the tab order Map, Status, Animals1, Animals2, Villagers, Helpers, five presses of
		// E from the map land on tab 5, the helpers.
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.E);	// on to the helpers
			Play.Frames(20);
		}
		HelperListMenuUIPartController page = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<HelperListMenuUIPartController>();
		// GetComponentsInChildren returns the rows in hierarchy order, so the Assert.Equal below
		// checks the order of the helpers as well as their names.
		string[] names = page.GetComponentsInChildren<HelperListItemController>().Select(row => row.transform.Find("Name").GetComponent<Text>().text).ToArray();
		Assert.Equal(new[] { "Red Helper", "Blue Helper", "Green Helper", "Yellow Helper", "White Helper" }, names);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMiniMapNamesTheAreasAndShowsTheVillagersInTown()
	{
		Isolated.Run(typeof(MenuPageTests), nameof(MiniMapIn));
	}

	private static void MiniMapIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Transform map = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<MiniMapMenuUIPartController>().transform;
		Assert.Equal("Farm", map.Find("Names/1").GetComponentInChildren<Text>().text);
		Assert.Equal("Town", map.Find("Names/2").GetComponentInChildren<Text>().text);
		string[] farm = Shown(map.Find("Areas/1"));
		string[] town = Shown(map.Find("Areas/2"));
		Assert.Equal(new[] { "character_201041000" }, farm);	// the player
		Assert.Equal(30, town.Length);	// every villager is in town at six
		Assert.Contains("character_201041010", town);	// Anna
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheVillagerListScrollsDownToTheWildAnimals()
	{
		Isolated.Run(typeof(MenuPageTests), nameof(VillagerListIn));
	}

	private static void VillagerListIn()
	{
		Play.StartOnFarm();
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// Four presses of E from the map land on tab 4, the villagers.
		for (int i = 0; i < 4; i++) {
			Play.Press(KeyCode.E);	// on to the villagers
			Play.Frames(20);
		}
		Transform list = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<VillagerListMenuUIPartController>().transform.Find("List");
		for (int i = 0; i < 32; i++) {
			Play.Press(KeyCode.DownArrow);
			Play.Frames(16);
		}
		Assert.Contains("Wild animals", list.GetComponentsInChildren<Text>().Select(text => text.text));	// the last header, after the thirty villagers
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheAnimalPageScrollsWithTheMouseWheel()
	{
		Isolated.Run(typeof(MenuPageTests), nameof(AnimalListWheelIn));
	}

	private static void AnimalListWheelIn()
	{
		AnimalTests.StartWith(user => {
			for (int i = 0; i < 7; i++) {	// a row more than the page shows
				user.AddAnimal(110);
			}
		});
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// Two presses of E from the map land on tab 2, Animals1.
		for (int i = 0; i < 2; i++) {
			Play.Press(KeyCode.E);	// on to the first animal page, which has no cursor
			Play.Frames(20);
		}
		UITableViewController list = UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<AnimalListMenuUIPartController>().GetComponentInChildren<UITableViewController>();
		// The wheel event is sent straight to the table view through ExecuteEvents, so no pointer
		// position or raycast is needed; a negative y in scrollDelta scrolls down.
		PointerEventData wheel = new PointerEventData(EventSystem.current);
		wheel.scrollDelta = new Vector2(0f, -2f);	// two notches down
		ExecuteEvents.Execute<IScrollHandler>(list.gameObject, wheel, (handler, data) => handler.OnScroll((PointerEventData)data));
		Play.Frames(2);
		Assert.Equal(2, list.GetNearIndex());
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	/// <summary>
	/// Lists the character icons visible in one mini-map area: an icon counts when it has no
	/// CanvasGroup beneath it or that group's alpha is exactly 1, so faded icons are left out.
	/// Names come from the icon Image's sprite with "(Clone)" removed, so a copied sprite compares
	/// equal to its asset name.
	/// </summary>
	private static string[] Shown(Transform area)
	{
		return area.GetComponentsInChildren<MiniMapCharacterIconUIPartController>().Where(icon => icon.GetComponentInChildren<CanvasGroup>() == null || icon.GetComponentInChildren<CanvasGroup>().alpha == 1).Select(icon => icon.GetComponentInChildren<Image>().sprite.name.Replace("(Clone)", "")).ToArray();
	}
}
