/*
 * Runs an options screen whose section buttons each show one panel and store the chosen settings
 * in PlayerPrefs. DrawScreen calls Init, which wires the shared top bar back button, the section
 * buttons and each section's controls, then opens the gameplay section. ActivateScreen hides the
 * section panels, shows the chosen one and reloads its saved values into its controls. Gameplay
 * and graphics choices slide a selector through the MoveSelect coroutine, while audio sliders and
 * camera toggles write straight to PlayerPrefs. The coming soon and credits panels fill only when
 * a ComingSoonFeature added to this object raises its data event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    public TopBar topBar;
    public GameObject[] menus;
    public GameObject creditMenu;
    /// <summary>
    /// Section last opened through ActivateScreen.
    /// </summary>
    public OptionsMenuType currentOptionMenu;
    public GameObject Option_Bg;
    public GameObject Option_Icon;
    public GameObject Option_text;
    public Transform optionMenu;
    public bool Bg_Moving;
    /// <summary>
    /// Indexed by OptionsMenuType value; Init wires indices 0 to 7, which leaves main (8) without a
    /// button here.
    /// </summary>
    public Button[] main_btns = new Button[8];
    /// <summary>
    /// True for a section whose button gets no click listener; Init rebuilds the whole array on
    /// each call.
    /// </summary>
    public bool[] menu_lock = new bool[8];
    public Button csRefresh;

    public enum OptionsMenuType
    {
        gameplay,
        graphics,
        audio,
        camera,
        google_play,
        language,
        coming_soon,
        support,
        main
    }

    public GameObject advanced_btn3;

    /// <summary>
    /// For each gameplay row, advanced_btns1 stores choice 0 and advanced_btns2 stores choice 1,
    /// and advanced_btns_select is the selector that slides between them.
    /// </summary>
    public GameObject[] advanced_btns1 = new GameObject[7];
    public GameObject[] advanced_btns2 = new GameObject[7];
    public GameObject[] advanced_btns_select = new GameObject[7];
    /// <summary>
    /// True while MoveSelect slides that row's selector; a later slide for the same row waits until
    /// it clears.
    /// </summary>
    public bool[] advanced_is_selecting = new bool[7];
	public GameObject engine_volume;
	public GameObject master_volume;
	public Text engine_volume_value;
	public Text sound_volume_value;
    /// <summary>
    /// Graphics level buttons; the pressed index is saved under the "graphics" key.
    /// </summary>
    public GameObject[] graphicsObject = new GameObject[3];

    /// <summary>
    /// Indexed like CameraMenu; each toggle's state is saved as 1 or 0 under "camera" plus its
    /// index.
    /// </summary>
    public GameObject[] camera_toggles;
    public enum CameraMenu
    {
        driver,
        cabin,
        front,
        reverse,
        pantograph,
        orbit,
        birds_eye,
        signal,
        passenger,
    }

    public void Init()
    {
        Bg_Moving = true;
        TopBarItems();
        MenuITS.uiManager.bottomBar.SetActive(false);
        // Every entry is cleared on each call, so a repeated Init starts from all unlocked before
        // the two fixed locks are set.
        for (int a = 0; a < 8; a++)
            menu_lock[a] = false;

        // Google Play and language stay locked, so their buttons get no click listener and
        // ActivateScreen greys their label and icon instead.
        menu_lock[(int)OptionsMenuType.google_play] = true;
        menu_lock[(int)OptionsMenuType.language] = true;

        for (int a = 0; a < 8; a++)
        {
            // Copied per iteration so each listener keeps its own index instead of the shared loop
            // variable.
            var b = a;
            if (!menu_lock[a])
            {
                // Listeners are removed before adding because Init runs on every DrawScreen, and
                // handlers would otherwise stack up.
                main_btns[a].onClick.RemoveAllListeners();
                main_btns[a].onClick.AddListener(delegate { ActivateScreen((OptionsMenuType) b); });
            }
        }
        // The main menu is outside the range ActivateScreen hides, so it stays visible while
        // sections switch.
        menus[(int)OptionsMenuType.main].SetActive(true);
        // Each section's controls are wired here before DrawScreen opens the gameplay section.
        AdvancedMenuInit();
        GraphicsSelectionInit();
        SoundMenuInit();
        CameraMenuInit();
        SupportMenuInit();
    }

    public void Update()
    {
        // Escape does the same as the top bar back button.
        if (Input.GetKeyUp(KeyCode.Escape))
            BackButton();
    }

    public void TopBarItems()
    {
        topBar = MenuITS.uiManager.topBar.GetComponent<TopBar>();
        topBar.gameObject.SetActive(true);
        topBar.back.SetActive(true);
        topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        topBar.back.GetComponent<Button>().onClick.AddListener(delegate { BackButton(); });
    }

    public void BackButton()
    {
        // With the credits panel open, back returns to the support section instead of leaving the
        // options screen; ActivateScreen also hides the credits panel.
        if (creditMenu.activeInHierarchy)
            ActivateScreen(OptionsMenuType.support);
        else
        {
            ClearScreen();
            MenuITS.uiManager.DrawMenu(MenuType.mainMenu);
            // The top bar object is shared through MenuITS.uiManager, as QuickModeMenu also uses
            // it, so this menu's handler is removed on the way out.
            topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }

    public void DrawScreen()
    {
        // Init runs on every draw, so saved volumes and camera toggles are read again each time
        // the screen opens.
        Init();
        gameObject.SetActive(true);
        ActivateScreen(OptionsMenuType.gameplay);
    }

    public void ClearScreen()
    {
        topBar.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ActivateScreen(OptionsMenuType menu)
    {
        var a = (int) menu;
        currentOptionMenu = menu;
        // The loop stops two short of menus.Length; each visited section is hidden and its button
        // reset to the unselected colour before the chosen one is shown.
        for (int b = 0; b < menus.Length - 2; b++)
        {
            menus[b].SetActive(false);
            // A locked section keeps the same button colour, but its label and icon are looked up
            // by the child names "name" and "icon" plus the index.
            if (!menu_lock[b])
            {
                main_btns[b].GetComponent<Image>().color = new Color32(255, 214, 90, 255);
            }
            else
            {
                main_btns[b].GetComponent<Image>().color = new Color32(255, 214, 90, 255);
                Option_text.transform.FindChild("name" + b).GetComponent<Text>().color = new Color32(1, 1, 1, 50);
                Option_Icon.transform.FindChild("icon" + b).GetComponent<Image>().color = new Color32(1, 1, 1, 50);
            }
        }
        // Hidden here so that switching sections always leaves the credits panel.
        creditMenu.SetActive(false);
        menus[a].SetActive(true);
        // Only the chosen section's button gets this second tint, which marks it as selected.
        main_btns[a].GetComponent<Image>().color = new Color32(216, 204, 170, 255);

        // After the panel is shown, its controls are refreshed from PlayerPrefs. For gameplay,
        // each value is saved again and its slide restarted, which only snaps into place when the
        // selector is already there; a missing key reads 0, the first choice.
        if (menu == OptionsMenuType.gameplay)
        {
            for (int b = 0; b < 6; b++)
            {
                AdvancedSelectBtn(b, PlayerPrefs.GetInt("gameplay" + b));
            }
        }
        else if (menu == OptionsMenuType.graphics)
        {
            // The saved level is passed as both index and stop, so level 2 slides the selector to
            // its third stop.
            GraphicSelectionBtn(PlayerPrefs.GetInt("graphics"), PlayerPrefs.GetInt("graphics"));
        }
        else if (menu == OptionsMenuType.audio)
        {
            // Writes the current slider values back and refreshes their number labels;
            // SoundMenuInit already loaded the sliders.
            for (int b = 0; b < 2; b++)
            {
                SoundSelectBtn(b);
            }
        }
        else if (menu == OptionsMenuType.camera)
        {
            // Writes each toggle's current state back to PlayerPrefs.
            for (int b = 0; b < 9; b++)
            {
                CameraSelectBtn(b);
            }
        }
        else if (menu == OptionsMenuType.coming_soon)
            ComingSoonSelectBtn();
    }

    public void AdvancedMenuInit()
    {
        // Clearing the busy flags lets new slides start even when a coroutine was stopped
        // mid-slide, for example because this object was deactivated.
        for (int a = 0; a < 6; a++)
        {
            advanced_is_selecting[a] = false;
            var b = a;
            var c = a;
            advanced_btns1[b].GetComponent<Button>().onClick.RemoveAllListeners();
            advanced_btns1[b].GetComponent<Button>().onClick.AddListener(delegate { AdvancedSelectBtn(b, 0); });
            advanced_btns2[c].GetComponent<Button>().onClick.RemoveAllListeners();
            advanced_btns2[c].GetComponent<Button>().onClick.AddListener(delegate { AdvancedSelectBtn(c, 1); });
        }
    }

    public void AdvancedSelectBtn(int index, int toggle)
    {
        // The choice is saved before the slide begins, so it is stored even if the animation is
        // cut short.
        PlayerPrefs.SetInt("gameplay" + index, toggle);
        StartCoroutine(MoveSelect(index, toggle, false));
    }

    
    public bool graphicsElement;

    public GameObject graphics_btns_select;

    /// <summary>
    /// Moves the selector 1.5 units per frame toward the x stop for toggle and then sets it exactly
    /// on the stop. For example, going from 2.4 to toggle 1 steps 3.9, 5.4 and so on up to 12.9;
    /// the second loop steps back to 11.4, and the final line sets 12.4.
    /// </summary>
    public IEnumerator MoveSelect(int index, int toggle, bool graphics)
    {
        // A slide waits while the same selector is still sliding, so two quick taps never pull it
        // both ways at once and it stops where the last tap put it.
        while (graphics ? graphicsElement : advanced_is_selecting[index])
            yield return null;
        {
            float speed = 1.5f;
            float pos1 = 0f;
            float pos2 = 0f;
            float pos3 = 0f;

            RectTransform pos;
            // Graphics has one shared selector with three stops and one busy flag, while each
            // gameplay row has its own selector with two stops and its own flag.
            if (graphics == true)
            {
                pos = graphics_btns_select.GetComponent<RectTransform>();
                pos1 = -1.82f;
                pos2 = 7.66f;
                pos3 = 17.17f;
                graphicsElement = true;
            }
            else
            {
                pos = advanced_btns_select[index].GetComponent<RectTransform>();
                pos1 = 2.4f;
                pos2 = 12.4f; 
                advanced_is_selecting[index] = true;
            }

            // Stop 0 is the leftmost, so this only moves left; a selector already at or left of it
            // just snaps.
            if (toggle == 0)
            {
                while (pos.anchoredPosition.x > pos1)
                {
                    pos.anchoredPosition = new Vector2(pos.anchoredPosition.x - speed, pos.anchoredPosition.y);
                    yield return null;
                }
                pos.anchoredPosition = new Vector2(pos1, pos.anchoredPosition.y);
            }
            else if (toggle == 1)
            {
                while (pos.anchoredPosition.x < pos2)
                {
                    pos.anchoredPosition = new Vector2(pos.anchoredPosition.x + speed, pos.anchoredPosition.y);
                    yield return null;
                }
                while (pos.anchoredPosition.x > pos2)
                {
                    pos.anchoredPosition = new Vector2(pos.anchoredPosition.x - speed, pos.anchoredPosition.y);
                    yield return null;
                }
                pos.anchoredPosition = new Vector2(pos2, pos.anchoredPosition.y);
            }
            else if (toggle == 2)
            {
                while (pos.anchoredPosition.x < pos3)
                {
                    pos.anchoredPosition = new Vector2(pos.anchoredPosition.x + speed, pos.anchoredPosition.y);
                    yield return null;
                }
                pos.anchoredPosition = new Vector2(pos3, pos.anchoredPosition.y);
            }
            // The flag is cleared last, so a waiting slide starts from the final position.
            if (graphics == false)
                advanced_is_selecting[index] = false;
            else
                graphicsElement = false;
        }
        yield return null;
    }

    public void SoundMenuInit()
    {
    	// The saved volume is multiplied by 10 for the slider, so a stored 0.7 shows as 7;
    	// SoundSelectBtn divides by 10 when saving back.
    	engine_volume.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sound0")*10;
    	master_volume.GetComponent<Slider>().value = PlayerPrefs.GetFloat("sound1")*10;

        engine_volume.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
        engine_volume.GetComponent<Slider>().onValueChanged.AddListener(delegate{ SoundSelectBtn(0); });
        master_volume.GetComponent<Slider>().onValueChanged.RemoveAllListeners();
        master_volume.GetComponent<Slider>().onValueChanged.AddListener(delegate{ SoundSelectBtn(1); });
    }

    public void SoundSelectBtn(int index)
    {
    	if (index == 0)
    	{
            PlayerPrefs.SetFloat("sound" + index, engine_volume.GetComponent<Slider>().value/10);
            // The label shows the value truncated, so a slider at 7.8 reads "7".
            engine_volume_value.text = ""+(int)engine_volume.GetComponent<Slider>().value;
    	}
        else
        {
            PlayerPrefs.SetFloat("sound" + index, master_volume.GetComponent<Slider>().value/10);
            sound_volume_value.text = ""+(int)master_volume.GetComponent<Slider>().value;
        }
    }

    public void CameraMenuInit()
    {
        for (int a = 0; a < 9; a++)
        {
            // Only a stored 1 turns a toggle on; a missing key reads 0, so that camera starts off.
            if (PlayerPrefs.GetInt("camera"+a) == 1)
                camera_toggles[a].GetComponent<Toggle>().isOn = true;
            else
                camera_toggles[a].GetComponent<Toggle>().isOn = false;
        }

        // Listeners are added after the states are loaded, so setting isOn above does not save
        // through these new handlers.
        for (int a = 0; a < 9; a++)
        {
            var b = a;
            camera_toggles[b].GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
            camera_toggles[b].GetComponent<Toggle>().onValueChanged.AddListener(delegate{ CameraSelectBtn(b); });
        }
    }

    public void CameraSelectBtn(int index)
    {
        if (camera_toggles[index].GetComponent<Toggle>().isOn)
            PlayerPrefs.SetInt("camera" + index, 1);
        else
            PlayerPrefs.SetInt("camera" + index, 0);
    }

    public void ComingSooRefresh()
    {
        MenuITS.csd_global = null;
        ComingSoonSelectBtn();
    }
    
    public void ComingSoonSelectBtn()
    {
        // The container stays hidden until ComingSoonEventFired fills it and shows it again.
        cominSoon_container.SetActive(false);
        // A new ComingSoonFeature is attached for each request, with the handler on it even while
        // an earlier one still loads; the event handler removes a loader once data arrives.
        gameObject.AddComponent<ComingSoonFeature>().comingSoonDataEvent += ComingSoonEventFired;
        
    }
    public void CreditsButton()
    {
        creditMenu.SetActive(true);
        menus[(int)OptionsMenuType.support].SetActive(false);
        // The credits container stays hidden until CreditsEventFired fills it.
        credits_Container.SetActive(false);
        // Credits attach a loader of their own, like coming soon, with a different handler.
        gameObject.AddComponent<ComingSoonFeature>().comingSoonDataEvent += CreditsEventFired;
    }



    public Text comingSoon_title;
    public Text update_text;
    public Text features_text;
    public Text release_text;
    public Image ScrollImage;
    public Image ScrollBackground;
    public GameObject scrollBar;
    public GameObject credits_Container;
    public Text CreditsText;
    public Image CreditsScrollImage;
    public Image CreditsScrollBackground;
    public GameObject CreditsScrollBar;

    public GameObject cominSoon_container;

    public void ComingSoonEventFired(ComingSoonData _csd)
    {
        Debug.Log("ComingSoonEventFired");
        update_text.text = "" + _csd.version;
        features_text.text = _csd.feature;
        release_text.text = _csd.releasingDate;
        // The scroll content height is the text's preferred height times its x scale, so preferred
        // 800 at scale 0.5 gives 400. The scrollbar shows only when this is taller than the
        // visible background.
        ScrollImage.rectTransform.sizeDelta = new Vector2(ScrollImage.rectTransform.sizeDelta.x, features_text.preferredHeight * features_text.rectTransform.localScale.x);
        // Once the data is shown, the handler is detached and the loader component destroyed, so
        // the next request adds a fresh one.
        gameObject.GetComponent<ComingSoonFeature>().comingSoonDataEvent -= ComingSoonEventFired;
        if (ScrollImage.rectTransform.sizeDelta.y > ScrollBackground.rectTransform.sizeDelta.y)
            scrollBar.SetActive(true);
        else
            scrollBar.SetActive(false);
        Destroy(gameObject.GetComponent<ComingSoonFeature>());
        cominSoon_container.SetActive(true);
    }
    public void CreditsEventFired(ComingSoonData _csd)
    {
        Debug.Log("Credits Event Fired");
        CreditsText.text = "" + _csd.credits;
        // Sized by the same rule as the coming soon text, with its own scrollbar check.
        CreditsScrollImage.rectTransform.sizeDelta = new Vector2(CreditsScrollImage.rectTransform.sizeDelta.x, CreditsText.preferredHeight * CreditsText.rectTransform.localScale.x);
        gameObject.GetComponent<ComingSoonFeature>().comingSoonDataEvent -= CreditsEventFired;

        if (CreditsScrollImage.rectTransform.sizeDelta.y > CreditsScrollBackground.rectTransform.sizeDelta.y)
            CreditsScrollBar.SetActive(true);
        else
            CreditsScrollBar.SetActive(false);
        Destroy(gameObject.GetComponent<ComingSoonFeature>());
        credits_Container.SetActive(true);
    }

    public GameObject[] support_btns;
    public void SupportMenuInit()
    {
        creditMenu.SetActive(false);
        // SupportSelectBtn acts on a button's position in support_btns, not on SupportMenu values.
        for (int a = 0; a < 7; a++)
        {
            var b = a;
            support_btns[b].GetComponent<Button>().onClick.RemoveAllListeners();
            support_btns[b].GetComponent<Button>().onClick.AddListener(delegate { SupportSelectBtn(b); });
        }
    }

    public enum SupportMenu
    {
        report_an_issue,
        coming_soon,
        like,
        more_games,
        rate_it,
    }

    /// <summary>
    /// Index 4 opens the credits panel in place and 3 hands off to FeatureManager.SendEmail(2). The
    /// others open links, with 0 and 2 choosing theirs through AdScript lookups.
    /// </summary>
    public void SupportSelectBtn(int index)
    {
        if (index == 0)
            Application.OpenURL(AdScript.rateIt[AdScript.game]);
        else if (index == 1)
            Application.OpenURL("https://social.example/studio-page");
        else if (index == 2)
        {
            Debug.Log(""+AdScript.platform);
            Application.OpenURL(AdScript.moreGames[AdScript.platform]);
        }
        else if (index == 3)
            FeatureManager.SendEmail(2);
        else if (index == 4)
        {
            Debug.Log(index);
            CreditsButton();
        }
        else if (index == 5)
            Application.OpenURL("https://store.example/apps/testing/train-sim");
        else if (index == 6)
            Application.OpenURL("https://social.example/groups/community");
    }

    /// <summary>
    /// Resets the graphics busy flag; every button passes its own index as both the saved level and
    /// the selector stop.
    /// </summary>
    public void GraphicsSelectionInit()
    {
        for (int a = 0; a < 3; a++)
        {
            graphicsElement = false;
            var k = a;
            if (a == 2)
            {
                graphicsObject[k].GetComponent<Button>().onClick.RemoveAllListeners();
                graphicsObject[k].GetComponent<Button>().onClick.AddListener(delegate { GraphicSelectionBtn(k,k); });
            }
            else 
            {
                graphicsObject[k].GetComponent<Button>().onClick.RemoveAllListeners();
                graphicsObject[k].GetComponent<Button>().onClick.AddListener(delegate { GraphicSelectionBtn(k,k); });
            }
        }
    }

    public void GraphicSelectionBtn(int index, int toggle)
    {
        // The level is saved before the slide starts, like the gameplay choices.
        PlayerPrefs.SetInt("graphics", index);
        StartCoroutine(MoveSelect(index, toggle, true));
    }
}
