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
		Enter(KeyCode.A, 12100);
		AnimalController cow = Animal(110);
		Assert.Equal(1, cow.AnimalModel.AffectionDegreeRate);
		Assert.True(WalkUpTo(cow));
		Play.Press(KeyCode.Space);
		Assert.IsType<FarmActionState>(Play.FarmState());
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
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
		Enter(KeyCode.A, 12100);
		Assert.True(WalkUpTo(Animal(110)));
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(1, User.GetItemCountFromInventory(3200101));
		Assert.True(Animal(110).AnimalModel.IsHarvested);

		Assert.True(WalkUpTo(Animal(110)));
		Play.Press(KeyCode.Space);	// milked already today
		Assert.IsType<FarmWarningState>(Play.FarmState());
		Assert.True(Play.RunUntil(() => Shows(Text(Define.Text.Narration.ID_6000_0001)), 300), "no warning");
		TalkUntil(() => Play.FarmState() is FarmFreeState);
		Assert.Equal(1, User.GetItemCountFromInventory(3200101));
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
		Enter(KeyCode.A, 12100);
		FeedTroughController trough = UnityEngine.Object.FindObjectOfType<FeedTroughController>();
		Assert.True(WalkUpTo(trough));
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.True(User.Farm.GetIsFeedTroughFilled(0, 0));
		Assert.Equal(2, User.GetItemCountFromInventory(Define.Item.ID_ANIMAL_FEED_1));

		Assert.True(WalkTo(new Vector3(-103, 0, -106.5f), () => User.CurrentMapId == Define.Map.ID_FARM));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.True(WalkTo(new Vector3(23, 0, 9), () => User.CurrentMapId == 12000));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Play.Press(KeyCode.Space);	// the bed
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 2);
		Play.Press(KeyCode.Space);	// sleep until morning
		Assert.True(Play.RunUntil(() => User.Time.Day == 2, 1200));
		Assert.False(User.Farm.GetIsFeedTroughFilled(0, 0));
		Assert.True(Animal(110).AnimalModel.IsGoodHealth);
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
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		Assert.True(Vector3.Distance(dog.transform.position, player.transform.position) > 4f);
		Play.Press(KeyCode.R);
		Assert.True(Play.RunUntil(() => Vector3.Distance(dog.transform.position, player.transform.position) < 2f, 600), "the dog did not come");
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
		int money = User.Player.Money;
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 3);	// the greeting, then "work?"
		Play.Press(KeyCode.Space);	// yes
		BuyHen();
		Assert.Equal(money - 1500, User.Player.Money);
		TalkUntil(Define.UI.TypeEnum.SoftwareKeyboard, 2);	// "What will you call it?"
		InputField name = null;
		Assert.True(Play.RunUntil(() => {
			UIController keyboard = UI.GetUIController(Define.UI.TypeEnum.SoftwareKeyboard);
			name = keyboard == null ? null : keyboard.GetComponentInChildren<InputField>();
			return name != null && name.isFocused && SingletonMonoBehaviour<InputManager>.Instance.CanInput();
		}, 600), "no name asked");
		name.text = "Henny";
		Play.Press(KeyCode.Return);
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 4);	// "Henny? What a fine name."
		Play.Press(KeyCode.Space);	// yes
		AnimalModel henny = User.Animals.Single(a => a.NickName == "Henny");
		Assert.Equal(114, henny.AnimalId);
		Assert.Equal(12200, Animal(114, henny.Id).AnimalModel.CurrentMapId);
		Assert.Equal(5, User.GetAnimals(new[] { 114 }).Length);

		TalkUntil(() => !(Play.FarmState() is FarmWorkState));	// "Take good care of it", then the hen tutorial
		Assert.True(Play.RunUntil(() => User.FinishedEvent.CheckEventFinished(81150002), 600), "no hen tutorial");
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600));
		TalkUntil(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);
		BuyHen();
		Assert.True(Shows(Text(Define.Text.UI.ID_1203_0003)), "no room not told");
		Assert.Equal(money - 1500, User.Player.Money);
		Assert.Equal(5, User.GetAnimals(new[] { 114 }).Length);
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>Goes on through the talk until the UI is open at the stack depth.</summary>
	private static void TalkUntil(Define.UI.TypeEnum type, int depth)
	{
		TalkUntil(() => UI.GetUIController(type) != null && UI.GetUIStackCount() == depth);
		Play.WaitFor(type, depth);
	}

	private static void TalkUntil(Func<bool> done)
	{
		Assert.True(Play.RunUntil(() => {
			if (done()) {
				return true;
			}
			Play.Press(KeyCode.Space);
			Play.Frames(20);
			return false;
		}, 30), "the talk did not come to its end");
	}

	/// <summary>"Buy Hen" on the poultry farmer's menu, then yes in the buy dialog.</summary>
	private static void BuyHen()
	{
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.BuyAnimal, 2);
		Play.Press(KeyCode.Space);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	/// <summary>A new game past its tutorial on the farm, with the given setup, saved and loaded.</summary>
	private static void StartWith(Action<UserModel> setup)
	{
		Play.Start();
		UserManager users = SingletonMonoBehaviour<UserManager>.Instance;
		users.GenerateNewUserModel();
		users.User.FinishedEvent.Register(81001003);
		users.User.CurrentMapId = Define.Map.ID_FARM;
		setup(users.User);
		Assert.True(users.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
	}

	private static UIManager UI { get { return SingletonMonoBehaviour<UIManager>.Instance; } }

	private static string Text(int id)
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id);
	}

	/// <summary>Whether some text on the screen reads the line (wrapped or not).</summary>
	private static bool Shows(string line)
	{
		return GameObject.Find("Canvas").GetComponentsInChildren<Text>().Any(text => text.gameObject.activeInHierarchy && text.text.Replace("\n", " ") == line);
	}

	private static AnimalController Animal(int animal_id, int id = -1)
	{
		AnimalGroupController animals = UnityEngine.Object.FindObjectOfType<AnimalGroupController>();
		return id == -1 ? animals.GetAnimalControllerFromAnimalId(animal_id) : animals.GetAnimalController(id);
	}

	/// <summary>From the player's start, through the farm door the key leads to.</summary>
	private static void Enter(KeyCode key, int map_id)
	{
		Input.PressKey(key);
		Assert.True(Play.RunUntil(() => User.CurrentMapId == map_id, 120), "no door to " + map_id);
		Input.ReleaseKey(key);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
	}

	private static bool WalkUpTo(ICommandHolderObject target)
	{
		ICollisionDetector detector = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().CollisionDetector;
		return WalkTo(() => target.LocalPosition, () => detector.CollidedObjects() != null && detector.CollidedObjects().Contains(target));
	}

	private static bool WalkTo(Vector3 point, Func<bool> arrived)
	{
		return WalkTo(() => point, arrived);
	}

	/// <summary>
	/// Holds the move keys that lead toward the point (W, A, S, D go diagonally on the farm's
	/// camera) until arrived.
	/// </summary>
	private static bool WalkTo(Func<Vector3> point, Func<bool> arrived)
	{
		Transform player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform;
		KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A };
		bool result = Play.RunUntil(() => {
			Vector3 d = point() - player.position;
			float u = d.x + d.z, v = d.x - d.z, dead = 0.4f * (Math.Abs(u) + Math.Abs(v));
			bool[] held = { u > dead, u < -dead, v > dead, v < -dead };
			for (int i = 0; i < keys.Length; i++) {
				if (held[i]) Input.PressKey(keys[i]); else Input.ReleaseKey(keys[i]);
			}
			return arrived();
		}, 600);
		foreach (KeyCode key in keys) {
			Input.ReleaseKey(key);
		}
		Play.Frames(2);
		return result;
	}
}
