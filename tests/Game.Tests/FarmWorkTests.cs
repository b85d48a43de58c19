/*
 * Drives the whole game through a save and a load to check farm work, the farm's obstacles and
 * gatherings, and its clock. Each [Fact] passes Isolated.Run the class and the name of a private
 * static body. Each body builds its game with Start or StartFacingField: setup changes the
 * UserModel, the model is written to Save1, and the game is loaded from the title before any key
 * is pressed. Act, Sleep and TalkUntil press keys through Play and then poll with Play.RunUntil
 * until the farm is back in FarmFreeState and takes input, so the checks after them read settled
 * state. Every body ends by asserting that EngineLoop.Exceptions is empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Farm work on the field of the farm (pre_ground_10000), obstacles and gatherings, and the farm's
/// clock: a new game past its tutorial with the tools in the bag, loaded from the title; the
/// player turns from the start to the field's chip in front (5_1) and acts with the keys.
/// </summary>
public class FarmWorkTests
{
	[Fact]
	public void HoeingFlatGroundCultivatesItForStamina()
	{
		// nameof keeps the body's name in step with the method if it is renamed, because
		// Isolated.Run gets only that string and the type.
		Isolated.Run(typeof(FarmWorkTests), nameof(CultivateIn));
	}

	private static void CultivateIn()
	{
		// Hold adds the tool to the bag before the save, so the reloaded game starts with it. The
		// Offered check proves the top screen lists the command before any key is pressed.
		StartFacingField(user => Hold(user, Define.Item.ID_HOE));
		Assert.Contains("Till", Offered());
		// Stamina is read from the reloaded User just before the press, so the drop checked after
		// Act comes from this one stroke alone.
		int stamina = User.Player.Stamina.Now;
		Act(KeyCode.Space);
		// Front re-reads GroundAreas[0].Grounds[FRONT] through the live User on each access, so it
		// shows the chip's state after the work.
		Assert.Equal(Define.Ground.TypeEnum.Cultivated, Front.Type);
		Assert.True(User.Player.Stamina.Now < stamina);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SowingSeedsPlantsTheCropAndUsesASeed()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(SowIn));
	}

	private static void SowIn()
	{
		// The chip is tilled directly and two of item 2000101 are held, so one press sows and
		// exactly one is left for the count check below.
		StartFacingField(user => { Ground(user).Cultivate(); Hold(user, 2000101, 2); });
		Act(KeyCode.Space);
		Assert.Equal(3000101, Front.Crop.Id);
		// The crop's sprite can show up later than the model change, so the check polls with
		// RunUntil instead of reading once.
		Assert.True(Play.RunUntil(() => CropSprite() == "crop_30001010", 30), "no seedling shown");
		Assert.Equal(1, User.Inventory.GetItemCount(2000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WateringWetsTheCropAndTakesWaterFromTheCan()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(WaterIn));
	}

	private static void WaterIn()
	{
		// The crop has grown one day and the can starts with a usable count of 20. After one
		// watering the asserts expect growth 2, the sprite to move from stage 0 to stage 1, and 19
		// uses left.
		StartFacingField(user => { Plant(user, 3000101, 1); Hold(user, Define.Item.ID_WATERING_CAN, 1, 20); });
		Assert.Equal("crop_30001010", CropSprite());
		Act(KeyCode.Space);
		Assert.True(Front.IsWet);
		Assert.Equal(2, Front.Crop.Growth);
		Assert.True(Play.RunUntil(() => CropSprite() == "crop_30001011", 60), "the crop did not grow into its next stage");
		Assert.Equal(19, User.Inventory.GetItemInHand().UsableCount);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DrawingWaterAtThePondFillsTheCan()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(DrawWaterIn));
	}

	private static void DrawWaterIn()
	{
		// Hold passes usable_count -1, and drawing water is expected to bring the can to 20.
		StartFacingField(user => Hold(user, Define.Item.ID_WATERING_CAN));
		Play.Press(KeyCode.RightArrow);	// to the pond
		Act(KeyCode.Space);
		Assert.Equal(20, User.Inventory.GetItemInHand().UsableCount);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheGrowGadgetGrowsACropAStage()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(GrowIn));
	}

	private static void GrowIn()
	{
		// The first Space only brings up the GadgetGet screen. The second, through Act, uses the
		// gadget, which takes the crop from a fresh sowing to growth 2 and leaves none in the bag.
		StartFacingField(user => { Plant(user, 3000101, 0); Hold(user, Define.Item.ID_AFTER_GUN_GUN); });
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Act(KeyCode.Space);
		Assert.Equal(2, Front.Crop.Growth);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_AFTER_GUN_GUN));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FertilizingACropUsesTheFertilizer()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(FertilizeIn));
	}

	private static void FertilizeIn()
	{
		StartFacingField(user => { Plant(user, 3000101, 0); Hold(user, Define.Item.ID_FERTILIZER); });
		Act(KeyCode.Space);
		// The chip records the item id of the fertilizer it was given, and the single fertilizer
		// is used up.
		Assert.Equal(Define.Item.ID_FERTILIZER, Front.FertilizerId);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_FERTILIZER));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHammerFlattensCultivatedGround()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(FlattenIn));
	}

	private static void FlattenIn()
	{
		StartFacingField(user => { Ground(user).Cultivate(); Hold(user, Define.Item.ID_HAMMER); });
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void HarvestingARipeCropByHandPutsItInTheBag()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(HarvestIn));
	}

	private static void HarvestIn()
	{
		// Six days' growth makes the crop ripe in these tests. The hoe is in hand, but C picks the
		// crop by hand instead of using it. The harvested item has the same id as the crop.
		StartFacingField(user => { Plant(user, 3000101, 6); Hold(user, Define.Item.ID_HOE); });
		Act(KeyCode.C);
		Assert.False(Front.HasCrop);
		Assert.Equal(1, User.Inventory.GetItemCount(3000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ReapingARipeHerbWithTheSicklePutsItInTheBag()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(ReapIn));
	}

	private static void ReapIn()
	{
		// As with the hand harvest, the item reaped from crop 3000500 is counted under the crop's
		// own id.
		StartFacingField(user => { Plant(user, 3000500, 6); Hold(user, Define.Item.ID_SICKLE); });
		Act(KeyCode.Space);
		Assert.Equal(1, User.Inventory.GetItemCount(3000500));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSickleMowsAGrowingCrop()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(MowCropIn));
	}

	private static void MowCropIn()
	{
		// After only two days' growth the crop is not ripe. The sickle removes it and yields
		// nothing, but the ground stays cultivated.
		StartFacingField(user => { Plant(user, 3000101, 2); Hold(user, Define.Item.ID_SICKLE); });
		Act(KeyCode.Space);
		Assert.False(Front.HasCrop);
		Assert.Equal(Define.Ground.TypeEnum.Cultivated, Front.Type);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WeedsArePulledByHandIntoTheBag()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(GetWeedIn));
	}

	private static void GetWeedIn()
	{
		// The chip is given weeds before the save. Pulling them with C leaves flat ground and one
		// ID_WEED, while the sickle case further down flattens the chip and adds none.
		StartFacingField(user => { Ground(user).GrowWeed(100); Hold(user, Define.Item.ID_HOE); });
		Act(KeyCode.C);
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_WEED));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSickleMowsWeeds()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(MowWeedIn));
	}

	private static void MowWeedIn()
	{
		StartFacingField(user => { Ground(user).GrowWeed(100); Hold(user, Define.Item.ID_SICKLE); });
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_WEED));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ChargingTheHoeMarksTheRangeAndCultivatesIt()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(RangeIn));
	}

	private static void RangeIn()
	{
		// Input.PressKey holds Space down instead of tapping it, so the charging hoe builds its
		// range. RangeMarks reaching 2 shows the first charge level has been marked.
		StartFacingField(user => Hold(user, Define.Item.ID_HOE_1));
		Input.PressKey(KeyCode.Space);
		Assert.True(Play.RunUntil(() => RangeMarks() == 2, 120), "no range mark for the first charge");
		// Releasing the key triggers the work over the marked range.
		Input.ReleaseKey(KeyCode.Space);
		// The work over the range lasts many frames, so this waits for both the free state and
		// open input, as Act does.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Assert.Equal(Define.Ground.TypeEnum.Cultivated, Front.Type);
		// FRONT - 3 = 13 is the second chip the charge covered, and it must be tilled as well.
		Assert.Equal(Define.Ground.TypeEnum.Cultivated, User.CurrentMap.GroundAreas[0].Grounds[FRONT - 3].Type);	// 4_1, beyond
		// The range marks are expected to be gone once the work is over.
		Assert.Equal(0, RangeMarks());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ChoppingATreeLeavesAStumpWhoseRemovalDropsLumber()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(CutTreeIn));
	}

	private static void CutTreeIn()
	{
		// Each obstacle needs one press per hit point, four presses in all. The assert shows the
		// stump's id is the tree's id plus 10, and that clearing the stump leaves flat ground and
		// drops gathering 700.
		StartFacingField(user => { Ground(user).SpawnObstacle(Define.Obstacle.Id.ThinTree); Hold(user, Define.Item.ID_AXE); });
		Act(KeyCode.Space);
		Act(KeyCode.Space);	// thin tree, 2 HP
		Assert.Equal((int)Define.Obstacle.Id.ThinTree + 10, Front.Obstacle.Id);
		Act(KeyCode.Space);
		Act(KeyCode.Space);	// its stump, 2 HP
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Contains(User.CurrentMap.DailyGatherings, gathering => gathering.Id == 700);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheAxeClearsABranch()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(CutBranchIn));
	}

	private static void CutBranchIn()
	{
		StartFacingField(user => { Ground(user).SpawnObstacle(Define.Obstacle.Id.Branch); Hold(user, Define.Item.ID_AXE); });
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Contains(User.CurrentMap.DailyGatherings, gathering => gathering.Id == 700);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHammerBreaksARockIntoStone()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(BreakRockIn));
	}

	private static void BreakRockIn()
	{
		// Two presses break the rock, which leaves flat ground and drops gathering 701 among the
		// map's daily gatherings.
		StartFacingField(user => { Ground(user).SpawnObstacle(Define.Obstacle.Id.Rock); Hold(user, Define.Item.ID_HAMMER); });
		Act(KeyCode.Space);
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Contains(User.CurrentMap.DailyGatherings, gathering => gathering.Id == 701);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShakingThePlumTreeDropsItsPlums()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(ShakeIn));
	}

	private static void ShakeIn()
	{
		// This test uses Start alone, without turning to the field, because the plum tree is
		// reached from the start by the UpArrow press. One shake is expected to drop three
		// gatherings with id 111.
		Start(user => { });
		Play.Press(KeyCode.UpArrow);	// to the plum tree beside the start
		Act(KeyCode.Space);
		Assert.Equal(3, User.CurrentMap.DailyGatherings.Count(gathering => gathering.Id == 111));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AGatheringIsPickedUpIntoTheBag()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(PickUpIn));
	}

	private static void PickUpIn()
	{
		// The gathering is placed at the front chip's position on the farm map before the save.
		// The check reads DailyGatherings[0], so it expects this gathering to be first in the list
		// after the load.
		StartFacingField(user => user.Farm.GetMap(Define.Map.ID_FARM).AddDailyGathering(100, Ground(user).Position));
		Act(KeyCode.C);
		Assert.Equal(1, User.Inventory.GetItemCount(3100100));
		Assert.False(User.CurrentMap.DailyGatherings[0].Exists);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSickleMowsAWeedGathering()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(MowGatheringIn));
	}

	private static void MowGatheringIn()
	{
		// Mowing a weed gathering with the sickle clears it but puts no weed in the bag, unlike
		// the pick-up case above.
		StartFacingField(user => { user.Farm.GetMap(Define.Map.ID_FARM).AddDailyGathering(Define.Gathering.ID_WEED, Ground(user).Position); Hold(user, Define.Item.ID_SICKLE); });
		Act(KeyCode.Space);
		Assert.False(User.CurrentMap.DailyGatherings[0].Exists);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_WEED));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ARainyDayShowsRainAtTheTopAndWatersTheField()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(RainIn));
	}

	private static void RainIn()
	{
		// RainToday runs in setup, so the loaded game is already rainy without any key being
		// pressed. The freshly sown crop is expected to be wet and at growth 1.
		Start(user => { Plant(user, 3000101, 0); RainToday(user); });
		Assert.True(Front.IsWet);
		Assert.Equal(1, Front.Crop.Growth);
		Assert.StartsWith("UI_WeatherIcon_04", WeatherIcon());	// rain
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SleepingAfterARainyDayGrowsTheFieldsCropAndBringsTheForecast()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(SleepIn));
	}

	private static void SleepIn()
	{
		// RainToday makes today rainy, then RewriteTomorrowWeathers(Cloudy) sets the next
		// forecast, so the icon changes after the night. InBed places the player so that Sleep's
		// first Space reaches the bed.
		Start(user => { Plant(user, 3000101, 1); RainToday(user); user.RewriteTomorrowWeathers(Define.Weather.TypeEnum.Cloudy); InBed(user); });
		Sleep();
		Assert.Equal(2, Front.Crop.Growth);
		// Wetness does not last into the new morning, so the chip reads dry after Sleep.
		Assert.False(Front.IsWet);
		Assert.StartsWith("UI_WeatherIcon_03", WeatherIcon());	// the morning turns to the forecast's clouds
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SleepingIntoSummerBringsTheSummerFarm()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(SeasonIn));
	}

	private static void SeasonIn()
	{
		// Advancing 29 days from the first puts the game on the last day before summer, so a
		// single Sleep turns the season.
		Start(user => { user.Time.AdvanceDays(29); InBed(user); });	// spring 30
		Sleep();
		Assert.Equal(Define.Time.SeasonEnum.Summer, User.Time.Season);
		// The season screen shown on waking, closed since, keeps its children as it showed them: summer's picture and the shared sprite.
		Transform season = ((NextSeasonUIPartController)typeof(FadeManager).GetField("mNextSeasonUIPartController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SingletonMonoBehaviour<FadeManager>.Instance)).transform;
		Assert.True(season.Find("Summer").gameObject.activeSelf);
		Assert.True(season.Find("Sprite").gameObject.activeSelf);
		// W stays held the whole way, D for 9 frames, then A until the map changes. All keys are
		// released only after the player is on the farm.
		Input.PressKey(KeyCode.W);	// out of the farmhouse door, up and to the right of the bed
		Input.PressKey(KeyCode.D);
		Play.Frames(9);
		Input.ReleaseKey(KeyCode.D);
		Input.PressKey(KeyCode.A);
		Assert.True(Play.RunUntil(() => User.CurrentMapId == Define.Map.ID_FARM, 120), "the door did not lead out");
		Input.ReleaseKey(KeyCode.A);
		Input.ReleaseKey(KeyCode.W);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		// The farm is expected to load the summer background child pre_bg_10001 under the current
		// map object.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapLoader>().CurrentMapObject.transform.Find("pre_bg_10001"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheWeatherBoxTurnsTomorrowRainyForACard()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(WeatherBoxIn));
	}

	private static void WeatherBoxIn()
	{
		Start(user => {
			Hold(user, Define.Item.ID_CARD_WEATHER_2);
			// The box goes into ImportantItemSlots and its goods anchor is set before the save, so
			// the reloaded farm offers it. The card is held through Hold.
			Assert.True(user.ImportantItemSlots.TryAddItem(Define.Item.ID_WEATHER_BOX, 1, 1, -1));
			user.Farm.SetGoodsAnchor(Define.Goods.ID_WEATHER_BOX, true);
		});
		Assert.Contains("Weather box", Offered());	// the box beside the start, ahead of the player
		Play.Press(KeyCode.Space);
		// TalkUntil presses through the talk until a ChoicesWindow controller exists, and WaitFor
		// then waits for the window itself.
		TalkUntil(() => UI.GetUIController(Define.UI.TypeEnum.ChoicesWindow) != null);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// use the card
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		// GetWeather(MORNING, true) reads the forecast the card set, and the card is used up.
		Assert.Equal(Define.Weather.TypeEnum.Rainy, User.Farm.Weather.GetWeather(Define.Time.MORNING, true));
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_CARD_WEATHER_2));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ACannedSeasonShowsTheFarmInItsSeason()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(CannedSeasonIn));
	}

	private static void CannedSeasonIn()
	{
		Start(user => {
			Hold(user, Define.Item.ID_CANNED_SEASON_3);
			// Position and rotation are written directly to face +x, toward the season point,
			// instead of walking there.
			user.Player.Position = new Vector3(24.5f, 0, 6);	// in front of the season point east of the start
			user.Player.Rotation = Quaternion.LookRotation(Vector3.right);
		});
		Play.Press(KeyCode.Escape);	// Use, the item's key
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 2);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		// Canned season 3 is expected to load pre_bg_10003 under the current map object, and the
		// can is used up.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapLoader>().CurrentMapObject.transform.Find("pre_bg_10003"));
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_CANNED_SEASON_3));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AtTheEndOfTheDayThePlayerCollapsesAndWakesAtNextNoon()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(EndOfDayIn));
	}

	private static void EndOfDayIn()
	{
		// TrySkip sets the clock to minute 58 of the hour before MORNING. The clock then runs on
		// its own to minute 59, and the player collapses in FarmOverworkState.
		Start(user => user.Time.TrySkip(Define.Time.MORNING - 1, 58));
		Assert.True(Play.RunUntil(() => User.Time.Minute == 59, 120));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmOverworkState, 10));
		Assert.True(User.Player.Stamina.IsEmpty);
		// The collapse, the night and the wake take many frames, so this allows up to 1200 in the
		// wait.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 1200), "not back on the farm");
		// Day and hour are checked together, so a wake at noon on any day but the second fails.
		Assert.Equal(new[] { 2, Define.Time.NOON }, new[] { User.Time.Day, User.Time.Hour });
		Assert.True(User.Player.Stamina.IsFull);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void NappingOnTheFarmSkipsToTheChosenHourAndRests()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(NapIn));
	}

	private static void NapIn()
	{
		// Using up 50 stamina leaves room for the nap to restore some, which the greater-than
		// check after it shows.
		Start(user => user.Player.Stamina.Consume(50));
		int stamina = User.Player.Stamina.Now;
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// nap
		Play.WaitFor(Define.UI.TypeEnum.Siesta, 2);
		Play.Press(KeyCode.RightArrow);	// 7:00 to 8:00
		Play.Press(KeyCode.Space);
		// The nap is expected to move the clock forward by exactly the one hour chosen with
		// RightArrow.
		Assert.True(Play.RunUntil(() => User.Time.Hour == 8, 600), "the nap did not skip to 8:00");
		Assert.True(User.Player.Stamina.Now > stamina);
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);	// up again
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	// Rules the work rests on.

	[Fact]
	public void SeedsAreNotOfferedOnUntilledGround()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(NoSowingIn));
	}

	private static void NoSowingIn()
	{
		// On flat ground the seed offers no command. Space is pressed anyway and 30 frames are let
		// run, to show that nothing starts, the ground stays flat and the seed is not used.
		StartFacingField(user => Hold(user, 2000101));
		Assert.Empty(Offered());
		Play.Press(KeyCode.Space);
		Play.Frames(30);
		Assert.IsType<FarmFreeState>(Play.FarmState());
		Assert.Equal(Define.Ground.TypeEnum.Flat, Front.Type);
		Assert.Equal(1, User.Inventory.GetItemCount(2000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AFullBagLeavesTheRipeCropWithAWarning()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(FullBagIn));
	}

	private static void FullBagIn()
	{
		StartFacingField(user => {
			Plant(user, 3000101, 6);
			// Each of the INVENTORY_LENGTH slots gets a different tool. For i = 0 to 5 this adds
			// ID_HOE + i, for i = 6 it adds ID_HAMMER, and for i = 7 it adds ID_HAMMER + 1. Each
			// Hold asserts success, so setup fails if any one cannot be added.
			for (int i = 0; i < Define.Item.INVENTORY_LENGTH; i++) {
				Hold(user, i < 6 ? Define.Item.ID_HOE + i : Define.Item.ID_HAMMER + i - 6);	// eight tools
			}
		});
		Play.Press(KeyCode.C);
		// A UI stack of 2 means one more screen than the single one Sleep waits for: the warning
		// above the farm's top screen.
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 2, 60), "no warning");
		Assert.IsType<FarmWarningState>(Play.FarmState());
		Assert.True(Front.HasCrop);
		Assert.Equal(0, User.Inventory.GetItemCount(3000101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WorkingTheLastStaminaAwayCollapsesThePlayer()
	{
		Isolated.Run(typeof(FarmWorkTests), nameof(LastStaminaIn));
	}

	private static void LastStaminaIn()
	{
		// Whatever Max is, using up Max - 2 leaves 2 stamina. One hoe stroke spends it, still
		// tills the chip and ends in FarmOverworkState.
		StartFacingField(user => { Hold(user, Define.Item.ID_HOE); user.Player.Stamina.Consume(user.Player.Stamina.Max - 2); });
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmOverworkState, 120), "no collapse");
		Assert.Equal(Define.Ground.TypeEnum.Cultivated, Front.Type);
		Assert.True(User.Player.Stamina.IsEmpty);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>The field's chip 5_1, in front of the player at the start turned to -x.</summary>
	private const int FRONT = 16;

	/// <summary>
	/// The property is read through the singleton on every access, so after LoadFromTitle it
	/// returns the reloaded model, not the one setup changed.
	/// </summary>
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	/// <summary>
	/// Front always goes through the live User, while setup code reaches the same chip through
	/// Ground(user) on the model before the save.
	/// </summary>
	private static GroundModel Front { get { return Ground(User); } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	/// <summary>
	/// A new game past its tutorial whose farm field is laid out from its ground prefab as the
	/// farm's load does, changed by setup, saved again to Save1 and loaded from the title.
	/// </summary>
	private static void Start(Action<UserModel> setup)
	{
		Play.Start();
		// The fresh game is saved once before the farm is laid out and setup runs, and the changed
		// model is saved again below.
		Play.WriteSave();
		UserManager users = SingletonMonoBehaviour<UserManager>.Instance;
		// The farm map's ground areas are built from the loaded ground prefab's GroundAreaCreator
		// components. Setup indexes GroundAreas[0], so the layout must come before setup.
		GroundUtility.InitializeGroundAreas(users.User.Farm.GetMap(Define.Map.ID_FARM), null,
			SingletonMonoBehaviour<GroundFactory>.Instance.GetLoadedGround(Define.Map.ID_FARM).GetComponentsInChildren<GroundAreaCreator>());
		setup(users.User);
		// The save is asserted, so a failed write stops the test before a stale save could be
		// loaded.
		Assert.True(users.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
	}

	/// <summary>Start, then the player turns from the start to the field.</summary>
	private static void StartFacingField(Action<UserModel> setup)
	{
		Start(setup);
		// From the start, DownArrow turns the player to face chip 5_1.
		Play.Press(KeyCode.DownArrow);
	}

	/// <summary>Today rains all day: tomorrow's forecast rewritten to rain and the day turned.</summary>
	private static void RainToday(UserModel user)
	{
		// The rain is written as tomorrow's forecast first and then fixed. Calling them in this
		// order makes the fixed day carry rain.
		user.RewriteTomorrowWeathers(Define.Weather.TypeEnum.Rainy);
		user.FixTomorrowWeathers();
	}

	/// <summary>The player in the farmhouse, in front of its bed.</summary>
	private static void InBed(UserModel user)
	{
		user.CurrentMapId = 12000;
		// The position and the back-facing rotation put the bed directly in front, so Sleep's
		// first Space reaches it.
		user.Player.Position = new Vector3(48, 0, 53.5f);
		user.Player.Rotation = Quaternion.LookRotation(Vector3.back);
	}

	/// <summary>Sleeps in the bed in front until the next morning's quick save and up again.</summary>
	private static void Sleep()
	{
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);
		// QuickSaveData.json appearing in Play.SaveFolder marks the new morning. The night can
		// take long, so up to 1200 is allowed.
		Assert.True(Play.RunUntil(() => System.IO.File.Exists(System.IO.Path.Combine(Play.SaveFolder, "QuickSaveData.json")), 1200), "no quick save on waking");
		// The wait is for a single screen on the UI stack and open input, the point at which the
		// wake-up press is taken.
		Assert.True(Play.RunUntil(() => UI.GetUIStackCount() == 1 && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600));
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		// Two more frames let the farm take input again before the caller presses keys.
		Play.Frames(2);
	}

	private static GroundModel Ground(UserModel user)
	{
		// Ground always reads area 0, chip FRONT, of the farm map, not the current map, so it
		// works even while the player is in the farmhouse.
		return user.Farm.GetMap(Define.Map.ID_FARM).GroundAreas[0].Grounds[FRONT];
	}

	private static void Hold(UserModel user, int item, int count = 1, int usable_count = -1)
	{
		// The add is asserted, so setup fails at once if the bag cannot take the item. Count and
		// usable_count are passed through unchanged.
		Assert.True(user.Inventory.TryAddItem(item, 1, count, usable_count));
	}

	/// <summary>A crop sown on the front chip and grown the given days.</summary>
	private static void Plant(UserModel user, int crop, int days)
	{
		// The chip must be tilled before sowing. With days 0 the crop stays freshly sown, and each
		// day adds one Grow.
		Ground(user).Cultivate();
		Ground(user).SowSeed(crop, 2);
		for (int i = 0; i < days; i++) {
			Ground(user).Crop.Grow();
		}
	}

	/// <summary>Presses a key in front of the field and waits for the work to end.</summary>
	private static void Act(KeyCode key)
	{
		Play.Press(key);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300), "the work did not end");
		Play.Frames(2);	// the farm takes input again from its next update
	}

	/// <summary>Goes on through the talk with the submit key until the condition holds.</summary>
	private static void TalkUntil(Func<bool> condition)
	{
		// This tries at most 20 rounds of 10 frames each, about 200 frames. Space is pressed only
		// while both the UI and InputManager take input, so presses are not lost during
		// transitions.
		for (int i = 0; i < 20 && !condition(); i++) {
			if (UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput()) {
				Play.Press(KeyCode.Space);
			}
			Play.Frames(10);
		}
		// The condition is checked once more, so running out of rounds fails with the message.
		Assert.True(condition(), "the talk did not get there");
	}

	/// <summary>The names of the commands the farm's top screen offers.</summary>
	private static string[] Offered()
	{
		// The button grid is found even when inactive, but only texts that are active and enabled
		// are kept, so hidden buttons do not count. With no command the result is an empty array.
		return UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentInChildren<ButtonGridUIPartController>(true).GetComponentsInChildren<UnityEngine.UI.Text>()
			.Where(text => text.isActiveAndEnabled).Select(text => text.text).ToArray();
	}

	/// <summary>The weather icon the farm's top screen shows.</summary>
	private static string WeatherIcon()
	{
		// The name of the first child under Icon/Node2 is returned, and callers compare it with
		// StartsWith.
		return UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentInChildren<WeatherUIPartController>().transform.Find("Icon/Node2").GetChild(0).name;
	}

	/// <summary>The sprite the front chip shows for its crop.</summary>
	private static string CropSprite()
	{
		// The crop sprite sits at Field/5_1/Crop under GroundRoot, the same chip as FRONT.
		Sprite sprite = UnityEngine.Object.FindObjectOfType<GroundController>().GroundRoot.transform.Find("Field/5_1/Crop").GetComponent<SpriteRenderer>().sprite;
		// A crop with no sprite gives null, and "(Clone)" is stripped so names compare with plain
		// crop names.
		return sprite == null ? null : sprite.name.Replace("(Clone)", "");
	}

	private static int RangeMarks()
	{
		// Every Transform under GroundController whose name starts with pre_ground_range is
		// counted as one range mark, clones included.
		return UnityEngine.Object.FindObjectOfType<GroundController>().GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("pre_ground_range"));
	}
}
