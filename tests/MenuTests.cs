using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The menu jobs, each a player run tapping through the screens offline (no UNITY_SERVER), asserting on
/// what the player prints, on `get` of the game's fields and on the saved PlayerPrefs file.
/// </summary>
public class MenuTests
{
	const string Drive = "click MainMenu/Drive\nframes 1\n";
	const string Select = "click BottomBar/Select\nframes 1\n";

	// Starts the menu (30 frames load the catalogues), runs the taps and checks nothing threw.
	static PlayerResult Menu(string dir, string script)
	{
		var r = PlayerRun.Run("frames 30\n" + script, dir);
		Assert.True(r.ExitCode == 0 && !r.Output.Contains("Exception:"), r.Output + r.Errors);
		return r;
	}

	// What each `show` printed, in order, up to the next command.
	internal static string[] Screens(PlayerResult r) => r.Output.Split("== screen")[1..].Select(s => s.Split("\n> ")[0]).ToArray();

	// Routes 1 and 2 installed in the data folder dir, as the store leaves them.
	internal static string InstallRoutes(string dir)
	{
		Directory.CreateDirectory(Path.Combine(dir, "assets", "routes"));
		foreach (string b in new[] { "route1", "route2" })
			File.Copy(Path.Combine(PlayerRun.Root, "stubs", "AssetServer", "files", "routes", b + ".assetBundles"),
				Path.Combine(dir, "assets", "routes", b + ".assetBundles"));
		return dir;
	}

	static string NewDir(string prefs = null)
	{
		string dir = Directory.CreateTempSubdirectory("menu-").FullName;
		if (prefs != null)
			File.WriteAllText(Path.Combine(dir, "PlayerPrefs.xml"), "<PlayerPrefs>" + prefs + "</PlayerPrefs>");
		return dir;
	}

