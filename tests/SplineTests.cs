using UnityEngine;
using Xunit;

public class SplineTests
{
	static GameObject ControlPoint(Transform spline, string name, Vector3 position)
	{
		var cp = new GameObject(name);
		cp.transform.parent = spline;
		cp.transform.position = position;
		cp.AddComponent<CurvySplineSegment>();
		return cp;
	}

	/// <summary>
	/// A player train (TrainController, TrackItem and walker, as on the EnginePoint prefab) on a straight
	/// two-point track 50 long, driven once a frame by the game's TrainController.MyUpdate as
	/// PlayerTrainManager.Update does: it keeps moving speed x frame time per frame, and stops at the
	/// track's end.
	/// </summary>
	[Fact]
	public void TrainControllerMovesTheTrainAlongATwoPointSpline()
	{
		foreach (var go in EngineHost.Roots)
			Object.DestroyImmediate(go);
		var from = new Vector3(10f, 0f, 20f);
		var to = new Vector3(40f, 0f, 60f);
		var alongTrack = (to - from) / 50f;

		var track = new GameObject("Track");
		var spline = track.AddComponent<CurvySpline>();
		ControlPoint(track.transform, "CP000", from);
		ControlPoint(track.transform, "CP001", to);
		var trackType = track.AddComponent<TrackType>();
		trackType.track = spline;
		var trackManager = new GameObject("TrackManager").AddComponent<TrackManager>();
		trackManager.tracks.Add(trackType);
		GameController.trackManager = trackManager;

		var train = new GameObject("EnginePoint");
		var walker = train.AddComponent<SplineWalkerDistance>();
		walker.Spline = spline;
		walker.InitialDistance = 5f;
		train.AddComponent<TrackItem>().trackItemType = TrackItemType.Train;
		var controller = train.AddComponent<TrainController>();
		controller.isPlayer = true;
		controller.direction = Direction.forward;
		controller.current_speed = 20.5f;
		EngineHost.Frame();

		Assert.Same(spline, controller.current_track);
		Assert.Equal(5f, walker.Distance);
		for (int i = 0; i < 60; i++)
		{
			controller.MyUpdate();
			EngineHost.Frame();
		}
		float expected = 5f + 60 * 20.5f * Time.deltaTime;
		Assert.Equal(expected, walker.Distance, 3);
		Assert.Equal(5f, walker.InitialDistance);
		Assert.InRange(Vector3.Distance(from + alongTrack * expected, train.transform.position), 0f, 0.001f);
		Assert.Equal(1f, Vector3.Dot(alongTrack, train.transform.forward), 3);
		Assert.Contains(train.GetComponent<TrackItem>(), trackType.track_items);

		for (int i = 0; i < 30; i++)
		{
			controller.MyUpdate();
			EngineHost.Frame();
		}
		Assert.Equal(50f, walker.Distance, 3);
		Assert.InRange(Vector3.Distance(to, train.transform.position), 0f, 0.001f);
	}
}
