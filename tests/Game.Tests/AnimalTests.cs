/*
 * Drives the farm's animal features end to end through simulated key input. Each [Fact] hands its
 * private scenario method to Isolated.Run by name. The scenario builds a save with StartWith, then
 * walks, talks and presses keys through the shared helpers at the bottom, and every scenario ends
 * by asserting that EngineLoop.Exceptions is empty. Waiting is done by polling with Play.RunUntil
 * under a fixed bound and asserting its result, so a stuck step fails an assertion instead of
 * hanging. WalkTo and Enter release the keys they pressed before returning, so the next step
 * starts with none held.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Animal work from the program's start: a save with the animals and tools set up by the game's
/// own models, loaded from the title, then walked into the barn, coop or farm as a player does.
/// </summary>
public class AnimalTests
{
	[Fact]
	public void BrushingACowRaisesItsAffection()
	{
		Isolated.Run(typeof(AnimalTests), nameof(BrushIn));
	}

	private static void BrushIn()
	{
		StartWith(user => {
			user.AddAnimal(110).AddAffection(49);	// one short of the second heart
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_BRUSH, 0, 1));
		});
		Enter(12100, KeyCode.A);
		AnimalController cow = Animal(110);
		// At 49 affection the rate still reads 1, so the brushing's gain has to carry it past the
		// next step for the later check to see 2.
		Assert.Equal(1, cow.AnimalModel.AffectionDegreeRate);
		Use(cow, KeyCode.Space);
		// Checked before WaitFree, because WaitFree waits for FarmFreeState again and the action
		// state can no longer be seen after it.
		Assert.IsType<FarmActionState>(Play.FarmState());
		WaitFree();
		Assert.True(cow.AnimalModel.IsBrushed);
		Assert.Equal(2, cow.AnimalModel.AffectionDegreeRate);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void MilkingACowPutsMilkInTheBagOnceADay()
	{
		Isolated.Run(typeof(AnimalTests), nameof(MilkIn));
	}

	private static void MilkIn()
	{
		StartWith(user => {
			user.AddAnimal(110);
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_MILKER, 0, 1));
		});
		Enter(12100, KeyCode.A);
		Use(Animal(110), KeyCode.Space);
		WaitFree();
		// One of item 3200101 after the first milking; the same count after the second try shows
		// that the repeat gave nothing.
		Assert.Equal(1, User.GetItemCountFromInventory(3200101));
		Assert.True(Animal(110).AnimalModel.IsHarvested);

		Use(Animal(110), KeyCode.Space);	// milked already today
		Assert.IsType<FarmWarningState>(Play.FarmState());
		Assert.True(Play.RunUntil(() => Shows(Text(Define.Text.Narration.ID_6000_0001)), 300), "no warning");
		TalkUntil(() => Play.FarmState() is FarmFreeState);
		Assert.Equal(1, User.GetItemCountFromInventory(3200101));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ACowFallenSickIsReportedAndCuredWithMedicine()
	{
		Isolated.Run(typeof(AnimalTests), nameof(MedicineIn));
	}

	private static void MedicineIn()
	{
		StartWith(user => {
			user.AddAnimal(110).AddStress(Define.Animal.SICK_STRESS_VALUE);
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_ANIMAL_MEDICINE, 0, 1));
		});
		Enter(12100, KeyCode.A);	// told on coming in
		AnimalController cow = Animal(110);
		Assert.IsType<FarmAnimalEventState>(Play.FarmState());
		TalkUntil(() => Play.FarmState() is FarmFreeState);
		Assert.True(cow.AnimalModel.IsSick);
		Assert.False(cow.AnimalModel.IsTakeSick);
		// Waits on IsUseMedicine itself instead of on the default check of leaving FarmFreeState.
		Use(cow, KeyCode.Space, () => cow.AnimalModel.IsUseMedicine);
		WaitFree();
		Assert.False(cow.AnimalModel.IsSick);
		Assert.Equal(0, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_MEDICINE));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FeedSloppedIntoTheTroughIsEatenOvernight()
	{
		Isolated.Run(typeof(AnimalTests), nameof(FeedIn));
	}

	private static void FeedIn()
	{
		StartWith(user => {
			user.AddAnimal(110);
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_ANIMAL_FEED_1, 0, 3));
		});
		Enter(12100, KeyCode.A);
		FeedTroughController trough = UnityEngine.Object.FindObjectOfType<FeedTroughController>();
		Assert.True(WalkUpTo(trough));
		Play.Press(KeyCode.Space);
		WaitFree();
		// Three feed in the bag, one slopped into trough (0, 0), two left.
		Assert.True(User.Farm.GetIsFeedTroughFilled(0, 0));
		Assert.Equal(2, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));

		// Out of the barn door onto the farm, then on to the point that leads into map 12000,
		// where the bed is pressed.
		Assert.True(WalkTo(new Vector3(-103, 0, -106.5f), () => User.CurrentMapId == Define.Map.ID_FARM));
		WaitFree();
		Assert.True(WalkTo(new Vector3(23, 0, 9), () => User.CurrentMapId == 12000));
		WaitFree();
		Play.Press(KeyCode.Space);	// the bed
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// sleep until morning
		// The wait ends once Day reads 2; only then are the emptied trough and the cow's health
		// checked.
		Assert.True(Play.RunUntil(() => User.Time.Day == 2, 1200));
		Assert.False(User.Farm.GetIsFeedTroughFilled(0, 0));
		Assert.True(Animal(110).AnimalModel.IsGoodHealth);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void StrokingTheDogAndGivingItATreatRaiseItsAffection()
	{
		Isolated.Run(typeof(AnimalTests), nameof(StrokeIn));
	}

	private static void StrokeIn()
	{
		StartWith(user => {
			user.AddAnimal(100).SetNickName("Rex");
			// GetAnimals by type id 100 gives the dog the setup just added, the only dog it adds,
			// so index 0 is that dog.
			user.GetAnimals(new[] { 100 })[0].AddAffection(47);	// three short of the second heart
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_ANIMAL_SNACK, 0, 2));
		});
		AnimalController dog = Animal(100);
		// Whistled first so that the dog is close to the player before Use walks up to it.
		Whistle(dog);
		Use(dog, KeyCode.C);	// pet
		Assert.IsType<FarmTalkState>(Play.FarmState());
		TalkUntil(() => Shows("Rex seems happy."));
		TalkUntil(() => Play.FarmState() is FarmFreeState);
		Assert.True(dog.AnimalModel.IsTalked);
		// The 47 points plus the petting's gain stay under the second heart; only the treat after
		// it brings the rate to 2.
		Assert.Equal(1, dog.AnimalModel.AffectionDegreeRate);

		Whistle(dog);
		// Waits on HasSnack turning true rather than on the farm leaving free play.
		Use(dog, KeyCode.Space, () => dog.AnimalModel.HasSnack);	// give a treat
		WaitFree();
		Assert.True(dog.AnimalModel.HasSnack);
		Assert.Equal(2, dog.AnimalModel.AffectionDegreeRate);
		// Two treats at the start, one given, one left.
		Assert.Equal(1, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_SNACK));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AHenCarriedOutOfTheCoopIsPutDownToGrazeOnTheFarm()
	{
		Isolated.Run(typeof(AnimalTests), nameof(LiftIn));
	}

	private static void LiftIn()
	{
		StartWith(user => user.AddAnimal(114));
		Enter(12200, KeyCode.A, KeyCode.S);
		AnimalController hen = Animal(114);
		Use(hen, KeyCode.V);	// lift
		Assert.True(Play.RunUntil(() => Shows("Put down"), 120));
		Assert.True(WalkTo(new Vector3(-80, 0, -126.5f), () => User.CurrentMapId == Define.Map.ID_FARM));	// out through the door
		// After the map change, waits until the hen is still shown held and input is accepted
		// before Escape is pressed.
		Assert.True(Play.RunUntil(() => Shows("Put down") && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Escape);	// put down
		WaitFree();
		Assert.False(hen.IsLiftUp);
		// Put down within 1.5 units of the player, on the farm map, and grazing.
		Assert.True(Vector3.Distance(Player.position, hen.transform.position) < 1.5f);
		Assert.Equal(Define.Map.ID_FARM, hen.AnimalModel.CurrentMapId);
		Assert.True(hen.AnimalModel.IsGrazing);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHorseComesToTheWhistleIsRiddenAndLeftWhereThePlayerGetsOff()
	{
		Isolated.Run(typeof(AnimalTests), nameof(RideIn));
	}

	private static void RideIn()
	{
		StartWith(user => user.AddAnimal(101));
		Enter(12400, KeyCode.W, KeyCode.D);
		AnimalController horse = Animal(101);
		// Starts more than 4 units away, so getting under 2 shows that the whistle brought the
		// horse.
		Assert.True(Vector3.Distance(horse.transform.position, Player.position) > 4f);
		Play.Press(KeyCode.T);	// whistle
		Assert.True(Play.RunUntil(() => Vector3.Distance(horse.transform.position, Player.position) < 2f, 600), "the horse did not come");
		WaitFree();
		Use(horse, KeyCode.V);	// ride
		Assert.True(Play.RunUntil(() => Shows("Get off"), 120));
		Assert.True(horse.IsRideOn);
		Vector3 from = horse.transform.position;
		// S held for 30 frames while riding must carry the horse more than 3 units.
		Input.PressKey(KeyCode.S);
		Play.Frames(30);
		Input.ReleaseKey(KeyCode.S);
		Assert.True(Vector3.Distance(from, horse.transform.position) > 3f);
		Play.Press(KeyCode.C);	// get off
		WaitFree();
		Assert.False(horse.IsRideOn);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FeedPutInTheStorageIsKeptThereAndCounted()
	{
		Isolated.Run(typeof(AnimalTests), nameof(StorageIn));
	}

	private static void StorageIn()
	{
		StartWith(user => Assert.True(user.Inventory.TryAddItem(Define.Item.ID_ANIMAL_FEED_1, 0, 5)));
		Enter(12100, KeyCode.A);
		Assert.True(WalkUpTo(UnityEngine.Object.FindObjectOfType<FeedStorageController>()));
		Play.Press(KeyCode.Space);	// put in
		Play.WaitFor(Define.UI.TypeEnum.SelectItemCountDialog, 2);
		Play.Press(KeyCode.RightArrow);
		Play.Press(KeyCode.RightArrow);
		Play.Press(KeyCode.Space);	// three
		WaitFree();
		// Five in the bag; two RightArrow presses give the three put in, so the storage holds 3
		// and the bag 5 − 3 = 2.
		Assert.Equal(3, User.Farm.GetFeedStockCount((int)Define.Animal.FeedTroughIdEnum.CattleAndSheep));
		Assert.Equal(2, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));
		Play.Press(KeyCode.V);	// check
		TalkUntil(() => Shows("There is Fodder x3 inside."));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ADueCowCalvesANamedCalfAndAnotherIsMated()
	{
		Isolated.Run(typeof(AnimalTests), nameof(BreedIn));
	}

	private static void BreedIn()
	{
		StartWith(user => {
			user.AddAnimal(110).SetNickName("Daisy");
			// The second cow is made pregnant at the setup's time, then 240 hours pass, so she is
			// due when the barn is entered.
			user.AddAnimal(110).Pregnant(user.Time);
			user.Time.AdvanceHours(24 * 10);	// her ten days are up
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_MATING_SEED_FOR_COW, 0, 1));
		});
		Enter(12100, KeyCode.A);	// the calf is born on coming in, the first with its tutorial
		NameInEvent("Moo");
		// The newborn has type id 111; exactly one must exist and carry the name typed at the
		// keyboard.
		Assert.Equal("Moo", User.GetAnimals(new[] { 111 }).Single().NickName);
		// The second argument picks the individual animal with id 0 instead of the controller
		// returned for type 110.
		Use(Animal(110, 0), KeyCode.Space);	// the breeding kit on a cow
		Assert.IsType<FarmAnimalPregnantState>(Play.FarmState());
		TalkUntil(() => Play.FarmState() is FarmFreeState);	// "... is going to have a baby!"
		// Of the type 110 cows, exactly one is pregnant afterwards, and the breeding kit is used
		// up.
		Assert.Single(User.GetAnimals(new[] { 110 }).Where(cow => cow.IsPregnant));
		Assert.Equal(0, User.GetItemCountFromInventory(Define.Item.ID_MATING_SEED_FOR_COW));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnEggSatOnByAHenHatchesIntoANamedChick()
	{
		Isolated.Run(typeof(AnimalTests), nameof(HatchIn));
	}

	private static void HatchIn()
	{
		StartWith(user => {
			AnimalModel sitting = user.AddAnimal(114);
			// The egg goes into hatchery 0 and the hen is set on it; both calls must succeed.
			Assert.True(user.Farm.SetHatchEgg(0) && user.Farm.SetStayOnEgg(0, sitting.Id));
			sitting.Pregnant(user.Time);
			for (int day = 0; day < 3; day++) {
				user.Farm.ProgressHatchEggs();	// three nights under her
			}
			// A spare egg for hatchery 1, used after the hatching.
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_EGG, 1, 1));
		});
		Enter(12200, KeyCode.A, KeyCode.S);	// it hatches on coming in, the first with its tutorial
		NameInEvent("Chicky");
		Assert.Equal("Chicky", User.GetAnimals(new[] { 115 }).Single().NickName);
		// Hatching leaves hatchery 0 with no egg set.
		Assert.False(User.Farm.GetIsSetHatchEgg(0));

		Assert.True(WalkUpTo(SingletonMonoBehaviour<FarmManager>.Instance.HatcheryControllers[1]));
		Play.Press(KeyCode.Space);	// another egg in
		WaitFree();
		Assert.True(User.Farm.GetIsSetHatchEgg(1));
		Assert.Equal(0, User.GetItemCountFromInventory(Define.Item.ID_EGG));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheMenusAnimalTabsListTheFarmsAnimalsByName()
	{
		Isolated.Run(typeof(AnimalTests), nameof(ListIn));
	}

	private static void ListIn()
	{
		StartWith(user => {
			user.AddAnimal(110).SetNickName("Daisy");
			user.AddAnimal(114).SetNickName("Henny");
		});
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		for (int tab = 0; tab < 2; tab++) {	// map, status, then cattle and sheep
			Play.Press(KeyCode.E);
			Play.Frames(30);
		}
		// After two E presses the cattle-and-sheep tab lists Daisy and not Henny; a third E
		// switches to the hens.
		Assert.True(Shows("Daisy") && !Shows("Henny"));
		Play.Press(KeyCode.E);	// hens
		Assert.True(Play.RunUntil(() => Shows("Henny") && !Shows("Daisy"), 60));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void RingingTheHenBellCallsAHenWithinHearing()
	{
		Isolated.Run(typeof(AnimalTests), nameof(BellIn));
	}

	private static void BellIn()
	{
		StartWith(user => {
			user.AddAnimal(114);
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_HEN_BELL, 0, 1));
		});
		Enter(12200, KeyCode.A, KeyCode.S);
		AnimalController hen = Animal(114);
		// Follows the hen's moving position until the player is within 4 units, where the bell is
		// rung.
		Assert.True(WalkTo(() => hen.transform.position, () => Vector3.Distance(hen.transform.position, Player.position) < 4f));
		Play.Press(KeyCode.Space);	// ring
		Assert.True(Play.RunUntil(() => hen.IsChasing, 120), "the hen did not hear");
		Assert.True(Play.RunUntil(() => Vector3.Distance(hen.transform.position, Player.position) < 1f, 600), "the hen did not come");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AStrayCatPatrolsTheRiversideBackAndForth()
	{
		Isolated.Run(typeof(AnimalTests), nameof(PatrolIn));
	}

	private static void PatrolIn()
	{
		StartWith(user => {
			// A new user has exactly one patrol animal; the save is placed on map 11500 at x 336,
			// where the cat is checked.
			Assert.Single(user.PatrolAnimals);
			user.CurrentMapId = 11500;
			user.Player.Position = new Vector3(336, 0, 30);
		});
		PatrolAnimalController cat = UnityEngine.Object.FindObjectOfType<AnimalGroupController>().GetComponentInChildren<PatrolAnimalController>();
		Assert.Equal(11500, cat.CurrentMapId);
		// The cat must first pass x 347.5, then come back under x 340.5, each within its bound.
		Assert.True(Play.RunUntil(() => cat.transform.position.x > 347.5f, 600), "the cat did not go east");
		Assert.True(Play.RunUntil(() => cat.transform.position.x < 340.5f, 900), "the cat did not come back");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void WhistlingCallsTheDogToThePlayer()
	{
		Isolated.Run(typeof(AnimalTests), nameof(WhistleIn));
	}

	private static void WhistleIn()
	{
		StartWith(user => user.AddAnimal(100));
		AnimalController dog = Animal(100);
		Assert.True(Vector3.Distance(dog.transform.position, Player.position) > 4f);
		Whistle(dog);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuyingAHenTakesItsPriceAndBringsItHomeUnderItsNameUntilTheCoopIsFull()
	{
		Isolated.Run(typeof(AnimalTests), nameof(BuyIn));
	}

	private static void BuyIn()
	{
		StartWith(user => {
			for (int i = 0; i < 4; i++) {
				user.AddAnimal(114);	// one nest of the coop's five left
			}
			user.CurrentMapId = 11300;
			user.Player.Position = new Vector3(210, 0, 18.5f);	// facing the poultry farmer's counter
		});
		// Money before buying: the first hen takes 1500, and the refused second purchase takes
		// nothing.
		int money = User.Player.Money;
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 3);	// the greeting, then "work?"
		Play.Press(KeyCode.Space);	// yes
		BuyHen();
		Assert.Equal(money - 1500, User.Player.Money);
		TalkUntil(Define.UI.TypeEnum.SoftwareKeyboard, 2);	// "What will you call it?"
		Keyboard().text = "Henny";
		Play.Press(KeyCode.Return);
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 4);	// "Henny? What a fine name."
		Play.Press(KeyCode.Space);	// yes
		AnimalModel henny = User.Animals.Single(a => a.NickName == "Henny");
		Assert.Equal(114, henny.AnimalId);
		Assert.Equal(12200, Animal(114, henny.Id).AnimalModel.CurrentMapId);
		// The four hens from the setup plus the bought one make five of type 114.
		Assert.Equal(5, User.GetAnimals(new[] { 114 }).Length);

		// The talk runs until the farm leaves FarmWorkState; the hen tutorial event must then be
		// recorded as finished before the second purchase.
		TalkUntil(() => !(Play.FarmState() is FarmWorkState));	// "Take good care of it", then the hen tutorial
		Assert.True(Play.RunUntil(() => User.FinishedEvent.CheckEventFinished(81150002), 600), "no hen tutorial");
		WaitFree();
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);
		BuyHen();
		// With five hens, the second purchase shows the UI text ID_1203_0003 and leaves the money
		// and the hen count as they were.
		Assert.True(Shows(Text(Define.Text.UI.ID_1203_0003)), "no room not told");
		Assert.Equal(money - 1500, User.Player.Money);
		Assert.Equal(5, User.GetAnimals(new[] { 114 }).Length);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ShearingASheepPutsItsWoolInTheBag()
	{
		Isolated.Run(typeof(AnimalTests), nameof(ShearIn));
	}

	private static void ShearIn()
	{
		StartWith(user => {
			user.AddAnimal(112);
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_SHEARS, 0, 1));
		});
		Enter(12100, KeyCode.A);
		Use(Animal(112), KeyCode.Space);
		WaitFree();
		Assert.Equal(1, User.GetItemCountFromInventory(4100100));	// wool
		Assert.True(Animal(112).AnimalModel.IsHarvested);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ACowGrabbedAndPushedOutOfTheBarnDoorGoesOutToTheFarm()
	{
		Isolated.Run(typeof(AnimalTests), nameof(GrabIn));
	}

	private static void GrabIn()
	{
		StartWith(user => user.AddAnimal(110));
		Enter(12100, KeyCode.A);
		AnimalController cow = Animal(110);
		Use(cow, KeyCode.V);	// grab
		Assert.IsType<FarmAnimalGrabState>(Play.FarmState());
		// Steering starts only once "Let go" shows and input is accepted.
		Assert.True(Play.RunUntil(() => Shows("Let go") && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 120), "not held");
		Vector3 door = new Vector3(-103, 0, -106.5f);
		Transform player = Player;
		Assert.True(Play.RunUntil(() => {	// turn with A/D and push on with W, the cow ahead to the door
			Vector3 to = door - cow.transform.position;
			// The cross term of forward and the direction to the door, divided by its length. For
			// forward (0, 0, 1) and to = (1, 0, 0): (1 × 1 − 0 × 0) / 1 = 1, so D is held.
			float turn = (player.forward.z * to.x - player.forward.x * to.z) / to.magnitude;	// the sine of the angle to the right
			// With the door behind, the small sine near ±1 would turn slowly, so the turn is
			// forced to full strength on its side.
			if (Vector3.Dot(player.forward, to) < 0) turn = turn < 0 ? -1f : 1f;	// the door behind: round whichever way is nearer
			Hold(KeyCode.D, turn > 0.05f);
			Hold(KeyCode.A, turn < -0.05f);
			// W is held only while the dot exceeds 0.7 × |to|; for a unit-length forward that is
			// the door within about 45.6° of straight ahead.
			Hold(KeyCode.W, Vector3.Dot(player.forward, to) > 0.7f * to.magnitude);
			return cow.AnimalModel.CurrentMapId == Define.Map.ID_FARM;
		}, 1200), "the cow did not go out");
		// Releases all three steering keys, whichever were left held.
		Array.ForEach(new[] { KeyCode.A, KeyCode.D, KeyCode.W }, Input.ReleaseKey);
		WaitFree();
		// The player stays in the barn; only the cow crossed onto the farm.
		Assert.Equal(12100, User.CurrentMapId);
		Assert.True(cow.AnimalModel.IsGrazing);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FeedTakenOutOfTheStorageGoesIntoTheBag()
	{
		Isolated.Run(typeof(AnimalTests), nameof(TakeOutIn));
	}

	private static void TakeOutIn()
	{
		// Five feed put straight into the cattle-and-sheep storage, none in the bag.
		StartWith(user => Assert.True(user.Farm.PutInFeed((int)Define.Animal.FeedTroughIdEnum.CattleAndSheep, 5)));
		Enter(12100, KeyCode.A);
		Assert.True(WalkUpTo(UnityEngine.Object.FindObjectOfType<FeedStorageController>()));
		Play.Press(KeyCode.C);	// take out
		Play.WaitFor(Define.UI.TypeEnum.SelectItemCountDialog, 2);
		Play.Press(KeyCode.RightArrow);
		Play.Press(KeyCode.Space);	// two
		WaitFree();
		// One RightArrow sets the count to two: 5 − 2 = 3 stay in storage and 2 go into the bag.
		Assert.Equal(3, User.Farm.GetFeedStockCount((int)Define.Animal.FeedTroughIdEnum.CattleAndSheep));
		Assert.Equal(2, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheStoragesLastFeedComesOutWithoutAskingAndAnEmptyStorageGivesNone()
	{
		Isolated.Run(typeof(AnimalTests), nameof(LastFeedIn));
	}

	private static void LastFeedIn()
	{
		StartWith(user => Assert.True(user.Farm.PutInFeed((int)Define.Animal.FeedTroughIdEnum.CattleAndSheep, 1)));
		Enter(12100, KeyCode.A);
		Assert.True(WalkUpTo(UnityEngine.Object.FindObjectOfType<FeedStorageController>()));
		Play.Press(KeyCode.C);	// take out, no count asked
		WaitFree();
		// The UI stack is at 1, with no count dialog left open.
		Assert.Equal(1, UI.GetUIStackCount());
		Assert.Equal(1, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));
		Play.Press(KeyCode.C);	// nothing left
		Play.Frames(30);
		// With the stock at 0 the take-out press leaves the farm free and changes no count.
		Assert.IsType<FarmFreeState>(Play.FarmState());
		Assert.Equal(0, User.Farm.GetFeedStockCount((int)Define.Animal.FeedTroughIdEnum.CattleAndSheep));
		Assert.Equal(1, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>Goes on through the talk until the UI is open at the stack depth.</summary>
	private static void TalkUntil(Define.UI.TypeEnum type, int depth)
	{
		// Both the controller and the stack depth must match before Play.WaitFor confirms that UI
		// at that depth.
		TalkUntil(() => UI.GetUIController(type) != null && UI.GetUIStackCount() == depth);
		Play.WaitFor(type, depth);
	}

	internal static void TalkUntil(Func<bool> done, int presses = 30)
	{
		// Each poll returns true once done holds; otherwise it presses Space to go on through the
		// talk and runs 20 frames. presses is passed to Play.RunUntil as the bound.
		Assert.True(Play.RunUntil(() => {
			if (done()) {
				return true;
			}
			Play.Press(KeyCode.Space);
			Play.Frames(20);
			return false;
		}, presses), "the talk did not come to its end");
	}

	/// <summary>Names the newborn at the event's software keyboard, then back to the farm.</summary>
	private static void NameInEvent(string name)
	{
		Keyboard().text = name;
		Play.Press(KeyCode.Return);
		TalkUntil(() => Play.FarmState() is FarmFreeState);	// "Call it ...?", yes
		WaitFree();
	}

	/// <summary>The software keyboard's name field, once it takes typing.</summary>
	private static InputField Keyboard()
	{
		InputField field = null;
		Assert.True(Play.RunUntil(() => {
			UIController keyboard = UI.GetUIController(Define.UI.TypeEnum.SoftwareKeyboard);
			// The keyboard may not be open yet, so a missing controller gives a null field and
			// polling goes on; the field must be focused and input accepted before a name is
			// typed.
			field = keyboard == null ? null : keyboard.GetComponentInChildren<InputField>();
			return field != null && field.isFocused && SingletonMonoBehaviour<InputManager>.Instance.CanInput();
		}, 1200), "no name asked");
		return field;
	}

	/// <summary>"Buy Hen" on the poultry farmer's menu, then yes in the buy dialog.</summary>
	private static void BuyHen()
	{
		// The farmer's menu is waited for as a choices window at depth 3 and the buy dialog at
		// depth 2; Space confirms in each.
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.BuyAnimal, 2);
		Play.Press(KeyCode.Space);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	/// <summary>A new game past its tutorial on the farm, with the given setup, saved and loaded.</summary>
	internal static void StartWith(Action<UserModel> setup)
	{
		Play.Start();
		UserManager users = SingletonMonoBehaviour<UserManager>.Instance;
		users.GenerateNewUserModel();
		// Event 81001003 is marked finished and the map is set to the farm before the setup adds
		// to the same model.
		users.User.FinishedEvent.Register(81001003);
		users.User.CurrentMapId = Define.Map.ID_FARM;
		setup(users.User);
		// Saving to slot Save1 must succeed before LoadFromTitle, so everything the setup changed
		// goes through a save and a load.
		Assert.True(users.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
	}

	/// <summary>
	/// Found anew on each read, so after a map change it gives the player object in the current
	/// scene.
	/// </summary>
	internal static Transform Player { get { return UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform; } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	private static string Text(int id)
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id);
	}

	/// <summary>Whether some text on the screen reads the line (wrapped or not).</summary>
	internal static bool Shows(string line)
	{
		// Looks only at active Text under the object named Canvas; newlines become spaces, so
		// "There is Fodder\nx3 inside." still matches its one-line form.
		return GameObject.Find("Canvas").GetComponentsInChildren<Text>().Any(text => text.gameObject.activeInHierarchy && text.text.Replace("\n", " ") == line);
	}

	internal static AnimalController Animal(int animal_id, int id = -1)
	{
		AnimalGroupController animals = UnityEngine.Object.FindObjectOfType<AnimalGroupController>();
		// With the default id −1 the controller is looked up by type id; any other id picks that
		// individual animal.
		return id == -1 ? animals.GetAnimalControllerFromAnimalId(animal_id) : animals.GetAnimalController(id);
	}

	/// <summary>From the player's start, through the farm door the keys lead to; on into the
	/// farm's free play, or the animal news or event that entering starts.</summary>
	internal static void Enter(int map_id, params KeyCode[] keys)
	{
		// Holds all the given keys together, two of them making a diagonal, until the map id
		// changes within the bound of 300, then releases them.
		Array.ForEach(keys, Input.PressKey);
		Assert.True(Play.RunUntil(() => User.CurrentMapId == map_id, 300), "no door to " + map_id);
		Array.ForEach(keys, Input.ReleaseKey);
		// Entering can start an event scene or an animal event instead of free play, so any of
		// these ends the wait, followed by two more frames.
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<SceneManager>.Instance.Scene == Define.Scene.NameEnum.Event
			|| SingletonMonoBehaviour<InputManager>.Instance.CanInput() && (Play.FarmState() is FarmFreeState || Play.FarmState() is FarmAnimalEventState), 600));
		Play.Frames(2);
	}

	/// <summary>Until the farm is free again and takes the next key.</summary>
	internal static void WaitFree()
	{
		// Two further frames after the farm is free and takes input, before the caller presses its
		// next key.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600));
		Play.Frames(2);
	}

	internal static bool WalkUpTo(ICommandHolderObject target)
	{
		ICollisionDetector detector = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().CollisionDetector;
		// Arrived once the player's collision detector lists the target; the null check covers
		// CollidedObjects returning null.
		return WalkTo(() => target.LocalPosition, () => detector.CollidedObjects() != null && detector.CollidedObjects().Contains(target));
	}

	private static void Hold(KeyCode key, bool held)
	{
		if (held) Input.PressKey(key); else Input.ReleaseKey(key);
	}

	/// <summary>Whistles the dog over, away from its digging.</summary>
	private static void Whistle(AnimalController dog)
	{
		Play.Press(KeyCode.R);
		Assert.True(Play.RunUntil(() => Vector3.Distance(dog.transform.position, Player.position) < 2f, 600), "the dog did not come");
		WaitFree();
	}

	/// <summary>Walks up to a moving animal and presses the key until its command has begun.</summary>
	internal static void Use(AnimalController animal, KeyCode key, Func<bool> done = null)
	{
		// By default the command counts as begun once the farm leaves FarmFreeState.
		done = done ?? (() => !(Play.FarmState() is FarmFreeState));
		// Up to five tries, walking up again before each press, because the animal can move
		// between the walk and the press.
		for (int i = 0; i < 5 && !done(); i++) {
			Assert.True(WalkUpTo(animal));
			Play.Press(key);
		}
		Assert.True(done(), "nothing done with the " + animal.name);
	}

	internal static bool WalkTo(Vector3 point, Func<bool> arrived)
	{
		return WalkTo(() => point, arrived);
	}

	/// <summary>
	/// Holds the move keys that lead toward the point (W, A, S, D go diagonally on the farm's
	/// camera) until arrived.
	/// </summary>
	internal static bool WalkTo(Func<Vector3> point, Func<bool> arrived)
	{
		Transform player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform;
		KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A };
		bool result = Play.RunUntil(() => {
			Vector3 d = point() - player.position;
			// u and v are the diagonals that W/S and D/A move along; a key is held only while its
			// diagonal exceeds 40% of |u| + |v|. For d = (3, 0, 1): u = 4, v = 2, dead = 2.4, so
			// only W. For d = (3, 0, 0): u = v = 3, dead = 2.4, so W and D.
			float u = d.x + d.z, v = d.x - d.z, dead = 0.4f * (Math.Abs(u) + Math.Abs(v));
			bool[] held = { u > dead, u < -dead, v > dead, v < -dead };
			for (int i = 0; i < keys.Length; i++) {
				if (held[i]) Input.PressKey(keys[i]); else Input.ReleaseKey(keys[i]);
			}
			return arrived();
		}, 600);
		// All four keys are released whether or not the player arrived, then two frames run before
		// the result is returned.
		foreach (KeyCode key in keys) {
			Input.ReleaseKey(key);
		}
		Play.Frames(2);
		return result;
	}
}
