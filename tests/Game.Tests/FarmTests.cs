/*
 * A test starts on a loaded farm, changes money, inventory or the clock, then saves through the
 * menu or by sleeping and reads the written files back through SaveDataManager. Minutes flattens a
 * TimeModel into one number so times compare in a single assertion. Inventory flattens the bag
 * into an ordered string. SavedUser and SaveTitle load a slot or the title file and fail the test
 * unless the load succeeds. EmptySlotIn is the only test that starts at the title and writes the
 * save itself before pressing.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The farm reached as the game's Load reaches it: a slot file written by the game's own
/// UserManager from a new game (tutorial over), loaded from the title. Then the farm's menu save,
/// return to title and load, and sleeping in the farmhouse bed to the next morning.
/// </summary>
public class FarmTests
{
	[Fact]
	public void LoadedFarmIsPlayableWithThePlayerOnTheFarmAndTheClockRunning()
	{
		Isolated.Run(typeof(FarmTests), nameof(FarmIsPlayableIn));
	}

	private static void FarmIsPlayableIn()
	{
		Play.StartOnFarm();
		Assert.IsType<FarmFreeState>(Play.FarmState());
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Assert.NotNull(player.UnitController);
		Assert.Equal(Define.Map.ID_FARM, User.CurrentMapId);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapLoader>().CurrentMapObject.transform.Find("pre_bg_10000"));

		int minutes = Minutes(User.Time);
		// Over these 125 frames the clock must gain exactly two game minutes.
		Play.Frames(125);	// a game minute a second
		Assert.Equal(minutes + 2, Minutes(User.Time));
		Text clock = UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentInChildren<CurrentTimeUIPartController>().GetComponentInChildren<Text>();
		// The FarmTop clock must end with the model's time padded to two digits, so 8:05 shows as
		// 08:05.
		Assert.EndsWith(string.Format("{0:00}:{1:00}", User.Time.Hour, User.Time.Minute), clock.text);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SaveFromTheMenuThenReturnToTitleAndLoadGivesBackMoneyTimeAndInventory()
	{
		Isolated.Run(typeof(FarmTests), nameof(SaveAndLoadIn));
	}

	private static void SaveAndLoadIn()
	{
		Play.StartOnFarm();
		User.Player.AddMoney(1234);
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_WEED, 1, 5));
		Play.Frames(90);
		// The title file's Save1 farm time is read before saving, so the later check can see the
		// menu save rewrite it.
		string saved_at_start = SaveTitle().FarmTimes[(int)Define.System.Save.SlotEnum.Save1];

		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Play.Press(KeyCode.Q);		// from the first tab round to the last, System
		Assert.Equal("Save and load", UI.GetUIController(Define.UI.TypeEnum.Menu).GetComponentInChildren<SystemMenuUIPartController>().GetComponentInChildren<Text>().text);
		Play.Press(KeyCode.Space);	// Save
		Play.WaitFor(Define.UI.TypeEnum.Save, 3);
		Play.Press(KeyCode.Space);	// the last slot used, Save1
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 4);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		// Money, time and bag are captured after the save closes, as the values the load must give
		// back.
		int money = User.Player.Money;
		int minutes = Minutes(User.Time);
		string inventory = Inventory(User);
		// This holds only if no game minute passes between writing the slot and this read.
		Assert.Equal(minutes, Minutes(SavedUser("SaveData1").Time));
		Assert.NotEqual(saved_at_start, SaveTitle().FarmTimes[(int)Define.System.Save.SlotEnum.Save1]);

		// One coin is added after the save, so getting the older sum back after the load shows the
		// data came from the file.
		User.Player.AddMoney(1);
		// Two steps down from Save reach Return to title.
		Play.Press(KeyCode.S);
		Play.Press(KeyCode.S);
		Play.Press(KeyCode.Space);	// Return to title
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(Define.Scene.NameEnum.Title, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		// The farm's root object must be gone once the title is up.
		Assert.Null(GameObject.Find("FarmContents(Clone)"));

		Play.LoadFromTitle();
		Assert.Equal(money, User.Player.Money);
		Assert.Equal(minutes, Minutes(User.Time));
		Assert.Equal(inventory, Inventory(User));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SleepingInTheFarmhouseBedWakesNextMorningAndQuickSaves()
	{
		Isolated.Run(typeof(FarmTests), nameof(SleepIn));
	}

	private static void SleepIn()
	{
		Play.StartOnFarm();
		Input.PressKey(KeyCode.W);	// up the farm to the farmhouse door
		Assert.True(Play.RunUntil(() => User.CurrentMapId == 12000, 120), "the door did not lead into the farmhouse");
		Input.ReleaseKey(KeyCode.W);
		// The wait covers the free state and both input checks, so the next Space reaches the bed.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);	// the bed's sleep command
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// sleep until morning
		string quick = Path.Combine(Play.SaveFolder, "QuickSaveData.json");
		// Waking writes QuickSaveData.json, and the night must end within 1200 frames.
		Assert.True(Play.RunUntil(() => File.Exists(quick), 1200), "no quick save on waking");
		TimeModel woke = SavedUser("QuickSaveData").Time;
		// The quick save must hold day 2, the morning hour and minute 0.
		Assert.Equal(new[] { 2, Define.Time.MORNING, 0 }, new[] { woke.Day, woke.Hour, woke.Minute });

		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);	// up again
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnEmptySlotCannotBeLoaded()
	{
		Isolated.Run(typeof(FarmTests), nameof(EmptySlotIn));
	}

	private static void EmptySlotIn()
	{
		Play.Start();
		// With the save written, the list starts on Save1 and Save2 stays empty, as the next
		// checks assert.
		Play.WriteSave();
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Save, 2);
		Play.Press(KeyCode.DownArrow);	// Save1 -> Save2, empty
		SaveListUIPartController list = UI.GetUIController(Define.UI.TypeEnum.Save).GetComponentInChildren<SaveListUIPartController>();
		Assert.Equal(Define.System.Save.SlotEnum.Save2, list.GetCurrentSaveSlot());
		Assert.Equal("Empty", list.transform.Find("Save2/Name").GetComponent<Text>().text);
		Play.Press(KeyCode.Space);
		// Ten frames after pressing on the empty slot, no dialog may have opened and the scene
		// must still be the title.
		Play.Frames(10);
		Assert.Null(UI.GetUIController(Define.UI.TypeEnum.TextDialog));
		Assert.Equal(Define.Scene.NameEnum.Title, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	private static int Minutes(TimeModel time)
	{
		// Day 2 at 06:30 gives ((2 * 24) + 6) * 60 + 30 = 3270.
		return ((time.Day * 24) + time.Hour) * 60 + time.Minute;
	}

	private static string Inventory(UserModel user)
	{
		// Each non-null slot becomes id x count in slot order, such as 3000101x2; empty slots are
		// skipped, so the string depends on the order of the stacks.
		return string.Join(",", user.Inventory.Slots.Where(item => item != null).Select(item => item.Id + "x" + item.Count));
	}

	private static UserModel SavedUser(string file)
	{
		UserModel user;
		// The file is named without the .json that the sleep test checks on disk.
		Assert.Equal(SaveDataManager.Result.Success, SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out user, file));
		return user;
	}

	private static SaveTitleModel SaveTitle()
	{
		SaveTitleModel title;
		// The title file carries the per-slot data read by the tests, such as FarmTimes and the
		// cleared flags.
		Assert.Equal(SaveDataManager.Result.Success, SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out title, Define.System.Save.TITLE_FILE_NAME));
		return title;
	}
}
