using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The drive jobs, each a player run on route 0 (the Trackset0 stand-in) asserting on what the player prints,
/// `show`s and `get`s. Fixed seeds fix the AI trains, so each run repeats. The levers answer once the first doors
/// close (about 16 s after Begin), the side buttons once the HUD is back (about 22 s).
/// </summary>
public class DriveTests
{
	const string Hud = "GameScene/InputController(Clone)", Side = Hud + "/HUD/SideButtons/", Levers = Hud + "/Levers";
	const string Msg = "GameScene/MessagingSystem/", Ticker = "Canvas/MessageMenu/MessageText Text text";
	const string Track = "player TrainController current_track", Pos = "player TrainController current_position";
	const string Acc = Levers + " AccBrakeControls accCounter", Brake = Levers + " AccBrakeControls brakeCounter";
	const string Report = Hud + "/ReportMenuManager/ReportMenu/Container/", Engine = "trainPlayer/EngineModel(Clone)/";

	// Menu → drive → express (the first) → route → quick drive → Begin; `to` and `stop` are route stations.
	static string Begin(int from, int to, string time = "Day", string weather = "Spring", string stop = null) =>
		"frames 30\nclick MainMenu/Drive\nframes 1\nclick DriveSelectionMenu/Express\nframes 1\n"
		+ "click ExpressModeMenu/List/Button0\nclick BottomBar/Select\nframes 1\n"
		+ $"click RouteSelectionMenu/From/fromBtn{from}\nframes 1\nclick RouteSelectionMenu/To/toBtn{to}\nframes 1\n"
		+ (stop == null ? "" : $"toggle RouteSelectionMenu/Stops/{stop} on\n")
		+ $"click BottomBar/Select\nframes 1\nclick QuickModeMenu/{time}\nclick QuickModeMenu/{weather}\nclick BottomBar/Select\n";

	// A lever dragged by dy pixels: ±480 moves it by half its travel.
	static string Lever(string lever, int dy) =>
		$"press {Levers}/{lever}\nframes 1\ndrag {Levers}/{lever} {dy}\nrelease {Levers}/{lever}\nframes 1\n";

	// The first leg driven with care, from Begin to the report at the stop.
	static readonly string FirstLeg = "seconds 17\n" + Lever("accCollider", 480) + "seconds 29\n" + Lever("accCollider", -480) + "seconds 14\n";

	// `get` of each "PATH Component member".
	static string G(params string[] gets) => string.Concat(gets.Select(g => "get " + g + "\n"));

	// s seconds, reading the message ticker (each message shows for 3 s) and `also` every second.
	static string Watch(int s, params string[] also) => string.Concat(Enumerable.Repeat("seconds 1\n" + G(also.Prepend(Ticker).ToArray()), s));

	static PlayerResult Drive(int seed, string script, string dir = null)
	{
		var r = PlayerRun.Run(script + "quit\n", dir, new Dictionary<string, string> { ["UNITY_RANDOM_SEED"] = "" + seed });
		Assert.True(r.ExitCode == 0 && !r.Output.Contains("Exception:"), r.Output + r.Errors);
		return r;
	}

	// Every value a `get` printed, in order.
	static List<string> Values(PlayerResult r, string get)
	{
		int i = get.LastIndexOf(' ');
		string head = get[..i] + "." + get[(i + 1)..] + " = ";
		return r.Output.Split('\n').Where(l => l.StartsWith(head)).Select(l => l[head.Length..]).ToList();
	}

	static void Has(PlayerResult r, string get, string value) => Assert.Contains(value, Values(r, get));

	// Each value in turn appears among the values, in this order.
	static void InOrder(List<string> values, params string[] expected)
	{
		int i = 0;
		foreach (string v in values)
			if (i < expected.Length && v == expected[i])
				i++;
		Assert.True(i == expected.Length, expected.ElementAtOrDefault(i) + " not in: " + string.Join(" | ", values.Distinct()));
	}

