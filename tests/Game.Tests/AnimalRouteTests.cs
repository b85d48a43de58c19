using UnityEngine;
using Xunit;

/// <summary>
/// Animals walking between the maps, a hen carried onto an egg and the anywhere door into the
/// farm, from a save loaded at the title, as a player plays them.
/// </summary>
public class AnimalRouteTests
{
	[Fact]
	public void TheCatOutOnItsWalkComesIntoTown()
	{
		Isolated.Run(typeof(AnimalRouteTests), nameof(CatWalkIn));
	}

	private static void CatWalkIn()
	{
		AnimalTests.StartWith(user => {
			user.AddAnimal(102);
			user.Time.AdvanceMinutes((8 - user.Time.Hour) * 60 + 58 - user.Time.Minute);	// 8:58, before the walks at 9:00, 12:00, 15:00 and 18:00
		});
		AnimalController cat = AnimalTests.Animal(102);
		AnimalTests.Enter(11200, KeyCode.S, KeyCode.D);	// to west town, which every walk into town goes through
		Assert.True(Play.RunUntil(() => cat.AnimalModel.CurrentMapId == 11200 && cat.transform.position.x > 100f && cat.transform.position.x < 150f, 60 * 60 * 10), "the cat did not come into town");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AHenCalledByTheLeadBellGoesBackIntoTheCoop()
	{
		Isolated.Run(typeof(AnimalRouteTests), nameof(LeadBellIn));
	}

	private static void LeadBellIn()
	{
		AnimalTests.StartWith(user => {
			AnimalModel grazing = user.AddAnimal(114);
			grazing.SetCurrentMapId(Define.Map.ID_FARM, user.Time.Hour, user.Time.Minute);	// out grazing, beside the player
			grazing.Position = new Vector3(17, 0, 8);
			grazing.AddAffection(250);	// six hearts, that the lead bell asks
			Assert.True(user.Inventory.TryAddItem(Define.Item.ID_LEAD_BELL, 0, 1));
		});
		AnimalController hen = AnimalTests.Animal(114);
		Assert.True(hen.AnimalModel.IsGrazing);
		Play.Press(KeyCode.Space);	// ring
		Assert.True(Play.RunUntil(() => hen.AnimalModel.CurrentMapId == 12200, 900), "the hen did not go in");
		Assert.False(hen.AnimalModel.IsGrazing);
		Assert.True(Play.RunUntil(() => Vector3.Distance(hen.transform.position, new Vector3(-80, 0, -115)) < 6f, 900), "the hen did not go to her nest");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void AHenCarriedToTheHatcheryIsSetOnItsEgg()
	{
		Isolated.Run(typeof(AnimalRouteTests), nameof(SetOnEggIn));
	}

	private static void SetOnEggIn()
	{
		AnimalTests.StartWith(user => {
			user.AddAnimal(114);
			Assert.True(user.Farm.SetHatchEgg(0));
		});
		AnimalTests.Enter(12200, KeyCode.A, KeyCode.S);
		AnimalController hen = AnimalTests.Animal(114);
		AnimalTests.Use(hen, KeyCode.V);	// lift
		Assert.True(Play.RunUntil(() => AnimalTests.Shows("Put down"), 120));
		for (int i = 0; i < 5 && !AnimalTests.Shows("Move"); i++) {	// up to the egg; the offer is looked at only while moving, so on until it holds standing
			AnimalTests.WalkTo(new Vector3(-88, 0, -122), () => AnimalTests.Shows("Move"));
		}
		Assert.True(AnimalTests.Shows("Move"), "the hatchery was not offered");
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 60));
		Play.Press(KeyCode.Space);	// set her on the egg
		AnimalTests.WaitFree();
		Assert.Equal(hen.AnimalModel.Id, SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetStayOnEggAnimalId(0));
		Assert.True(hen.AnimalModel.IsPregnant);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheAnywhereDoorInWestTownTakesThePlayerToTheFarm()
	{
		Isolated.Run(typeof(AnimalRouteTests), nameof(AnywhereDoorIn));
	}

	private static void AnywhereDoorIn()
	{
		UserModel user = TownTests.StartAt(11200, new Vector3(136, 0, 14), 0, u => {
			Assert.True(u.TryAddItemToInventory(Define.Item.ID_DOKODEMO_DOOR, 0, 1));
			u.InitDokodemoDoorData();
			u.DokodemoDoor.SetAreaIds(new[] { 1, 2 });	// set up at home (area 1) and in town (2)
		});
		Play.WalkUntilFacing<DokodemoDoorCommand>(new Vector3(140, 0, 16));
		Play.Press(KeyCode.Escape);	// the B button opens it
		Play.WaitFor(Define.UI.TypeEnum.DokodemoDoor, 2);
		Play.Press(KeyCode.LeftArrow);	// from the town to the farm on the map
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => user.CurrentMapId == Define.Map.ID_FARM && Play.FarmState() is FarmFreeState && TownTests.UI.GetUIStackCount() == 1, 600), "the door did not lead to the farm");
		Assert.Equal(new Vector3(42.5f, 0, 8.5f), AnimalTests.Player.position);	// before the farm's door
		Assert.Empty(EngineLoop.Exceptions);
	}
}
