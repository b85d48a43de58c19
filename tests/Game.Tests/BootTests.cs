using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void QuitsAtItsStartWithoutSteam()
	{
		Isolated.Run(typeof(BootTests), nameof(QuitsAtItsStartWithoutSteamIn));
	}

	private static void QuitsAtItsStartWithoutSteamIn()
	{
		Play.Start(steam_signed_in: false);
		Assert.True(Play.RunUntil(() => EngineLoop.QuitRequested, 10));
	}

	[Fact]
	public void SetsUpEveryMasterAsUserManagerWakes()
	{
		Isolated.Run(typeof(BootTests), nameof(SetsUpEveryMasterAsUserManagerWakesIn));
	}

	private static void SetsUpEveryMasterAsUserManagerWakesIn()
	{
		Play.Start();
		MasterManager masters = SingletonMonoBehaviour<MasterManager>.Instance;
		// NgWord is the last of the 25 collections; SetupMasters stops at the first that throws.
		Assert.False(masters.NgWordMaster.ShouldSetup());
		Assert.NotEmpty(masters.NgWordMaster.GetNgWords());
		Assert.Empty(EngineLoop.Exceptions);
	}
}