	[Fact]
	public void AWholeDriveLeavesThroughTheSwitchStopsAtEachStationAndReportsBackToTheMenu()
	{
		string dir = Directory.CreateTempSubdirectory("drive-").FullName;
		string door = "left_door_clockwise Transform localEulerAngles", crowd0 = "TrackSet/Platforms/S0-P1f/people StationScript totalPeople";
		string crowd1 = "TrackSet/Platforms/S1-P1f/people StationScript totalPeople";
		var r = Drive(10, Begin(0, 2, stop: "ARAKKONAM JUNCTION") + "seconds 8\n"
			+ G("GameScene/GameScript(Clone) Game row", "CHENNAI MAIL0 TrainController current_track", "CHENNAI MAIL1 TrainController current_track",
				door, crowd0, "TrackSet/Stations/S0 AudioSource isPlaying", "Sun Light enabled", "Sun Light intensity", "NightLight Light intensity")
			+ "seconds 9\n" + G("TrackSet/Signals/SB0 SignalController state", "TrackSet/Junctions/X0 ConnectingTrack switchTracks")
			+ Lever("accCollider", 480) + Watch(29, Track) + Lever("accCollider", -480) + Watch(14) + G(door, crowd1)
			// An AI train leaves the next platform late: till the path clears, the render camera shows it and the levers hide.
			+ Watch(24) + Lever("accCollider", 480) + Watch(33) + Lever("accCollider", -480) + Watch(14) + G(crowd1)
			+ $"show\nclick {Hud}/ReportMenuManager/ReportMenu/ok_btn\nframes 30\nshow\n", dir);
		// Two AI trains spawn, one on each line; the player train stands at the bay platform, doors open, people waiting.
		Has(r, "GameScene/GameScript(Clone) Game row", "2");
		Has(r, "CHENNAI MAIL0 TrainController current_track", "Up (CurvySpline)");
		Has(r, "CHENNAI MAIL1 TrainController current_track", "Down (CurvySpline)");
		Assert.Equal(new[] { "(-0.0, 0.0, 90.0)", "(-0.0, 0.0, 90.0)" }, Values(r, door));
		Has(r, crowd0, "11");
		// The station's announcement plays.
		Has(r, "TrackSet/Stations/S0 AudioSource isPlaying", "True");
		// Day and spring: the sun is up, the night light off.
		Has(r, "Sun Light enabled", "True");
		Has(r, "Sun Light intensity", "0.12");
		Assert.Contains("no object NightLight", r.Output);
		// The path is reserved: its signal is clear and the switch set; the train runs off the bay through it.
		Has(r, "TrackSet/Signals/SB0 SignalController state", "Green");
		Has(r, "TrackSet/Junctions/X0 ConnectingTrack switchTracks", "True");
		InOrder(Values(r, Track), "Bay (CurvySpline)", "X0 (CurvySpline)", "Up (CurvySpline)");
		InOrder(Values(r, Ticker), "GREEN SIGNAL PASSED", "APPROACHING STATION:\tARAKKONAM JUNCTION",
			"REACHED:\tARAKKONAM JUNCTION", "DOORS OPEN: PASSENGERS BOARDING", "PASSENGERS ON BOARD: PATH CLEAR",
			"GREEN SIGNAL PASSED", "APPROACHING STATION:\tVAANIYAMBADI", "JOURNEY COMPLETE");
		// The crowd waits at the stop and is cleared once the train has left.
		Has(r, crowd1, "11");
		Assert.Contains("no component StationScript on TrackSet/Platforms/S1-P1f/people", r.Output);
		// The first drive measures the frame rate: 30 frames a second is the medium level.
		Assert.Contains("Toast: Graphics set to Medium", r.Output);
		MenuTests.Pref(dir, "checkFrame", "1");
		MenuTests.Pref(dir, "graphics", "1");
		// The report: 63 stop points on average over the two stops, one overspeed penalty before the 60 board,
		// 2 comfort points off for taking the switch above the limit; OK goes back to the menu.
		string[] s = MenuTests.Screens(r);
		Assert.Contains(Report + "Comfort/Value: 98", s[0]);
		Assert.Contains(Report + "Accuracy/Value: 63", s[0]);
		Assert.Contains(Report + "Penalty/Value: 1", s[0]);
		Assert.Contains(Report + "Total/Label: SIMULATIONS COMPLETED\n" + Report + "Total/Value: 1", s[0]);
		MenuTests.Pref(dir, "SimulationsCompleted", "1");
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", s[1]);
	}

