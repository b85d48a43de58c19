using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Events beyond the opening: a map event queued on entering the farmhouse plays its talk in the
/// Event scene and returns to the farm, and the rules that queue it.
/// </summary>
public class EventTests
{
	[Fact]
	public void AnEveningVisitorOnEnteringTheFarmhouseTalksAndTheFarmGoesOnInside()
	{
		Isolated.Run(typeof(EventTests), nameof(MapEventIn));
	}

	private static void MapEventIn()
	{
		StartOnFarmAt(17);
		Input.PressKey(KeyCode.W);	// up the farm to the farmhouse door
		Assert.True(Play.RunUntil(() => Scene == Define.Scene.NameEnum.Event, 200), "entering the farmhouse queued no event");
		Input.ReleaseKey(KeyCode.W);
		Talk("Good evening! I saw your light on.");
		Talk("Welcome to the valley. Come and see us in town!");
		Assert.True(Play.RunUntil(() => Play.FarmState() is FarmFreeState, 600), "the event did not return to the farm");
		Assert.Equal(12000, User.CurrentMapId);
		Assert.Equal(new Vector3(48, 0, 53.5f), Object.FindObjectOfType<FarmPlayerController>().transform.position);
		Assert.True(User.FinishedEvent.CheckEventFinished(10000009));
		Assert.Empty(EngineLoop.Exceptions);
	}

	//------------------------------------------------------------------------------------------
	private static UserModel User { get { return SingletonMonoBehaviour<UserManager>.Instance.User; } }

	private static Define.Scene.NameEnum Scene { get { return SingletonMonoBehaviour<SceneManager>.Instance.Scene; } }

	/// <summary>A game past its opening, the clock set to the hour given, loaded from the title.</summary>
	private static void StartOnFarmAt(int hour)
	{
		Play.Start();
		Play.WriteSave();
		User.FinishedEvent.Register(10000001);
		User.Time.AdvanceHours(hour - User.Time.Hour);
		Assert.True(SingletonMonoBehaviour<UserManager>.Instance.TrySaveUserModel(Define.System.Save.SlotEnum.Save1, false));
		Play.LoadFromTitle();
	}

	/// <summary>Waits for the event talk to show the line, reads it while it types out (30
	/// characters a second), then goes on.</summary>
	private static void Talk(string line)
	{
		Assert.True(Play.RunUntil(() => {
			UIController talk = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.EventTalk);
			return talk != null && talk.GetComponentsInChildren<Text>().Any(text => text.text.Replace("\n", " ") == line);	// typed out, wrapped at 35 characters
		}, 600), "no talk: " + line);
		Play.Frames(line.Length * 2 + 10);
		Play.Press(KeyCode.Space);
	}
}
