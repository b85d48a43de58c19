using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The mine (map 30000, one floor, its door at the east end of the riverside 11500) and the deep
/// mine below it (30010, two floors): deposits struck with the pickaxe, the hole found under one of
/// them leading down and the rope hanging below it leading back up. A new game past its tutorial
/// whose mine floors are laid out from their ground prefabs as the farm's load does.
/// </summary>
public class MineTests
{
	[Fact]
	public void EnteringTheMineAndStrikingADepositBagsItsOreForStamina()
	{
		Isolated.Run(typeof(MineTests), nameof(MineIn));
	}

	private static void MineIn()
	{
		Start(user => {
			Hold(user, Define.Item.ID_PICKEL_0);
			while (Mine(user).HoleIndex == FRONT) {
				Mine(user).ResetMine();	// a day whose hole is elsewhere
			}
			user.CurrentMapId = 11500;
			user.Player.Position = new Vector3(347, 0, 10);	// before the mine's door
		});
		Play.WalkUntil(new Vector3(351, 0, 10), () => User.CurrentMapId == MINE);
		WaitFree();
		Assert.Contains("Strike", Offered());	// the deposit ahead of the door
		int ore = Front.OreItemId, stamina = User.Player.Stamina.Now;
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.MinedDeposit, Front.Type);
		Assert.Equal(1, User.Inventory.GetItemCount(ore));
		Assert.True(User.Player.Stamina.Now < stamina);
		Assert.Contains(Shown(), text => text.StartsWith("Picked up "));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheHoleUnderADepositLeadsDownToTheDeepMineAndItsRopeBackUp()
	{
		Isolated.Run(typeof(MineTests), nameof(FloorsIn));
	}

