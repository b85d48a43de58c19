/*
 * Each test seeds the loaded farm through StartOnFarm's callback. Items go straight into the bag,
 * chest or refrigerator, and recipes, tools or buildings are given to the farm. The job is then
 * played with key presses. Walk holds a key until a condition such as Faces<T> holds, and Faces<T>
 * asks the player's collision detector for a holder offering a command of that type. Choose,
 * WaitForTop and WaitForFarm let each press through only once the right screen takes input, and
 * WaitForFarm also needs the stack back to one screen. Results are read from the user model, the
 * floor chips and the item master.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home jobs played from a loaded farm: the inventory and eating, a recovery item, the chest,
/// the refrigerator and the spare pocket, cooking in the farmhouse kitchen, the seed maker, and
/// furniture on the farmhouse floor (a lamp's gimmick, a jukebox).
/// </summary>
public class HomeTests
{
	private const int POTATO = 3000101;
	private const int POTATO_SEED = 2000101;
	private const int DISH = 3300101;	// boiled potato
	private const int RECIPE = 201140001;
	private const int POT = 201130001;
	/// <summary>
	/// The _ITEM constants are what the bag counts; LAMP and JUKEBOX are the ids that a floor
	/// chip's Furniture.Id carries once the matching item is placed.
	/// </summary>
	private const int LAMP = 10100;
	private const int LAMP_ITEM = 7110100;
	private const int JUKEBOX = 10200;
	private const int JUKEBOX_ITEM = 7110200;
	private const int FARM_TUNE = 1000000;
	private const int GATE_ITEM = 7120100;
	private const int HIVE_ITEM = 7120200;

	[Fact]
	public void TheInventorySortsTheBagAndTheFoodInHandIsEaten()
	{
		Isolated.Run(typeof(HomeTests), nameof(EatIn));
	}

	private static void EatIn()
	{
		// Two potatoes go straight into slot 2 so the sort has a stack to move, and 20 stamina is
		// spent first.
		Play.StartOnFarm(user => { user.Inventory.Slots[2] = new ItemModel(POTATO, 3, 2); user.Player.Stamina.Consume(20); });
		Play.Press(KeyCode.Tab);
		Play.WaitFor(Define.UI.TypeEnum.Inventory, 2);
		Play.Press(KeyCode.C);	// sort
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Inventory, 2);
		InventoryUIPartController inventory = UI.GetUIController(Define.UI.TypeEnum.Inventory).GetComponentInChildren<InventoryUIPartController>();
		// After the sort the cursor sits on slot 0, which now holds the potatoes.
		Assert.Equal(POTATO, inventory.CurrentItem.Id);	// moved up to the first slot, under the cursor
		Assert.Equal("2", inventory.transform.Find("List/Rows/Row0/Slot0").GetComponentInChildren<ItemBlockUIPartController>().transform.Find("Num").GetComponent<Text>().text);
		Play.Press(KeyCode.Tab);
		WaitForFarm();

		int stamina = User.Player.Stamina.Now;
		Play.Press(KeyCode.Space);	// eat what is in hand
		WaitForFarm();
		// Eating one adds the item master's RecoveryValue to the stamina and leaves one of the
		// two.
		Assert.Equal(stamina + Recovery(POTATO), User.Player.Stamina.Now);
		Assert.Equal(1, User.Inventory.GetItemCount(POTATO));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheCheerUpBombInHandRecoversStamina()
	{
		Isolated.Run(typeof(HomeTests), nameof(RecoveryIn));
	}

	private static void RecoveryIn()
	{
		Play.StartOnFarm(user => { user.Inventory.TryAddItem(Define.Item.ID_CHEER_UP_BOMB, 1, 1); user.Player.Stamina.Consume(40); });
		int stamina = User.Player.Stamina.Now;
		Play.Press(KeyCode.Space);	// use it
		// The bomb goes through a GadgetGet screen before the farm returns, and then it must be
		// used up.
		WaitForTop(Define.UI.TypeEnum.GadgetGet);
		Play.Press(KeyCode.Space);
		WaitForFarm();
		Assert.Equal(stamina + Recovery(Define.Item.ID_CHEER_UP_BOMB), User.Player.Stamina.Now);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_CHEER_UP_BOMB));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AnItemPutInTheFarmhouseChestCanBeTakenBack()
	{
		Isolated.Run(typeof(HomeTests), nameof(ChestIn));
	}

	private static void ChestIn()
	{
		Play.StartOnFarm(user => user.Inventory.TryAddItem(POTATO, 3, 2));
		EnterFarmhouse();
		// Inside the farmhouse, walking with D stops once a ChestCommand holder is in front.
		Walk(KeyCode.D, () => Faces<ChestCommand>());
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Chest, 2);
		Play.Press(KeyCode.T);	// over to the inventory
		Play.Press(KeyCode.V);	// send the potatoes into the chest
		// Each pair is bag then chest: V moves the whole stack of two one way, and later back.
		Assert.Equal(new[] { 0, 2 }, new[] { User.Inventory.GetItemCount(POTATO), User.Chest.GetItemCount(POTATO) });
		Play.Press(KeyCode.R);	// back to the chest
		Play.Press(KeyCode.V);	// and take them back
		Assert.Equal(new[] { 2, 0 }, new[] { User.Inventory.GetItemCount(POTATO), User.Chest.GetItemCount(POTATO) });
		Play.Press(KeyCode.Escape);
		WaitForFarm();
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheRefrigeratorRefusesWhatIsNotFoodAndTheFullChestOpenedFromTheSparePocketRefusesEverything()
	{
		Isolated.Run(typeof(HomeTests), nameof(StorageRulesIn));
	}

	private static void StorageRulesIn()
	{
		Play.StartOnFarm(user =>
		{
			user.Inventory.TryAddItem(Define.Item.ID_WEED, 1, 1);
			user.Inventory.TryAddItem(POTATO, 3, 2);
			// Adding MAX_STACK times the slot count leaves every chest slot a full stack of
			// potatoes, so nothing else fits.
			user.Chest.TryAddItem(POTATO, 3, Define.Item.MAX_STACK * user.Chest.Slots.Length);
			user.TryAddItemToInventory(Define.Item.ID_SPARE_POCKET, 1, 1);
		});
		EnterFarmhouse();
		Walk(KeyCode.W, () => Faces<RefrigeratorCommand>());
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.Chest, 2);
		Play.Press(KeyCode.T);
		Play.Press(KeyCode.V);	// the weed stays in the bag
		Play.Press(KeyCode.RightArrow);
		Play.Press(KeyCode.V);	// the potatoes go in
		// The triple is weed in the bag, potatoes in the bag, potatoes in the refrigerator: only
		// the food went in.
		Assert.Equal(new[] { 1, 0, 2 }, new[] { User.Inventory.GetItemCount(Define.Item.ID_WEED), User.Inventory.GetItemCount(POTATO), User.Refrigerator.GetItemCount(POTATO) });
		Play.Press(KeyCode.Escape);
		WaitForFarm();

		Play.Press(KeyCode.V);	// the spare pocket
		Choose(0);	// the chest
		WaitForTop(Define.UI.TypeEnum.Chest);
		Play.Press(KeyCode.T);
		Play.Press(KeyCode.V);	// no room for the weed
		// The weed count staying at one shows the full chest refused it.
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_WEED));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ALampPlacedOnTheFarmhouseFloorSwitchesOnAndGoesBackIntoTheBag()
	{
		Isolated.Run(typeof(HomeTests), nameof(FurnitureIn));
	}

	private static void FurnitureIn()
	{
		Play.StartOnFarm(user => user.Inventory.TryAddItem(LAMP_ITEM, 1, 1));
		EnterFarmhouse();
		Walk(KeyCode.W, () => Faces<FurniturePlaceCommand>());
		Play.Press(KeyCode.Space);	// put it down
		WaitForFarm();
		// Single fails the test unless exactly one chip carries the lamp's furniture id.
		FloorChipModel chip = User.CurrentMap.FloorChips.Single(floor => floor.HasFurniture && floor.Furniture.Id == LAMP);
		Assert.Equal(0, User.Inventory.GetItemCount(LAMP_ITEM));
		// Once placed, the lamp in front offers a FurnitureRemoveCommand; Space switches its
		// gimmick and C takes it up.
		Assert.True(Faces<FurnitureRemoveCommand>());
		Play.Press(KeyCode.Space);	// switch it on
		WaitForFarm();
		Assert.True(chip.Furniture.IsActiveGimmick);
		Play.Press(KeyCode.C);	// and take it up again
		WaitForFarm();
		Assert.False(chip.HasFurniture);
		Assert.Equal(1, User.Inventory.GetItemCount(LAMP_ITEM));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CookingARecipeInTheKitchenUsesItsMaterialsAndGivesTheDish()
	{
		Isolated.Run(typeof(HomeTests), nameof(CookIn));
	}

	private static void CookIn()
	{
		Play.StartOnFarm(user =>
		{
			user.Inventory.TryAddItem(POTATO, 3, 2);
			user.Farm.AddCookingRecipe(RECIPE);
			user.Farm.AddCookingTool(POT);
		});
		EnterFarmhouse();
		Walk(KeyCode.A, () => Faces<CookingCommand>());
		Play.Press(KeyCode.Space);
		Choose(0);	// from a recipe
		WaitForTop(Define.UI.TypeEnum.RecipeList);
		Play.Press(KeyCode.Space);	// the boiled potato
		WaitForTop(Define.UI.TypeEnum.MaterialList);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Space);	// next, with the potato from the bag already chosen
		WaitForTop(Define.UI.TypeEnum.CookingDialog);
		Play.Press(KeyCode.Space);	// one
		Play.Press(KeyCode.Space);	// yes
		// The dish must appear within 600 frames and cost one of the two potatoes.
		Assert.True(Play.RunUntil(() => User.Inventory.GetItemCount(DISH) == 1, 600), "no dish");
		Assert.Equal(1, User.Inventory.GetItemCount(POTATO));
		// The potatoes were added with 3 as their quality, and integer division halves the sum
		// with the pot's rate: a rate of 0 gives 1, a rate of 2 gives 2.
		Assert.Equal((3 + User.Farm.GetCookingTool(POT).ProficiencyRate) / 2, User.Inventory.GetItems(DISH)[0].Quality);
		WaitForTop(Define.UI.TypeEnum.TalkWindow);
		Play.Frames(60);
		Play.Press(KeyCode.Space);	// the dish is shown
		WaitForFarm();
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void CookingFreelyFindsTheRecipeOfTheChosenMaterialAndKitchenTool()
	{
		Isolated.Run(typeof(HomeTests), nameof(FreeCookIn));
	}

	private static void FreeCookIn()
	{
		Play.StartOnFarm(user => { user.Inventory.TryAddItem(POTATO, 3, 2); user.Farm.AddCookingTool(POT); });
		EnterFarmhouse();
		Walk(KeyCode.A, () => Faces<CookingCommand>());
		Play.Press(KeyCode.Space);
		Choose(1);	// freely
		WaitForTop(Define.UI.TypeEnum.MaterialList);
		Play.Press(KeyCode.Space);	// the first material
		WaitForTop(Define.UI.TypeEnum.Chest);
		Play.Press(KeyCode.T);	// from the bag
		Play.Press(KeyCode.Space);	// the potato
		WaitForTop(Define.UI.TypeEnum.MaterialList);
		// Five steps down move from the first material row to the kitchen tool row.
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.DownArrow);
		}
		Play.Press(KeyCode.Space);	// the kitchen tool
		WaitForTop(Define.UI.TypeEnum.KitchenToolList);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Space);	// the pot
		WaitForTop(Define.UI.TypeEnum.MaterialList);
		Play.Press(KeyCode.DownArrow);
		Play.Press(KeyCode.Space);	// next
		WaitForTop(Define.UI.TypeEnum.CookingDialog);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);
		// No recipe was given in this test, so the dish shows that the potato and pot alone found
		// the recipe.
		Assert.True(Play.RunUntil(() => User.Inventory.GetItemCount(DISH) == 1, 600), "no dish");
		Assert.Equal(1, User.Inventory.GetItemCount(POTATO));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSeedMakerTurnsTheCropInHandIntoSeeds()
	{
		Isolated.Run(typeof(HomeTests), nameof(MakerIn));
	}

	private static void MakerIn()
	{
		Play.StartOnFarm(user =>
		{
			user.Inventory.TryAddItem(POTATO, 3, 2);
			user.Farm.AddBuildingModel(Define.Building.SEEDS_MAKER_PARENT_BUILD_ID);
		});
		OpenTheSeedMaker();
		Play.Press(KeyCode.Space);	// one potato
		Play.Press(KeyCode.Space);	// yes
		WaitForFarm();
		// One potato gives three seeds.
		Assert.Equal(new[] { 1, 3 }, new[] { User.Inventory.GetItemCount(POTATO), User.Inventory.GetItemCount(POTATO_SEED) });
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSeedMakerOffersOnlyAsManyCropsAsTheSeedsHaveRoomFor()
	{
		Isolated.Run(typeof(HomeTests), nameof(MakerRoomIn));
	}

	private static void MakerRoomIn()
	{
		Play.StartOnFarm(user =>
		{
			user.Inventory.TryAddItem(POTATO, 3, 10);
			// The 99 asserted below is where the seed stack stops, so 90 leaves room for 9 more:
			// three batches of three.
			user.Inventory.TryAddItem(POTATO_SEED, 3, 90);	// room for three batches of three seeds
			// Tools fill the remaining INVENTORY_LENGTH - 2 slots, so the new seeds can only join
			// their stack.
			for (int i = 0; i < Define.Item.INVENTORY_LENGTH - 2; i++) {
				user.Inventory.TryAddItem(Define.Item.ID_HOE + i, 1, 1);	// no slot left free
			}
			user.Farm.AddBuildingModel(Define.Building.SEEDS_MAKER_PARENT_BUILD_ID);
		});
		OpenTheSeedMaker();
		Play.Press(KeyCode.UpArrow);	// up to the most offered
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes
		WaitForFarm();
		// Three potatoes go in, leaving 10 - 3 = 7, and their 3 * 3 = 9 seeds bring 90 up to 99.
		Assert.Equal(new[] { 7, 99 }, new[] { User.Inventory.GetItemCount(POTATO), User.Inventory.GetItemCount(POTATO_SEED) });
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AJukeboxPlacedInTheFarmhousePlaysAChosenTune()
	{
		Isolated.Run(typeof(HomeTests), nameof(JukeboxIn));
	}

	private static void JukeboxIn()
	{
		Play.StartOnFarm(user => user.Inventory.TryAddItem(JUKEBOX_ITEM, 1, 1));
		EnterFarmhouse();
		Walk(KeyCode.W, () => Faces<FurniturePlaceCommand>());
		Play.Press(KeyCode.Space);	// put it down
		WaitForFarm();
		Play.Press(KeyCode.Space);	// its tune list
		WaitForTop(Define.UI.TypeEnum.Jukebox);
		Play.Press(KeyCode.Space);	// the farm's tune, the one heard so far
		// The chosen tune and the chip holding the jukebox are both recorded on the user.
		Assert.Equal(FARM_TUNE, User.GetJukeboxBgmId());
		Assert.Equal(User.CurrentMap.FloorChips.Single(floor => floor.HasFurniture && floor.Furniture.Id == JUKEBOX).Id, User.GetJukeboxFloorChipId());
		Play.Press(KeyCode.Escape);
		WaitForFarm();
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AGatePutInTheFarmYardOpensAndShuts()
	{
		Isolated.Run(typeof(HomeTests), nameof(GateIn));
	}

	private static void GateIn()
	{
		// InYard leaves the player facing the yard's middle chip, where the gate is placed.
		Play.StartOnFarm(user => { user.Inventory.TryAddItem(GATE_ITEM, 1, 1); InYard(user); });
		Assert.True(Faces<FurniturePlaceCommand>());
		Play.Press(KeyCode.Space);	// put it down
		WaitForFarm();
		FloorChipModel chip = User.CurrentMap.FloorChips.Single(floor => floor.HasFurniture);
		Assert.Equal(0, User.Inventory.GetItemCount(GATE_ITEM));
		Play.Frames(60);	// while it is put down it does not move
		Play.Press(KeyCode.Space);	// open
		WaitForFarm();
		Assert.True(chip.Furniture.IsActiveGimmick);
		Play.Frames(60);
		Play.Press(KeyCode.Space);	// shut
		WaitForFarm();
		// Each Space on the gate flips IsActiveGimmick: on when opened, off when shut.
		Assert.False(chip.Furniture.IsActiveGimmick);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ABeeSetInAYardHiveGivesHoneyTwoDaysLater()
	{
		Isolated.Run(typeof(HomeTests), nameof(BeehiveIn));
	}

	private static void BeehiveIn()
	{
		Play.StartOnFarm(user => {
			user.Inventory.TryAddItem(HIVE_ITEM, 1, 1);
			user.Inventory.TryAddItem(Define.Item.ID_BEE, 1, 1);
			user.Time.TrySkip(6, 20);
			InYard(user);
		});
		Play.Press(KeyCode.Space);	// put the hive down
		WaitForFarm();
		BeehiveModel hive = User.CurrentMap.FloorChips.Single(floor => floor.HasFurniture).Beehive;
		Play.Press(KeyCode.E);	// the bee in hand
		// After E the bee must be the item in hand.
		Assert.Equal(Define.Item.ID_BEE, User.Inventory.GetItemIdInHand());
		Assert.True(Faces<FurnitureBeehiveSetCommand>());
		Play.Press(KeyCode.Space);	// set it
		WaitForFarm();
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_BEE));
		// The set time is kept as minutes of the day, so 7:30 gives 450, to compare with the clock
		// two days on.
		int set_at = hive.StartBeekeepingTime.Hour * 60 + hive.StartBeekeepingTime.Minute;

		Play.WalkUntil(new Vector3(23, 0, 9), () => User.CurrentMapId == 12000);	// in at the farmhouse door, before the bed
		WaitForFarm();
		// Two nights in the bed advance two days.
		Sleep();
		Sleep();
		Play.WalkUntil(new Vector3(49, 0, 58), () => User.CurrentMapId == Define.Map.ID_FARM);
		WaitForFarm();
		Play.WalkUntil(new Vector3(21, 0, 11), () => Player.LocalPosition.z > 10.5f);
		Play.WalkUntilFacing<FurnitureBeehiveCollectCommand>(new Vector3(25.5f, 0, 13.5f));
		// The player must stand at the hive before its set hour of day, so the Collect prompt
		// awaited next shows the honey arriving at that hour and not earlier.
		Assert.True(User.Time.Hour * 60 + User.Time.Minute < set_at, "too late for the hive's hour");
		Assert.True(Play.RunUntil(() => UI.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentsInChildren<Text>().Any(text => text.text == "Collect"), 3000), "no honey offered");
		Play.Press(KeyCode.Space);	// collect
		WaitForFarm();
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_HONEY));
		// Collecting takes one honey off the hive's COLLECTABLE_HONEY_COUNT.
		Assert.Equal(Define.Furniture.COLLECTABLE_HONEY_COUNT - 1, hive.HoneyCount);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheYardRefusesIndoorFurnitureAndTheFarmhouseOutdoorFurniture()
	{
		Isolated.Run(typeof(HomeTests), nameof(OutdoorRuleIn));
	}

	private static void OutdoorRuleIn()
	{
		Play.StartOnFarm(user => { user.Inventory.TryAddItem(LAMP_ITEM, 1, 1); user.Inventory.TryAddItem(GATE_ITEM, 1, 1); InYard(user); });
		Assert.True(Faces<FurniturePlaceCommand>());
		Play.Press(KeyCode.Space);	// the lamp stays in hand
		Play.Frames(30);
		Assert.False(User.CurrentMap.FloorChips.Any(floor => floor.HasFurniture));
		Play.Press(KeyCode.E);	// the gate
		Assert.Equal(GATE_ITEM, User.Inventory.GetItemIdInHand());
		Play.WalkUntil(new Vector3(23, 0, 9), () => User.CurrentMapId == 12000);
		WaitForFarm();
		// The count before trying is kept because the farmhouse already holds furniture.
		int placed = User.CurrentMap.FloorChips.Count(floor => floor.HasFurniture);	// the bed and the chest
		Walk(KeyCode.W, () => Faces<FurniturePlaceCommand>());
		Play.Press(KeyCode.Space);	// it stays in hand
		Play.Frames(30);
		// An unchanged count shows the gate was refused indoors; the next check keeps both items
		// in the bag.
		Assert.Equal(placed, User.CurrentMap.FloorChips.Count(floor => floor.HasFurniture));
		Assert.Equal(new[] { 1, 1 }, new[] { User.Inventory.GetItemCount(LAMP_ITEM), User.Inventory.GetItemCount(GATE_ITEM) });
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	/// <summary>The player on the farm north of its yard (floor chips 2413-2613 at z 13.5), facing the middle chip.</summary>
	private static void InYard(UserModel user)
	{
		user.Player.Position = new Vector3(25.5f, 0, 15);
		// Vector3.back faces -z, toward the yard's chips at z 13.5.
		user.Player.Rotation = Quaternion.LookRotation(Vector3.back);
	}

	/// <summary>Turns to the bed beside, sleeps until the next morning, and up again.</summary>
	internal static void Sleep()
	{
		// The day is taken first so the wait can require exactly the next one.
		int day = User.Time.Day;
		Play.Press(KeyCode.RightArrow);	// to -z
		Play.Press(KeyCode.Space);
		WaitForTop(Define.UI.TypeEnum.ChoicesWindow);
		Play.Press(KeyCode.Space);
		// The night must end within 1500 frames, with one screen on the stack and input open for
		// the Space that gets up.
		Assert.True(Play.RunUntil(() => User.Time.Day == day + 1 && UI.GetUIStackCount() == 1 && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 1500), "no morning");
		Play.Press(KeyCode.Space);
		WaitForFarm();
	}

	private static int Recovery(int item_id)
	{
		// Tests compare against the item master's RecoveryValue instead of fixed numbers.
		return SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem(item_id).RecoveryValue;
	}

	/// <summary>
	/// The player is looked up by type on every access.
	/// </summary>
	private static FarmPlayerController Player { get { return UnityEngine.Object.FindObjectOfType<FarmPlayerController>(); } }

	/// <summary>From the farm's start, to the seed maker, asking how many crops to put in.</summary>
	private static void OpenTheSeedMaker()
	{
		// Moving right stops once local z is at most 4.6, then moving up stops when the seed maker
		// is in front.
		Walk(KeyCode.D, () => Player.LocalPosition.z <= 4.6f);
		Walk(KeyCode.W, () => Faces<SeedMakerCommand>());
		Play.Press(KeyCode.Space);
		WaitForTop(Define.UI.TypeEnum.SelectItemCountDialog);
	}

	private static void EnterFarmhouse()
	{
		// 12000 is the farmhouse map; WaitForFarm then waits until the farm takes input after the
		// entry.
		Walk(KeyCode.W, () => User.CurrentMapId == 12000);
		WaitForFarm();
	}

	/// <summary>Holds a move key until the condition holds.</summary>
	private static void Walk(KeyCode key, Func<bool> until)
	{
		Input.PressKey(key);
		// On failure the message gives the key and the player's last local position.
		Assert.True(Play.RunUntil(until, 300), "walking with " + key + " did not get there: " + Player.LocalPosition);
		Input.ReleaseKey(key);
		// Two frames pass after the release so the next step starts with the key up.
		Play.Frames(2);
	}

	/// <summary>Whether the player faces an object offering a command of the type.</summary>
	private static bool Faces<T>()
	{
		ICommandHolderObject[] holders = Player.CollisionDetector.CollidedObjects();
		// A null holder list or null commands count as not facing; OfType<T> also matches commands
		// of subtypes of T.
		return holders != null && holders.Any(holder => holder.Commands != null && holder.Commands.OfType<T>().Any());
	}

	/// <summary>Reads the question out and takes one of its choices.</summary>
	private static void Choose(int index)
	{
		WaitForTop(Define.UI.TypeEnum.TalkWindow);
		// 60 frames let the question show before Space opens the choices; index presses down then
		// pick counting from the top.
		Play.Frames(60);
		Play.Press(KeyCode.Space);
		WaitForTop(Define.UI.TypeEnum.ChoicesWindow);
		for (int i = 0; i < index; i++) {
			Play.Press(KeyCode.DownArrow);
		}
		Play.Press(KeyCode.Space);
	}

	private static void WaitForTop(Define.UI.TypeEnum type)
	{
		// A screen counts as ready only when it exists, the UI takes input and the input manager
		// does too, within 600 frames.
		Assert.True(Play.RunUntil(() => UI.GetUIController(type) != null && UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600), type + " did not take input");
	}

	internal static void WaitForFarm()
	{
		// Back on the farm means the free state, a single screen on the stack and both input
		// checks passing; each later press relies on this.
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && UI.GetUIStackCount() == 1 && UI.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600), "the farm did not take input again");
	}
}
