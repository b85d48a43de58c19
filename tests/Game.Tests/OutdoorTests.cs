using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Fishing at the farm pond, scattering bait there, fishing the ground with the underground rod,
/// catching the cicada on the farm with the net, and the dog digging up an item the player picks
/// up; then the rules the catches rest on. On the farm the pond is north of the start, the bug
/// point south-east of it and the dig points south-west.
/// </summary>
public class OutdoorTests
{
	private const int CARP = 5000100;
	private const int LOACH = 5000900;
	private const int CICADA = 6000100;

	[Fact]
	public void FishingAtThePondWithTheRodPutsAFishInTheBagAndThePictureBook()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(FishingIn));
	}

	private static void FishingIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_FISHING_ROD));
		WalkUntilFacing(Pond);	// north to the pond
		Play.Press(KeyCode.C);	// Fish
		Assert.IsType<FarmFishingState>(Play.FarmState());
		ReelInAtTheBite("Caught Carp!");
		Assert.Equal(1, User.Inventory.GetItemCount(CARP));
		Assert.NotNull(User.FishPicturebookModel.GetPicturebookInfo(CARP));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BaitScatteredAtThePondRaisesItsLevel()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(GroundBaitIn));
	}

	private static void GroundBaitIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_GROUND_BAIT_1, 1, 2));
		WalkUntilFacing(Pond);
		Play.Press(KeyCode.C);	// Scatter bait
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_GROUND_BAIT_1));
		Assert.Equal(2, User.Farm.GetFishingPointGroundBait(1).Level);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheUndergroundRodFishesTheGroundWhereThePlayerStands()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(UndergroundFishingIn));
	}

	private static void UndergroundFishingIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_UNDERGROUND_FISHING_ROD));
		Play.Press(KeyCode.C);	// Fish, at the start
		Assert.IsType<FarmFishingState>(Play.FarmState());
		ReelInAtTheBite("Caught Loach!");
		Assert.Equal(1, User.Inventory.GetItemCount(LOACH));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheNetCatchesTheBugOnTheFarmIntoTheBag()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(BugCatchingIn));
	}

	private static void BugCatchingIn()
	{
		Play.StartOnFarm();
		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_BUG_CATCHING_NET));
		BugController bug = Object.FindObjectOfType<BugController>();	// south-east of the start
		WalkUntilFacing(bug);
		Play.Press(KeyCode.Space);	// Catch
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Assert.StartsWith("Caught Cicada!", TalkText());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(1, User.Inventory.GetItemCount(CICADA));
		Assert.NotNull(User.BugPicturebookModel.GetPicturebookInfo(CICADA));
		Assert.True(bug == null);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheDogDigsUpAnItemThatThePlayerPicksUp()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(DigIn));
	}

	private static void DigIn()
	{
		Play.Start();
		Play.WriteSave();
		User.CurrentMapId = Define.Map.ID_FARM;	// saved on the farm
		User.AddAnimal(Define.Animal.ID_DOG).AddAffection(1000);	// a dog that loves its owner digs more often
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
		DigController dig = null;
		Assert.True(Play.RunUntil(() => (dig = Object.FindObjectOfType<DigGroupController>().GetComponentInChildren<DigController>()) != null, 1200), "the dog dug nothing up");
		WalkUntilFacing(dig);
		Play.Press(KeyCode.C);	// Pick up
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Assert.Equal("Found Iron Ore!", TalkText());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Equal(1, User.Inventory.GetItemCount(Define.Item.ID_IRON_ORE));
		Assert.False(dig.gameObject.activeSelf);
		Assert.Empty(GameObject.Find("EffectRoot").GetComponentsInChildren<DigController>(true));	// the dig's effect left no dig object of its own
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void NoFishingWithoutARodAndNoCatchIntoAFullBag()
	{
		Isolated.Run(typeof(OutdoorTests), nameof(RulesIn));
	}

	private static void RulesIn()
	{
		Play.StartOnFarm();
		WalkUntilFacing(Pond);
		Play.Press(KeyCode.C);	// empty hands: Fish is not offered
		Assert.IsType<FarmFreeState>(Play.FarmState());

		Assert.True(User.Inventory.TryAddItem(Define.Item.ID_FISHING_ROD));
		for (int i = 0; !User.Inventory.IsFull(); i++) {
			Assert.True(User.Inventory.TryAddItem(Define.Item.ID_IRON_ORE + i));
		}
		Play.Press(KeyCode.C);	// a full bag: a warning instead of a cast
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Assert.Equal("Your bag is full.", TalkText());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Null(Object.FindObjectOfType<FishingFloatController>());
		Assert.Equal(0, User.Inventory.GetItemCount(CARP));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static FishingPointController Pond { get { return GameObject.Find("FishingPoint").GetComponent<FishingPointController>(); } }

	/// <summary>
	/// Steers toward the target with the movement keys (W up the screen, A left, in 45 degree
	/// steps) until the player has stopped facing it.
	/// </summary>
	private static void WalkUntilFacing(MonoBehaviour target)
	{
		FarmPlayerController player = Object.FindObjectOfType<FarmPlayerController>();
		KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D };
		int still = 0;
		Assert.True(Play.RunUntil(() => {
			bool facing = (player.CollisionDetector.CollidedObjects() ?? new ICommandHolderObject[0]).Contains(target as ICommandHolderObject);
			Vector3 to = target.transform.position - player.transform.position;
			float up = to.x + to.z;
			float left = to.z - to.x;
			bool[] held = { up > Mathf.Abs(left) * 0.4f, up < -Mathf.Abs(left) * 0.4f, left > Mathf.Abs(up) * 0.4f, left < -Mathf.Abs(up) * 0.4f };
			for (int i = 0; i < keys.Length; i++) {
				if (held[i] && !facing) {
					Input.PressKey(keys[i]);
				} else {
					Input.ReleaseKey(keys[i]);
				}
			}
			still = facing ? still + 1 : 0;
			return still > 3;
		}, 600), "did not reach " + target.name);
	}

	/// <summary>Waits for the float to go under, reels in and reads the catch message.</summary>
	private static void ReelInAtTheBite(string message)
	{
		int bitten = Animator.StringToHash("fishingfloat_100_end");
		Assert.True(Play.RunUntil(() => {
			FishingFloatController fishing_float = Object.FindObjectOfType<FishingFloatController>();	// shown once cast
			AnimatorStateInfo state = fishing_float != null ? fishing_float.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0) : default(AnimatorStateInfo);
			return state.shortNameHash == bitten && state.normalizedTime >= 1f;
		}, 1200), "no bite");
		Play.Frames(10);
		Play.Press(KeyCode.Space);	// Reel in while the float is under
		Play.WaitFor(Define.UI.TypeEnum.TalkWindow, 2);
		Assert.StartsWith(message, TalkText());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Assert.Null(Object.FindObjectOfType<FishingFloatController>());
	}

	private static string TalkText()
	{
		Play.Frames(60);	// typed out
		return SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TalkWindow).GetComponentsInChildren<Text>().First(text => text.name == "Text").text;
	}
}
