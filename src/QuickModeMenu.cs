/*
 * Runs a quick-start screen where the player picks a time option and a weather option before a
 * game begins. DrawScreen calls Init, which takes over the shared top and bottom bars, then
 * reloads the saved time and weather, wires their buttons and highlights the saved ones. Each pick
 * is saved to PlayerPrefs at once. Begin copies both values into Game.gameData and switches to the
 * loading screen, and the A key jumps to the download manager for one route instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickModeMenu : MonoBehaviour
{
    public TopBar topBar;
    public BottomBar bottomBar;

    public int currentTier;
    public GameObject[] time_btns;
    public GameObject[] weather_btns;

    public int timeValue;
    public int weatherValue;

    /// <summary>
    /// Index into the route list that RouteDownload looks up.
    /// </summary>
    public int currentBtn;

    public void Init()
    {
        TopBarItems();
        BottomBarItems();        
        currentTier = 0;
        TimeWeatherInit();
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            BackButton();
        // The A key fixes the route index at 1 and leaves this screen for that route's download
        // manager.
        if (Input.GetKeyDown(KeyCode.A))
        {
            currentBtn = 1;
            RouteDownload();
        }
    }
    public void TopBarItems()
    {
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(delegate { BackButton(); });
    }

    public void BottomBarItems()
    {
        bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
        bottomBar.gameObject.SetActive(true);
        bottomBar.select.SetActive(true);
        bottomBar.bottomBarText.gameObject.SetActive(false);
        bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = "Begin";

        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.AddListener(delegate { BeginBtn(); });
    }
    public void BackButton()
    {
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen();
        // Returns to whichever menu was open before, not to a fixed one.
        MenuITS.uiManager.DrawMenu(MenuITS.uiManager.previousMenu);
    }
    public void BeginBtn()
    {
        // Both values were set by TimeWeatherInit on every Init, so they hold the saved picks even
        // if the player taps nothing.
        Game.gameData.time = timeValue;
        Game.gameData.weather = weatherValue;
        // Listeners are removed so the shared bottom bar and these buttons carry none of this
        // menu's handlers into the loading screen.
        bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
        for (int a = 0; a < time_btns.Length; a++)
            time_btns[a].GetComponent<Button>().onClick.RemoveAllListeners();
        for (int a = 0; a < weather_btns.Length; a++)
            weather_btns[a].GetComponent<Button>().onClick.RemoveAllListeners();
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.LoadingScreen);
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

    public void TimeWeatherInit()
    {
        // A missing key reads 0, which selects the first button.
        timeValue = PlayerPrefs.GetInt("gamedata_time");
        weatherValue = PlayerPrefs.GetInt("gamedata_weather");

        for (int a = 0; a < time_btns.Length; a++)
        {
            time_btns[a].GetComponent<Button>().onClick.RemoveAllListeners();
            var b = a;
            time_btns[a].GetComponent<Button>().onClick.AddListener(delegate { SelectTime(b); });
        }

        for (int a = 0; a < weather_btns.Length; a++)
        {
            weather_btns[a].GetComponent<Button>().onClick.RemoveAllListeners();
            var b = a;
            weather_btns[a].GetComponent<Button>().onClick.AddListener(delegate { SelectWeather(b); });
        }
        SelectTime(timeValue);
        SelectWeather(weatherValue);
    }

    public void SelectTime(int time)
    {
        timeValue = time;
        // Only the matching index gets the highlight colour; an out-of-range value leaves every
        // button white, but it is still stored.
        for (int a = 0; a < time_btns.Length; a++)
        {
            if (a != time)
            {
                time_btns[a].gameObject.transform.FindChild("text").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                time_btns[a].gameObject.transform.FindChild("text").GetComponent<Text>().color = new Color32(255, 214, 90, 255);
            }
        }
        PlayerPrefs.SetInt("gamedata_time", timeValue);
    }
    public void SelectWeather(int weather)
    {
        weatherValue = weather;
        for (int a = 0; a < weather_btns.Length; a++)
        {
            if (a != weather)
            {
                // Weather shows its selection by tinting the button image, while time tints the
                // child "text" label.
                weather_btns[a].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                weather_btns[a].GetComponent<Image>().color = new Color32(255, 214, 90, 255);
            }
        }
        PlayerPrefs.SetInt("gamedata_weather", weatherValue);
    }

    public void RouteDownload()
    {
        ClearScreen();
        MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
        // The route at currentBtn is taken from the asset manager's route info, and the installer
        // screen is told whether that bundle is already local.
        AssetBundleClass bundle_data = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>().routeClass[currentBtn].GetComponent<AssetBundleClass>();

        MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(currentBtn, MenuITS.assetBundleDownload.checkIfLocal(bundle_data), bundle_data);
    }
}
