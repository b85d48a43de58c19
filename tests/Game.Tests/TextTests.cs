using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The option pages' labels as a new player reads them in English: each graphics row under its own
/// name, the texture button read as "Low" setting low quality, the key config's actions and
/// categories by name, and its reset question.
/// </summary>
public class TextTests
{
	[Fact]
	public void TheOptionPagesNameEachRowAfterWhatItSets()
	{
		Isolated.Run(typeof(TextTests), nameof(OptionLabelsIn));
	}

	private static void OptionLabelsIn()
	{
		OptionTests.StartAtTitle();
		OptionTests.ChooseOnTitle(Define.Text.UI.ID_1725_0000);
		Play.WaitFor(Define.UI.TypeEnum.GraphicOption, 2);
		Transform rows = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.GraphicOption).GetComponentInChildren<GraphicOptionUIPartController>().transform.Find("Contents");
		Assert.Equal(new[] { "Anti-aliasing", "V-sync", "Swaying trees", "Water reflections", "Shadows", "Texture quality" },
			Enumerable.Range(0, 6).Select(i => rows.Find("Row" + i + "/Title").GetComponent<Text>().text));
		Assert.Equal(new[] { "Low", "Medium", "High" }, Enumerable.Range(0, 3).Select(i => rows.Find("Row5/Toggle" + i).GetComponent<Text>().text));
		foreach (KeyCode key in new[] { KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.S, KeyCode.A, KeyCode.Space }) {
			Play.Press(key);		// down to the texture row, left from "Medium" to "Low", apply
		}
		Play.WaitFor(Define.UI.TypeEnum.TitleTop, 1);
		Assert.Equal(Define.Option.TextureQualityEnum.Low, SingletonMonoBehaviour<UserManager>.Instance.Option.TextureQuality);

		Play.Press(KeyCode.W);		// from "graphics" up to "key config"
		OptionTests.ChooseOnTitle(Define.Text.UI.ID_1727_0000);
		Play.WaitFor(Define.UI.TypeEnum.KeyConfig, 2);
		string[] lines = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.KeyConfig).GetComponentsInChildren<KeyConfigListItemController>()
			.OrderBy(row => row.Index).Take(5)
			.Select(row => row.GetComponentsInChildren<Text>().First().text).ToArray();
		Assert.Equal(new[] { "Keyboard and mouse", "Menus", "Open bag", "Open menu", "Previous tab" }, lines);
		Play.Press(KeyCode.C);
		Play.WaitFor(Define.UI.TypeEnum.TextDialog, 3);
		Assert.Equal("Restore the default settings?", SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.TextDialog).GetComponentInChildren<Text>().text);
		Assert.Empty(EngineLoop.Exceptions);
	}
}
