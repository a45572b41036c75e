using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the menu rests on: RouteSelectionMenu's route search on a small network built in code, where
/// junction J (no station) joins the main line C-A-B (route 0) to the branch G-S (route 1); the
/// catalogue version check at start-up; and the report of a caught exception.
/// </summary>
public class MenuRulesTests
{
	readonly RouteSelectionMenu menu = new GameObject("RouteSelection").AddComponent<RouteSelectionMenu>();
	readonly CityClass c, a, b, j, g, s;

	public MenuRulesTests()
	{
		c = City("C", 0, 1, 0);
		a = City("A", 1, 0);
		b = City("B", 2, 0);
		j = City("J", -1, 0, 1);
		g = City("G", 4, 1);
		s = City("S", 5, 1);
		Link(c, a); Link(a, b); Link(j, c); Link(s, g);
		// The junction lists its two sides, by route, in both directions.
		j.next_cities.Add(g); g.next_cities.Add(j);
		j.previous_cities.AddRange(j.next_cities);
	}

	static CityClass City(string name, int stationid, params int[] routes)
	{
		var city = new GameObject(name).AddComponent<CityClass>();
		city.stationid = stationid;
		city.route_id = routes.ToList();
		return city;
	}

	static void Link(CityClass from, CityClass to)
	{
		from.next_cities.Add(to);
		to.previous_cities.Add(from);
	}

	List<string> Route(CityClass from, CityClass to, bool forward)
	{
		menu.CityList_Route.Clear();
		menu.TraverseTravelCity(from, to, forward, new RouteInfoMenu());
		return menu.CityList_Route.Count == 0 ? null : menu.CityList_Route[0].cities.Select(x => x.name).ToList();
	}

	[Fact]
	public void TraverseReachesEveryStationThroughTheJunctionButNotTheJunction()
	{
		menu.Traverse(c.gameObject);
		Assert.Equal(new[] { "A", "B", "C", "G", "S" }, menu.toRoutes.Select(x => x.name).OrderBy(x => x));
	}

	[Fact]
	public void TraverseTravelCityCrossesTheJunctionOntoTheOtherRoute()
	{
		// From the main line the branch lies behind C: no forward path, backward over J onto route 1.
		Assert.Null(Route(c, s, true));
		Assert.Equal(new[] { "C", "G", "S" }, Route(c, s, false));
		// From the branch forward over J, then forward along route 0.
		Assert.Equal(new[] { "S", "G", "C", "A", "B" }, Route(s, b, true));
	}

	[Fact]
	public void ADepartureThatReachesNoStationLeavesNothingToSelect()
	{
		// A lone station: no destination to choose, and Select no longer starts the last journey.
		bool started = false;
		menu.fromRoutes.Add(City("L", 7, 3).gameObject);
		menu.fromButtons.Add(new GameObject("fromBtn0").AddComponent<Image>().gameObject.AddComponent<Button>());
		menu.bottomBar = new GameObject("BottomBar").AddComponent<BottomBar>();
		menu.bottomBar.select = new GameObject("Select");
		menu.bottomBar.select.AddComponent<Button>().onClick.AddListener(() => started = true);
		menu.ButtonClicked(0, 1);
		menu.bottomBar.select.GetComponent<Button>().onClick.Invoke();
		Assert.Empty(menu.toRoutes);
		Assert.False(started);
	}

	[Fact]
	public void TheFirstCaughtExceptionOfASessionIsReportedWithAToast()
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		FeatureManager.exceptionFlag = true;
		FeatureManager.handleException("trace");
		FeatureManager.handleException("trace");
		Console.SetOut(console);
		Assert.Single(output.ToString().Split('\n'), l => l.StartsWith("Toast: An exception has been encountered."));
	}

	[Fact]
	public void ANewCatalogueVersionDiscardsLocalBundles()
	{
		string dir = Directory.CreateTempSubdirectory("version-").FullName;
		string bundle = Path.Combine(dir, "assets", "routes", "route1.assetBundles");
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle, "<AssetBundle />");
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.xml"), "<PlayerPrefs><int key=\"gameversion\" value=\"23\" /></PlayerPrefs>");
		var r = PlayerRun.Run("frames 30\nget AllAssetManager Transform childCount\n", dir);
		Assert.True(r.ExitCode == 0, r.Output + r.Errors);
		Assert.False(File.Exists(bundle), r.Output);
		// The catalogues loaded again replace those of the start, not join them.
		Assert.Contains("AllAssetManager Transform.childCount = 6", r.Output);
		Assert.Contains("Toast: You are using the latest version of ITS. All downloaded assets incompatible", r.Output);
		Assert.Contains("key=\"gameversion\" value=\"24\"", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.xml")));
	}
}
