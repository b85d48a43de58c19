using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start: from the host's scene through the splash to the title menu, driven by keys.
/// </summary>
public class TitleTests
{
	[Fact]
	public void ReachesTheTitleMenuWithStartOfferedAndItsMusicPlaying()
	{
		Isolated.Run(typeof(TitleTests), nameof(ReachesTheTitleMenuIn));
	}

	private static void ReachesTheTitleMenuIn()
	{
		Play.Start();
		Assert.True(Play.RunUntil(TitleMenuTakesInput), "the title menu did not open");
		Assert.Equal(new[] { "Start", "Key config", "Graphics", "Language", "Quit" }, MenuTexts());
		Assert.Equal("Start", SelectedText());
		Assert.True(Play.RunUntil(() => Array.IndexOf(SingletonMonoBehaviour<SoundManager>.Instance.GetPlayingBgmIds(), 1000000) >= 0, 10),
			"BGM 1000000 is not playing");
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void OffersLoadWhenASaveSlotHoldsAFile()
	{
		Isolated.Run(typeof(TitleTests), nameof(OffersLoadIn));
	}

	private static void OffersLoadIn()
	{
		Play.Start();
		// A slot file written by the game's own SaveDataManager before its first frame, as a
		// previous run leaves it.
		SingletonMonoBehaviour<UserManager>.Instance.GenerateNewUserModel();
		Assert.Equal(SaveDataManager.Result.Success, SingletonMonoBehaviour<SaveDataManager>.Instance.Save(
			SingletonMonoBehaviour<UserManager>.Instance.User, Define.System.Save.SlotToFileName(Define.System.Save.SlotEnum.Save2)));
		Assert.True(Play.RunUntil(TitleMenuTakesInput), "the title menu did not open");
		Assert.Equal(new[] { "Start", "Load", "Key config", "Graphics", "Language", "Quit" }, MenuTexts());
		Assert.Equal("Load", SelectedText());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void SubmitSkipsTheSplashAfterItsFirstLogo()
	{
		Isolated.Run(typeof(TitleTests), nameof(SubmitSkipsTheSplashIn));
	}

	private static void SubmitSkipsTheSplashIn()
	{
		Play.Start();
		// Played through, the splash lasts 8.5 s (510 frames); only its first logo (2 s) holds.
		for (int frames = 0; frames < 300 && TitleMenu() == null; frames += 4) {
			Play.Press(KeyCode.Space);
		}
		Assert.True(Play.RunUntil(TitleMenuTakesInput, 60), "the splash was not skipped");
		Assert.Equal("Start", SelectedText());
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void QuitOnTheTitleEndsTheProgram()
	{
		Isolated.Run(typeof(TitleTests), nameof(QuitEndsTheProgramIn));
	}

	private static void QuitEndsTheProgramIn()
	{
		Play.Start();
		Assert.True(Play.RunUntil(TitleMenuTakesInput), "the title menu did not open");
		Play.Press(KeyCode.UpArrow);	// from Start, wrapping round to the last entry
		Assert.Equal("Quit", SelectedText());
		Assert.False(EngineLoop.QuitRequested);
		Play.Press(KeyCode.Space);
		Assert.True(EngineLoop.QuitRequested);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UIController TitleMenu()
	{
		if (SingletonMonoBehaviour<SceneManager>.Instance.Scene != Define.Scene.NameEnum.Title) {
			return null;
		}
		return SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TitleTop);
	}

	/// <summary>The splash has closed and the title menu alone is open and takes input.</summary>
	private static bool TitleMenuTakesInput()
	{
		UIManager ui = SingletonMonoBehaviour<UIManager>.Instance;
		return TitleMenu() != null && ui.GetUIStackCount() == 1 && ui.CanInput()
			&& SingletonMonoBehaviour<InputManager>.Instance.CanInput();
	}

	private static string[] MenuTexts()
	{
		ButtonController[] buttons = TitleMenu().GetComponentsInChildren<ButtonController>();
		return Array.ConvertAll(buttons, button => button.GetComponentInChildren<Text>().text);
	}

	/// <summary>The text of the entry that holds the cursor.</summary>
	private static string SelectedText()
	{
		CursorUIPartController cursor = TitleMenu().GetComponentInChildren<CursorUIPartController>();
		return cursor.GetComponentInParent<ButtonController>().GetComponentInChildren<Text>().text;
	}
}
