using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The driving HUD, message ticker, pause and station crowd, built in code on the engine stand-in.</summary>
public class DrivingHudTests
{
	public DrivingHudTests()
	{
		foreach (var go in EngineHost.Roots)
			Object.DestroyImmediate(go);
		Time.timeScale = 1f;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static void Seconds(float s)
	{
		for (float t = Time.time + s; Time.time < t; )
			EngineHost.Frame();
	}

	[Fact]
	public void MessageSystemShowsQueuedMessagesOneAfterTheOther()
	{
		var menu = new GameObject("MessageMenu");
		var ticker = menu.AddComponent<MessageSystem>();
		ticker.messageText = Child(menu, "Text").AddComponent<Text>();
		ticker.init();
		ticker.messageQueue(12);
		ticker.messageQueue(22);
		EngineHost.Frame();
		Assert.Equal("EMERGENCY BRAKE", ticker.messageText.text);
		Seconds(3.1f);
		Assert.Equal("JOURNEY COMPLETE", ticker.messageText.text);
		Seconds(3.1f);
		Assert.False(ticker.messageText.gameObject.activeSelf);
	}

	[Fact]
	public void PauseButtonStopsAndResumesTheDrive()
	{
		var pause = new GameObject("PauseMenu").AddComponent<PauseMenuManager>();
		pause.pause_btn = new GameObject("pause_btn");
		pause.pause_btn.AddComponent<Button>();
		pause.Init();
		var train = new GameObject("player").AddComponent<PlayerTrainManager>();
		pause.pause_btn.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(100f, train.decelaration(100f));
		pause.pause_btn.GetComponent<Button>().onClick.Invoke();
		Assert.True(train.decelaration(100f) < 100f);
	}

	[Fact]
	public void LeavingAPausedDriveLetsTimeRunAgain()
	{
		var pause = new GameObject("PauseMenu").AddComponent<PauseMenuManager>();
		pause.PauseBtnFunc();
		Object.DestroyImmediate(pause.gameObject);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PeopleManagerSetsAndRemovesThePlatformCrowd()
	{
		var sample = new GameObject("PeopleSample");
		for (int i = 0; i < 9; i++) {
			var ai = Child(sample, "AI" + i);
			ai.AddComponent<Animator>();
			ai.SetActive(false);
		}
		var people = new GameObject("people");
		for (int i = 0; i < 20; i++) {
			Child(people, "cp" + i).transform.position = new Vector3(i, 0, 0);
			Child(people, "Sit" + i).transform.position = new Vector3(i, 0, 2);
		}
		var walking = Child(people, "walking");
		for (int i = 0; i < 4; i++) {
			var path = Child(walking, "path" + i);
			Child(path, "0").transform.position = new Vector3(0, 0, 4 + i);
			Child(path, "1").transform.position = new Vector3(10, 0, 4 + i);
		}
		var manager = new GameObject("PeopleManager").AddComponent<PeopleManager>();
		manager.peopleSample = sample;

		manager.SetPeople(people);
		Seconds(0.5f);
		Assert.InRange(people.GetComponentsInChildren<HumanMovement>().Length, 10, 11);
		manager.RemovePeople();
		EngineHost.Frame();
		Assert.Empty(people.GetComponentsInChildren<HumanMovement>(true));
	}

	[Fact]
	public void MessagingSystemShowsTheRoutePanelsOnlyWithAPath()
	{
		var hud = new GameObject("MessagingSystem").AddComponent<MessagingSystem>();
		hud.text_parent = new GameObject[6];
		hud.alertText = new Text[8];
		for (int i = 0; i < 8; i++) {
			if (i < 6)
				hud.text_parent[i] = Child(hud.gameObject, "panel" + i);
			hud.alertText[i] = Child(hud.gameObject, "alert" + i).AddComponent<Text>();
		}
		hud.SignalDisplay = Child(hud.gameObject, "SignalDisplay");
		hud.SignalLight = Child(hud.gameObject, "SignalLight");
		hud.init();
		Assert.False(hud.text_parent[(int)AlertType.next_station].activeSelf);
		hud.PathFound(true);
		Assert.True(hud.text_parent[(int)AlertType.next_station].activeSelf);
		Assert.False(hud.SignalDisplay.activeSelf);
		hud.PathFound(false);
		Assert.False(hud.text_parent[(int)AlertType.next_station].activeSelf);
	}
}