	[Fact]
	public void LeversEmergencyBrakeAndReverse()
	{
		string speed = Msg + "SpeedPanel/Speed Text text", fwdRev = Hud + "/HUD/FwdRev/";
		// Options: the brake lever of the complex controls.
		var r = Drive(3, "frames 30\nclick MainMenu/Options\nframes 1\nclick OptionsMenu/Main/Gameplay\nframes 1\n"
			+ "click OptionsMenu/Gameplay/Row0/On\nframes 30\nclick TopBar/Back\nframes 1\n" + Begin(0, 1) + "seconds 24\n"
			+ Lever("accCollider", 480) + G(Acc, Msg + "accel_percentage/Throttle Text text") + "seconds 8\n" + G(speed)
			+ Lever("brakeCollider", 960) + G(Brake) + "seconds 2\n" + G(speed)
			+ $"click {Side}brake_btn\nframes 1\n" + G(Acc, Brake) + Watch(5, speed)
			// A tap on the throttle after the emergency brake leaves it at 0.
			+ $"press {Levers}/accCollider\nframes 1\nrelease {Levers}/accCollider\nframes 1\n" + G(Acc, fwdRev + "rev_btn Button enabled")
			+ $"click {fwdRev}rev_btn\nframes 1\n" + G("player TrainController isReverse", fwdRev + "fwd_btn Button enabled", fwdRev + "rev_btn Button enabled")
			+ Lever("brakeCollider", -960) + G(Brake, Pos) + Lever("accCollider", 480) + "seconds 6\n" + G(Pos));
		Assert.Equal(new[] { "50", "0", "0" }, Values(r, Acc));
		Has(r, Msg + "accel_percentage/Throttle Text text", "50%");
		Assert.Equal(new[] { "100", "100", "1" }, Values(r, Brake));
		var speeds = Values(r, speed).Select(int.Parse).ToList();
		Assert.True(speeds[0] > 10 && speeds[1] < speeds[0] && speeds[^1] == 0, string.Join(",", speeds));
		Has(r, Ticker, "EMERGENCY BRAKE");
		// At a standstill the reverse button shows (a hidden object is not found); reversed, the forward button
		// takes its place and the train backs away.
		Assert.Equal(new[] { "True" }, Values(r, fwdRev + "rev_btn Button enabled"));
		Has(r, "player TrainController isReverse", "True");
		Has(r, fwdRev + "fwd_btn Button enabled", "True");
		Assert.Contains("no object " + fwdRev + "rev_btn", r.Output);
		var at = Values(r, Pos).Select(float.Parse).ToList();
		Assert.True(at[1] < at[0] - 1, string.Join(",", at));
	}