	internal static void Pref(string dir, string key, string value) =>
		Assert.Contains("key=\"" + key + "\" value=\"" + value + "\"", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.xml")));

	[Fact]
	public void StartUpLoadsCataloguesShowsMainMenuAndWritesDefaultsOnce()
	{
		string dir = NewDir();
		var r = Menu(dir, "show\nget AllAssetManager/EngineInfo(Clone)/Engine1 EngineClass jobType\n"
			+ "get AllAssetManager/CoachInfo(Clone)/Coach1 CoachClass coachType\n"
			+ "get AllAssetManager/RouteInfo(Clone)/Route1 RouteClass name\n"
			+ "get AllAssetManager/ExpressInfo(Clone)/Express1 ExpressClass name\n");
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", Screens(r)[0]);
		Assert.Contains("EngineClass.jobType = Goods", r.Output);
		Assert.Contains("CoachClass.coachType = Goods", r.Output);
		Assert.Contains("RouteClass.name = CHENNAI - SULLURPETA", r.Output);
		Assert.Contains("ExpressClass.name = SHATABDI EXPRESS", r.Output);
		// Ads, analytics and the offline toast of the server check.
		Assert.Contains("Ads: Init ADMOB_BANNER_UNIT_ID_14\nAds: CreateAdBanner LowerCenter SMART_BANNER\n"
			+ "Ads: SetInterstisialsUnitID ADMOB_INTERSTITIAL_UNIT_ID_14\n", r.Output);
		Assert.Contains("Analytics: view Menu Screen", r.Output);
		Assert.Contains("Toast: No Internet Connection", r.Output);
		Pref(dir, "initPref1", "1");
		Pref(dir, "gameplay1", "1");
		Pref(dir, "sound1", "0.7");
		Pref(dir, "ToRoutes", "3");
		Pref(dir, "gameversion", "24");

		// A second start with the same folder keeps a changed default.
		string file = Path.Combine(dir, "PlayerPrefs.xml");
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"gameplay1\" value=\"1\"", "\"gameplay1\" value=\"0\""));
		Menu(dir, "");
		Pref(dir, "gameplay1", "0");
	}

	[Fact]
	public void LocalCataloguesThatFailGiveWayToTheBuiltInOnesAndTheStoreFeaturesAOneEngineCatalogue()
	{
		string dir = NewDir("<int key=\"gameversion\" value=\"24\" />"), info = Path.Combine(dir, "assets", "info");
		Directory.CreateDirectory(info);
		File.WriteAllText(Path.Combine(info, "gameinfo.assetBundles"), "broken");
		File.WriteAllText(Path.Combine(info, "coachinfo.assetBundles"), "broken");
		File.WriteAllText(Path.Combine(info, "engineinfo.assetBundles"), "<AssetBundle>" + File.ReadAllText(Path.Combine(PlayerRun.Root,
			"Resources", "EngineInfo.prefab")).Replace("Engine0;Engine1;Engine2", "EngineInfo/Engine0") + "</AssetBundle>");
		// The seed features the single engine first.
		var r = PlayerRun.Run("frames 30\nget AllAssetManager/CoachInfo(Clone)/Coach1 CoachClass coachType\nclick MainMenu/Store\nframes 1\nshow\n",
			dir, new Dictionary<string, string> { ["UNITY_RANDOM_SEED"] = "1" }, 60);
		Assert.Contains("CoachClass.coachType = Goods", r.Output);
		Assert.Contains("TopSelling/SampleButtonsCategories0(Clone)/Name: WAP-4", Screens(r)[0]);
	}

	[Fact]
	public void MainMenuOpensEachScreenAndBackOrEscapeReturns()
	{
		// An update count saved by an earlier check shows on the store badge offline; the store clears it.
		string dir = NewDir("<int key=\"updateCount\" value=\"2\" />");
		var r = Menu(dir, "show\n" + Drive + "show\nclick TopBar/Back\nframes 1\n"
			+ "click MainMenu/Career\nframes 1\nshow\nkey Escape\nframes 1\n"
			+ "click MainMenu/Options\nframes 1\nshow\nclick TopBar/Back\nframes 1\n"
			+ "click MainMenu/Store\nframes 1\nshow\nkey Escape\nframes 1\nshow\n");
		string[] s = Screens(r);
		Assert.Contains("MainMenu/Store/Badge/Count: 2", s[0]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/DriveSelectionMenu", s[1]);
		Assert.Contains("CareerSelectionMenu/List/Button1/Text: NIGHT MAIL", s[2]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/OptionsMenu", s[3]);
		Assert.Contains("StoreMenu/Home/TopSelling/", s[4]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", s[5]);
		Assert.DoesNotContain("Badge/Count", s[5]);
		Pref(dir, "updateCount", "0");
	}

	[Fact]
	public void ExpressRouteQuickDriveBeginLoadsTheDrive()
	{
		string dir = NewDir();
		var r = Menu(dir, Drive + "click DriveSelectionMenu/Express\nframes 1\n"
			+ "click ExpressModeMenu/List/Button1\nframes 1\nshow\nclick ExpressModeMenu/List/Button0\nframes 1\n" + Select
			+ "click To/toBtn3\nframes 1\ntoggle RouteSelectionMenu/Stops/VAANIYAMBADI on\n" + Select
			+ "click QuickModeMenu/Night\nclick QuickModeMenu/Rain\nshow\n"
			+ "get GameData GameData engine_id\nget GameData GameData coach_id\nget GameData GameData number_of_cars\n"
			+ "get GameData GameData ending_station\nget GameData GameData number_of_stations\nget QuickModeMenu/Night/text Text color\n"
			+ "click BottomBar/Select\nshow\nget GameData GameData time\nget GameData GameData weather\nframes 1\nget MenuStart MenuITS enabled\n");
		string[] s = Screens(r);
		// The second express brings an engine that is not installed: its button offers the download.
		Assert.Contains("BottomBar/Select/label: Download", s[0]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/QuickModeMenu", s[1]);
		Assert.Contains("GameData.engine_id = 0", r.Output);
		Assert.Contains("GameData.coach_id = 10", r.Output);
		Assert.Contains("GameData.number_of_cars = 6", r.Output);
		Assert.Contains("GameData.ending_station = 3", r.Output);
		Assert.Contains("GameData.number_of_stations = 2", r.Output);
		Assert.Contains("Text.color = RGBA(1.000, 0.839, 0.353, 1.000)", r.Output);
		Pref(dir, "gamedata_time", "4");
		Pref(dir, "gamedata_weather", "3");
		Assert.Contains("GameData.time = 4", r.Output);
		Assert.Contains("GameData.weather = 3", r.Output);
		// Begin: the loading screen is lifted out of the menu and kept, and tier 0 loads Trackset0 in
		// place of the menu scene.
		Assert.Contains("[active] LoadingPanel", s[2]);
		Assert.Contains("no object MenuStart", r.Output);
	}

	[Fact]
	public void CustomTrainRouteSelectionStopsDownloadsAndSelect()
	{
		string dir = NewDir();
		var r = Menu(dir, Drive + "click DriveSelectionMenu/Custom\nframes 1\nclick EngineSelectionMenu/List/Button1\n" + Select
			+ "click CoachSelectionMenu/List/Button1\nslide CoachSelectionMenu/Cars 30\nframes 1\nshow\n" + Select
			// Sullurpeta to Bengaluru goes through the junction: the two-route Chennai stop is ticked and
			// locked for a goods train, the others unticked and locked; one route is missing.
			+ "click From/fromBtn6\nframes 1\nclick To/toBtn5\nframes 1\nshow\n"
			+ "get RouteSelectionMenu/Stops/CHENNAI CENTRAL Toggle isOn\nget RouteSelectionMenu/Stops/ARAKKONAM JUNCTION Toggle isOn\n"
			+ "toggle RouteSelectionMenu/Stops/ARAKKONAM JUNCTION on\nget RouteSelectionMenu/Stops/ARAKKONAM JUNCTION Toggle isOn\n"
			// Chennai to Gudur lacks two routes: the download list, each opening its store page.
			+ "click From/fromBtn0\nframes 1\nclick To/toBtn6\nframes 1\n" + Select + "show\n"
			+ "click DownloadListMenu/List/Button1\nframes 1\nshow\nclick TopBar/Back\nframes 1\nkey Escape\nframes 1\n"
			// Chennai to Gummidipoondi lacks one: its store page; Chennai to Bengaluru is ready.
			+ "click To/toBtn4\nframes 1\n" + Select + "show\nkey Escape\nframes 1\n"
			+ "click To/toBtn3\nframes 1\n" + Select + "show\n"
			+ "get GameData GameData engine_id\nget GameData GameData coach_id\nget GameData GameData number_of_cars\n"
			+ "get GameData GameData starting_station\nget GameData GameData number_of_stations\n");
		string[] s = Screens(r);
		Assert.Contains("CoachSelectionMenu/Cars/Text: 6", s[0]);
		Assert.Contains("Stops/GUMMIDIPOONDI/Label", s[1]);
		Assert.Contains("Stops/VAANIYAMBADI/Label", s[1]);
		Assert.Contains("BottomBar/Select/label: Download", s[1]);
		Assert.Contains("CHENNAI CENTRAL Toggle.isOn = True", r.Output);
		// A locked stop refuses the tap.
		Assert.Contains("locked RouteSelectionMenu/Stops/ARAKKONAM JUNCTION", r.Output);
		Assert.DoesNotContain("ARAKKONAM JUNCTION Toggle.isOn = True", r.Output);
		Assert.Contains("DownloadListMenu/List/Button0/Text: CHENNAI - SULLURPETA", s[2]);
		Assert.Contains("DownloadListMenu/List/Button1/Text: SULLURPETA - GUDUR", s[2]);
		Assert.Contains("StoreMenu/Details/Name: SULLURPETA - GUDUR", s[3]);
		Assert.Contains("StoreMenu/Details/Name: CHENNAI - SULLURPETA", s[4]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/QuickModeMenu", s[5]);
		Assert.Contains("GameData.engine_id = 1", r.Output);
		Assert.Contains("GameData.coach_id = 11", r.Output);
		Assert.Contains("GameData.number_of_cars = 6", r.Output);
		Assert.Contains("GameData.starting_station = 0", r.Output);
		// A goods train stops at no single-route station between departure and destination.
		Assert.Contains("GameData.number_of_stations = 1", r.Output);
		Pref(dir, "gamedata_engine", "1");
		Pref(dir, "gamedata_coach", "1");
		Pref(dir, "gamedata_noc", "6");
	}

	[Fact]
	public void AJourneyFromAJunctionToAnotherRouteStartsOnTheRouteTowardsIt()
	{
		// Every route installed: Chennai (routes 1, 0) to Gudur (route 2) and Sullurpeta (routes 1, 2) to
		// Arakkonam (route 0) both leave on route 1, the one their path takes.
		string dir = InstallRoutes(NewDir());
		var r = Menu(dir, Drive + "click DriveSelectionMenu/Express\nframes 1\nclick ExpressModeMenu/List/Button0\nframes 1\n" + Select
			+ "click From/fromBtn0\nframes 1\nclick To/toBtn6\nframes 1\n" + Select + "get GameData GameData tier\nkey Escape\nframes 1\n"
			+ "click From/fromBtn6\nframes 1\nclick To/toBtn3\nframes 1\n" + Select + "get GameData GameData tier\n");
		Assert.Equal(2, r.Output.Split('\n').Count(l => l == "GameData GameData.tier = 1"));
	}

	[Fact]
	public void CareerLockedLevelStaysLockedAndAnOpenOneStarts()
	{
		var r = Menu(null, "click MainMenu/Career\nframes 1\n" + Select + "click CareerLevelMenu/Squares/Button1\nframes 1\nshow\n"
			+ "click BottomBar/Select\nkey Escape\nframes 1\nclick CareerSelectionMenu/List/Button1\nframes 1\n" + Select
			+ "show\nclick BottomBar/Select\nshow\nget GameData GameData time\n");
		string[] s = Screens(r);
		Assert.Contains("BottomBar/Title: LEVEL 2 LOCKED", s[0]);
		Assert.DoesNotContain("BottomBar/Select", s[0]);
		Assert.Contains("no object BottomBar/Select", r.Output);
		Assert.Contains("BottomBar/Select/label: Begin", s[1]);
		Assert.Contains("[active] LoadingPanel", s[2]);
		// The night mail's level brings its time.
		Assert.Contains("GameData.time = 4", r.Output);
	}

	[Fact]
	public void CareerLevelWithTheChosenEngineMissingOffersItsDownload()
	{
		// WAP-7, the last engine tapped on the engine screen (defaults written before), is not installed.
		var r = Menu(NewDir("<int key=\"initPref1\" value=\"1\" /><int key=\"gamedata_engine\" value=\"2\" />"), "click MainMenu/Career\nframes 1\n" + Select + "show\n" + Select + "show\n");
		string[] s = Screens(r);
		Assert.Contains("BottomBar/Select/label: Download", s[0]);
		Assert.Contains("StoreMenu/Details/Name: WAP-7", s[1]);
	}

	[Fact]
	public void OptionsSaveSwitchesSlidersCamerasOpenLinksAndKeepLockedPages()
	{
		string dir = NewDir();
		var r = Menu(dir, "click MainMenu/Options\nframes 1\nclick OptionsMenu/Gameplay/Row0/On\nframes 20\n"
			// Two quick taps on the graphics row: the selector ends on the last.
			+ "click OptionsMenu/Main/Graphics\nclick OptionsMenu/Graphics/Low\nclick OptionsMenu/Graphics/High\nframes 40\n"
			+ "get OptionsMenu/Graphics/Select RectTransform anchoredPosition\n"
			+ "click OptionsMenu/Main/Audio\nslide OptionsMenu/Audio/EngineVolume 3\nslide OptionsMenu/Audio/MasterVolume 5\n"
			+ "click OptionsMenu/Main/Camera\ntoggle OptionsMenu/Camera/Camera8 off\n"
			+ "click OptionsMenu/Main/Language\nclick OptionsMenu/Main/GooglePlay\nget OptionsMenu OptionsMenu currentOptionMenu\n"
			+ "get OptionsMenu/Main/name5 Text color\nclick OptionsMenu/Main/Support\nclick OptionsMenu/Support/Rate\n"
			+ "click OptionsMenu/Support/Report\nclick OptionsMenu/Support/Community\n"
			// Credits and coming soon need the game-details server: offline they stay blank.
			+ "click OptionsMenu/Support/Credits\nframes 30\nshow\nkey Escape\nframes 1\n"
			+ "click OptionsMenu/Main/ComingSoon\nframes 30\nshow\nkey Escape\nframes 1\nshow\n");
		string[] s = Screens(r);
		Pref(dir, "gameplay0", "1");
		Pref(dir, "graphics", "2");
		Assert.Contains("Select RectTransform.anchoredPosition = (17.2, 0.0)", r.Output);
		Pref(dir, "sound0", "0.3");
		Pref(dir, "sound1", "0.5");
		Pref(dir, "camera8", "0");
		Assert.Contains("OptionsMenu.currentOptionMenu = camera", r.Output);
		Assert.Contains("Text.color = RGBA(0.004, 0.004, 0.004, 0.196)", r.Output);
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=", r.Output);
		Assert.Contains("OpenURL: mailto:support@trainsim.example?subject=Reporting%20Issue%20in%20Indian%20Train%20Simulator&body=Game%20Version", r.Output);
		Assert.Contains("OpenURL: https://social.example/groups/community", r.Output);
		Assert.DoesNotContain("Credits/Container", s[0]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/OptionsMenu", s[1]);
		Assert.DoesNotContain("ComingSoon/Container", s[1]);
		Assert.Contains("[active] mainCanvas/MenuScene(Clone)/MainMenu", s[2]);
	}

	[Fact]
	public void OptionsOnTheThirdVisitOneTapDoesOneThing()
	{
		const string visit = "click MainMenu/Options\nframes 1\nclick TopBar/Back\nframes 1\n";
		var r = Menu(NewDir(), visit + visit + "click MainMenu/Options\nframes 1\nclick OptionsMenu/Main/Support\nclick OptionsMenu/Support/Social\n");
		Assert.Single(r.Output.Split('\n'), l => l == "OpenURL: https://social.example/studio-page");
	}
}
