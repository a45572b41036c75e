/*
 * Runs the asset detail screen. AssetsInstall_Screen fills the labels from an asset bundle and
 * sets up the Install, Update and Delete buttons depending on whether the asset is built in,
 * stored locally or flagged for update. Installing subscribes OnDownloadComplete, starts the
 * download and runs a coroutine that copies the download progress into the bar each frame.
 * OnDownloadComplete unsubscribes, stops that coroutine and resets the buttons for success or
 * failure. A PlayerPrefs value of 1 under "AssetState" plus the asset id marks a pending update.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssetInstaller : MonoBehaviour
{
	public TopBar topBar;

	public BottomBar bottomBar;

	public GameObject AssetDetails;

	public Text Asset_name;

	public Image Asset_Image;

	public Text Asset_Category_name;

	public GameObject ProgressBar_Parent;

	public Image ProgressBar;

	public Text Asset_Size;

	public Text ProgressBar_percenteges;

	public Text Download_Count;

	public Text TotalSize;

	public Image Category;

	public GameObject Installed;

	public Button Install;

	public Button Delete;

	public Button Update_Assets;

	public Text Description;

	public AssetBundleClass Current_InstallAsset;

	/// <summary>
	/// Divisors for shortening download counts. They are indexed by a per-asset PlayerPrefs range
	/// value and paired by index with downloadrangeText.
	/// </summary>
	public int[] downloadrange = new int[2] { 1000, 1000000 };

	public string[] downloadrangeText = new string[2] { "K", "M" };

	/// <summary>
	/// Indexed by the integer value of AssetBundleType in AssetsInstall_Screen, so its order must
	/// follow that enum.
	/// </summary>
	public Sprite[] categorySymbols;

	/// <summary>
	/// Static, so the gate is shared by every installer instance; Install_Asset, Update_Asset and
	/// delete all skip work while it is Downloading.
	/// </summary>
	public static AssetDownloadState downloadstate;

	public AssetBundleClass assets;

	public string AssetName;

	public string AssetDescription;

	public int percentage;

	public float processValue;

	public GameObject installing;

	/// <summary>
	/// Handle of the running Progressbar coroutine, kept so that OnDownloadComplete can stop it.
	/// </summary>
	private Coroutine progress;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Rebuilds the screen for one asset. is_Local selects the installed layout, and CurrentAsset
	/// is not read here.
	/// </summary>
	public void AssetsInstall_Screen(int CurrentAsset, bool is_Local, AssetBundleClass Assets)
	{
		assets = Assets;
		MenuITS.uiManager.currentMenu = MenuType.downloadmanagerdetails;
		MenuITS.uiManager.StoreManager.ClearScreen();
		// The same buttons are reused for every asset, so old delegates are removed first;
		// otherwise they would fire for the previous asset.
		Install.onClick.RemoveAllListeners();
		Update_Assets.onClick.RemoveAllListeners();
		Delete.onClick.RemoveAllListeners();
		AssetDetails.SetActive(true);
		ProgressBar_Parent.SetActive(false);
		Delete.gameObject.SetActive(true);
		Install.gameObject.SetActive(true);
		Update_Assets.gameObject.SetActive(true);
		// Fills AssetName and AssetDescription, which the labels below read.
		AssetClass(Assets);
		if (Assets.assetType == AssetBundleType.engine)
		{
			Asset_name.text = string.Empty + AssetName.ToString().ToUpper();
		}
		else
		{
			Asset_name.text = string.Empty + AssetName;
		}
		Description.text = AssetDescription;
		Asset_Image.sprite = Assets.ThumbnailImage;
		TotalSize.text = string.Empty + Assets.file_size + " MB";
		Category.sprite = categorySymbols[(int)Assets.assetType];
		Asset_Category_name.text = string.Empty + Assets.assetType.ToString().ToUpper();
		Download_Count.text = string.Empty + 0;
		if (Assets.downloadState == DownloadState.built_in)
		{
			Download_Count.text = "--";
		}
		else
		{
			// GetDownloadCount unsubscribes itself once a count arrives, so each subscription made
			// here is released by that reply.
			MenuITS.allAssetManager.DownloadCountEvent += GetDownloadCount;
			StartCoroutine(MenuITS.allAssetManager.GetDownloads(assets.id));
		}
		if (Assets.downloadState != DownloadState.built_in)
		{
			if (is_Local)
			{
				Install.gameObject.SetActive(false);
				Delete.onClick.AddListener(delegate
				{
					delete(assets);
				});
				// A value of 1 means an update is pending, so Update is shown in place of the
				// Installed badge.
				if (PlayerPrefs.GetInt("AssetState" + Assets.id) != 1)
				{
					Installed.SetActive(true);
					Update_Assets.gameObject.SetActive(false);
				}
				else
				{
					Update_Assets.gameObject.SetActive(true);
					Update_Assets.onClick.AddListener(delegate
					{
						Update_Asset(assets);
					});
					Installed.SetActive(false);
				}
			}
			else
			{
				Install.onClick.AddListener(delegate
				{
					Install_Asset(assets);
				});
				Delete.gameObject.SetActive(false);
				Installed.SetActive(false);
				Update_Assets.gameObject.SetActive(false);
			}
		}
		else
		{
			// Built-in assets cannot be installed, updated or deleted, so only the badge is shown.
			Installed.SetActive(true);
			Delete.gameObject.SetActive(false);
			Install.gameObject.SetActive(false);
			Update_Assets.gameObject.SetActive(false);
		}
	}

	public void Install_Asset(AssetBundleClass Assets)
	{
		// The gate is set before the download starts, so a second call during the transfer does
		// nothing.
		if (downloadstate != AssetDownloadState.Downloading)
		{
			downloadstate = AssetDownloadState.Downloading;
			Current_InstallAsset = Assets;
			Install.gameObject.SetActive(false);
			ProgressBar_Parent.SetActive(true);
			Asset_Size.text = "0 MB/" + Assets.file_size + " MB";
			ProgressBar.fillAmount = 0f;
			ProgressBar_percenteges.text = string.Empty + 0 + "%";
			MenuITS.assetBundleDownload.downloadResultEvent += OnDownloadComplete;
			MenuITS.assetBundleDownload.downloadAsset(Assets, BundleType.Temporary);
			progress = StartCoroutine(Progressbar(assets));
		}
	}

	/// <summary>
	/// Reads DownloadInstance's static percentage and progressvalue each frame and passes them to
	/// the overload that draws the bar.
	/// </summary>
	private System.Collections.IEnumerator Progressbar(AssetBundleClass Assets)
	{
		percentage = 0;
		processValue = 0f;
		// Stops at 99 rather than 100 so the bar swaps to the installing indicator once the
		// transfer is nearly done; the download's result stops it in any case.
		while (percentage < 99)
		{
			percentage = (int)DownloadInstance.percentage;
			processValue = DownloadInstance.progressvalue;
			Progressbar(percentage, processValue, Assets);
			yield return null;
		}
		ProgressBar_Parent.SetActive(false);
		installing.SetActive(true);
	}

	public void Update_Asset(AssetBundleClass Assets)
	{
		// Update is a delete followed by a reinstall. delete must run first, because Install_Asset
		// closes the gate that delete also checks.
		if (downloadstate != AssetDownloadState.Downloading)
		{
			Update_Assets.gameObject.SetActive(false);
			delete(Assets);
			Install_Asset(Assets);
		}
	}

	/// <summary>
	/// The button listeners are cleared on entry. Each branch therefore re-adds the one it needs:
	/// Install after a successful delete, or Delete again if removing the local data failed.
	/// </summary>
	public void delete(AssetBundleClass Assets)
	{
		if (downloadstate != AssetDownloadState.Downloading)
		{
			Delete.onClick.RemoveAllListeners();
			if (MenuITS.assetBundleDownload.deleteLocalData(Assets))
			{
				MenuITS.assetBundleDownload.removeFromMemory();
				Installed.SetActive(false);
				Delete.gameObject.SetActive(false);
				Install.gameObject.SetActive(true);
				// Deleting an asset that had a pending update also hides Update and clears the
				// flag.
				if (PlayerPrefs.GetInt("AssetState" + Assets.id) == 1)
				{
					Update_Assets.gameObject.SetActive(false);
					Update_Assets.onClick.RemoveAllListeners();
					PlayerPrefs.SetInt("AssetState" + Assets.id, 0);
				}
				Install.onClick.AddListener(delegate
				{
					Install_Asset(Assets);
				});
			}
			else
			{
				Installed.SetActive(true);
				Delete.gameObject.SetActive(true);
				Install.gameObject.SetActive(false);
				Delete.onClick.AddListener(delegate
				{
					delete(Assets);
				});
			}
		}
	}

	/// <summary>
	/// Handles both outcomes of a download and reopens the gate. It unsubscribes first, so the
	/// handler runs once per install.
	/// </summary>
	public void OnDownloadComplete(DownloadResultDataNew _drdn)
	{
		MenuITS.assetBundleDownload.downloadResultEvent -= OnDownloadComplete;
		StopCoroutine(progress);
		if (_drdn.success)
		{
			downloadstate = AssetDownloadState.Not_downloading;
			// Marks the in-memory asset as downloaded, and below calls SetDownloads with its id.
			Current_InstallAsset.downloadState = DownloadState.fully_downloaded;
			Installed.SetActive(true);
			Install.gameObject.SetActive(false);
			Delete.gameObject.SetActive(true);
			Delete.onClick.AddListener(delegate
			{
				delete(Current_InstallAsset);
			});
			Install.onClick.RemoveAllListeners();
			Update_Assets.onClick.RemoveAllListeners();
			StartCoroutine(MenuITS.allAssetManager.SetDownloads(Current_InstallAsset.id));
			// A successful install also settles a pending update, so the flag is reset to 0.
			if (PlayerPrefs.GetInt("AssetState" + Current_InstallAsset.id) == 1)
			{
				PlayerPrefs.SetInt("AssetState" + Current_InstallAsset.id, 0);
			}
		}
		else
		{
			// On failure the pending update state is dropped and Install is offered again.
			downloadstate = AssetDownloadState.Not_downloading;
			if (PlayerPrefs.GetInt("AssetState" + Current_InstallAsset.id) == 1)
			{
				Update_Assets.onClick.RemoveAllListeners();
				Update_Assets.gameObject.SetActive(false);
				PlayerPrefs.SetInt("AssetState" + Current_InstallAsset.id, 0);
			}
			Install.onClick.RemoveAllListeners();
			Install.onClick.AddListener(delegate
			{
				Install_Asset(assets);
			});
			Install.gameObject.SetActive(true);
		}
		// Runs for both outcomes: the progress bar, the installing indicator and Update are
		// hidden.
		ProgressBar_Parent.SetActive(false);
		Update_Assets.gameObject.SetActive(false);
		installing.SetActive(false);
	}

	/// <summary>
	/// Called by the coroutine each frame. percentage only sets the text, while fraction drives
	/// both the fill and the size label.
	/// </summary>
	public void Progressbar(int percentage, float fraction, AssetBundleClass Assets)
	{
		ProgressBar_percenteges.text = string.Empty + percentage + "%";
		// fraction is 0–1; e.g. 0.25 of 40 MB shows "10 MB /40 MB".
		Asset_Size.text = string.Empty + System.Math.Round(fraction * Assets.file_size, 2) + " MB /" + Assets.file_size + " MB";
		ProgressBar.fillAmount = fraction;
	}

	/// <summary>
	/// Handler for DownloadCountEvent. The id selects the per-asset DownloadRange key.
	/// </summary>
	public void GetDownloadCount(int id, int count)
	{
		// Integer division; bumps the stored range index when the count is at least 1000 units of
		// the current divisor, e.g. 1,000,000 / 1000 = 1000 moves from K to M. The index is
		// never lowered and goes out of range past the last entry.
		if (count / downloadrange[PlayerPrefs.GetInt("DownloadRange" + id)] >= 1000)
		{
			PlayerPrefs.SetInt("DownloadRange" + id, PlayerPrefs.GetInt("DownloadRange" + id) + 1);
		}
		// Counts below 1000 are shown in full, for example 950 shows as "950".
		if (count >= 1000)
		{
			// With index 0 a count of 1500 gives 1500 / 1000 = 1, shown as "1K".
			Download_Count.text = string.Empty + count / downloadrange[PlayerPrefs.GetInt("DownloadRange" + id)] + downloadrangeText[PlayerPrefs.GetInt("DownloadRange" + id)];
		}
		else
		{
			Download_Count.text = string.Empty + count;
		}
		MenuITS.allAssetManager.DownloadCountEvent -= GetDownloadCount;
	}

	/// <summary>
	/// Reads the name and description from the component that matches the asset type; for any other
	/// type both stay null.
	/// </summary>
	public void AssetClass(AssetBundleClass assets)
	{
		AssetName = null;
		AssetDescription = null;
		if (assets.assetType == AssetBundleType.engine)
		{
			AssetName = assets.GetComponent<EngineClass>().nameValue;
			AssetDescription = assets.GetComponent<EngineClass>().description;
		}
		else if (assets.assetType == AssetBundleType.coach)
		{
			AssetName = assets.GetComponent<CoachClass>().nameValue;
			AssetDescription = assets.GetComponent<CoachClass>().description;
		}
		else if (assets.assetType == AssetBundleType.chapter)
		{
			AssetName = assets.GetComponent<ChapterClass>().chapter_name;
			AssetDescription = assets.GetComponent<ChapterClass>().description;
		}
		else if (assets.assetType == AssetBundleType.sound)
		{
			AssetName = assets.GetComponent<SoundClass>().name;
			AssetDescription = assets.GetComponent<SoundClass>().description;
		}
		else if (assets.assetType == AssetBundleType.route)
		{
			AssetName = assets.GetComponent<RouteClass>().name;
			AssetDescription = assets.GetComponent<RouteClass>().description;
		}
	}
}
