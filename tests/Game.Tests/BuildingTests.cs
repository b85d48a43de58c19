using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The carpenter's buildings: one bought at his counter, built by his days of work and standing on
/// the farm, and what the farm's buildings unlock (the bells for sale, the spare pocket's storages,
/// the material storing site).
/// </summary>
public class BuildingTests
{
	private static readonly Vector3 FACING_CARPENTER = new Vector3(222, 0, 18.5f);	// the carpenter's counter is (222, 0, 20)
	private static readonly Vector3 STORING_SITE = new Vector3(35, 0, 10);	// BuildingAnchor_129 on the farm

	[Fact]
	public void TheCarpenterBuildsTheStorageSiteWhichThenStandsOnTheFarmAndOpens()
	{
		Isolated.Run(typeof(BuildingTests), nameof(BuildIn));
	}

	private static void BuildIn()
	{
		UserModel user = TownTests.StartAt(11300, FACING_CARPENTER, 0, u => Assert.True(u.Inventory.TryAddItem(4002000, 0, 6)));	// lumber
		int money = user.Player.Money;
		TownTests.Act(KeyCode.Space);
		TownTests.WaitForLine(TownTests.Text(user.GetNpc(114).Master.WorkStartTextId));
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// yes
		Play.WaitFor(Define.UI.TypeEnum.ChoicesWindow, 3);
		Play.Press(KeyCode.Space);	// build
		Play.WaitFor(Define.UI.TypeEnum.CraftList, 2);
		for (int i = 0; i < 5; i++) {
			Play.Press(KeyCode.DownArrow);	// kitchen, barn, hen house, hen house silo, barn silo, storage site
		}
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.CraftListTradeDialog, 3);
		Play.Press(KeyCode.Space);
		Play.Press(KeyCode.Space);	// yes, build it
		Assert.True(Play.RunUntil(() => user.Farm.GetUnderConstructionBuildingModel() != null, 300), "nothing under construction");
		Assert.Equal(new[] { 1, 6, 0 }, new[] { user.Time.Day, user.Time.Hour, user.Time.Minute });
		Assert.Equal(Define.Building.MATERIALSTORAGE_PARENT_BUILD_ID, user.Farm.GetUnderConstructionBuildingModel().ParentId);
		Assert.Equal(money - 1000, user.Player.Money);
		Assert.Equal(1, user.Inventory.GetItemCount(4002000));

		Play.WalkUntil(new Vector3(200, 0, 10), () => user.CurrentMapId == 11200);	// home: west town, the farm, the farmhouse
		Play.WalkUntil(new Vector3(100, 0, 10), () => user.CurrentMapId == Define.Map.ID_FARM);
		HomeTests.WaitForFarm();
		Play.WalkUntil(new Vector3(23, 0, 9), () => user.CurrentMapId == 12000);
		HomeTests.WaitForFarm();
		HomeTests.Sleep();	// the carpenter's day of work, from 6:00 when it was bought to the next morning
		Assert.Equal(12910, user.Farm.GetBuildingModel(Define.Building.MATERIALSTORAGE_PARENT_BUILD_ID).Id);

		Play.WalkUntil(new Vector3(49, 0, 58), () => user.CurrentMapId == Define.Map.ID_FARM);
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState && user.Farm.GetConstructionEndEventId() == -1
			&& Stands("BuildingAnchor_129", "pre_parent_build_1291/pre_build_12910"), 1200), "the storage site does not stand");	// after its end event 10129101 played on the way in
		Play.WalkUntilFacing<MaterialStoringSiteCommand>(STORING_SITE);
		Play.Press(KeyCode.Space);
		Assert.True(Play.RunUntil(() => TownTests.UI.GetUIController(Define.UI.TypeEnum.Chest) != null, 300), "the storing site did not open");
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>Whether the farm's building anchor holds the building (parent building / building).</summary>
	private static bool Stands(string anchor, string building)
	{
		GameObject anchor_object = GameObject.Find(anchor);
		return anchor_object != null && anchor_object.transform.Find(building) != null;
	}
}
