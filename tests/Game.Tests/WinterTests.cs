using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Snowmen on the winter farm and the tool gadgets worn on the farm, played from a loaded farm.
/// </summary>
public class WinterTests
{
	[Fact]
	public void ASmallSnowballPushedIntoABiggerOneMakesASnowman()
	{
		Isolated.Run(typeof(WinterTests), nameof(SnowmanIn));
	}

	private static void SnowmanIn()
	{
		StartInWinter(new Vector3(26, 0, 14.5f));
		SnowballController first = Snowball(new Vector3(26, 0, 16));
		Grab(first.transform.position);
		Input.PressKey(KeyCode.W);
		Play.Frames(210);	// rolled up over three seconds
		Input.ReleaseKey(KeyCode.W);
		Assert.Equal(Define.Snowman.SizeEnum.Middle, first.Size);
		Play.Press(KeyCode.Escape);	// let go
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 300));
		Vector3 at = first.transform.position;

		Play.WalkUntil(new Vector3(27.5f, 0, 25), () => Player.transform.position.z > 24.5f);	// round to the far side of the other ball
		Grab(Snowball(new Vector3(26, 0, 22.5f)).transform.position);
		Assert.True(PushTo(() => first == null ? at : first.transform.position, () => UnityEngine.Object.FindObjectOfType<SnowmanController>() != null), "no snowman");
		SnowmanController snowman = UnityEngine.Object.FindObjectOfType<SnowmanController>();
		Assert.Equal(at, snowman.transform.position);
		Assert.Equal(Vector3.one, snowman.transform.localScale);	// the size of the bigger ball
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 60));
		Assert.Null(UnityEngine.Object.FindObjectOfType<SnowballController>());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ASnowballRolledOffTheSnowBreaks()
	{
		Isolated.Run(typeof(WinterTests), nameof(OffTheSnowIn));
	}

	private static void OffTheSnowIn()
	{
		StartInWinter(new Vector3(26, 0, 14.5f));	// at the south edge of the snow
		SnowballController ball = Snowball(new Vector3(26, 0, 16));
		Grab(ball.transform.position);
		Input.PressKey(KeyCode.S);	// backing off the snow, the ball after
		Assert.True(Play.RunUntil(() => ball == null, 300), "the ball did not break");
		Input.ReleaseKey(KeyCode.S);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 60));
		Assert.True(Player.transform.position.z < 13);
		Assert.Null(UnityEngine.Object.FindObjectOfType<SnowmanController>());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheSLChimneySmokesOnTheHeadAndDoublesThePaceUntilTakenOff()
	{
		Isolated.Run(typeof(WinterTests), nameof(SLChimneyIn));
	}

	private static void SLChimneyIn()
	{
		Play.StartOnFarm(user => Assert.True(user.Inventory.TryAddItem(Define.Item.ID_SL_CHIMNEY, 0, 1)));
		Play.Press(KeyCode.Space);	// put it on
		Play.WaitFor(Define.UI.TypeEnum.GadgetGet, 2);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmUsingGadgetState, 600));
		Play.Frames(2);
		Transform head = Player.UnitController.GetNode(UnitNodeHolder.TypeEnum.Head_Item_loc);
		Assert.Equal(head.position, Smoke().transform.position);
		float pace = Pace();
		Assert.Equal(head.position, Smoke().transform.position);	// it follows the head
		Play.Press(KeyCode.Escape);	// take it off
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300));
		Play.Frames(2);
		Assert.Null(Smoke());
		Assert.Equal(pace, 2 * Pace(), 1);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static FarmPlayerController Player { get { return UnityEngine.Object.FindObjectOfType<FarmPlayerController>(); } }

	/// <summary>A new game in its first winter morning on the farm, the player at the point facing +z.</summary>
	private static void StartInWinter(Vector3 player)
	{
		Play.StartOnFarm(user => {
			user.Time.AdvanceDays(90);
			user.Player.Position = player;
			user.Player.Rotation = Quaternion.LookRotation(Vector3.forward);
		});
	}

	private static SnowballController Snowball(Vector3 at)
	{
		return UnityEngine.Object.FindObjectOfType<MapLoader>().CurrentMapObject.GetComponentsInChildren<SnowballController>().Single(ball => Vector3.Distance(ball.transform.position, at) < 0.1f);
	}

	/// <summary>Walks up to the snowball and takes it.</summary>
	private static void Grab(Vector3 ball)
	{
		Play.WalkUntilFacing<MakeSnowmanCommand>(ball);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmMakeSnowmanState && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 60), "not pushing");
	}

	/// <summary>Pushes on, turning with A/D toward the point, until done.</summary>
	private static bool PushTo(Func<Vector3> point, Func<bool> done)
	{
		Transform player = Player.transform;
		bool result = Play.RunUntil(() => {
			Vector3 to = point() - player.position;
			float turn = (player.forward.z * to.x - player.forward.x * to.z) / to.magnitude;	// the sine of the angle to the right
			Hold(KeyCode.D, turn > 0.05f);
			Hold(KeyCode.A, turn < -0.05f);
			Hold(KeyCode.W, Vector3.Dot(player.forward, to) > 0.7f * to.magnitude);
			return done();
		}, 1200);
		Array.ForEach(new[] { KeyCode.A, KeyCode.D, KeyCode.W }, Input.ReleaseKey);
		return result;
	}

	private static void Hold(KeyCode key, bool held)
	{
		if (held) Input.PressKey(key); else Input.ReleaseKey(key);
	}

	private static EffectController Smoke()
	{
		GameObject smoke = GameObject.Find("eff_" + (int)Define.Effect.Id.SLChimney_Head);
		return smoke == null ? null : smoke.GetComponent<EffectController>();
	}

	/// <summary>How far the player walks in half a second, there and back.</summary>
	private static float Pace()
	{
		Vector3 from = Player.transform.position;
		Input.PressKey(KeyCode.S);
		Play.Frames(30);
		Input.ReleaseKey(KeyCode.S);
		float pace = Vector3.Distance(from, Player.transform.position);
		Input.PressKey(KeyCode.W);
		Play.Frames(30);
		Input.ReleaseKey(KeyCode.W);
		Play.Frames(10);
		return pace;
	}
}
