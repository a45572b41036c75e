using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom train, first step: the engine, from the engine catalogue. The choice is saved as
/// "gamedata_engine" and goes to Game.gameData.engine_id; Next leads to the coach screen.
/// </summary>
public class EngineSelectionMenu : SelectionMenu {

	public Transform engineButtonParent;
	public RectTransform engineButtonScroll;
	/// <summary>
	/// Its Text shows the chosen engine.
	/// </summary>
	public Transform engineInfoText;

	public override void Init()
	{
		// Back is fixed, as previousMenu holds the coach screen after coming back from it.
		backMenu = MenuType.driveSelection;
		nextMenu = MenuType.CompartmentSelectionMenu;
		TopBarItems();
		BottomBarItems("ENGINE SELECTION");
		EngineClass[] engines = MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].GetComponent<EngineInfo>().engineClass;
		for (int i = 0; i < engines.Length; i++)
		{
			int id = i;
			AddButton(engines[i].nameValue, engineButtonParent, () => ButtonClicked(id));
		}
		ButtonClicked(PlayerPrefs.GetInt("gamedata_engine"));
	}

	public void ButtonClicked(int index)
	{
		EngineClass engine = MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].GetComponent<EngineInfo>().engineClass[index];
		Highlight(index);
		PlayerPrefs.SetInt("gamedata_engine", index);
		Game.gameData.engine_id = engine.GetComponent<AssetBundleClass>().id;
		engineInfoText.GetComponent<Text>().text = engine.nameValue + "\n" + engine.description;
		NextButton("Next", index, engine.GetComponent<AssetBundleClass>());
	}
}
