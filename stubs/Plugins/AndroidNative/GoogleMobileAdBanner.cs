// Stand-in for the Android native plug-in's GoogleMobileAdBanner: a banner that never loads an ad, so
// neither event is raised; it records whether it was asked to show and how often to refresh.
using System;

public class GoogleMobileAdBanner {
	public event Action<GoogleMobileAdBanner> OnLoadedAction;
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;

	public bool shown;
	public int refreshes;

	public void Show() {
		shown = true;
	}

	public void Hide() {
		shown = false;
	}

	public void Refresh() {
		refreshes++;
	}
}
