using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the drive rests on, through PlayerTrainManager, ScoreManager and ReportMenuManager on the game's own
/// HUD and camera prefabs: a player train heading forward to the last of three stations (3, 5, 7), whose target
/// platform lies at 500 with a signal beyond it; stop accuracy, penalties, the station window, the end-of-run points.
/// </summary>
public class DriveRulesTests
{
	readonly PlayerTrainManager player;
	readonly TrainController train;
	readonly TrackItem station, signal;
	readonly ReportMenuManager report;

	public DriveRulesTests()
	{
		foreach (var go in EngineHost.Roots)
			Object.DestroyImmediate(go);
		Time.timeScale = 1f;
		PlayerTrainManager.speed = 0f;
		var hud = (GameObject)Object.Instantiate(Resources.Load("InputController"));
		Object.Instantiate(Resources.Load("Assets/Main Camera"));
		Game.inputController = hud.GetComponent<InputController>();
		Game.messagingSystem = hud.GetComponentInChildren<MessagingSystem>();
		Game.messagingSystem.init();
		// The engine: the station camera looks for these parts on the first child of the train.
		var engine = Child(new GameObject("trainPlayer"), "player");
		foreach (var part in new[] { "Left_campos", "Right_campos", "campos7" })
			Child(engine, part);
		Child(engine, "WAP_new").AddComponent<MeshRenderer>();
		engine.AddComponent<TrackItem>().enabled = false;
		PlayerTrainManager.middle_compartment = 0;
		// The manager's own Start and Update are the whole drive; these tests call its members instead.
		player = engine.AddComponent<PlayerTrainManager>();
		player.enabled = false;
		player.gameState = GameState.playing;
		var ticker = new GameObject("MessageMenu");
		player.messageSystem = ticker.AddComponent<MessageSystem>();
		player.messageSystem.messageText = Child(ticker, "Text").AddComponent<Text>();
		player.messageSystem.init();
		player.scoremanager = Child(engine, "ScoreManager").AddComponent<ScoreManager>();
		player.scoremanager.Init();
		Game.playerTrainManager = player;
		// Track objects are only read here, so they stay inactive.
		var track = new GameObject("Track");
		track.SetActive(false);
		train = Child(track, "train").AddComponent<TrainController>();
		train.pathFinder = train.gameObject.AddComponent<TrainPathFinder>();
		train.direction = Direction.forward;
		station = Item(track, "P7", TrackItemType.station);
		station.track_position = 500f;
		station.gameObject.AddComponent<PlatformController>().station_id = 7;
		signal = Item(track, "S", TrackItemType.Signal);
		player.trainController = train;
		train.track_item[(int)TrackItemType.station] = station;
		Game.target_station = station;
		Game.gameData = new GameObject("GameData").AddComponent<GameData>();
		Game.gameData.stationid = new List<int> { 3, 5, 7 };
		Game.total_target_stations = 3;
		Game.next_station_index = 2;
		report = Game.inputController.reportMenuManager;
		report.Init();
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static TrackItem Item(GameObject parent, string name, TrackItemType type)
	{
		var item = Child(parent, name).AddComponent<TrackItem>();
		item.trackItemType = type;
		return item;
	}

	static void Seconds(float s)
	{
		for (float t = Time.time + s; Time.time < t; )
			EngineHost.Frame();
	}

	ScoreManager Score { get { return player.scoremanager; } }

	// The train stands at the position and the manager checks the station, as each frame of the drive does.
	void StopAt(float position)
	{
		train.current_position = position;
		train.current_speed = 0f;
		player.CheckForStation();
		EngineHost.Frame();
	}

	[Theory]
	[InlineData(485f, 50f)]
	public void AStopWithinThirtyOfTheMarkIsReachedAndScoredByItsDistance(float position, float points)
	{
		StopAt(position);
		Assert.Equal(1, Score.stationsStopped);
		Assert.Equal(points, Score.stopAccuracyPoints);
		Assert.True(report.ReportMenu.activeInHierarchy);
		Assert.Equal("" + points, report.accuracy_text.text);
	}

	[Theory]
	[InlineData(470f)]
	public void AStopThirtyOrMoreOffTheMarkIsNotReached(float position)
	{
		StopAt(position);
		Assert.Equal(0, Score.stationsStopped);
		Assert.Equal(GameState.playing, player.gameState);
		Assert.False(report.ReportMenu.activeInHierarchy);
		Assert.Equal("" + Mathf.Abs(500f - position), Game.messagingSystem.alertText[4].text);
	}

	[Fact]
	public void PassingTheMarkThenASignalPenalisesOnceAndNarrowsTheWindowBehind()
	{
		player.onTrackItemCrossed(station);
		player.onTrackItemCrossed(signal);
		player.onTrackItemCrossed(signal);
		Assert.Equal(1f, Score.stationMissedPenalty);
		// After passing, the stop counts from 15 beyond the mark (not 30).
		StopAt(520f);
		Assert.Equal(0, Score.stationsStopped);
		StopAt(510f);
		Assert.Equal(1, Score.stationsStopped);
		Assert.Equal(66f, Score.stopAccuracyPoints);
	}

	[Fact]
	public void ReversingBackToAPassedMarkTheStopCountsFromThirtyBeyondIt()
	{
		player.onTrackItemCrossed(station);
		player.onTrackItemCrossed(signal);
		train.isReverse = true;
		train.direction = Direction.backward;
		// A frame still rolling back, then the stop 20 beyond the mark.
		train.current_speed = 5f;
		player.CheckForStation();
		StopAt(520f);
		Assert.Equal(1, Score.stationsStopped);
	}

	[Fact]
	public void TheSpeedPenaltyComesOnTheSecondConsecutiveCheckOverTheLimit()
	{
		// No limit has been met yet, so any speed is over it; the check repeats every 7 s.
		PlayerTrainManager.speed = 50f;
		player.StartCoroutine(player.SpeedLimitCheck());
		Assert.Equal(0f, Score.speedPenalty);
		Seconds(7.1f);
		Assert.Equal(1f, Score.speedPenalty);
		Seconds(7f);
		Assert.Equal(1f, Score.speedPenalty);
		PlayerTrainManager.speed = 0f;
		Seconds(7f);
		PlayerTrainManager.speed = 50f;
		Seconds(7f);
		Assert.Equal(1f, Score.speedPenalty);
		Seconds(7f);
		Assert.Equal(2f, Score.speedPenalty);
		PlayerTrainManager.speed = 0f;
	}

	[Theory]
	[InlineData(0, 0, 300f)]
	[InlineData(4, 0, 400f)]
	[InlineData(2, 3, 400f)]
	[InlineData(4, 4, 500f)]
	public void CareerModeEndsWithMissionAndExperiencePoints(int time, int weather, float mission)
	{
		Game.gamemode = GameMode.career_mode;
		Game.gameData.time = time;
		Game.gameData.weather = weather;
		int experience = PlayerPrefs.GetInt("ExperiencePoints");
		// An earlier perfect stop, a switch taken too fast, one speed penalty, one missed station.
		Score.stationsStopped = 1;
		Score.stopAccuracyPoints = 100f;
		Score.PenaliseForComfort();
		Score.PenaliseForSpeed(true);
		Score.PenaliseForSpeed(true);
		player.onTrackItemCrossed(station);
		player.onTrackItemCrossed(signal);
		StopAt(510f);
		Assert.Equal("2", report.penalty_text.text);
		Assert.Equal("98", report.comfort_text.text);
		Assert.Equal("83", report.accuracy_text.text);
		Assert.Equal("" + mission, report.missionPoints_text.text);
		float total = mission - 2 + 98 + 83;
		Assert.Equal("" + total, report.total_text.text);
		Assert.Equal(experience + (int)total, PlayerPrefs.GetInt("ExperiencePoints"));
		Assert.True(report.mission_parent.activeInHierarchy);
	}

	[Fact]
	public void OtherModesEndWithTheCountOfCompletedSimulations()
	{
		Game.gamemode = GameMode.playnow;
		int completed = PlayerPrefs.GetInt("SimulationsCompleted");
		int experience = PlayerPrefs.GetInt("ExperiencePoints");
		StopAt(500f);
		Assert.Equal("SIMULATIONS COMPLETED", report.total_label.text);
		Assert.Equal("" + (completed + 1), report.total_text.text);
		Assert.False(report.mission_parent.activeInHierarchy);
		Assert.Equal(experience, PlayerPrefs.GetInt("ExperiencePoints"));
	}
}
