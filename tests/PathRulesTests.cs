/*
 * Builds a small track in code and checks how trains find, reserve and follow a path to station 7.
 * The constructor clears the engine's scene roots and registers a fresh TrackManager, and each
 * line adds itself to its track list, so every test starts from the same layout. Train places a
 * player train on the first listed track, line A. RefreshAll stands in for the scene's first
 * refresh so searches run, and DriveTo steps one train frame by frame past a point, after which
 * tests read signals, switch subscriptions and path-finder results.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The path rules the driving jobs rest on, through TrainPathFinder and the game's track classes on a
/// tiny track built in code: line A, line B beside it, a switch from A at 300 to B at 400, signal S1
/// on A at 200, signal S2 on B at 600, and the only platform of station 7 on B at 800.
/// </summary>
public class PathRulesTests
{
	readonly CurvySpline lineA, lineB;
	readonly ConnectingTrack junction;
	readonly SignalController s1, s2;
	readonly TrackItem platform;

	public PathRulesTests()
	{
		// Each test builds its own layout, so objects left in the scene by an earlier test are
		// destroyed first.
		foreach (var go in EngineHost.Roots)
			Object.DestroyImmediate(go);
		// Line adds each track to this manager, so the manager must exist before the lines are
		// built.
		GameController.trackManager = new GameObject("TrackManager").AddComponent<TrackManager>();
		lineA = Line("A", 0f);
		lineB = Line("B", 10f);
		var switchObject = new GameObject("Switch");
		switchObject.AddComponent<CurvySpline>();
		junction = switchObject.AddComponent<ConnectingTrack>();
		junction.directionCompatible = new[] { Direction.forward, Direction.backward };
		// The switch's two control points lie on A at 300 and on B at 400, marking where it joins
		// each line.
		Item(switchObject, "CP000", lineA, 300f, TrackItemType.trackchange).AddComponent<CurvySplineSegment>();
		Item(switchObject, "CP001", lineB, 400f, TrackItemType.trackchange).AddComponent<CurvySplineSegment>();
		s1 = Item(lineA.gameObject, "S1", lineA, 200f, TrackItemType.Signal).AddComponent<SignalController>();
		s2 = Item(lineB.gameObject, "S2", lineB, 600f, TrackItemType.Signal).AddComponent<SignalController>();
		var stop = Item(lineB.gameObject, "P7", lineB, 800f, TrackItemType.station).AddComponent<PlatformController>();
		stop.station_id = 7;
		stop.direction = Direction.forward;
		platform = stop.GetComponent<TrackItem>();
		EngineHost.Frame();
	}

	/// <summary>
	/// Each line has two control points 1000 apart along z at the given x, so a distance along it
	/// equals z; B at x 10 lies beside A.
	/// </summary>
	CurvySpline Line(string name, float x)
	{
		var line = new GameObject(name);
		var spline = line.AddComponent<CurvySpline>();
		foreach (float z in new[] { 0f, 1000f })
		{
			var cp = new GameObject("CP");
			cp.transform.parent = line.transform;
			cp.transform.position = new Vector3(x, 0f, z);
			cp.AddComponent<CurvySplineSegment>();
		}
		var track = line.AddComponent<TrackType>();
		track.track = spline;
		GameController.trackManager.tracks.Add(track);
		return spline;
	}

	/// <summary>
	/// The item is aligned to spline at distance and given its type; callers add the platform,
	/// signal or control-point component afterwards.
	/// </summary>
	static GameObject Item(GameObject parent, string name, CurvySpline spline, float distance, TrackItemType type)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		var align = go.AddComponent<SplineAlign>();
		align.Spline = spline;
		align.Distance = distance;
		go.AddComponent<TrackItem>().trackItemType = type;
		return go;
	}

	static TrainController Train(string name, float distance)
	{
		var go = new GameObject(name);
		var walker = go.AddComponent<SplineWalkerDistance>();
		// tracks[0] is line A, because the constructor builds A first, so distance is a place on
		// A.
		walker.Spline = GameController.trackManager.tracks[0].track;
		walker.InitialDistance = distance;
		go.AddComponent<TrackItem>().trackItemType = TrackItemType.Train;
		var train = go.AddComponent<TrainController>();
		train.isPlayer = true;
		train.direction = Direction.forward;
		train.target_station = 7;
		return train;
	}

	// The scene's first refresh (Game.SpawnEnemy ends with it): trains search in train_list order.
	static void RefreshAll()
	{
		// One frame is run first so trains made since the last frame are in place when the refresh
		// starts.
		EngineHost.Frame();
		GameController.trackManager.refreshAllTrains();
		// The tests read paths and signals only after these 45 frames.
		Frames(45);
	}

	static void Frames(int n, TrainController driving = null)
	{
		for (int i = 0; i < n; i++)
		{
			// MyUpdate is called only for the train being driven; any other train gets no call
			// here.
			if (driving != null)
				driving.MyUpdate();
			EngineHost.Frame();
		}
	}

	// 55 a second never lands a frame exactly on an item, where TrainController would skip its crossing.
	static void DriveTo(TrainController train, CurvySpline spline, float distance)
	{
		train.current_speed = 55f;
		// The 1000-frame cap ends the loop if the train never gets past distance on spline, so the
		// asserts fail rather than the test hanging.
		for (int i = 0; i < 1000 && !(train.current_track == spline && train.current_position > distance); i++)
			Frames(1, train);
		// Speed goes back to zero so later frames leave the train where it stopped.
		train.current_speed = 0f;
	}

	[Fact]
	public void TrainPathFinderReservesTheRouteToItsPlatformAndMeasuresAlongIt()
	{
		var train = Train("T1", 100f);
		EngineHost.Frame();
		int found = 0;
		var crossed = new List<string>();
		train.pathFinder.pathFoundEvent += () => found++;
		train.pathFinder.trackItemCrossed += t => crossed.Add(t.name);
		train.pathFinder.trackItemCrossedInPath += t => crossed.Add(t.name + " in path " + t.GetComponent<SignalController>().state);
		RefreshAll();

		Assert.Equal(PathFinderState.full_path, train.pathFinder.state);
		Assert.Equal(1, found);
		Assert.Equal(new[] { "S1", "CP000", "CP001", "S2", "P7" }, train.pathFinder.selected_path.path.ConvertAll(t => t.name));
		Assert.Same(platform, train.pathFinder.getNextStationItem());
		Assert.Same(s1.GetComponent<TrackItem>(), train.pathFinder.getNextSignalItem());
		// From 100 on A to S1 at 200 is 100.
		Assert.Equal(100f, train.pathFinder.getDistanceToSignal(), 2);
		// From 100 on A to the switch at 300 is 200, then the switch's own length, then B from 400
		// to P7 at 800 is 400.
		Assert.Equal(200f + junction.spline.Length + 400f, train.pathFinder.getDistanceToStation(), 2);
		Assert.Null(train.pathFinder.dependantTrain);

		DriveTo(train, lineA, 210f);
		// Crossing S1 raises both events in this order, and S1 is still Green when the in-path one
		// fires.
		Assert.Equal(new[] { "S1", "S1 in path Green" }, crossed);
		Assert.Same(s2.GetComponent<TrackItem>(), train.pathFinder.getNextSignalItem());
	}

	[Fact]
	public void APathThroughASwitchSetsIt()
	{
		var train = Train("T1", 100f);
		RefreshAll();
		Assert.True(junction.switchTracks);
		Assert.Same(train.GetComponent<TrackItem>(), junction.getSubscribedItem(0));

		DriveTo(train, lineB, 450f);
		Assert.Same(lineB, train.current_track);
		// At 450 on B the train is past the switch's end at 400, and its subscription has been
		// dropped.
		Assert.Empty(junction.subscription);
	}

	[Fact]
	public void ASignalOnAReservedPathClearsAndTurnsRedBehindTheTrain()
	{
		var train = Train("T1", 100f);
		EngineHost.Frame();
		Assert.Equal(SignalState.Red, s1.state);
		RefreshAll();
		Assert.Equal(SignalState.Green, s1.state);
		Assert.Equal(SignalState.Green, s2.state);

		DriveTo(train, lineA, 210f);
		// Once the train is past S1, S1 turns red behind it while S2 ahead stays green.
		Assert.Equal(SignalState.Red, s1.state);
		Assert.Equal(SignalState.Green, s2.state);
	}

	[Fact]
	public void ASecondTrainWaitsAtASignalTheFirstHolds()
	{
		var first = Train("T1", 250f);
		// T1 at 250 is already past S1; T2 at 100 is behind it and must pass S1.
		var second = Train("T2", 100f);
		RefreshAll();
		Assert.Equal(PathFinderState.full_path, first.pathFinder.state);
		Assert.Equal(PathFinderState.partial_path, second.pathFinder.state);
		Assert.Equal(SignalState.Red, s1.state);
		Assert.Same(first, second.pathFinder.dependantTrain);

		// Once the first train is past S2, the second may run to S2, which stays red.
		DriveTo(first, lineB, 650f);
		Frames(45);
		// With S2 red behind the first train, S1 shows Yellow to the second.
		Assert.Equal(SignalState.Yellow, s1.state);
		Assert.Equal(SignalState.Red, s2.state);
		Assert.True(junction.switchTracks);
	}

	[Fact]
	public void APathCutShortByARedSignalStillEndsAtThePlatformAndIsHandedOut()
	{
		var first = Train("T1", 250f);
		var second = Train("T2", 100f);
		EngineHost.Frame();
		int found = 0;
		second.pathFinder.pathFoundEvent += () => found++;
		RefreshAll();
		// Its callers take the last node as the target station and read the red signal ahead.
		Assert.Equal(PathFinderState.partial_path, second.pathFinder.state);
		// The path event fires once even though the path is only partial.
		Assert.Equal(1, found);
		Assert.Equal(new[] { "S1", "CP000", "CP001", "S2", "P7" }, second.pathFinder.selected_path.path.ConvertAll(t => t.name));
		Assert.Same(s1.GetComponent<TrackItem>(), second.pathFinder.getNextSignalItem());
		Assert.Equal(100f, second.pathFinder.getDistanceToSignal(), 2);
	}

	[Fact]
	public void AGoodsTrainIsRoutedToAGoodsPlatform()
	{
		// A goods platform of the same station 7, 20 further on than P7, which a passenger train
		// would reach first.
		var goods = Item(lineB.gameObject, "G7", lineB, 820f, TrackItemType.station).AddComponent<PlatformController>();
		goods.station_id = 7;
		goods.direction = Direction.forward;
		goods.platformType = PlatformType.goods;
		var train = Train("T1", 100f);
		train.platformType = PlatformType.goods;
		RefreshAll();
		Assert.Equal(PathFinderState.full_path, train.pathFinder.state);
		Assert.Same(goods.GetComponent<TrackItem>(), train.pathFinder.getNextStationItem());
	}

	[Fact]
	public void OnAClosedLoopOfTrackTheSearchesEnd()
	{
		// A second switch from B at 700 back to A at 100 closes a loop, on which a platform of station 3 (A at 250)
		// reaches itself and station 7.
		var loop = new GameObject("Loop");
		loop.AddComponent<CurvySpline>();
		loop.AddComponent<ConnectingTrack>().directionCompatible = new[] { Direction.forward, Direction.backward };
		Item(loop, "CP000", lineB, 700f, TrackItemType.trackchange).AddComponent<CurvySplineSegment>();
		// This switch runs from B at 700 back onto A at 100, ahead of the trains' usual start, so
		// a search can come round again.
		Item(loop, "CP001", lineA, 100f, TrackItemType.trackchange).AddComponent<CurvySplineSegment>();
		var stop = Item(lineA.gameObject, "P3", lineA, 250f, TrackItemType.station).AddComponent<PlatformController>();
		stop.station_id = 3;
		stop.direction = Direction.forward;
		// The switches take two frames to join their ends; the platforms search once the path finder is there.
		Frames(2);
		// Game.pathfinder is only set here, after the switches have had their two frames.
		Game.pathfinder = new GameObject("PathFinder").AddComponent<PathFinder>();
		Frames(15);
		GameController.trackManager.calculateTargetsForAllPlatforms();
		// P3 reaches itself round the loop and station 7 on B.
		Assert.Equal(new[] { 3, 7 }, stop.possible_targets_ids);
		// This item lies on no track, so no search from S1 can reach it.
		var nowhere = new GameObject("Nowhere").AddComponent<TrackItem>();
		Assert.False(Game.pathfinder.FindIfPathExists(s1.GetComponent<TrackItem>(), Direction.forward, nowhere));
		Assert.True(Game.pathfinder.FindIfPathExists(s1.GetComponent<TrackItem>(), Direction.forward, platform));
	}
}
