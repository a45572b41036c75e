using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Custom train, second step (MenuType.CompartmentSelectionMenu): the coach, from the coach
/// catalogue, and the number of cars. They are saved as "gamedata_coach" and "gamedata_noc" and go
/// to Game.gameData; Next leads to route selection, which then drives in custom mode.
/// </summary>
public class CoachSelectionMenu : SelectionMenu {

	public Transform coachButtonParent;
	public RectTransform coachButtonScroll;
	/// <summary>
	/// Carries the Slider for the number of cars and a "Text" child that shows it.
	/// </summary>
	public Transform carSelection;

	public override void Init()
	{
		backMenu = MenuType.EngineSelectionMenu;
		nextMenu = MenuType.routeSelection;
		TopBarItems();
		BottomBarItems("COACH SELECTION");
		CoachClass[] coaches = MenuITS.allAssetManager.Infos[(int)AssetBundleType.coach].GetComponent<CoachInfo>().coachClass;
		for (int i = 0; i < coaches.Length; i++)
		{
			int id = i;
			AddButton(coaches[i].nameValue, coachButtonParent, () => ButtonClicked(id));
		}
		// The saved count is set before the listener is added, as OptionsMenu does with its sliders.
		carSelection.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
		carSelection.GetComponent<Slider>().value = PlayerPrefs.GetInt("gamedata_noc");
		carSelection.GetComponent<Slider>().onValueChanged.AddListener(delegate { CarsChanged(); });
		CarsChanged();
		ButtonClicked(PlayerPrefs.GetInt("gamedata_coach"));
	}

	public void ButtonClicked(int index)
	{
		CoachClass coach = MenuITS.allAssetManager.Infos[(int)AssetBundleType.coach].GetComponent<CoachInfo>().coachClass[index];
		Highlight(index);
		PlayerPrefs.SetInt("gamedata_coach", index);
		Game.gameData.coach_id = coach.GetComponent<AssetBundleClass>().id;
		NextButton("Next", index, coach.GetComponent<AssetBundleClass>());
	}

	/// <summary>
	/// The count stays within TierData.min_cars to max_cars.
	/// </summary>
	public void CarsChanged()
	{
		int cars = Mathf.RoundToInt(Mathf.Clamp(carSelection.GetComponent<Slider>().value, MenuITS.tierData.min_cars, MenuITS.tierData.max_cars));
		PlayerPrefs.SetInt("gamedata_noc", cars);
		Game.gameData.number_of_cars = cars;
		carSelection.FindChild("Text").GetComponent<Text>().text = "" + cars;
	}
}
