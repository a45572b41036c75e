// Stand-in for the Android native plug-in's GoogleMobileAdBanner: a banner that never loads an ad, so
// neither event is raised, and showing, hiding and refreshing it do nothing.
using System;

public class GoogleMobileAdBanner {
	public event Action<GoogleMobileAdBanner> OnLoadedAction;
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;

	public void Show() {
	}

	public void Hide() {
	}

	public void Refresh() {
	}
}
