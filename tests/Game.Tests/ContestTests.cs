using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The carnivals' contests and hosts from the player's side: a dish entered at the cooking
/// contest's pot and judged, the host of a minigame carnival offering its tutorial screens and the
/// game, and the villagers' day of lunch, nap and sleep.
/// </summary>
public class ContestTests
{
	private const int DISH = 3300101;	// boiled potato

	[Fact]
	public void ADishPutInTheCookingContestsPotIsJudgedTheWinner()
	{
		Isolated.Run(typeof(ContestTests), nameof(CookingContestIn));
	}

	private static void CookingContestIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(138, 0, 7.5f), 0, u => {	// facing the contest's pot at (138, 0, 9)
			u.Time.AdvanceDays(13);	// spring 14
			u.Time.AdvanceHours(4);	// 10:00
			Assert.True(u.Inventory.TryAddItem(DISH, 0, 1));
		});
		TownTests.Act(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 600), "the dish was not judged");
		Play.Read("The judges taste the entry!", Define.UI.TypeEnum.EventTalk);
		Play.Read("A fine dish! The cooking prize is yours!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the contest did not return to town");
		Assert.Equal(DISH, user.Farm.CarnivalExhibitId);
		Assert.Equal(0, user.Inventory.GetItemCount(DISH));
		Assert.Equal(Define.Carnival.StateEnum.AfterEndEvent, user.Farm.CarnivalState);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheShootingGallerysHostShowsHowToPlayThenStartsTheGame()
	{
		Isolated.Run(typeof(ContestTests), nameof(MiniGameHostIn));
	}

	private static void MiniGameHostIn()
	{
		UserModel user = MiniGameTests.StartFacingTheHost(21);	// winter 21, the shooting gallery
		Assert.True(user.Farm.IsHeldCarnival);
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine("Test your aim at the shooting gallery.");
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// learn how to play
		Play.WaitFor(Define.UI.TypeEnum.MiniGameTutorial, 2);
		MiniGameTutorialPanelUIPartController page = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.MiniGameTutorial).GetComponentInChildren<MiniGameTutorialPanelUIPartController>();
		Assert.Equal("Shooting Gallery", page.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
		Play.Press(KeyCode.Space);	// its one page read, the screens close
		TownTests.WaitForLine("Test your aim at the shooting gallery.");	// back to the host's choice
		Assert.True(user.IsMiniGameTutorialChoice);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Space);	// play
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 600), "the host's start was not played");
		Play.Read("Take aim and shoot!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Shooting && Object.FindObjectOfType<ShootingContentsController>() != null, 1200), "the shooting gallery was not entered");
		Assert.False(user.IsMiniGamePracticeMode);
		Assert.Equal(Define.Carnival.StateEnum.AfterEndEvent, user.Farm.CarnivalState);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AVillagerSitsDownToLunchAtNoonNapsAtOneAndGetsUpAtTwo()
	{
		Isolated.Run(typeof(ContestTests), nameof(VillagersDayIn));
	}

	private static void VillagersDayIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(104, 0, 13.5f), 180, u => {	// facing Anna's street hook (104, 0, 12)
			u.Time.AdvanceMinutes(5 * 60 + 58);	// 11:58
			Assert.True(u.GetNpc(101).TryChangeAI(101001));	// on her doorstep (104, 0, 6) as the load puts her
			u.GetNpc(101).HookId = 1120010;
		});
		NpcModel anna = user.GetNpc(101);
		Assert.True(Play.RunUntil(() => anna.Status.Has(Define.Character.Npc.AI.StatusEnum.Eat), 4000), "Anna did not sit down to lunch");
		Assert.True(anna.Status.Has(Define.Character.Npc.AI.StatusEnum.Sit));
		Assert.True(Play.RunUntil(() => anna.Status.Has(Define.Character.Npc.AI.StatusEnum.Nap), 4000), "Anna did not nap at one");
		Assert.False(anna.Status.Has(Define.Character.Npc.AI.StatusEnum.Eat | Define.Character.Npc.AI.StatusEnum.Sit));	// finished eating and stood up
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(Define.Text.Narration.ID_6000_0037));	// no talk while she naps
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => user.Time.Hour == 14 && !anna.Status.Has(Define.Character.Npc.AI.StatusEnum.Nap), 4000), "Anna did not get up at two");
		Assert.Equal(101012, anna.AIId);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static Define.Scene.NameEnum Scene { get { return SingletonMonoBehaviour<SceneManager>.Instance.Scene; } }
}
