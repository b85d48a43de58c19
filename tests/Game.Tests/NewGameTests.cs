using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A new game from the title of a fresh install: the consent dialog, the opening event 10000001
/// that names the farm through the software keyboard, the tutorial's events, and the way on to
/// the farm.
/// </summary>
public class NewGameTests
{
	[Fact]
	public void StartAsksConsentThenTheOpeningNamesTheFarmAndGoesToTheFarm()
	{
		Isolated.Run(typeof(NewGameTests), nameof(NewGameIn));
	}

	private static void NewGameIn()
	{
		StartAndWaitForConsent();
		Assert.False(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.EndUserLicenseAgreement);
		Play.Press(KeyCode.S);		// privacy policy -> Disagree
		Play.Press(KeyCode.D);		// Disagree -> Agree
		Play.Press(KeyCode.Space);
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.EndUserLicenseAgreement);

		InputField field = WaitForNameInput();
		Assert.Equal(Define.Scene.NameEnum.Event, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		field.text = "Sunny";
		Play.Press(KeyCode.Return);
		WaitFor(Define.UI.TypeEnum.TalkWindow, 3);	// "Call it Sunny?"
		Play.Press(KeyCode.Space);					// the whole line at once
		Play.Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.ChoicesWindow, 4);
		Play.Press(KeyCode.Space);					// yes
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.SoftwareKeyboard) == null, 60));
		Assert.Equal(string.Format(Text(Define.Text.Common.ID_0000_0045), "Sunny"), SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Name);
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial());
		VillagerEventTests.PlayTheTutorial();		// the tutorial's events, which found the farm
		Assert.False(SingletonMonoBehaviour<UserManager>.Instance.User.FinishedEvent.IsTutorial());

		WaitFor(Define.UI.TypeEnum.FarmTop, 1);		// the event has ended and the farm is built
		Assert.Equal(Define.Scene.NameEnum.Farm, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		Assert.Null(GameObject.Find("EventContents(Clone)"));
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 300), "the farm is not playable");
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<FarmPlayerController>().UnitController);
		Assert.Equal(Define.Map.ID_FARM, SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void DisagreeingToConsentStaysOnTheTitle()
	{
		Isolated.Run(typeof(NewGameTests), nameof(DisagreeIn));
	}

	private static void DisagreeIn()
	{
		StartAndWaitForConsent();
		Play.Press(KeyCode.S);		// privacy policy -> Disagree
		Play.Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Null(SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.ParentalControl));
		Assert.False(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.EndUserLicenseAgreement);
		Assert.False(SingletonMonoBehaviour<EventManager>.Instance.IsEventQueuing);	// no opening queued
		Assert.Equal(Define.Scene.NameEnum.Title, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void ThePrivacyPolicyOpensFromTheConsentDialogOnTheLanguagesTabAndClosesBackToIt()
	{
		Isolated.Run(typeof(NewGameTests), nameof(PrivacyPolicyIn));
	}

	private static void PrivacyPolicyIn()
	{
		StartAndWaitForConsent();
		Play.Press(KeyCode.Space);	// the privacy policy button, under the cursor
		WaitFor(Define.UI.TypeEnum.PP, 3);
		EndUserLicenseAgreementUIPartController policy = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.PP).GetComponentInChildren<EndUserLicenseAgreementUIPartController>();
		Assert.Equal(11, policy.TabValue);	// English, the player's language
		Assert.Contains(policy.GetComponentsInChildren<Text>(), text => text.text == "English");
		Assert.Contains(policy.GetComponentsInChildren<RawImage>(), page => page.texture != null && page.texture.name == "tex_ui_pp_1101");
		Assert.True(Play.RunUntil(() => !policy.IsMoving(), 60));	// the tabs scroll to English; keys wait for it
		Play.Press(KeyCode.Escape);
		WaitFor(Define.UI.TypeEnum.ParentalControl, 2);
		Assert.Null(SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.PP));
		Assert.False(SingletonMonoBehaviour<UserManager>.Instance.SaveTitle.EndUserLicenseAgreement);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TheOpeningKeepsAskingTheFarmNameOnEscapeAndRefusesAnEmptyOrBannedOne()
	{
		Isolated.Run(typeof(NewGameTests), nameof(RefusesNamesIn));
	}

	private static void RefusesNamesIn()
	{
		StartAndWaitForConsent();
		Play.Press(KeyCode.S);
		Play.Press(KeyCode.D);
		Play.Press(KeyCode.Space);
		InputField field = WaitForNameInput();
		string farm_name = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Name;

		field.text = "Sunny";
		Play.Press(KeyCode.Escape);
		Play.Frames(30);
		Assert.Null(SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TalkWindow));	// no "Call it Sunny?"
		Assert.Equal(2, SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount());	// the keyboard alone, still asking
		Assert.True(field.isFocused);

		field.text = "";
		Play.Press(KeyCode.Return);
		Play.Frames(30);
		Assert.Equal(2, SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount());	// the keyboard alone, still asking
		Assert.True(field.isFocused);

		field.text = SingletonMonoBehaviour<MasterManager>.Instance.NgWordMaster.GetNgWords()[0];
		Play.Press(KeyCode.Return);
		WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Assert.False(field.gameObject.activeInHierarchy);
		// Back, clicked on the warning's button guide.
		UIController warning = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TextDialog);
		ExecuteEvents.Execute(warning.GetComponentInChildren<ButtonInfoUIPartController>().gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
		Assert.True(Play.RunUntil(() => field.isFocused, 60), "the name was not asked again");
		Assert.Equal(2, SingletonMonoBehaviour<UIManager>.Instance.GetUIStackCount());
		Assert.Equal(farm_name, SingletonMonoBehaviour<UserManager>.Instance.User.Farm.Name);
		Assert.Equal(Define.Scene.NameEnum.Event, SingletonMonoBehaviour<SceneManager>.Instance.Scene);
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	/// <summary>A fresh install's new game: consent, then the opening names the farm.</summary>
	internal static void NameTheFarm(string name)
	{
		StartAndWaitForConsent();
		Play.Press(KeyCode.S);		// privacy policy -> Disagree
		Play.Press(KeyCode.D);		// Disagree -> Agree
		Play.Press(KeyCode.Space);
		InputField field = WaitForNameInput();
		field.text = name;
		Play.Press(KeyCode.Return);
		WaitFor(Define.UI.TypeEnum.TalkWindow, 3);	// "Call it ...?"
		Play.Press(KeyCode.Space);					// the whole line at once
		Play.Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.ChoicesWindow, 4);
		Play.Press(KeyCode.Space);					// yes
		Assert.True(Play.RunUntil(() => SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.SoftwareKeyboard) == null, 60));
	}

	/// <summary>Starts a fresh install, waits for the title menu and chooses Start.</summary>
	internal static void StartAndWaitForConsent()
	{
		Play.Start();
		WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Play.Press(KeyCode.Space);
		WaitFor(Define.UI.TypeEnum.ParentalControl, 2);
	}

	/// <summary>Runs until that screen is open at that depth of the stack and takes input.</summary>
	private static void WaitFor(Define.UI.TypeEnum type, int depth)
	{
		UIManager ui = SingletonMonoBehaviour<UIManager>.Instance;
		Assert.True(Play.RunUntil(() => ui.GetUIController(type) != null && ui.GetUIStackCount() == depth
			&& ui.CanInput() && SingletonMonoBehaviour<InputManager>.Instance.CanInput(), 600), type + " did not take input");
	}

	/// <summary>Runs until the opening's software keyboard has its name field focused.</summary>
	internal static InputField WaitForNameInput()
	{
		InputField field = null;
		Assert.True(Play.RunUntil(() => {
			UIController keyboard = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.SoftwareKeyboard);
			field = keyboard == null ? null : keyboard.GetComponentInChildren<InputField>();
			return field != null && field.isFocused && SingletonMonoBehaviour<InputManager>.Instance.CanInput();
		}, 1200), "the opening did not ask the farm name");
		return field;
	}

	private static string Text(int id)
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(id);
	}
}
