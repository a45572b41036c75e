using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen. Its buttons, in btns order: drive, career, options, store. StoreCountImage and
/// storecount are the store's update badge, which MenuInstantiator sets.
/// </summary>
public class MainMenu : MonoBehaviour {

	public Transform ms0bg;
	public Image StoreCountImage;
	public Text storecount;
	public Button[] btns = new Button[4];

	public void Init()
	{
		for (int i = 0; i < btns.Length; i++)
		{
			btns[i].onClick.RemoveAllListeners();
			// A per-iteration copy so each listener receives its own button index.
			int ibtn = i;
			btns[i].onClick.AddListener(delegate { ButtonClicked(ibtn); });
		}
	}

	public void DrawScreen()
	{
		Init();
		gameObject.SetActive(true);
	}

	public void ClearScreen()
	{
		for (int i = 0; i < btns.Length; i++)
			btns[i].onClick.RemoveAllListeners();
		gameObject.SetActive(false);
	}

	public void ButtonClicked(int index)
	{
		ClearScreen();
		switch (index) {
		case 0:
			MenuITS.uiManager.DrawMenu(MenuType.driveSelection);
			break;
		case 1:
			MenuITS.uiManager.DrawMenu(MenuType.careerSelection);
			break;
		case 2:
			MenuITS.uiManager.DrawMenu(MenuType.options);
			break;
		case 3:
			// The store builds its home page, and clears the badge, only when entered from none.
			MenuITS.uiManager.currentMenu = MenuType.none;
			MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
			break;
		}
	}
}
