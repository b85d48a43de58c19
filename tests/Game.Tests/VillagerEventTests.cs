using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Events a villager or a map object starts: Carl's talk queues his event at once, Emma's plays on
/// the potato presented to her (one of the two carried is taken), Dora's talk asks for the Lucky
/// Moon and plays her event once it is handed over, the old well in west town offers its event; and
/// the opening's tutorial, where the player walks, talks and gives a present inside the event.
/// </summary>
public class VillagerEventTests
{
	private const int LUCKY_MOON = 1104050;

	[Fact]
	public void TalkingToCarlPlaysHisEventThenHisTalkIsOrdinaryAgain()
	{
		Isolated.Run(typeof(VillagerEventTests), nameof(NpcEventIn));
	}

	private static void NpcEventIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(109, 0, 7.5f), 180);	// Carl's doorstep hook is (109, 0, 6)
		TownTests.Act(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 300), "talking to Carl queued no event");
		Play.Read("Oh, hello! You must be the new farmer.", Define.UI.TypeEnum.EventTalk);
		Play.Read("I lost my kite in the wind this morning. If you see it, let me know!", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the town");
		Assert.True(user.FinishedEvent.CheckEventFinished(20003001));
		Assert.Equal(11200, user.CurrentMapId);
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(Enumerable.Range(1, 40).Select(n => TownTests.Text(1310300000 + n)).ToArray());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void PresentingEmmaAPotatoPlaysHerEventAndTakesOnlyThatOne()
	{
		Isolated.Run(typeof(VillagerEventTests), nameof(PresentItemEventIn));
	}

	private static void PresentItemEventIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(114, 0, 7.5f), 180, u => Assert.True(u.Inventory.TryAddItem(3000101, 0, 2)));	// Emma's doorstep hook is (114, 0, 6)
		Assert.Equal(3000101, user.Inventory.GetItemIdInHand());
		TownTests.Act(KeyCode.C);	// present the potato in hand
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 300), "presenting the potato queued no event");
		Play.Read("Thank you! A potato is just what my stew was missing.", Define.UI.TypeEnum.EventTalk);
		Play.Read("Come by at supper and have a bowl.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the town");
		Assert.True(user.FinishedEvent.CheckEventFinished(20005001));
		Assert.Equal(1, user.Inventory.GetItemCount(3000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DoraAsksForTheLuckyMoonKeepingItChatsHandingItOverPlaysHerEvent()
	{
		Isolated.Run(typeof(VillagerEventTests), nameof(HandOverEventIn));
	}

	private static void HandOverEventIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(111.5f, 0, 7.5f), 180);	// Dora's doorstep hook is (111.5, 0, 6)
		string[] chat = Enumerable.Range(1, 40).Select(n => TownTests.Text(1310400000 + n)).ToArray();
		TownTests.Act(KeyCode.Space);	// without the Lucky Moon she only chats
		TownTests.WaitForLine(chat);
		Play.Press(KeyCode.Space);
		Assert.True(user.Inventory.TryAddItem(LUCKY_MOON, 0, 1));	// as achievement 44's reward event gives it
		void Asked()
		{
			TownTests.Act(KeyCode.Space);
			TownTests.WaitForLine("Hand over the Lucky Moon?");
			Play.Press(KeyCode.Space);
			Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		}
		Asked();
		Play.Press(KeyCode.DownArrow);	// Keep it
		Play.Press(KeyCode.Space);
		TownTests.WaitForLine(chat);
		Play.Press(KeyCode.Space);
		Assert.Equal(1, user.Inventory.GetItemCount(LUCKY_MOON));
		Asked();
		Play.Press(KeyCode.Space);	// Hand it over
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 300), "handing it over queued no event");
		Play.Read("A Lucky Moon! I have wished for one since I was a little girl.", Define.UI.TypeEnum.EventTalk);
		Play.Read("Thank you. It will shine on my windowsill every night.", Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the town");
		Assert.True(user.FinishedEvent.CheckEventFinished(20004001));
		Assert.Equal(0, user.Inventory.GetItemCount(LUCKY_MOON));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheOldWellInWestTownOffersItsEventOnce()
	{
		Isolated.Run(typeof(VillagerEventTests), nameof(EventObjectIn));
	}

	private static void EventObjectIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(145, 0, 5.5f), 180);	// the well is at (145, 0, 4)
		FarmPlayerController player = Object.FindObjectOfType<FarmPlayerController>();
		Assert.True(Play.RunUntil(() => player.CollisionDetector.CollidedObjects() != null && player.CollisionDetector.CollidedObjects().Any(holder => holder.Commands != null && holder.Commands.OfType<ExecuteEventCommand>().Any()), 60), "the well offers no event");
		TownTests.Act(KeyCode.Escape);	// B, check
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 300), "the well started no event");
		Play.Read("An old well. A coin glints far down in the dark.", Define.UI.TypeEnum.EventImage);
		Play.Read("Someone must have made a wish here long ago.", Define.UI.TypeEnum.EventImage);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the town");
		Assert.True(user.FinishedEvent.CheckEventFinished(20012001));
		player = Object.FindObjectOfType<FarmPlayerController>();
		Assert.DoesNotContain(player.CollisionDetector.CollidedObjects() ?? new ICommandHolderObject[0], holder => holder.Commands != null && holder.Commands.OfType<ExecuteEventCommand>().Any(command => command.IsValid()));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheOpeningsTutorialWalksTalksAndGivesAPresentInsideTheEventThenFoundsTheFarm()
	{
		Isolated.Run(typeof(VillagerEventTests), nameof(TutorialIn));
	}

	private static void TutorialIn()
	{
		NewGameTests.NameTheFarm("Sunny");
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		Assert.True(user.FinishedEvent.IsTutorial());
		int[] items = user.Inventory.Slots.Select(item => item == null ? 0 : item.Id).ToArray();
		PlayTheTutorial();
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the tutorial did not go on to the farm");
		Assert.False(user.FinishedEvent.IsTutorial());
		Assert.True(user.FinishedEvent.CheckEventFinished(81001001));
		Assert.True(user.FinishedEvent.CheckEventFinished(81001002));
		Assert.InRange(Vector3.Distance(new Vector3(26, 0, 3), Object.FindObjectOfType<FarmPlayerController>().transform.position), 0, 2);	// the farm goes on where the player walked to
		Assert.Equal(items, user.Inventory.Slots.Select(item => item == null ? 0 : item.Id).ToArray());	// the practice potato was the tutorial's own
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// From the end of the opening: Anna calls, the player walks to her and talks (Space), takes
	/// her potato and gives it back (C); she founds the farm.
	/// </summary>
	internal static void PlayTheTutorial()
	{
		Play.Read("Hello! I'm Anna from the village. Walk over here and talk to me!");
		Assert.Equal(Define.Scene.NameEnum.Event, Scene);
		EventContentsController contents = Object.FindObjectOfType<EventContentsController>();
		Assert.True(Play.RunUntil(() => contents.CurrentState == Define.Scene.Farm.StateEnum.Free && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 120), "the player is not free in the event");
		Play.Press(KeyCode.Space);	// not at Anna yet: the event waits on
		Assert.True(Play.RunUntil(() => contents.CurrentState == Define.Scene.Farm.StateEnum.Free && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 120), "a press away from Anna ended the free walk");
		Play.Press(KeyCode.Tab);	// nor is the tutorial skipped
		Assert.Null(SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TextDialog));
		Play.WalkUntilFacing<TutorialTalkCommand>(new Vector3(26, 0, 3));
		Play.Press(KeyCode.Space);
		Play.Read("Well done! That is how you talk to people in the valley.");
		Play.Read("Here, have a potato. Now try giving it to me!");
		Play.WalkUntilFacing<TutorialPresentCommand>(new Vector3(26, 0, 3));
		Assert.Equal(3000101, User.Inventory.GetItemIdInHand());
		Play.Press(KeyCode.C);
		Assert.True(Play.RunUntil(() => User.Inventory.GetItemCount(3000101) == 0, 120), "the potato was not given");
		Play.Read("Thank you! Villagers love a present, so give them often.");
		Play.Read("The farm is yours now. Good luck, farmer!", Define.UI.TypeEnum.EventTalk);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static Define.Scene.NameEnum Scene { get { return SingletonMonoBehaviour<SceneManager>.Instance.Scene; } }
}
