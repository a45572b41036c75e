using UnityEngine;

/// <summary>
/// Express drive: a train from the express catalogue, which brings its engine, coach and number of
/// coaches. Next leads to route selection, which then drives in express mode.
/// </summary>
public class ExpressModeMenu : SelectionMenu {

	public RectTransform oridinaryExpressScroll;

	public override void Init()
	{
		backMenu = MenuType.driveSelection;
		nextMenu = MenuType.routeSelection;
		TopBarItems();
		BottomBarItems("EXPRESS");
		ExpressClass[] expresses = MenuITS.allAssetManager.Infos[(int)AssetBundleType.express].GetComponent<ExpressInfo>().expressClass;
		for (int i = 0; i < expresses.Length; i++)
		{
			int id = i;
			AddButton(expresses[i].name, oridinaryExpressScroll, () => ButtonClicked(id));
		}
		ButtonClicked(0);
	}

	/// <summary>
	/// When the engine or the coach is missing, the bottom button offers the engine first.
	/// </summary>
	public void ButtonClicked(int index)
	{
		ExpressClass express = MenuITS.allAssetManager.Infos[(int)AssetBundleType.express].GetComponent<ExpressInfo>().expressClass[index];
		Highlight(index);
		Game.gameData.engine_id = express.engine_id;
		Game.gameData.coach_id = express.coach_id;
		Game.gameData.number_of_cars = express.num_of_coaches;
		AssetBundleClass engine = MenuITS.allAssetManager.GetAssetFromID(express.engine_id);
		NextButton("Next", index, Available(engine) ? MenuITS.allAssetManager.GetAssetFromID(express.coach_id) : engine);
	}
}
