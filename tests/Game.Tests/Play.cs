using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Drives the game as the host starts it: builds the host's scene and runs frames, pressing keys
/// through the engine stand-in's Input.
/// </summary>
public static class Play
{
	public static string SaveFolder { get; private set; }

	public static void Start(bool steam_signed_in = true, string save_folder = null)
	{
		SaveFolder = save_folder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(SaveFolder);
		Application.SetPersistentDataPath(SaveFolder);
		if (steam_signed_in) {
			SteamManager.SignInForTest();
		}
		GameScene.Build();
	}

	public static bool RunUntil(Func<bool> condition, int max_frames = 6000)
	{
		for (int i = 0; i < max_frames && !EngineLoop.QuitRequested; i++) {
			EngineLoop.RunFrame();
			if (condition()) {
				return true;
			}
		}
		return false;
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !EngineLoop.QuitRequested; i++) {
			EngineLoop.RunFrame();
		}
	}

	public static void Press(KeyCode key)
	{
		Input.PressKey(key);
		Frames(2);
		Input.ReleaseKey(key);
		Frames(2);
	}
}
