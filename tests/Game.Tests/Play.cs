using System;
using System.IO;
using System.Reflection;
using Xunit;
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

	/// <summary>A new game past its tutorial, written to Save1 before the first frame.</summary>
	public static void WriteSave()
	{
		UserManager users = SingletonMonoBehaviour<UserManager>.Instance;
		users.GenerateNewUserModel();
		users.User.FinishedEvent.Register(81001003);	// the farm-founding event that ends the tutorial
		Assert.True(users.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
	}

	public static void StartOnFarm()
	{
		Start();
		WriteSave();
		LoadFromTitle();
	}

	/// <summary>
	/// Load on the title menu, the slot under the cursor, yes; then on to the farm until it takes
	/// input, which is before its clock's first minute.
	/// </summary>
	public static void LoadFromTitle()
	{
		WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.Save, 2);
		Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Press(KeyCode.Space);
		Assert.True(RunUntil(() => FarmState() != null && SingletonMonoBehaviour<InputManager>.Instance.CanInput()), "the farm did not take input");
	}

	public static object FarmState()
	{
		FarmContentsController contents = UnityEngine.Object.FindObjectOfType<FarmContentsController>();
		if (contents == null || !contents.enabled) {
			return null;
		}
		return typeof(FarmContentsController).GetField("mCurrentState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(contents);
	}

	public static void WaitFor(Define.UI.TypeEnum type, int depth)
	{
		Assert.True(RunUntil(() => SingletonMonoBehaviour<UIManager>.Instance.GetUIController(type) != null && SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount() == depth
			&& SingletonMonoBehaviour<UIManager>.Instance.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput()), type + " did not take input");
	}
}