	private static void FloorsIn()
	{
		Start(user => { Hold(user, Define.Item.ID_PICKEL_0); Before(user, MINE, Mine(user).HoleIndex); });
		Act(KeyCode.Space);	// the deposit breaks open on the hole
		Assert.Equal(Define.Ground.TypeEnum.Hole, Front.Type);
		Assert.Contains("Go down", Offered());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => User.CurrentMapId == DEEP_MINE, 300), "the hole did not lead down");
		WaitFree();
		MapModel deep = User.Farm.GetMap(DEEP_MINE);
		Vector3 rope = deep.MineArea.Grounds[deep.RopeIndex].Position;
		Assert.Equal(rope, Player.position);	// on the rope below the hole
		Assert.Contains(UnityEngine.Object.FindObjectOfType<GroundController>().GroundRoot.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("pre_rope_100"));
		Play.WalkUntil(rope + Vector3.right, () => Vector3.Distance(Player.position, rope + Vector3.right) < 0.2f);	// a step off it
		Play.Frames(2);
		Play.Press(KeyCode.DownArrow);	// and back to it
		Assert.Contains("Go up", Offered());
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => User.CurrentMapId == MINE, 300), "the rope did not lead up");
		WaitFree();
		Assert.Equal(Front.Position, Player.position);	// out of the hole again
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	// Rules the mining rests on.

	[Fact]
	public void TheHammerDoesNotMineAndTheFirstPickaxeBouncesOffAHardDeposit()
	{
		Isolated.Run(typeof(MineTests), nameof(RefusedIn));
	}

	private static void RefusedIn()
	{
		Start(user => {
			Hold(user, Define.Item.ID_HAMMER);
			Hold(user, Define.Item.ID_PICKEL_0);
			Before(user, MINE, FRONT);
			Mine(user).MineArea.Grounds[FRONT].SpawnDeposit(Define.Ground.TypeEnum.HardDeposit, Define.Item.ID_IRON_ORE);
		});
		int stamina = User.Player.Stamina.Now;
		Assert.Empty(Offered());	// the hammer in hand
		Act(KeyCode.Space);
		Assert.Equal(stamina, User.Player.Stamina.Now);
		Play.Press(KeyCode.E);	// on to the pickaxe
		Assert.Contains("Strike", Offered());
		Act(KeyCode.Space);
		Assert.Equal(Define.Ground.TypeEnum.HardDeposit, Front.Type);
		Assert.Equal(0, User.Inventory.GetItemCount(Define.Item.ID_IRON_ORE));
		Assert.True(User.Player.Stamina.Now < stamina);
		Assert.Contains("It will not budge...", Shown());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheDeepMinesBottomFloorDrawsItsOwnOresAndHasNoHole()
	{
		Isolated.Run(typeof(MineTests), nameof(BottomIn));
	}

	private static void BottomIn()
	{
		int hole = -1;
		Start(user => {
			MapModel deep = user.Farm.GetMap(DEEP_MINE);
			hole = deep.HoleIndex;
			deep.MineArea.Grounds[hole].MakeHole();	// found on its first floor
			Before(user, DEEP_MINE, hole);
		});
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => User.CurrentMap.ArrivalMineFloor == 2, 120), "the hole did not lead down");
		WaitFree();
		MapModel map = User.CurrentMap;
		Assert.Equal(DEEP_MINE, map.Id);
		Assert.Equal(-1, map.HoleIndex);
		Assert.Equal(Define.Ground.TypeEnum.Rope, map.MineArea.Grounds[hole].Type);
		Assert.All(map.MineArea.Grounds.Where(ground => ground.IsDeposit), ground => Assert.Contains(ground.OreItemId, new[] { 4001003, 4001004, 4001005, 4001006, 4001007 }));	// table 3: gold ore to diamond
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private const int MINE = 30000, DEEP_MINE = 30010;

	/// <summary>The deposit ahead of the mine's door (chip 0_1).</summary>
	private const int FRONT = 1;

	private static int sFront = FRONT;

	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static Transform Player { get { return UnityEngine.Object.FindObjectOfType<FarmPlayerController>().transform; } }

	/// <summary>The ground the player works on: the mine's chip ahead of its door, or the one set by Before.</summary>
	private static GroundModel Front { get { return Mine(User).MineArea.Grounds[sFront]; } }

	private static MapModel Mine(UserModel user)
	{
		return user.Farm.GetMap(MINE);
	}

	/// <summary>
	/// A new game past its tutorial whose mines are laid out from their ground prefabs as the
	/// farm's load does, changed by setup, saved again to Save1 and loaded from the title.
	/// </summary>
	private static void Start(Action<UserModel> setup)
	{
		Play.Start();
		Play.WriteSave();
		UserModel user = SingletonMonoBehaviour<UserManager>.Instance.User;
		foreach (int map in new[] { MINE, DEEP_MINE }) {
			GroundUtility.InitializeGroundAreas(user.Farm.GetMap(map), user.Farm.GetMap(user.Farm.GetMap(map).Master.UpperMapId),
				SingletonMonoBehaviour<GroundFactory>.Instance.GetLoadedGround(map).GetComponentsInChildren<GroundAreaCreator>());
		}
		setup(user);
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
	}

	/// <summary>The player on the map, a step west of its chip, facing it.</summary>
	private static void Before(UserModel user, int map, int chip)
	{
		sFront = chip;
		user.CurrentMapId = map;
		user.Player.Position = user.Farm.GetMap(map).MineArea.Grounds[chip].Position + Vector3.left;
		user.Player.Rotation = Quaternion.LookRotation(Vector3.right);
	}

	private static void Hold(UserModel user, int item)
	{
		Assert.True(user.Inventory.TryAddItem(item, 1, 1, -1));
	}

	private static void WaitFree()
	{
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300), "the farm did not take input");
		Play.Frames(2);
	}

	/// <summary>Presses a key before the chip and waits for the work to end.</summary>
	private static void Act(KeyCode key)
	{
		Play.Press(key);
		WaitFree();
	}

	/// <summary>The texts the farm's top screen shows (its log among them).</summary>
	private static string[] Shown()
	{
		return SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentsInChildren<UnityEngine.UI.Text>().Select(text => text.text).ToArray();
	}

	/// <summary>The names of the commands the farm's top screen offers.</summary>
	private static string[] Offered()
	{
		return SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop).GetComponentInChildren<ButtonGridUIPartController>(true)
			.GetComponentsInChildren<UnityEngine.UI.Text>().Where(text => text.isActiveAndEnabled).Select(text => text.text).ToArray();
	}
}
