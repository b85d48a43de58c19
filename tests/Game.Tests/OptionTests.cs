using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The option screens, each changed through its own UI, saved to Option.json and read back by a
/// restart of the host's scene on the same save folder.
/// </summary>
public class OptionTests
{
	[Fact]
	public void LanguageChosenOnTheTitleIsSavedAndRedrawsTheTitle()
	{
		RunTwice(nameof(ChooseFrenchIn), nameof(FrenchAfterRestartIn));
	}

	private static void ChooseFrenchIn()
	{
		StartAtTitle(nameof(ChooseFrenchIn));
		ChooseOnTitle(Define.Text.UI.ID_1726_0000);
		Play.WaitFor(Define.UI.TypeEnum.SelectLanguage, 2);
		Play.Press(KeyCode.D);		// English -> Français, the next in the list
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(Define.Option.LanguageTypeEnum.FRENCH, Option.Language);
		Assert.Equal("Commencer", TitleButtonTexts()[0]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	private static void FrenchAfterRestartIn()
	{
		StartAtTitle(nameof(ChooseFrenchIn));
		Assert.Equal(Define.Option.LanguageTypeEnum.FRENCH, Option.Language);
		Assert.Equal("Commencer", TitleButtonTexts()[0]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void KeyAssignedInKeyConfigDrivesTheTitleAndResetGivesTheDefaultBack()
	{
		RunTwice(nameof(AssignKToMoveDownIn), nameof(KMovesAfterRestartThenResetIn));
	}

	private static void AssignKToMoveDownIn()
	{
		StartAtTitle(nameof(AssignKToMoveDownIn));
		OpenKeyConfigAtMoveDown();
		Play.Press(KeyCode.V);
		Play.Press(KeyCode.K);
		Assert.Contains(Define.Sprite.Button.GetKeyboardKeySpriteId(KeyCode.K).ToString(), SelectedKeyAssignButton().transform.Find("Icon").GetComponent<Image>().sprite.name);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(KeyCode.K, Option.GetAssignmentKeyboardKey(48));

		Play.Press(KeyCode.K);		// from "key config" down to "graphics"
		Assert.Equal(Text(Define.Text.UI.ID_1725_0000), SelectedTitleText());
		Assert.Empty(EngineLoop.Exceptions);
	}

	private static void KMovesAfterRestartThenResetIn()
	{
		StartAtTitle(nameof(AssignKToMoveDownIn));
		Assert.Equal(KeyCode.K, Option.GetAssignmentKeyboardKey(48));
		Play.Press(KeyCode.DownArrow);
		Assert.Equal(TitleButtonTexts()[0], SelectedTitleText());
		Play.Press(KeyCode.K);
		Assert.Equal(Text(Define.Text.UI.ID_1727_0000), SelectedTitleText());

		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.KeyConfig, 2);
		Play.Press(KeyCode.C);
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Play.Press(KeyCode.Space);	// yes: the defaults come back into the screen
		Play.WaitFor(Define.UI.TypeEnum.KeyConfig, 2);
		Play.Press(KeyCode.Space);	// apply
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(KeyCode.DownArrow, Option.GetAssignmentKeyboardKey(48));
		Play.Press(KeyCode.DownArrow);
		Assert.Equal(Text(Define.Text.UI.ID_1725_0000), SelectedTitleText());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void KeyConfigRefusesToApplyWithAnActionLeftWithoutAKeyAndCancelKeepsTheOldKeys()
	{
		Isolated.Run(typeof(OptionTests), nameof(UnassignedKeyIsRefusedIn));
	}

	private static void UnassignedKeyIsRefusedIn()
	{
		StartAtTitle();
		OpenKeyConfigAtMoveDown();
		// Holding E while pressing Backspace clears the selected key.
		Input.PressKey(KeyCode.E);
		Input.PressKey(KeyCode.Backspace);
		Play.Frames(2);
		Input.ReleaseKey(KeyCode.E);
		Input.ReleaseKey(KeyCode.Backspace);
		Play.Frames(2);
		Assert.False(SelectedKeyAssignButton().transform.Find("Icon").gameObject.activeSelf);
		Play.Press(KeyCode.Space);
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Assert.Equal(Text(Define.Text.UI.ID_1727_1000), SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TextDialog).GetComponentInChildren<Text>().text);
		Play.Press(KeyCode.Space);	// OK
		Play.WaitFor(Define.UI.TypeEnum.KeyConfig, 2);
		Play.Press(KeyCode.Escape);
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(KeyCode.DownArrow, Option.GetAssignmentKeyboardKey(48));
		Play.Press(KeyCode.DownArrow);
		Assert.Equal(Text(Define.Text.UI.ID_1725_0000), SelectedTitleText());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GraphicOptionsAreAppliedToTheEngineAndAgainAtTheStart()
	{
		RunTwice(nameof(SetWindowed720At30In), nameof(Windowed720At30AfterRestartIn));
	}

	private static void SetWindowed720At30In()
	{
		StartAtTitle(nameof(SetWindowed720At30In));
		ChooseOnTitle(Define.Text.UI.ID_1725_0000);
		Play.WaitFor(Define.UI.TypeEnum.GraphicOption, 2);
		// Rows: anti-aliasing, v-sync, sway, reflections, shadows, textures, frame rate, window,
		// resolution; each row's toggles run left to right.
		foreach (KeyCode key in new[] {
			KeyCode.D,					// anti-aliasing off
			KeyCode.W, KeyCode.W,		// up, wrapping to the resolution row, then the window row
			KeyCode.D,					// windowed
			KeyCode.S, KeyCode.A, KeyCode.A,	// resolution 1920x1080 -> 1280x720
			KeyCode.W, KeyCode.W, KeyCode.A,	// frame rate 60 -> 30 (turns v-sync off)
			KeyCode.Space }) {
			Play.Press(key);
		}
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Play.Frames(2);
		AssertWindowed720At30();
	}

	private static void Windowed720At30AfterRestartIn()
	{
		StartAtTitle(nameof(SetWindowed720At30In));
		AssertWindowed720At30();
	}

	private static void AssertWindowed720At30()
	{
		Assert.False(Option.IsEnabledAntiAliasing);
		Assert.Equal(Define.Option.WindowModeEnum.Window, Option.WindowMode);
		Assert.Equal(0, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(new Vector2(1280, 720), new Vector2(Screen.width, Screen.height));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void GraphicOptionsFromTheFarmSystemMenuTurnTheFarmsShadowsAndAntiAliasingOff()
	{
		Isolated.Run(typeof(OptionTests), nameof(FarmShadowsOffIn));
	}

	private static void FarmShadowsOffIn()
	{
		Play.StartOnFarm();
		OpenFromFarmSystemMenu(5, Define.UI.TypeEnum.GraphicOption);
		foreach (KeyCode key in new[] { KeyCode.D, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.D, KeyCode.Space }) {
			Play.Press(key);		// anti-aliasing off, down to shadows, off, apply
		}
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Assert.False(Option.IsEnabledShadow);
		Assert.False(UnityEngine.Object.FindObjectOfType<ShadowCameraController>().IsEnabledCamera());
		Assert.False(UnityEngine.Object.FindObjectOfType<FarmCameraController>().GetComponent<Camera>().allowMSAA);
		Assert.Equal(0, QualitySettings.antiAliasing);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void VolumesSetFromTheFarmSystemMenuPlayTheMusicAndAreKept()
	{
		RunTwice(nameof(SetVolumesOnTheFarmIn), nameof(TitleMusicAtTheSavedVolumeIn));
	}

	private static void SetVolumesOnTheFarmIn()
	{
		Play.Start(save_folder: SaveFolder(nameof(SetVolumesOnTheFarmIn)));
		Play.WriteSave();
		Play.LoadFromTitle();
		OpenFromFarmSystemMenu(3, Define.UI.TypeEnum.Volume);
		// The gauges have 15 steps to the default level 1; each row starts at 8 (0.53).
		foreach (KeyCode key in new[] { KeyCode.A, KeyCode.A, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.D, KeyCode.Space }) {
			Play.Press(key);		// music 8 -> 5, down, effects 8 -> 10, done
		}
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		AssertVolumesAndMusic();
	}

	private static void TitleMusicAtTheSavedVolumeIn()
	{
		StartAtTitle(nameof(SetVolumesOnTheFarmIn));
		AssertVolumesAndMusic();
	}

	/// <summary>The volumes set above, and the music that plays (the farm's, then the title's) at
	/// its own volume times the music volume.</summary>
	private static void AssertVolumesAndMusic()
	{
		Assert.Equal(new[] { 5f / 15f, 10f / 15f, Define.Option.DEFAULT_VOICE_VOLUME }, Option.ArrayVolume);
		Assert.True(Play.RunUntil(() => {
			SoundController music = Array.Find(GameObject.Find("SoundRoot").GetComponentsInChildren<SoundController>(), sound => sound.Type == Define.Sound.TypeEnum.Bgm && sound.IsPlaying());
			return music != null && Mathf.Approximately(5f / 15f * music.OwnVolume, music.GetComponent<AudioSource>().volume);
		}, 120), "the music does not play at the set volume");
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static OptionModel Option { get { return SingletonMonoBehaviour<UserManager>.Instance.Option; } }

	private static string SaveFolder(string test)
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", test + "-" + Environment.ProcessId);
	}

	/// <summary>Runs the first body, then the second as a restart on the same save folder.</summary>
	private static void RunTwice(string first, string second)
	{
		string folder = SaveFolder(first);
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
		Isolated.Run(typeof(OptionTests), first);
		Isolated.Run(typeof(OptionTests), second);
		Directory.Delete(folder, true);
	}

	/// <summary>Starts on the save folder of that test (a fresh one without) and waits for the title menu.</summary>
	internal static void StartAtTitle(string test = null)
	{
		Play.Start(save_folder: test == null ? null : SaveFolder(test));
		// A saved window mode keeps the first scene back a frame, while the graphics are applied.
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<SceneManager>.Instance.Scene == Define.Scene.NameEnum.Title, 10));
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
	}

	private static string Text(int id)
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id);
	}

	private static string[] TitleButtonTexts()
	{
		ButtonController[] buttons = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TitleTop).GetComponentsInChildren<ButtonController>();
		return Array.ConvertAll(buttons, b => b.GetComponentInChildren<Text>().text);
	}

	/// <summary>The text of the title button that holds the cursor.</summary>
	private static string SelectedTitleText()
	{
		CursorUIPartController cursor = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TitleTop).GetComponentInChildren<CursorUIPartController>();
		return cursor.GetComponentInParent<ButtonController>().GetComponentInChildren<Text>().text;
	}

	/// <summary>Moves the title cursor down to the entry of that text and submits it.</summary>
	internal static void ChooseOnTitle(int text_id)
	{
		for (int i = 0; i < 6 && SelectedTitleText() != Text(text_id); i++) {
			Play.Press(KeyCode.S);
		}
		Assert.Equal(Text(text_id), SelectedTitleText());
		Play.Press(KeyCode.Space);
	}

	/// <summary>Opens the key config from the title and puts its cursor on the keyboard key of
	/// "move down" (action 48, the down arrow).</summary>
	private static void OpenKeyConfigAtMoveDown()
	{
		ChooseOnTitle(Define.Text.UI.ID_1727_0000);
		Play.WaitFor(Define.UI.TypeEnum.KeyConfig, 2);
		// Up from the first row wraps to the last (camera), then climbs over the camera header.
		for (int i = 0; i < 4; i++) {
			Play.Press(KeyCode.UpArrow);
			Play.Frames(20);
		}
		Assert.Equal(Text(Define.Option.GetKeySettingNameId(48)), SelectedKeyAssignButton().transform.parent.Find("Title").GetComponent<Text>().text);
	}

	/// <summary>Opens the farm's menu on its System tab and there the entry at that index (save,
	/// load, return to title, volume, key config, graphics).</summary>
	private static void OpenFromFarmSystemMenu(int index, Define.UI.TypeEnum type)
	{
		Play.Press(KeyCode.M);
		Play.WaitFor(Define.UI.TypeEnum.Menu, 2);
		Play.Press(KeyCode.Q);		// round to the last tab, System
		for (int i = 0; i < index; i++) {
			Play.Press(KeyCode.S);
		}
		Play.Press(KeyCode.Space);
		Play.WaitFor(type, 3);
	}

	private static KeyAssignButtonController SelectedKeyAssignButton()
	{
		CursorUIPartController cursor = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.KeyConfig).GetComponentInChildren<CursorUIPartController>();
		return cursor.GetComponentInParent<KeyAssignButtonController>();
	}
}
