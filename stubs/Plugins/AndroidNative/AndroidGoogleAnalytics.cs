// Stand-in for the Android native plug-in's AndroidGoogleAnalytics: each call is one log line, nothing is
// sent.
using UnityEngine;

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics> {
	public void StartTracking() {
		Debug.Log("Analytics: start tracking");
	}

	public void SendView(string view) {
		Debug.Log("Analytics: view " + view);
	}
}
