// Stand-in for the Android native plug-in's AndroidToast: the toast the player would see is one log line.
using UnityEngine;

public class AndroidToast {
	public static void ShowToastNotification(string text, int duration = 0) {
		Debug.Log("Toast: " + text);
	}
}