	[Fact]
	public void LightsHornAndTheCameraButtonCyclesTheViews()
	{
		string dir = Directory.CreateTempSubdirectory("drive-").FullName;
		string[] lights = { Engine + "cabinlight Light intensity", Engine + "headlight Light intensity" };
		string horn = "player/trainsoundmanager(Clone)/EngineSoundObject/Horn AudioSource isPlaying", count = Hud + " CameraControls CamCount";
		string view = $"click {Side}camera_btn\nframes 1\n" + G(count, "Main Camera(Clone) Transform parent", "Main Camera(Clone) MouseOrbit enabled");
		var r = Drive(3, Begin(0, 1) + "seconds 24\n" + G(lights) + $"click {Side}cabinlight_btn\nclick {Side}headlight_btn\nframes 1\n"
			+ G(lights) + G(Side + "cabinlight_btn Image color") + $"press {Side}horn_btn\nframes 1\n" + G(horn)
			+ $"release {Side}horn_btn\nframes 1\n" + G(horn) + string.Concat(Enumerable.Repeat(view, 8))
			+ G("Main Camera(Clone) CamRotate xMinLimit", "Main Camera(Clone) CamRotate xMaxLimit"), dir);
		// By day the lights start off; the buttons turn them on and tint green.
		Assert.Contains("no object " + Engine + "cabinlight\n", r.Output);
		Has(r, lights[0], "1");
		Has(r, lights[1], "1");
		Has(r, Side + "cabinlight_btn Image color", "RGBA(0.114, 0.808, 0.231, 1.000)");
		Assert.Equal(new[] { "True", "False" }, Values(r, horn));
		// Views 1 to 7, then the cab view again: cabin, front, rear coach, signal, follow, orbit, high follow.
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "0" }, Values(r, count));
		Assert.Equal(new[] { "campos1", "null", "null", "campos4", "null", "null", "null", "pos0" },
			Values(r, "Main Camera(Clone) Transform parent").Select(p => p.Split(' ')[0]));
		Assert.Equal("True", Values(r, "Main Camera(Clone) MouseOrbit enabled")[5]);
		// Back in the cab, the look round spans 15 degrees either side of the cab's heading.
		Has(r, "Main Camera(Clone) CamRotate xMinLimit", "-15");
		Has(r, "Main Camera(Clone) CamRotate xMaxLimit", "15");
		MenuTests.Pref(dir, "lastCameraAngle", "0");
	}

	[Fact]
	public void ASecondDriveWithOnlyViewsZeroAndEightCountsTwoViewsAndTheCameraButtonDoesNotHang()
	{
		string views = string.Concat(Enumerable.Range(1, 7).Select(i => $"toggle OptionsMenu/Camera/Camera{i} off\n"));
		var r = Drive(3, "frames 30\nclick MainMenu/Options\nframes 1\nclick OptionsMenu/Main/Camera\n" + views + "frames 30\nclick TopBar/Back\nframes 1\n"
			+ Begin(0, 1) + FirstLeg + $"click {Hud}/ReportMenuManager/ReportMenu/ok_btn\nframes 30\n" + Begin(0, 1) + "seconds 24\n"
			+ $"click {Side}camera_btn\nframes 1\n" + G(Hud + " CameraControls cameraEnabledCount", Hud + " CameraControls CamCount"));
		Has(r, Hud + " CameraControls cameraEnabledCount", "2");
		Has(r, Hud + " CameraControls CamCount", "0");
	}

	[Fact]
	public void AnAIGoodsTrainsWagonsCarryOneRandomLoad()
	{
		// Seed 6: a goods AI train is placed; the draw leaves the first of the wagon's two loads showing.
		string load = "Wagon(Clone)/Goods-Asset/Goods-Asset-0";
		var r = Drive(6, Begin(0, 1) + "seconds 8\n" + G(load + "1 Transform childCount", load + "2 Transform childCount"));
		Has(r, load + "1 Transform childCount", "0");
		Assert.Contains("no object " + load + "2", r.Output);
	}

	[Fact]
	public void NightAndRainSetTheLightsSkyAndRain()
	{
		var r = Drive(3, Begin(0, 1, "Night", "Rain") + "seconds 24\n" + G("WeatherInitialiser WeatherInitialiser weatherIndex",
			"WeatherInitialiser WeatherInitialiser timeIndex", "NightLight Light intensity", "Sun Light intensity", "Sun Lightning enabled",
			"Rain AudioSource isPlaying", "Main Camera(Clone)/Rain/FX_Rain0 Transform position", "Main Camera(Clone)/Rain/FX_Rain1 Transform position",
			"medium_terrain Transform position", Engine + "headlight Light intensity", Hud + " InputController cablightcheck"));
		Has(r, "WeatherInitialiser WeatherInitialiser weatherIndex", "3");
		Has(r, "WeatherInitialiser WeatherInitialiser timeIndex", "4");
		// Night: the night light on, the sun down to the overcast 0.07, the medium terrain hidden, the lights on.
		Has(r, "NightLight Light intensity", "1");
		Has(r, "Sun Light intensity", "0.07");
		Assert.Contains("no object medium_terrain", r.Output);
		Has(r, Engine + "headlight Light intensity", "1");
		Has(r, Hud + " InputController cablightcheck", "True");
		// Rain, not storm: the rain sounds, no lightning, and the cab view uses the second rain effect.
		Has(r, "Sun Lightning enabled", "False");
		Has(r, "Rain AudioSource isPlaying", "True");
		Assert.Contains("no object Main Camera(Clone)/Rain/FX_Rain0", r.Output);
		Assert.Single(Values(r, "Main Camera(Clone)/Rain/FX_Rain1 Transform position"));
	}

	[Fact]
	public void PauseStopsTimeAndTheButtonOrBackKeyResumes()
	{
		string paused = Hud + " PauseMenuManager isPaused", pause = $"click {Hud}/GameMenu/pause_btn\nframes 1\n";
		var r = Drive(3, Begin(0, 1) + "seconds 24\n" + Lever("accCollider", 480) + "seconds 5\n" + pause + G(paused, Pos)
			+ "seconds 3\n" + G(Pos) + "key Escape\nframes 1\n" + G(paused) + "seconds 2\n" + G(Pos) + pause + G(Pos) + "seconds 2\n" + G(Pos));
		Assert.Equal(new[] { "True", "False" }, Values(r, paused));
		var at = Values(r, Pos).Select(float.Parse).ToList();
		Assert.True(at[1] == at[0] && at[2] > at[1] && at[4] == at[3], string.Join(",", at));
	}

	[Fact]
	public void TheBackKeyOnTheReportDoesNotPauseAndTheReportLeavesByItself()
	{
		string paused = Hud + " PauseMenuManager isPaused";
		var r = Drive(3, Begin(0, 1) + FirstLeg + "key Escape\nframes 1\n" + G(paused) + "seconds 11\nshow\n");
		Has(r, paused, "False");
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", MenuTests.Screens(r)[0]);
	}

	[Fact]
	public void TheSpeedLimitShowsAndAnOverspeedIsPenalised()
	{
		string color = Msg + "SpeedPanel/Speed Text color", penalty = "player/ScoreManager ScoreManager speedPenalty";
		var r = Drive(3, Begin(0, 1) + "seconds 17\nshow\n" + Lever("accCollider", 960) + Watch(24, color, penalty));
		string s = MenuTests.Screens(r)[0];
		Assert.Contains(Msg + "LimitPanel/Limit: 60", s);
		Assert.Contains(Msg + "LimitDistPanel/LimitDistance: 278", s);
		Assert.Contains(Msg + "LimitDistPanel/NextLimit: 80", s);
		// Above 60 the speed turns red; the second 7-second check in a row over the limit costs a point.
		InOrder(Values(r, color), "RGBA(1.000, 0.820, 0.000, 1.000)", "RGBA(1.000, 0.000, 0.000, 1.000)");
		Has(r, Ticker, "OVER THE SPEED LIMIT");
		InOrder(Values(r, penalty), "0", "1");
	}

	[Theory]
	[InlineData(1, 1, 3, "80")] // Arakkonam to Vaaniyambadi
	[InlineData(3, 1, 2, "80")] // Bengaluru to Vaaniyambadi
	public void EachLegShowsItsLimitAndACarefulDriveIsNotPenalised(int from, int to, int seed, string limit)
	{
		string shown = Msg + "LimitPanel/Limit Text text", penalty = "player/ScoreManager ScoreManager speedPenalty";
		var r = Drive(seed, Begin(from, to) + "seconds 17\n" + Lever("accCollider", 480) + "seconds 14\n" + G(shown)
			+ Lever("accCollider", -480) + "seconds 14\n" + G(penalty));
		Has(r, shown, limit);
		Has(r, penalty, "0");
	}

	[Fact]
	public void APlayerThatPassesARedSignalRunsOver()
	{
		// Seed 13: an AI train holds the way out, so the path is cut short at the bay signal, which stays red; later
		// it turns yellow, and the path is cut short at the next signal, which stays red while the train runs up to it.
		var r = Drive(13, Begin(0, 2) + "seconds 16\n" + G("TrackSet/Signals/SB0 SignalController state", "player TrainPathFinder state",
			"player TrainPathFinder dependantTrain") + "seconds 94\n" + Lever("accCollider", 960) + Watch(45, Report + "Total/Value Text text")
			+ "seconds 10\nshow\n");
		Has(r, "TrackSet/Signals/SB0 SignalController state", "Red");
		Has(r, "player TrainPathFinder state", "partial_path");
		Has(r, "player TrainPathFinder dependantTrain", "CHENNAI MAIL0 (TrainController)");
		// Past the red signal, the next switch ends the run; it does not count as completed.
		InOrder(Values(r, Ticker), "YELLOW SIGNAL PASSED: DRIVE WITH CAUTION", "RED SIGNAL PASSED", "RED SIGNAL PASSED: RUN OVER");
		Has(r, Report + "Total/Value Text text", "0");
		// With no tap the report goes back to the menu by itself after 10 s; the store badge, not set again, stays hidden.
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", MenuTests.Screens(r)[0]);
		Assert.DoesNotContain("Badge", MenuTests.Screens(r)[0]);
	}

	[Fact]
	public void TheRenderCameraShowsTheTrainThePlayerWaitsFor()
	{
		// Seed 2: an AI train leaving Arakkonam holds the line, so the player train's path is cut short at the bay
		// signal, until it clears (about 30 s in).
		string cam = "GameScene/RenderTrainCam(Clone)", text = cam + "/Camera/renderTop/RenderCamText TextMesh text";
		string[] on = { cam + " RenderCamScript isRenderCamActive", Levers + "/accCollider Transform position" };
		var r = Drive(2, Begin(0, 1) + "seconds 22\n" + G(on) + G(Hud + "/HUD/no_path_message Text text", text, "player TrainPathFinder state")
			+ "seconds 20\n" + G(on));
		Assert.Equal(new[] { "True", "False" }, Values(r, on[0]));
		Has(r, Hud + "/HUD/no_path_message Text text", "waiting for CHENNAI MAIL0");
		Has(r, text, "Aerial view - CHENNAI MAIL");
		Has(r, "player TrainPathFinder state", "partial_path");
		// The controls are hidden while it shows and come back once the line is free.
		Assert.Contains("no object " + Levers + "/accCollider", r.Output);
		Assert.Single(Values(r, on[1]));
	}

	[Fact]
	public void TheAITrainsWaitForEachOtherInNoRing()
	{
		// Seed 8, Arakkonam to Chennai with the player standing: by 200 s two AI trains, turned round at Bengaluru and
		// at Vaaniyambadi, each waited for the other's platform. Each wait may end at the player, but never loops.
		string[] names = { "CHENNAI MAIL0", "CHENNAI MAIL1", "CHENNAI MAIL2", "CHENNAI MAIL3", "Green Arrow1", "Super Link Express3" };
		var r = Drive(8, Begin(1, 3) + "seconds 200\n" + G(names.Select(n => n + " TrainPathFinder dependantTrain").ToArray()));
		var waits = names.ToDictionary(n => n, n => Values(r, n + " TrainPathFinder dependantTrain").SingleOrDefault()?.Replace(" (TrainController)", ""));
		foreach (string n in names)
		{
			var seen = new List<string>();
			for (string t = n; t != null && waits.ContainsKey(t); t = waits[t])
			{
				Assert.DoesNotContain(t, seen);
				seen.Add(t);
			}
		}
	}

	[Fact]
	public void AJourneyOnADownloadedRouteGetsItsWholePath()
	{
		// Routes 1 and 2 installed: Sullurpeta to Arakkonam starts on route 1, whose path to Chennai used to stay cut short.
		string dir = MenuTests.InstallRoutes(Directory.CreateTempSubdirectory("drive-").FullName);
		var r = Drive(2, Begin(6, 3) + "seconds 30\n" + G("player TrainPathFinder state"), dir);
		Has(r, "player TrainPathFinder state", "full_path");
	}
}
