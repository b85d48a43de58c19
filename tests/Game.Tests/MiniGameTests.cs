using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The minigames entered the way the game enters them: on its carnival's winter day in west town
/// the host, Anna, is talked to and play (or practice) chosen, her start event going to the
/// minigame scene (the lithograph: the stone east of the house once the seven tablets are got).
/// Each is played with keys to its result, its record kept, and left back to the farm. Then the
/// record rules.
/// </summary>
public class MiniGameTests
{
	[Fact]
	public void BugRaceRunToTheGoalStoresItsTimeAndReturnsToTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(BugRaceIn));
	}

	private static void BugRaceIn()
	{
		EnterFromTheHost(23, Define.Scene.NameEnum.BugRace, "Into the ring with your bug!");
		BugRacePlayerController player = UnityEngine.Object.FindObjectOfType<BugRacePlayerController>();
		Assert.True(Play.RunUntil(() => State() is BugRacePlayState, 600), "the count down did not end");
		BugRacePlayState play = (BugRacePlayState)State();
		RunToTheGoal(player);
		Assert.True(Play.RunUntil(() => State() is BugRaceResultUIState && Input().CanInput(), 600), "no result to leave");
		Assert.Equal(play.DeltaTime, User.MiniGameRecordModel.BugRaceRecord);
		LeaveToTheFarm(KeyCode.Escape);
	}

	[Fact]
	public void BugRaceFirstAtTheGoalIsRankedFirstAndRivalsStillRunningAreTimedByTheirWayLeft()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(BugRaceRankingIn));
	}

	private static void BugRaceRankingIn()
	{
		EnterFromTheHost(23, Define.Scene.NameEnum.BugRace, "Into the ring with your bug!");
		BugRacePlayerController player = UnityEngine.Object.FindObjectOfType<BugRacePlayerController>();
		Assert.True(Play.RunUntil(() => State() is BugRacePlayState, 600), "the count down did not end");
		BugRacePlayState play = (BugRacePlayState)State();
		RunToTheGoal(player);
		BugRaceEnemyController[] rivals = Contents<BugRaceContentsController>().GetComponentsInChildren<BugRaceEnemyController>();
		Assert.All(rivals, rival => Assert.False(rival.IsGoal));	// the player is there first
		Assert.True(Play.RunUntil(() => State() is BugRaceResultUIState, 600), "no result");
		ResultTypeAPanelUIPartController[] rows = UnityEngine.Object.FindObjectOfType<ResultTypeAUIPartController>().GetComponentsInChildren<ResultTypeAPanelUIPartController>();
		Assert.Equal(player.Name, rows[0].transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
		float goal = Contents<BugRaceContentsController>().transform.Find("Goal").GetComponent<Collider>().bounds.min.x;
		foreach (BugRaceEnemyController rival in rivals) {
			// the way left to the goal line, each 0.25 of it 0.125 s after the player's time
			float expected = play.DeltaTime + (goal - rival.transform.position.x) / 0.25f * 0.125f;
			Assert.Equal(rival.Name, rows[rival.Ranking].transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
			Assert.InRange(Seconds(rows[rival.Ranking].transform.Find("Time").GetComponent<UnityEngine.UI.Text>().text), expected - 0.011f, expected + 0.011f);
		}
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BugRaceRivalsTurboOnlyAfterTheirCommandsNotOnTheFirstOne()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(BugRaceRivalTurboIn));
	}

	private static void BugRaceRivalTurboIn()
	{
		EnterFromTheHost(23, Define.Scene.NameEnum.BugRace, "Into the ring with your bug!");
		Assert.True(Play.RunUntil(() => State() is BugRacePlayState, 600), "the count down did not end");
		BugRaceEnemyController[] rivals = Contents<BugRaceContentsController>().GetComponentsInChildren<BugRaceEnemyController>();
		FieldInfo state = typeof(BugRaceEnemyController).GetField("mState", FIELDS);
		HashSet<BugRaceEnemyController> turbo = new HashSet<BugRaceEnemyController>();
		Assert.True(Play.RunUntil(() => {
			foreach (BugRaceEnemyController rival in rivals) {
				if ((Define.BugRace.EnemyStateEnum)state.GetValue(rival) == Define.BugRace.EnemyStateEnum.Turbo) {
					// the turbo counted as a command too: TURBO_COUNT done before it
					Assert.True(rival.CommandSuccessCount > Define.BugRace.TURBO_COUNT, rival.Name + " went turbo after " + (rival.CommandSuccessCount - 1) + " commands");
					turbo.Add(rival);
				}
			}
			return turbo.Count == rivals.Length;
		}, 1800), "the rivals did not get to a turbo");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BugRacePracticeChosenAtTheHostStartsThePlayerNearerTheGoalWithoutRivals()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(BugRacePracticeIn));
	}

	private static void BugRacePracticeIn()
	{
		UserModel user = EnterFromTheHost(23, Define.Scene.NameEnum.BugRace, "Into the ring with your bug!", 1);
		Assert.True(user.IsMiniGamePracticeMode);
		BugRacePlayerController player = UnityEngine.Object.FindObjectOfType<BugRacePlayerController>();
		Assert.Equal(Define.BugRace.TUTORIAL_START_POSITION_OFFSET, player.transform.position);	// the race's start line is at the origin
		Assert.Empty(Contents<BugRaceContentsController>().GetComponentsInChildren<BugRaceEnemyController>());	// the rivals are hidden
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>Every command shown pressed until the player's bug is at the goal.</summary>
	private static void RunToTheGoal(BugRacePlayerController player)
	{
		for (int i = 0; i < 200 && !player.IsGoal; i++) {
			foreach (int button in Define.BugRace.GetCommandPattern(player.CurrentCommandPattern)) {
				Play.Press(KEYS[button]);	// the legs' command shown
			}
			Assert.True(Play.RunUntil(() => player.Turbo <= 0f || player.IsGoal, 120));	// a turbo runs out before the next command
		}
	}

	/// <summary>A result time, mm'ss"cc, in seconds.</summary>
	private static float Seconds(string shown)
	{
		return int.Parse(shown.Substring(0, 2)) * 60 + int.Parse(shown.Substring(3, 2)) + int.Parse(shown.Substring(6, 2)) / 100f;
	}

	[Fact]
	public void ShootingTheCentreTargetUntilTimeIsUpStoresTheScoreAndReturnsToTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(ShootingIn));
	}

	private static void ShootingIn()
	{
		EnterFromTheHost(21, Define.Scene.NameEnum.Shooting, "Take aim and shoot!");
		Assert.True(Play.RunUntil(() => State() is ShootingPlayState, 600), "the count down did not end");
		for (int i = 0; i < 3000 && (State() is ShootingPlayState || State() is ShootingBonusState); i++) {
			Play.Press(KeyCode.Space);	// fire at the target under the sight, the centre one
		}
		Assert.True(Play.RunUntil(() => State() is ShootingResultUIState && Input().CanInput(), 600), "no result to leave");
		int score = ((ShootingUIController)SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.ShootingUI)).GetScore();
		Assert.True(score > 0);
		Assert.Equal(score, User.MiniGameRecordModel.ShootingRecords[0]);
		LeaveToTheFarm(KeyCode.Escape);
	}

	[Fact]
	public void WatermelonsSplitUntilTimeIsUpStoreTheScoreAndReturnToTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(WatermelonIn));
	}

	private static void WatermelonIn()
	{
		EnterFromTheHost(22, Define.Scene.NameEnum.Watermelon, "Blindfold on, and split them!");
		Assert.True(Play.RunUntil(() => State() is WatermelonPlayState, 600), "the count down did not end");
		WatermelonPlayState play = (WatermelonPlayState)State();
		Transform player = UnityEngine.Object.FindObjectOfType<WatermelonPlayerController>().transform;
		for (int i = 0; i < 3000 && State() is WatermelonPlayState; i++) {
			WatermelonController nearest = null;
			foreach (WatermelonController melon in Contents<WatermelonGroupController>().GetComponentsInChildren<WatermelonController>()) {
				if (melon.IsPop && (nearest == null || Vector3.Distance(melon.transform.position, player.position) < Vector3.Distance(nearest.transform.position, player.position))) {
					nearest = melon;
				}
			}
			if (nearest != null) {
				WalkTo(player, nearest.transform.position);
			}
			Play.Press(KeyCode.Space);	// swing the rod
		}
		Assert.True(Play.RunUntil(() => State() is WatermelonResultUIState && Input().CanInput(), 600), "no result to leave");
		Assert.True(play.Score > 0);
		Assert.Equal(play.Score, User.MiniGameRecordModel.WatermelonRecords[0]);
		LeaveToTheFarm(KeyCode.Escape);
	}

	[Fact]
	public void TreasureDugWhereTheDogPointsStoresTheScoreAndReturnsToTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(TreasureIn));
	}

	private static void TreasureIn()
	{
		EnterFromTheHost(24, Define.Scene.NameEnum.Treasure, "Off you go, and dig well!");
		Assert.True(Play.RunUntil(() => State() is TreasurePlayState, 600), "the count down did not end");
		Transform player = UnityEngine.Object.FindObjectOfType<TreasurePlayerController>().transform;
		TreasureDogController dog = UnityEngine.Object.FindObjectOfType<TreasureDogController>();
		for (int i = 0; i < 300 && !(State() is TreasureResultState || State() is TreasureResultUIState); i++) {
			if (!(State() is TreasurePlayState)) {
				Play.Frames(10);	// a find is shown, or the next round laid out
				continue;
			}
			Play.Press(KeyCode.R);	// whistle: the dog runs to a spot near the best find
			Play.RunUntil(() => dog.CanChase && State() is TreasurePlayState && Input().CanInput(), 300);
			WalkTo(player, dog.transform.position - Define.Treasure.DESTINATION_OFFSET, 0.75f);
			Play.Press(KeyCode.Space);	// dig
		}
		Assert.True(Play.RunUntil(() => State() is TreasureResultUIState && Input().CanInput(), 600), "no result to leave");
		int score = Contents<TreasureContentsController>().Score;
		Assert.True(score > 0);
		Assert.Equal(score, User.MiniGameRecordModel.TreasureRecords[0]);
		LeaveToTheFarm(KeyCode.Escape);
	}

	[Fact]
	public void HorseRaceRiddenToTheGoalStoresItsTimeAndReturnsToTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(HorseRaceIn));
	}

	private static void HorseRaceIn()
	{
		EnterFromTheHost(25, Define.Scene.NameEnum.HorseRace, "To the starting line!");
		HorseRacePlayerController player = UnityEngine.Object.FindObjectOfType<HorseRacePlayerController>();
		HorseRaceContentsController contents = Contents<HorseRaceContentsController>();
		Assert.True(Play.RunUntil(() => State() is HorseRaceStatePlay, 600), "the count down did not end");
		for (int i = 0; i < 3600 && State() is HorseRaceStatePlay; i++) {
			int lane = player.LineNo;
			int best = lane;
			object state = typeof(HorseRaceHorseController).GetField("mCurrentState", FIELDS).GetValue(player);
			if ((state is HorseRacePlayerStateRun || state is HorseRacePlayerStateAcc) && NextHurdle(contents, lane, player) < 8f) {
				foreach (int side in contents.FindEmptyLanes()) {	// no horse to bump into there
					if (Math.Abs(side - lane) == 1 && NextHurdle(contents, side, player) > NextHurdle(contents, best, player)) {
						best = side;
					}
				}
			}
			if (best != lane) {
				Play.Press(best < lane ? KeyCode.W : KeyCode.S);	// round the hurdle by the clearer lane beside
			} else {
				Play.Frames(1);
			}
		}
		Assert.True(Play.RunUntil(() => State() is HorseRaceStateResultUI && Input().CanInput(), 600), "no result to leave");
		Assert.True(player.GoalTime > 0f);
		Assert.Equal(player.GoalTime, User.MiniGameRecordModel.HorseRaceRecord);
		LeaveToTheFarm(KeyCode.Space);
	}

	[Fact]
	public void LithographAssembledFromTheSevenTabletsConsumesThemAndEndsInItsEventOnTheFarm()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(LithographyIn));
	}

	private static void LithographyIn()
	{
		Play.StartOnFarm(user => {
			for (int id = 1; id <= 7; id++) {	// the seven tablets, as GetLithographyCommand gives them
				Assert.True(user.TryAddItemToInventory(Define.Item.ID_LITHOGRAPHY, 0, 1));
				user.AddGotLithographyId(id);
			}
		});
		WalkTo(UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform, new Vector3(30f, 0f, 2f), 1.6f);	// the lithograph stone east of the house
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => State() is LithographyNormalState && Input().CanInput(), 600), "the lithograph was not begun");
		LithographyContentsController contents = Contents<LithographyContentsController>();
		LithographyPartController[] parts = Contents<LithographyPartGroupController>().PartControllers;
		for (int i = 0; i < parts.Length; i++) {
			Play.Press(KeyCode.Space);	// pick up the piece under the finger
			LithographyPartController part = parts[contents.SelectPartIndex];
			Assert.True(Play.RunUntil(() => !part.CanMove, 60));
			if (part.RotationY % 360f != 0f) {
				Play.Press(KeyCode.Q);	// turn it upright
				Assert.True(Play.RunUntil(() => !part.CanRotate, 60));
			}
			Play.Press(KeyCode.D);	// over to its place on the plate
			Assert.True(Play.RunUntil(() => !part.CanMove, 60));
			Play.Press(KeyCode.Space);	// put it down
		}
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && Input().CanInput(), 1200), "not back on the farm");
		Assert.True(User.FinishedEvent.CheckEventFinished(Define.Event.END_LITHOGRAPHY_EVENT_ID));
		Assert.Equal(0, User.ImportantItemSlots.GetItemCount(Define.Item.ID_LITHOGRAPHY, -1));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ANewRecordReplacesOnlyABetterOne()
	{
		Isolated.Run(typeof(MiniGameTests), nameof(RecordRulesIn));
	}

	private static void RecordRulesIn()
	{
		Play.Start();
		Play.WriteSave();
		MiniGameRecordModel records = User.MiniGameRecordModel;
		// Races keep the fastest time; the first time is always a record.
		Assert.True(records.TryBugRaceNewRecord(40f));
		Assert.False(records.TryBugRaceNewRecord(40f));
		Assert.True(records.TryBugRaceNewRecord(39f));
		Assert.True(records.TryHorseRaceRecord(35f));
		Assert.False(records.TryHorseRaceRecord(36f));
		Assert.Equal(new[] { 39f, 35f }, new[] { records.BugRaceRecord, records.HorseRaceRecord });
		// Scores: until a first result is ranked only a higher score replaces the best.
		Assert.Equal(0, records.TryShootingRecord(10));
		Assert.Equal(-1, records.TryShootingRecord(10));
		Assert.Equal(0, records.TryTreasureRecord(50));
		Assert.Equal(-1, records.TryTreasureRecord(40));
		Assert.Equal(0, records.TryWatermelonRecord(300));
		Assert.Equal(-1, records.TryWatermelonRecord(200));
		// Once ranked, a score takes its place and moves the lower ones down.
		records.CanSortShootingScore();
		Assert.Equal(1, records.TryShootingRecord(5));
		Assert.Equal(0, records.TryShootingRecord(20));
		Assert.Equal(-1, records.TryShootingRecord(1));
		Assert.Equal(new[] { 20, 10, 5 }, records.ShootingRecords);
	}

	//------------------------------------------------------------------------------------------
	// Action buttons of the default key settings (OptionModel) and their keys.
	private static readonly Dictionary<int, KeyCode> KEYS = new Dictionary<int, KeyCode> {
		{ 3, KeyCode.Q }, { 4, KeyCode.E }, { 7, KeyCode.Space }, { 8, KeyCode.Escape }, { 9, KeyCode.C }, { 10, KeyCode.V },
	};

	private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.NonPublic;

	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static InputManager Input() { return SingletonMonoBehaviour<InputManager>.Instance; }

	private static T Contents<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>West town at 10:00 on a carnival's winter day, facing Anna, the host, on her doorstep.</summary>
	internal static UserModel StartFacingTheHost(int day)
	{
		return TownTests.StartAt(11200, new Vector3(104, 0, 7.5f), 180, u => {	// her doorstep is (104, 0, 6)
			u.Time.AdvanceDays(89 + day);	// winter
			u.Time.AdvanceHours(4);	// 10:00
			Assert.True(u.GetNpc(101).TryChangeAI(101001));
			u.GetNpc(101).HookId = 1120010;
		});
	}

	/// <summary>The host's choice taken by its label (1 practice, 2 play), her start line read and the minigame's scene entered.</summary>
	private static UserModel EnterFromTheHost(int day, Define.Scene.NameEnum minigame, string start_line, int choice = 2)
	{
		UserModel user = StartFacingTheHost(day);
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(user.Farm.HoldCarnivalData.InfoTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Assert.Equal(choice == 1 ? "Practice" : "Play", TownTests.UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow).GetComponentsInChildren<Text>()[choice].text);
		for (int i = 0; i < choice; i++) {
			Play.Press(KeyCode.DownArrow);
		}
		Play.Press(KeyCode.Space);
		Play.Read(start_line, Define.UI.TypeEnum.EventTalk);
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<SceneManager>.Instance.Scene == minigame && State() != null, 1200), minigame + " was not entered");
		return user;
	}

	private static void LeaveToTheFarm(KeyCode key)
	{
		Play.Press(key);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && Input().CanInput(), 1200), "not back on the farm");
		Assert.Equal(Define.Scene.NameEnum.Farm, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>The current IMiniGameState of the minigame scene's contents controller.</summary>
	private static object State()
	{
		foreach (Type type in new[] { typeof(BugRaceContentsController), typeof(ShootingContentsController), typeof(WatermelonContentsController), typeof(TreasureContentsController), typeof(HorseRaceContentsController), typeof(LithographyContentsController) }) {
			Component contents = UnityEngine.Object.FindObjectOfType(type) as Component;
			if (contents != null) {
				return type.GetField("mCurrentState", FIELDS).GetValue(contents);
			}
		}
		return null;
	}

	/// <summary>How far ahead of the horse the next standing hurdle in the lane is.</summary>
	private static float NextHurdle(HorseRaceContentsController contents, int lane, HorseRaceHorseController horse)
	{
		float nearest = float.MaxValue;
		foreach (HorseRaceHurdleController hurdle in contents.GetHurdles(lane)) {
			float ahead = hurdle.transform.position.x - horse.transform.position.x;
			if (hurdle.gameObject.activeInHierarchy && ahead > -0.5f && ahead < nearest) {
				nearest = ahead;
			}
		}
		return nearest;
	}

	/// <summary>Holds the movement keys (W/A/S/D as the camera sees the ground) that lead the player to the target.</summary>
	private static void WalkTo(Transform player, Vector3 target, float reach = 0.4f)
	{
		Vector3 forward = Flat(Camera.main.transform.forward).normalized;
		Vector3 right = Flat(Camera.main.transform.right).normalized;
		for (int i = 0; i < 300 && Flat(target - player.position).magnitude >= reach; i++) {
			Vector3 to = Flat(target - player.position);
			Hold(KeyCode.D, Vector3.Dot(to, right) > 0.2f);
			Hold(KeyCode.A, Vector3.Dot(to, right) < -0.2f);
			Hold(KeyCode.W, Vector3.Dot(to, forward) > 0.2f);
			Hold(KeyCode.S, Vector3.Dot(to, forward) < -0.2f);
			Play.Frames(1);
		}
		foreach (KeyCode key in new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D }) {
			Hold(key, false);
		}
		Play.Frames(2);
	}

	private static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	private static void Hold(KeyCode key, bool down)
	{
		if (down) {
			UnityEngine.Input.PressKey(key);
		} else {
			UnityEngine.Input.ReleaseKey(key);
		}
	}
}
