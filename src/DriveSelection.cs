/*
 * Runs a two-button drive menu that shares the app's top bar. DrawScreen calls Init, which wires
 * the back button and both menu buttons, then shows the menu. The back button or Escape returns to
 * the main menu, button 0 opens express, and button 1 opens engine selection; each path calls
 * ClearScreen first to hide everything and drop its listeners.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 * Description: This script is used to handle and selct which drive menu is to be tunred on
 * 
 * **/
public class DriveSelection : MonoBehaviour
{

    public TopBar topBar;
    public Button[] btns = new Button[2];

    public void Init()
    {

        TopBarItems();

        for (int i = 0; i < 2; i++)
        {
            // Clearing first stops repeated Init calls from stacking duplicate handlers.
            btns[i].onClick.RemoveAllListeners();
            // Each pass gets its own copy, so the closures see 0 and 1; capturing i itself would
            // give both buttons 2.
            int tempsaver = i;
            btns[i].onClick.AddListener(() => { ButtonClicked(tempsaver); });
        }
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            BackButton();
    }

    public void BackButton()
    {
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
    }
    public void TopBarItems()
    {
        // ClearScreen uses topBar, so Init must run before it.
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);

        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();

        topBar.back.GetComponent<Button>().onClick.AddListener(() => {
            BackButton();
        });
    }

    public void DrawScreen()
    {
        Init();
        gameObject.SetActive(true);
    }

    public void ClearScreen()
    {
        topBar.gameObject.SetActive(false);
        gameObject.SetActive(false);

        for (int i = 0; i < 2; i++)
        {
            btns[i].onClick.RemoveAllListeners();
        }
          

        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void ButtonClicked(int index)
    {
        switch (index)
        {
            case 0:
                ClearScreen();
                MenuITS.uiManager.DrawMenu(MenuType.express);
                break;
            case 1:
                ClearScreen();
                MenuITS.uiManager.DrawMenu(MenuType.EngineSelectionMenu);
                break;
            // Any other index does nothing.
            default:
                break;
        }
    }
}
