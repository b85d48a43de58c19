/*
 * Each test seeds the saved user inside StartOnFarm's callback with finished events or clock
 * advances, then plays the game by key presses and frame waits. An event scene, closing picture,
 * credits or movie plays and control comes back to the farm. Play.Read takes talk lines in order,
 * so the asserted texts must follow the event's script line by line. Afterwards the User, UI and
 * Scene accessors read the live singletons to check map, position, finished-event flags, inventory
 * and save files. Every test ends by requiring that the engine loop caught no exceptions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Events beyond the opening: a map event queued on entering the farmhouse plays its talk in the
/// Event scene and returns to the farm, and the rules that queue it.
/// </summary>
public class EventTests
{
	[Fact]
	public void AnEveningVisitorOnEnteringTheFarmhouseTalksGivesAGiftOnYesAndTheFarmGoesOnInside()
	{
		// Isolated.Run is given the class and the method's name, so each body is a private static
		// method found by name; nameof keeps the two in step.
		Isolated.Run(typeof(EventTests), nameof(MapEventIn));
	}

	private static void MapEventIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(10000001);	// past the opening
			// The clock starts at 6:00 here, so eleven hours bring it to 17:00.
			user.Time.AdvanceHours(11);				// 17:00
		});
		Input.PressKey(KeyCode.W);	// up the farm to the farmhouse door
		// W stays held while up to 200 frames run, until entering the door switches to the Event
		// scene; the key is released only after.
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 200), "entering the farmhouse queued no event");
		Input.ReleaseKey(KeyCode.W);
		Play.Read("Good evening! I saw your light on.", Define.UI.TypeEnum.EventTalk);
		Play.Read("Welcome to the valley. Come and see us in town!", Define.UI.TypeEnum.EventTalk);
		Play.Read("May I leave you a housewarming gift?", Define.UI.TypeEnum.EventTalk);
		// Both checks are needed so that the press is sent only once the choice window exists and
		// the UI accepts input.
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow) != null && UI.CanInput(), 300), "no choice");
		Play.Press(KeyCode.Space);	// yes, please
		Play.Read("Here you are: potatoes from my garden.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.EventImage) != null
			&& UI.GetUIController(Define.UI.TypeEnum.EventImage).GetComponentsInChildren<Text>().Any(text => text.text == "That night the farmhouse felt a little less empty."), 600), "no closing picture");
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the farm");
		// 12000 is the map FarmTests waits for on entering the farmhouse door, so the live event
		// hands the player back indoors at the fixed spot asserted next.
		Assert.Equal(12000, User.CurrentMapId);
		Assert.Equal(new Vector3(48, 0, 53.5f), Object.FindObjectOfType<FarmPlayerController>().transform.position);
		// 10000009 is the visit's finished flag, the same one MemoirsIn registers as already seen.
		Assert.True(User.FinishedEvent.CheckEventFinished(10000009));
		// The yes choice adds three potatoes; MemoirsIn checks that the same id stays at zero on a
		// replay.
		Assert.Equal(3, User.Inventory.GetItemCount(3000101));	// the potatoes
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMemoirsReplayTheVisitWithoutItsGiftAndComeBackToTheAlbum()
	{
		Isolated.Run(typeof(EventTests), nameof(MemoirsIn));
	}

	private static void MemoirsIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(10000001);
			user.FinishedEvent.Register(10000009);	// the visitor came before
			user.Player.Position = new Vector3(37.5f, 0, 2);	// by the album
		});
		// From the spot set above, the player walks toward (39, 0, 2) until a MemoirsCommand
		// holder is in front.
		Play.WalkUntilFacing<MemoirsCommand>(new Vector3(39, 0, 2));
		// The position is kept so the end can prove the replay leaves the player where they stood.
		Vector3 at = Object.FindObjectOfType<FarmPlayerController>().transform.position;
		Play.Press(KeyCode.Space);
		Play.Read("Memories come back...");
		Play.WaitFor(Define.UI.TypeEnum.EventList, 2);
		Play.Press(KeyCode.Space);	// A Visitor
		Play.Read("Good evening! I saw your light on.", Define.UI.TypeEnum.EventTalk);
		Play.Read("Welcome to the valley. Come and see us in town!", Define.UI.TypeEnum.EventTalk);
		Play.Read("May I leave you a housewarming gift?", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow) != null && UI.CanInput(), 300), "no choice");
		Play.Press(KeyCode.Space);	// yes, but a replay gives nothing
		Play.Read("Here you are: potatoes from my garden.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.EventImage) != null && UI.CanInput(), 600));
		Play.Frames(120);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.EventList, 2);	// back at the album
		// Unlike the live visit, the replay keeps the farm map and the stored position and gives
		// no potatoes.
		Assert.Equal(Define.Map.ID_FARM, User.CurrentMapId);
		Assert.Equal(at, Object.FindObjectOfType<FarmPlayerController>().transform.position);
		Assert.Equal(0, User.Inventory.GetItemCount(3000101));
		Play.Press(KeyCode.Escape);
		// After Escape closes the album, the farm must be free with a single screen left on the
		// stack.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1, 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCookingContestIsHeldOnSpring14thUntilFour()
	{
		Isolated.Run(typeof(EventTests), nameof(CarnivalIn));
	}

	private static void CarnivalIn()
	{
		Play.StartOnFarm(user => {
			user.Time.AdvanceDays(13);
			user.Time.AdvanceHours(9);
			// From 6:00 on day 1, thirteen days and 9 h 55 min give day 14 at 15:55, five game
			// minutes before the end awaited below.
			user.Time.AdvanceMinutes(55);	// 15:55
		});
		Assert.Equal(14, User.Time.Day);
		Assert.Equal(1, User.Farm.HoldCarnivalData.Id);
		Assert.Equal(Define.Carnival.StateEnum.Held, User.Farm.CarnivalState);
		// HoldCarnivalData turning null marks the contest over; the hour check then confirms it
		// ended at 16 and not earlier.
		Assert.True(Play.RunUntil(() => User.Farm.HoldCarnivalData == null, 600), "the contest did not end at 16:00");
		Assert.Equal(16, User.Time.Hour);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheYearsEndRollsTheCreditsThenSavesTheGameAsCleared()
	{
		Isolated.Run(typeof(EventTests), nameof(EndRollIn));
	}

	private static void EndRollIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(10000001);
			user.Time.AdvanceDays(119);		// winter 30
			user.Time.AdvanceHours(11);
			// Day 1 plus 119 days is day 120, and 6:00 plus 11 h 59 min is 17:59, one game minute
			// before the evening.
			user.Time.AdvanceMinutes(59);	// 17:59, on the farm when the evening comes
		});
		EndRollUIPartController roll = null;
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.EndRoll) != null
			&& (roll = UI.GetUIController(Define.UI.TypeEnum.EndRoll).GetComponentInChildren<EndRollUIPartController>()) != null, 600), "the year's end rolled no credits");
		// This block of credits, size tags included, must show within 60 frames of the roll
		// appearing.
		Assert.True(Play.RunUntil(() => roll.GetComponentsInChildren<Text>().Any(text => text.text == "<size=16>Farm</size>\nEveryone in the valley\n\n<size=16>Animals</size>\nThe barn and the coop"), 60));
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.EndRoll) == null, 1200), "the roll did not end");
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 2);	// save?
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Save, 2);
		Play.Press(KeyCode.Space);	// Save1
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		// An overwrite prompt follows because Save1 is not empty.
		Play.Press(KeyCode.Space);	// overwrite
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the farm");
		SaveTitleModel title;
		// The title file is read back from disk, so the cleared flags checked next are the saved
		// ones.
		Assert.Equal(SaveDataManager.Result.Success, SingletonMonoBehaviour<SaveDataManager>.Instance.Load(out title, Define.System.Save.TITLE_FILE_NAME));
		Assert.True(title.IsAfterGameCleared);
		Assert.True(title.IsGameCleareds[(int)Define.System.Save.SlotEnum.Save1]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheNewYearPlaysTheMovieAndGoesBackToTheFarm()
	{
		Isolated.Run(typeof(EventTests), nameof(MovieIn));
	}

	private static void MovieIn()
	{
		Play.StartOnFarm(user => {
			user.FinishedEvent.Register(10000001);
			user.FinishedEvent.Register(10000010);	// the year's end is over; spring 1 again
		});
		UnityEngine.Video.VideoPlayer video = null;
		// video is captured inside the wait so the checks below inspect the player that was found
		// playing.
		Assert.True(Play.RunUntil(() => (video = Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>()) != null && video.isPlaying, 900), "no movie played");
		Assert.Equal(Define.Scene.NameEnum.Movie, Scene);
		Assert.EndsWith("/Movie/movie_000.mp4", video.url);
		// The URL is also checked as a path to a file that exists on disk.
		Assert.True(System.IO.File.Exists(video.url));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 900), "the movie did not return to the farm");
		// 10000011 must be finished once the farm is free again.
		Assert.True(User.FinishedEvent.CheckEventFinished(10000011));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	/// <summary>
	/// Like User and Scene, this accessor reads its singleton on every use instead of holding a
	/// reference.
	/// </summary>
	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	private static Define.Scene.NameEnum Scene { get { return SingletonMonoBehaviour<SceneManager>.Instance.Scene; } }
}
