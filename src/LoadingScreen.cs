using UnityEngine;

/// <summary>
/// Shown while the drive loads. It is kept through the load as Game.loadingScreenMenu; the drive
/// scene puts it under its canvas and the report screen destroys it.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	/// <summary>
	/// Tier 0 is the built-in route's scene; every other route is built from its bundle in
	/// TrackSet_Server.
	/// </summary>
	public void DrawScreen()
	{
		Game.loadingScreenMenu = gameObject;
		gameObject.SetActive(true);
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		MenuITS.assetBundleDownload.removeFromMemory();
		Application.LoadLevel(Game.gameData.tier == (int)Tier.Tier1 ? "Trackset0" : "TrackSet_Server");
	}
}
