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

	/// <summary>As StartOnFarm, with the new game changed through the model API before it is saved.</summary>
	public static void StartOnFarm(Action<UserModel> setup)
	{
		Start();
		WriteSave();
		setup(SingletonMonoBehaviour<UserManager>.Instance.User);
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		LoadFromTitle();
	}

	/// <summary>
	/// Load on the title menu, the slot under the cursor, yes; then on to the farm until it takes
	/// input, which is before its clock's first minute.
	/// </summary>
	public static void LoadFromTitle()
	{
		WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		UnityEngine.Random.InitState(0);	// the title seeds it from the clock (DateTime.Now) for its voice; the same seed every run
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

	/// <summary>
	/// Walks toward the point, holding the move keys that lead there (W, A, S, D go diagonally on
	/// the farm's camera), until arrived (or the farm is left).
	/// </summary>
	public static void WalkUntil(Vector3 point, Func<bool> arrived)
	{
		FarmPlayerController player = UnityEngine.Object.FindObjectOfType<FarmPlayerController>();
		KeyCode[] keys = { KeyCode.W, KeyCode.S, KeyCode.D, KeyCode.A };
		bool found = RunUntil(() => {
			if (arrived() || player == null) {
				return arrived();
			}
			Vector3 d = point - player.transform.position;
			float u = d.x + d.z, v = d.x - d.z, dead = 0.4f * (Mathf.Abs(u) + Mathf.Abs(v));
			bool[] held = { u > dead, u < -dead, v > dead, v < -dead };
			for (int i = 0; i < keys.Length; i++) {
				if (held[i]) Input.PressKey(keys[i]); else Input.ReleaseKey(keys[i]);
			}
			return false;
		}, 600);
		foreach (KeyCode key in keys) {
			Input.ReleaseKey(key);
		}
		Assert.True(found, "did not get to " + point);
	}

	/// <summary>Walks toward the point until the player faces an object offering a T.</summary>
	public static void WalkUntilFacing<T>(Vector3 point)
	{
		ICollisionDetector detector = UnityEngine.Object.FindObjectOfType<FarmPlayerController>().CollisionDetector;
		WalkUntil(point, () => detector.CollidedObjects() != null && System.Linq.Enumerable.Any(detector.CollidedObjects(), holder => holder.Commands != null && System.Linq.Enumerable.Any(System.Linq.Enumerable.OfType<T>(holder.Commands))));
		Assert.True(RunUntil(() => SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 60));
	}

	/// <summary>
	/// Waits for the talk window (or event talk) to show the line, reads it while it types out (30
	/// characters a second, wrapped onto lines), then goes on with Space.
	/// </summary>
	public static void Read(string line, Define.UI.TypeEnum window = Define.UI.TypeEnum.TalkWindow)
	{
		Assert.True(RunUntil(() => {
			UIController shown = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(window);
			return shown != null && System.Linq.Enumerable.Any(shown.GetComponentsInChildren<UnityEngine.UI.Text>(), text => text.text.Replace("\n", " ") == line);
		}, 600), "no line: " + line);
		Frames(line.Length * 2 + 10);
		Press(KeyCode.Space);
	}
}
