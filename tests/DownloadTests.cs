using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the built asset server stand-in (AssetServer.dll beside the tests) on a free 127.0.0.1 port with a temp
/// folder for its download counts, waits until it answers, and stops it when the tests are done.
/// </summary>
public sealed class AssetServerFixture : IDisposable
{
	public readonly string DataDir = Directory.CreateTempSubdirectory("assetserver-").FullName;
	public readonly string Address;
	readonly Process server;

	public AssetServerFixture()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Address = "127.0.0.1:" + port;
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AssetServer.dll"));
		psi.ArgumentList.Add(port.ToString());
		psi.ArgumentList.Add(DataDir);
		server = Process.Start(psi);
		server.OutputDataReceived += (_, _) => { };
		server.BeginOutputReadLine();
		using var http = new HttpClient();
		for (int i = 0; ; i++) {
			try {
				http.GetAsync("http://" + Address + "/").Wait();
				return;
			} catch (AggregateException) when (i < 100 && !server.HasExited) {
				Thread.Sleep(100);
			}
		}
	}

	public void Dispose()
	{
		server.Kill(true);
		server.WaitForExit();
	}
}

/// <summary>
/// The download jobs, each a player run against the asset server stand-in (UNITY_SERVER set), asserting on what
/// the player prints and on the files in its persistent-data folder; and the download-count text rule.
/// </summary>
public class DownloadTests : IClassFixture<AssetServerFixture>
{
	readonly AssetServerFixture server;

	public DownloadTests(AssetServerFixture server) => this.server = server;

	// A persistent-data folder holding the given bundles of the server (as "engines/engine2"), as if installed.
	static string Prepared(params string[] bundles)
	{
		string dir = Directory.CreateTempSubdirectory("download-").FullName;
		foreach (string b in bundles) {
			string file = Path.Combine(dir, "assets", b + ".assetBundles");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.Copy(Path.Combine(PlayerRun.Root, "stubs", "AssetServer", "files", b + ".assetBundles"), file);
		}
		return dir;
	}

	// Starts the menu (60 frames: the catalogues and the server check), runs the taps and checks nothing threw.
	PlayerResult Run(string dir, string script)
	{
		var r = PlayerRun.Run("frames 60\n" + script, dir, new Dictionary<string, string> { ["UNITY_SERVER"] = server.Address });
		Assert.True(r.ExitCode == 0 && !r.Output.Contains("Exception:"), r.Output + r.Errors);
		return r;
	}

	[Fact]
	public void StartUpCheckCountsUpdatesOnTheBadgeAndDeletesBundlesOlderThanSupported()
	{
		// Fresh: the newer engine catalogue brings one new engine; the changed catalogues are saved.
		string fresh = Prepared();
		Assert.Contains("MainMenu/Store/Badge/Count: 1\n", Run(fresh, "show\n").Output);
		Assert.True(File.Exists(Path.Combine(fresh, "assets", "info", "engineinfo.assetBundles")));
		// Engine 2 and coach 2 installed: engine 2 is flagged for update, coach 2's file is older than its
		// catalogue supports and is deleted; with the new engine that counts 3.
		string dir = Prepared("engines/engine2", "coaches/coach2");
		Assert.Contains("MainMenu/Store/Badge/Count: 3\n", Run(dir, "show\n").Output);
		Assert.True(File.Exists(Path.Combine(dir, "assets", "engines", "engine2.assetBundles")));
		Assert.False(File.Exists(Path.Combine(dir, "assets", "coaches", "coach2.assetBundles")));
		MenuTests.Pref(dir, "AssetState2", "1");
		MenuTests.Pref(dir, "updateCount", "3");
	}

