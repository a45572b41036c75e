using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The message ticker on MessageMenu. messageQueue(id) queues kind[id].phrase as it reads at that
/// moment, and the ticker shows the queued phrases one after another, each for three seconds.
/// </summary>
public class MessageSystem : MonoBehaviour {
	[Serializable]
	public class Kind {
		public string phrase;
	}

	// Indexed by message id; 5 and 6 get the station name added by PlayerTrainManager.
	public Kind[] kind = Array.ConvertAll(new string[] {
		"",
		"YELLOW SIGNAL PASSED: DRIVE WITH CAUTION",
		"RED SIGNAL PASSED",
		"GREEN SIGNAL PASSED",
		"",
		"REACHED",
		"APPROACHING STATION",
		"",
		"STATION MISSED",
		"RED SIGNAL: WAIT FOR A CLEAR PATH",
		"OVER THE SPEED LIMIT",
		"STATION MISSED: RUN OVER",
		"EMERGENCY BRAKE",
		"BUFFER STOP HIT: RUN OVER",
		"", "", "", "", "", "", "", "",
		"JOURNEY COMPLETE",
		"DOORS OPEN: PASSENGERS BOARDING",
		"PASSENGERS ON BOARD: PATH CLEAR",
		"NO PATH YET: WAIT FOR THE SIGNAL",
		"",
		"JUNCTION AHEAD: SLOW DOWN",
		"DOORS OPEN: LOADING GOODS",
		"JUNCTION AHEAD",
		"GOODS LOADED: PATH CLEAR",
		"RED SIGNAL PASSED: RUN OVER",
		"BUFFER STOP REACHED"
	}, phrase => new Kind { phrase = phrase });
	public Text messageText;
	private Queue<string> messages = new Queue<string>();

	public void init() {
		messages.Clear();
		messageText.gameObject.SetActive(false);
		StartCoroutine(Ticker());
	}

	public void messageQueue(int id) {
		messages.Enqueue(kind[id].phrase);
	}

	IEnumerator Ticker() {
		while (true) {
			if (messages.Count > 0) {
				messageText.text = messages.Dequeue();
				messageText.gameObject.SetActive(true);
				yield return new WaitForSeconds(3f);
				messageText.gameObject.SetActive(false);
			}
			yield return null;
		}
	}
}
