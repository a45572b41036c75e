/*
 * Five facts each build one train part in process from Resources prefabs or bare GameObjects, run
 * it, and check a number or a child it leaves. They share the EngineHost scene, which the
 * constructor empties first. Part and Line are the helpers: Part clones one child of a prefab, and
 * Line lays out a straight spline. Frames are advanced by hand with EngineHost.Frame.
 */
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts a drive builds round its trains, each on its own: the train built from an engine and a coach set,
/// its track sounds, its pantograph, the rain that follows the camera and the height ramp of a laid spline.
/// </summary>
public class TrainPartsTests
{
	public TrainPartsTests()
	{
		// Destroying every root before each fact keeps objects from an earlier fact out of the
		// scene this one checks.
		foreach (var go in EngineHost.Roots)
			Object.DestroyImmediate(go);
	}

	/// <summary>
	/// Cloning only the named child gives a test the engine model, power unit or coach set without
	/// the rest of the prefab.
	/// </summary>
	static GameObject Part(string prefab, string child) =>
		Object.Instantiate(((GameObject)Resources.Load(prefab)).transform.FindChild(child).gameObject);

	static CurvySpline Line(string name, int points)
	{
		var spline = new GameObject(name).AddComponent<CurvySpline>();
		for (int i = 0; i < points; i++)
		{
			var cp = new GameObject("CP");
			cp.transform.parent = spline.transform;
			// Points sit 100 units apart on z, so a two-point line runs from 0 to 100 and Distance
			// 50 is its middle.
			cp.transform.position = new Vector3(0f, 0f, 100f * i);
			cp.AddComponent<CurvySplineSegment>();
		}
		return spline;
	}

	[Fact]
	public void ATrainOfTwoCompartmentsFromThreeCoachTypesHasTwoCoaches()
	{
		Game.gameData = new GameObject("GameData").AddComponent<GameData>();
		var stop = new GameObject("P1");
		var align = stop.AddComponent<SplineAlign>();
		align.Spline = Line("Line", 2);
		align.Distance = 50f;
		stop.AddComponent<PlatformController>().direction = Direction.forward;
		var coaches = Part("Coaches/Coach0", "Coach");
		for (int i = 0; i < 2; i++)
			Object.Instantiate(coaches.transform.GetChild(0).gameObject).transform.parent = coaches.transform;
		// Three percentages are set on a set that has three coaches after the two clones above,
		// yet two compartments are asked for.
		coaches.GetComponent<CoachData>().percentage = new[] { 70, 20, 10 };
		var train = new GameObject("train");
		new GameObject("TrainManager").AddComponent<TrainManager>().indianTrainGeneratingOnpoint(stop.AddComponent<TrackItem>(), 2, train,
			Part("Engines/Engine0", "EngineModel"), coaches, Part("Engines/Engine0", "EnginePower"));
		Assert.NotNull(train.transform.Find("compartment2"));
		Assert.Null(train.transform.Find("compartment3"));
	}

	[Fact]
	public void TheFifthAndSixthTrackSoundsFollowTheSpeed()
	{
		var engine = new GameObject("Engine");
		Part("Engines/Engine0", "EnginePower").transform.parent = engine.transform;
		var sounds = ((GameObject)Object.Instantiate(Resources.Load("trainsoundmanager"))).GetComponent<TrainSoundManager>();
		sounds.transform.parent = engine.transform;
		// 0.7 lies in the bands of sounds 3 (0.35 to 0.8), 4 (0.6 to 0.9) and 5 (0.6 to 1.0).
		sounds.speed = 0.7f;
		EngineHost.Frame();
		// Expected pitches: 0.6 + 0.8/3 ≈ 0.867 for index 4 and 0.8 + 0.3/4 = 0.875 for index 5.
		Assert.Equal(0.6f + 0.8f / 3f, sounds.TrackSounds[4].pitch, 3);
		Assert.Equal(0.8f + 0.3f / 4f, sounds.TrackSounds[5].pitch, 3);
	}

	[Fact]
	public void ThePantographRisesToUprightInOneFrame()
	{
		var engine = Part("Engines/Engine0", "EngineModel").transform.FindChild("pantograph1").gameObject;
		engine.transform.FindChild("pantograph-01").eulerAngles = Vector3.zero;
		engine.AddComponent<panthograph>();
		// Running the frame on a background thread turns a pantograph that never settles into a
		// failed Join after 5 s, not a hung run.
		var frame = new Thread(EngineHost.Frame) { IsBackground = true };
		frame.Start();
		Assert.True(frame.Join(5000), "the pantograph never reached 90 degrees");
		Assert.Equal(90f, engine.transform.FindChild("pantograph-01").eulerAngles.x, 0);
	}

	[Fact]
	public void TheRainTurnsWithTheCamera()
	{
		var camera = new GameObject("Main Camera(Clone)");
		camera.transform.eulerAngles = new Vector3(0f, 120f, 0f);
		var rain = new GameObject("Rain").AddComponent<ParticleApplying>();
		EngineHost.Frame();
		// The camera's yaw of 120 less 90 gives the expected 30.
		Assert.Equal(30f, rain.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void TheHeightRampRisesFromStartPointToEndPoint()
	{
		var ramp = new GameObject("Ramp").AddComponent<SplineItemPlacement>();
		ramp.resultSpline = Line("Result", 5);
		ramp.maxHeight = 10f;
		ramp.startPoint = 1;
		ramp.endPoint = 3;
		// With points 0 to 4, start 1 and end 3, the expected heights are 0, 0, 5, 10 and 10.
		// Point 2, halfway along the ramp, gets half of maxHeight, and points past the end keep
		// the full height.
		ramp.setHeight();
		for (int i = 0; i < 5; i++)
			Assert.Equal(new[] { 0f, 0f, 5f, 10f, 10f }[i], ramp.resultSpline.transform.GetChild(i).localPosition.y, 3);
	}
}