	[Fact]
	public void StoreListShowsStatusesAndTheAssetPageUpdatesInstallsAndDeletesWithTheServerCount()
	{
		string counts = Path.Combine(server.DataDir, "DownloadCounts.txt");
		File.WriteAllLines(counts, new[] { "2 1500", "3 41" });
		string dir = Prepared("engines/engine2");
		const string Row = "click StoreMenu/List/Rows/SubMenu2/SampleButtonsCategories";
		var r = Run(dir, "click MainMenu/Store\nframes 1\nclick StoreMenu/Home/Categories/Engines\nframes 1\nshow\n"
			+ Row + "0\nframes 20\nshow\nclick StoreMenu/Details/Update\nframes 60\nshow\nkey Escape\nframes 1\n"
			+ Row + "1\nframes 20\nshow\nclick StoreMenu/Details/Install\nframes 60\nshow\n"
			+ "click StoreMenu/Details/Delete\nframes 5\nshow\n");
		string[] s = MenuTests.Screens(r);
		Assert.Contains("SubMenu1/SampleButtonsCategories0/Status: INSTALLED", s[0]);
		Assert.Contains("SubMenu2/SampleButtonsCategories0/Name: WAP-7", s[0]);
		Assert.Contains("SubMenu2/SampleButtonsCategories0/Status: UPDATE", s[0]);
		Assert.Contains("SubMenu2/SampleButtonsCategories1/Name: WAG-9", s[0]);
		Assert.Contains("SubMenu2/SampleButtonsCategories1/Status: FREE", s[0]);
		// The installed engine with an update: its server count, Delete and Update; updated it is installed.
		Assert.Contains("StoreMenu/Details/TotalSize: 8 MB", s[1]);
		Assert.Contains("StoreMenu/Details/DownloadCount: 1K", s[1]);
		Assert.Contains("StoreMenu/Details/Update: UPDATE", s[1]);
		Assert.Contains("StoreMenu/Details/Installed: INSTALLED", s[2]);
		Assert.DoesNotContain("StoreMenu/Details/Update", s[2]);
		MenuTests.Pref(dir, "AssetState2", "0");
		// The new engine: Install downloads its bundle and posts the count; Delete removes it.
		Assert.Contains("StoreMenu/Details/DownloadCount: 41", s[3]);
		Assert.Contains("StoreMenu/Details/Install: INSTALL", s[3]);
		Assert.Contains("StoreMenu/Details/Installed: INSTALLED", s[4]);
		Assert.Contains("StoreMenu/Details/Delete: DELETE", s[4]);
		Assert.Contains("StoreMenu/Details/Install: INSTALL", s[5]);
		Assert.DoesNotContain("StoreMenu/Details/Installed", s[5]);
		Assert.Equal(new[] { "2 1501", "3 42" }, File.ReadAllLines(counts));
		Assert.True(File.Exists(Path.Combine(dir, "assets", "engines", "engine2.assetBundles")));
		Assert.False(File.Exists(Path.Combine(dir, "assets", "engines", "engine3.assetBundles")));
	}

	[Fact]
	public void ADownloadedRouteLoadsInTrackSetServerAndTheDriveStarts()
	{
		// Chennai Central to Gummidipoondi runs on route 1, whose bundle is installed.
		var r = Run(Prepared("routes/route1"), "click MainMenu/Drive\nframes 1\nclick DriveSelectionMenu/Custom\nframes 1\n"
			+ "click BottomBar/Select\nframes 1\nclick BottomBar/Select\nframes 1\nclick From/fromBtn0\nframes 1\n"
			+ "click To/toBtn4\nframes 1\nclick BottomBar/Select\nframes 1\nclick BottomBar/Select\nframes 300\nshow\n"
			+ "get LoadRouteAssets LoadRouteAssets enabled\nget Assets_Parent/TrackSet0(Clone) Transform childCount\n"
			+ "get Assets_Parent/WeatherInitialiser(Clone) WeatherInitialiser enabled\n");
		Assert.Contains("LoadRouteAssets.enabled = True", r.Output);
		Assert.Contains("TrackSet0(Clone) Transform.childCount = 5", r.Output);
		Assert.Contains("WeatherInitialiser.enabled = True", r.Output);
		Assert.DoesNotContain("not in local", r.Output);
		Assert.Contains("Analytics: view Game Screen", r.Output);
		// The drive's HUD is up, the train standing.
		Assert.Contains("GameScene/MessagingSystem/SpeedPanel/Speed: 0\n", MenuTests.Screens(r)[0]);
	}

