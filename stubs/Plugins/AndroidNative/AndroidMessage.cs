// Stand-in for the Android native plug-in's AndroidMessage: the message box the player would see is one
// log line.
using UnityEngine;

public class AndroidMessage {
	public static void Create(string title, string message) {
		Debug.Log("Message: " + title + ": " + message);
	}
}
