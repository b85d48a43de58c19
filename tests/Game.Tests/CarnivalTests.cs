using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The carnivals beyond the cooking contest, from a save the game's own UserManager wrote on the
/// festival's day: Thanksgiving's treat and the gift a villager brings the next Thanksgiving, the
/// cow contest judged as it begins, the harvest festival's stew pot.
/// </summary>
public class CarnivalTests
{
	private const int TREAT = Define.Carnival.Thanksgiving.PRESENT_ITEM_ID;

	[Fact]
	public void TheThanksgivingTreatGivenToAVillagerIsRememberedWithHerThanks()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(ThanksgivingTreatIn));
	}

	private static void ThanksgivingTreatIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(104, 0, 7.5f), 180, u => {	// facing Anna's doorstep (104, 0, 6)
			u.Time.AdvanceDays(38);	// summer 9, Thanksgiving from 6:00
			Assert.True(u.Inventory.TryAddItem(TREAT, 0, 1));
			Assert.True(u.GetNpc(101).TryChangeAI(101001));	// on her doorstep, as the 6:00 change of a day played through puts her
			u.GetNpc(101).HookId = 1120010;
		});
		Assert.True(user.Farm.IsHeldCarnival);
		TownTests.Act(KeyCode.C);
		TownTests.WaitForLine(TownTests.Text(user.GetNpc(101).Master.ThanksgivingReceivedTextId));
		Assert.Equal(new[] { 101 }, user.Farm.ThanksGivingPresentNpcIds);
		Assert.Equal(Define.Character.Npc.LikabilityDegree.IncreaseValue.FAVORITE_PRESENT, user.GetNpc(101).LikabilityDegree);
		Assert.Equal(0, user.Inventory.GetItemCount(TREAT));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheVillagerGivenTheTreatLastThanksgivingComesToTheFarmWithAGift()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(ThanksgivingGiftIn));
	}

	private static void ThanksgivingGiftIn()
	{
		Play.StartOnFarm(u => {
			u.Time.AdvanceDays(38);	// summer 9: the treat given to Anna
			u.Farm.AddThankGivingPresentNpc(101);
			u.Time.AdvanceDays(30);	// autumn 9, the next Thanksgiving
			u.Player.Stamina.Consume(30);
			Assert.True(u.GetNpc(101).TryChangeAI(101001));	// on her doorstep in town this morning
			u.GetNpc(101).HookId = 1120010;
		});
		Assert.IsType<FarmThanksgivingPresentState>(Play.FarmState());
		NpcController anna = Object.FindObjectOfType<NpcGroupController>().GetComponentsInChildren<NpcController>().First(npc => npc.Id == 101);
		TownTests.WaitForLine(TownTests.Text(User.GetNpc(101).Master.ThanksgivingGiftTextId));
		Assert.InRange(Vector3.Distance(new Vector3(25, 0, 1.5f), anna.transform.position), 0, 0.4f);	// walked in from the farm's south edge
		Assert.Equal(new Vector3(25, 0, 3), Object.FindObjectOfType<FarmPlayerController>().transform.position);
		Play.Press(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(Define.Text.Narration.ID_6000_0057));
		Play.Press(KeyCode.Space);	// then the player eats the gift
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the gift scene did not end");
		Assert.True(User.Player.Stamina.IsFull);
		Assert.Empty(User.Farm.ThanksGivingPresentNpcIds);
		Assert.False(User.Farm.IsBeginCarnivalEvent());
		Assert.Equal(101001, anna.NpcModel.AIId);	// back to her morning: off to her doorstep in town
		Assert.True(anna.NpcModel.Status.Has(Define.Character.Npc.AI.StatusEnum.Move));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ThanksgivingBringsNoGiftFromAVillagerGivenTheTreatThatSameSeason()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(NoGiftIn));
	}

	private static void NoGiftIn()
	{
		Play.StartOnFarm(u => {
			u.Time.AdvanceDays(38);	// summer 9
			u.Farm.AddThankGivingPresentNpc(101);	// this morning
		});
		Play.Frames(60);
		Assert.IsType<FarmFreeState>(Play.FarmState());
		Assert.False(User.Farm.IsReadyThanksgivingPresent);
		Assert.Equal(new[] { 101 }, User.Farm.ThanksGivingPresentNpcIds);	// kept for the next Thanksgiving
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCowContestJudgesTheEnteredCowAsItBeginsInTown()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(CowContestIn));
	}

	private static void CowContestIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(104, 0, 7.5f), 180, u => {	// facing Anna, the contest's host, on her doorstep (104, 0, 6)
			u.Time.AdvanceDays(45);	// summer 16
			u.Time.AdvanceMinutes(3 * 60 + 58);	// 9:58
			AnimalModel bess = u.AddAnimal(110);
			bess.SetNickName("Bess");
			bess.AddAffection(200);	// 5 hearts
			Assert.True(u.GetNpc(101).TryChangeAI(101001));
			u.GetNpc(101).HookId = 1120010;
		});
		AnimalModel cow = user.GetAnimals(new[] { 110 }).Single();
		TownTests.Act(KeyCode.Space);	// the entry: Anna asks for a cow, the player picks Bess
		TownTests.WaitForLine("Show your finest cow in the town square.");
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.SelectAnimal, 2);
		Play.Press(KeyCode.Space);
		Assert.Same(cow, user.Farm.CarnivalExhibitAnimal);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 600), "the contest did not begin at 10:00");
		Play.Read("Welcome to the cow contest!", Define.UI.TypeEnum.EventTalk);
		Play.Read("The winner is Bess!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the contest did not return to town");
		Assert.Equal(11200, user.CurrentMapId);
		Assert.Equal(1, cow.VictoryCount);
		Assert.Equal(Define.Carnival.StateEnum.AfterBeginEvent, user.Farm.CarnivalState);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ACowContestReachedAfterItBeganIsHeldOnArrivalWithoutAnEntry()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(LateContestIn));
	}

	private static void LateContestIn()
	{
		Play.StartOnFarm(u => {
			u.Time.AdvanceDays(45);	// summer 16
			u.Time.AdvanceHours(5);	// 11:00, the contest under way
		});
		Input.PressKey(KeyCode.S);	// S+D from the start: the farm's gate to town
		Input.PressKey(KeyCode.D);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 600), "arriving in town held no contest");
		Input.ReleaseKey(KeyCode.S);
		Input.ReleaseKey(KeyCode.D);
		Play.Read("Welcome to the cow contest!", Define.UI.TypeEnum.EventTalk);
		Play.Read("No cow was entered this year.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the contest did not return to town");
		Assert.Equal(11200, User.CurrentMapId);
		Assert.Equal(Define.Carnival.StateEnum.AfterBeginEvent, User.Farm.CarnivalState);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHarvestPotTakesTwoIngredientsThenTheFestivalsStewIsServed()
	{
		Isolated.Run(typeof(CarnivalTests), nameof(HarvestPotIn));
	}

	private static void HarvestPotIn()
	{
		UserModel user = TownTests.StartAt(11300, new Vector3(235, 0, 8.5f), 0, u => {	// facing the pot at (235, 0, 10)
			u.Time.AdvanceDays(79);	// autumn 20
			u.Time.AdvanceHours(4);	// 10:00
			Assert.True(u.Inventory.TryAddItem(3000101, 0, 3));	// potatoes, 10 points each
		});
		TownTests.Act(KeyCode.Space);
		Assert.True(Play.RunUntil(() => user.Inventory.GetItemCount(3000101) == 2 && Play.FarmState() is FarmFreeState, 300), "the pot took nothing");
		Assert.Equal(1, user.Farm.HarvestFestivalIngredientsCount);	// one of two: the stew waits
		TownTests.Act(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 600), "the full pot served no stew");
		Play.Read("Into the pot it goes!", Define.UI.TypeEnum.EventTalk);
		Play.Read("What a rich stew! The whole town loves it.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the festival did not return to town");
		Assert.Equal(20, user.Farm.CarnivalExhibitValue);
		Assert.Equal(Define.Carnival.StateEnum.AfterEndEvent, user.Farm.CarnivalState);
		ICommand pot = Object.FindObjectOfType<MapLoader>().GetComponentsInChildren<CustomActionPointController>().SelectMany(point => point.Commands).OfType<CustomActionAddItemToPotCommand>().Single();
		Assert.False(pot.IsValid());	// the last potato stays: the festival is over
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static Define.Scene.NameEnum Scene { get { return SingletonMonoBehaviour<SceneManager>.Instance.Scene; } }
}
