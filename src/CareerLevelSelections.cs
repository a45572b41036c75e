using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The levels of the chosen chapter: the sublevels of the LevelManager on its catalogue entry, one
/// square each. The first level is open; a later one once the level before it is completed
/// (PlayerTrainManager then writes "ChapterLevelUnlock" + chapter + level).
/// </summary>
public class CareerLevelSelections : SelectionMenu {

	public Transform squares;
	public Transform bottom;
	public GameObject[] levels;

	public override void Init()
	{
		backMenu = MenuType.careerSelection;
		nextMenu = MenuType.LoadingScreen;
		TopBarItems();
		BottomBarItems("");
		levels = MenuITS.allAssetManager.Infos[(int)AssetBundleType.chapter].GetComponent<CareerInfo>().chapterClass[Game.chapter].GetComponent<LevelManager>().sublevels;
		for (int i = 0; i < levels.Length; i++)
		{
			int id = i;
			AddButton("" + (i + 1), squares, () => ButtonClicked(id));
		}
		ButtonClicked(0);
	}

	/// <summary>
	/// An open level offers Begin, or Download when the engine, the coach or its route is missing,
	/// in that order.
	/// </summary>
	public void ButtonClicked(int index)
	{
		int tier = levels[index].GetComponent<LevelItem>().tier;
		Highlight(index);
		Game.chapter_Level = index;
		if (index == 0 || PlayerPrefs.GetInt("ChapterLevelUnlock" + Game.chapter + index) == 1)
		{
			bottomBar.bottomBarText.text = "LEVEL " + (index + 1);
			AssetBundleClass engine = MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].GetComponent<EngineInfo>().engineClass[PlayerPrefs.GetInt("gamedata_engine")].GetComponent<AssetBundleClass>();
			AssetBundleClass coach = MenuITS.allAssetManager.Infos[(int)AssetBundleType.coach].GetComponent<CoachInfo>().coachClass[PlayerPrefs.GetInt("gamedata_coach")].GetComponent<AssetBundleClass>();
			AssetBundleClass route = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>().routeClass[tier].GetComponent<AssetBundleClass>();
			NextButton("Begin", tier, !Available(engine) ? engine : !Available(coach) ? coach : route);
		}
		else
		{
			bottomBar.bottomBarText.text = "LEVEL " + (index + 1) + " LOCKED";
			bottomBar.select.SetActive(false);
		}
	}

	/// <summary>
	/// The level brings the route, stops, time and weather; the train is the one last chosen on the
	/// custom train screens.
	/// </summary>
	public override void SelectBtn()
	{
		LevelItem level = levels[Game.chapter_Level].GetComponent<LevelItem>();
		Game.gamemode = GameMode.career_mode;
		Game.chapteravailable = true;
		Game.gameData.tier = level.tier;
		Game.gameData.stationid = new List<int>(level.stations);
		Game.gameData.time = level.time;
		Game.gameData.weather = level.weather;
		Game.gameData.engine_id = MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].GetComponent<EngineInfo>().engineClass[PlayerPrefs.GetInt("gamedata_engine")].GetComponent<AssetBundleClass>().id;
		Game.gameData.coach_id = MenuITS.allAssetManager.Infos[(int)AssetBundleType.coach].GetComponent<CoachInfo>().coachClass[PlayerPrefs.GetInt("gamedata_coach")].GetComponent<AssetBundleClass>().id;
		Game.gameData.number_of_cars = PlayerPrefs.GetInt("gamedata_noc");
		base.SelectBtn();
	}
}
