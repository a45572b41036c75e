using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// What the list screens share (engines, coaches, expresses, chapters, levels, downloads): the two
/// bars, back to a fixed screen, one button per entry cloned from Sample_Button, and a bottom button
/// that goes on when the chosen asset can be used, else opens its page in the store.
/// </summary>
public abstract class SelectionMenu : MonoBehaviour {

	public TopBar topBar;
	public BottomBar bottomBar;
	public Button Sample_Button;
	public List<Button> buttons = new List<Button>();

	// Set by each screen's Init.
	protected MenuType backMenu;
	protected MenuType nextMenu;

	public abstract void Init();

	public void Update()
	{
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

	/// <summary>
	/// The bottom button stays hidden until NextButton binds it to a choice.
	/// </summary>
	public void BottomBarItems(string title)
	{
		bottomBar = MenuITS.uiManager.bottomBar.GetComponent<BottomBar>();
		bottomBar.gameObject.SetActive(true);
		bottomBar.select.SetActive(false);
		bottomBar.bottomBarText.gameObject.SetActive(true);
		bottomBar.bottomBarText.text = title;
	}

	public void DrawScreen()
	{
		Init();
		gameObject.SetActive(true);
	}

	public void ClearScreen()
	{
		for (int i = 0; i < buttons.Count; i++)
			Destroy(buttons[i].gameObject);
		buttons.Clear();
		topBar.back.GetComponent<Button>().onClick.RemoveAllListeners();
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		topBar.gameObject.SetActive(false);
		bottomBar.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void BackButton()
	{
		ClearScreen();
		MenuITS.uiManager.DrawMenu(backMenu);
	}

	/// <summary>
	/// Clones Sample_Button under parent, named by its place in the list, with its "Text" child set
	/// to label.
	/// </summary>
	public void AddButton(string label, Transform parent, UnityAction action)
	{
		Button btn = (Button)Instantiate(Sample_Button);
		btn.name = "Button" + buttons.Count;
		btn.transform.FindChild("Text").GetComponent<Text>().text = label;
		btn.transform.parent = parent;
		btn.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		btn.onClick.AddListener(action);
		buttons.Add(btn);
	}

	public void Highlight(int index)
	{
		for (int i = 0; i < buttons.Count; i++)
			buttons[i].GetComponent<Image>().color = i == index ? new Color32(255, 214, 90, 255) : new Color32(255, 255, 255, 255);
	}

	/// <summary>
	/// The test Game makes before it loads an asset: shipped with the build, or its bundle on disk.
	/// </summary>
	public bool Available(AssetBundleClass asset)
	{
		return asset.downloadState == DownloadState.built_in || MenuITS.assetBundleDownload.checkIfLocal(asset);
	}

	/// <summary>
	/// Binds the bottom button to SelectBtn when the asset can be used, else to Download.
	/// </summary>
	public void NextButton(string label, int index, AssetBundleClass asset)
	{
		bool available = Available(asset);
		bottomBar.select.SetActive(true);
		bottomBar.select.transform.FindChild("label").GetComponent<Text>().text = available ? label : "Download";
		bottomBar.select.GetComponent<Button>().onClick.RemoveAllListeners();
		if (available)
			bottomBar.select.GetComponent<Button>().onClick.AddListener(delegate { SelectBtn(); });
		else
			bottomBar.select.GetComponent<Button>().onClick.AddListener(delegate { Download(index, asset); });
	}

	public virtual void SelectBtn()
	{
		ClearScreen();
		MenuITS.uiManager.DrawMenu(nextMenu);
	}

	/// <summary>
	/// Opens the asset's store page as RouteSelectionMenu.DownloadBtn does; the store's back draws
	/// this screen again.
	/// </summary>
	public void Download(int index, AssetBundleClass asset)
	{
		ClearScreen();
		MenuITS.uiManager.DrawMenu(MenuType.downloadManager);
		MenuITS.uiManager.AssetInstaller.AssetsInstall_Screen(index, MenuITS.assetBundleDownload.checkIfLocal(asset), asset);
	}
}
