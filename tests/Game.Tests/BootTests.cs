/*
 * Starts the game with Steam signed out and passes only if it requests quitting within
 * Play.RunUntil's limit of 10.
 */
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
}
