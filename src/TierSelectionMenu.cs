/*
 * Shows three tier buttons with the shared top and bottom bars; DrawScreen runs Init, which
 * rewires the back button and every tier button before showing the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierSelectionMenu : MonoBehaviour {

	public enum ButtonType
	{
		tier1, tier2, tier3
	}	
	
	public TopBar topBar;
	public BottomBar bottomBar;

	public Button[] btns = new Button[3];
	
	public void Init()
	{
		TopBarItems ();
		BottomBarItems ();

		for(int i=0; i<btns.Length; i++)
		{
			// Each listener gets its own copy of the index, and old listeners are removed first so
			// repeated draws do not stack them.
			int ibtn = i;

			btns[i].onClick.RemoveAllListeners();
			btns[i].onClick.AddListener(delegate {
				ButtonClicked(ibtn);
				}
			); 
		}
	}
	public void TopBarItems()
	{
		topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
		topBar.gameObject.SetActive(true);
		topBar.back.SetActive(true);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.back.GetComponent<Button>().onClick.AddListener(delegate() {
			BackButton();
		});
	}
	
	public void BottomBarItems()
	{
		bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
		bottomBar.gameObject.SetActive(true);
		bottomBar.select.SetActive(false);
	}
	
	public void DrawScreen() 
	{
		Init();
		gameObject.SetActive(true);
	}
	
	public void ClearScreen() 
	{
		topBar.gameObject.SetActive(false);
		bottomBar.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
	
	public void BackButton()
	{
		ClearScreen();	
		MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
	}
	
	/// <summary>
	/// Every tier index only logs itself and closes the screen with both bars; any other index does
	/// nothing.
	/// </summary>
	public void ButtonClicked( int index)
	{
		Debug.Log ("index\t" + index);
		switch (index) {

		case 0:
			ClearScreen();
			break;

		case 1:
			ClearScreen();
			break;

		case 2:
			ClearScreen();
			break;
			
		default:
			break;
		}
	}
	
}