	[Fact]
	public void TheSecondChapterInstallsAndItsFirstLevelOpens()
	{
		string dir = Prepared();
		var r = Run(dir, "click MainMenu/Career\nframes 1\nclick CareerSelectionMenu/List/Button2\nframes 1\nclick BottomBar/Select\nframes 1\n"
			+ "click StoreMenu/Details/Install\nseconds 3\nkey Escape\nframes 1\nclick BottomBar/Select\nframes 1\nshow\n");
		Assert.True(File.Exists(Path.Combine(dir, "assets", "chapters", "chapter2.assetBundles")));
		Assert.Contains("BottomBar/Title: LEVEL 1\n", MenuTests.Screens(r)[0]);
	}

	[Fact]
	public void ComingSoonAndCreditsShowTheServersRecordAndRefreshFetchesItAgain()
	{
		var r = Run(null, "click MainMenu/Options\nframes 1\nclick OptionsMenu/Main/Support\nclick OptionsMenu/Support/Credits\n"
			+ "frames 30\nshow\nkey Escape\nframes 1\nclick OptionsMenu/Main/ComingSoon\nframes 30\nshow\n"
			+ "click OptionsMenu/ComingSoon/Refresh\nclick OptionsMenu/ComingSoon/Refresh\nframes 30\n"
			+ "click OptionsMenu/Main/Support\nclick OptionsMenu/Support/Credits\nframes 30\nshow\n");
		string[] s = MenuTests.Screens(r);
		Assert.Contains("OptionsMenu/Credits/Container/Text: Programming - the game team\\nArt - the art team", s[0]);
		Assert.Contains("OptionsMenu/ComingSoon/Container/Version: 2.1\n", s[1]);
		Assert.Contains("OptionsMenu/ComingSoon/Container/Features: New junction route, two more engines", s[1]);
		Assert.Contains("OptionsMenu/ComingSoon/Container/Release: Next month\n", s[1]);
		// Credits fetch the record, coming soon reuses it; Refresh, bound in the scene, fetches it again,
		// once for each of two quick taps; the credits opened then still show.
		Assert.Equal(3, r.Output.Split('\n').Count(l => l == "log downloaded"));
		Assert.Contains("OptionsMenu/Credits/Container/Text: Programming", s[2]);
	}

	[Fact]
	public void ALoadRefusedForACachedBundleTakesItFromTheCacheAndAStoppedDownloadSavesNothing()
	{
		var download = new GameObject("assetBundleDownload").AddComponent<AssetBundleDownload>();
		string bundle = Path.Combine(PlayerRun.Root, "stubs", "AssetServer", "files", "engines", "engine3.assetBundles");
		download.assetsCache.Add(AssetBundle.LoadFromFile(bundle));
		var refused = new DownloadResultDataNew("engine3") { alreadyExists = true, instance = new GameObject("engine3").AddComponent<DownloadInstance>().gameObject };
		var load = new Thread(() => download.OnLoadComplete(refused)) { IsBackground = true };
		load.Start();
		Assert.True(load.Join(5000));
		Assert.True(refused.success);
		download.removeFromMemory();
		// A download stopped before its first frame saves nothing.
		var engine = new GameObject("Engine3").AddComponent<AssetBundleClass>();
		engine.asset_name = "engine3";
		engine.server_link = "file://" + bundle;
		download.downloadAsset(engine);
		download.stopAllDownloads();
		for (int f = 0; f < 10; f++)
			EngineHost.Frame();
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "assets", "engine3.assetBundles")));
	}

	[Fact]
	public void AFailedAssetIndexDownloadIsNotedAndEndsTheCheck()
	{
		var check = new GameObject("AssetsManager").AddComponent<AssetsManager>();
		for (var step = check.downloadWhatsRequired(); step.MoveNext();) { }
		Assert.Contains("Error Downloading XML", check.status);
	}

	[Fact]
	public void DownloadCountTextShowsThousandsAndMillions()
	{
		MenuITS.allAssetManager ??= new GameObject("AllAssetManager").AddComponent<AllAssetManager>();
		var installer = new GameObject("Installer").AddComponent<AssetInstaller>();
		installer.Download_Count = installer.gameObject.AddComponent<Text>();
		string Shown(int count)
		{
			// The range index is kept per asset between runs: each count starts from the first.
			PlayerPrefs.SetInt("DownloadRange7", 0);
			installer.GetDownloadCount(7, count);
			return installer.Download_Count.text;
		}
		Assert.Equal("999", Shown(999));
		Assert.Equal("1K", Shown(1500));
		Assert.Equal("2M", Shown(2500000));
	}
}
