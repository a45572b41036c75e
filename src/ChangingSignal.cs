/*
 * Recolours this signal model to match a SignalController's state, and subscribes to its
 * state-change event once that component exists.
 */
using UnityEngine;
using System.Collections;

public class ChangingSignal : MonoBehaviour {

	public GameObject signalitem;
	private SignalState current_state;

	IEnumerator Start() {
		while(signalitem.GetComponent<SignalController>() == null) {
			yield return null;
		}
		signalitem.GetComponent<SignalController>().signalStateChangedEvent += changeSignal;
	}

	void Update() {

	}

	/// <summary>
	/// Repeated states are ignored; otherwise the SignalRed renderer gets a single material taken
	/// from signal_mat by state number.
	/// </summary>
	public void changeSignal(SignalState _state) {
		if(_state != current_state) {
			current_state = _state;
			Material[] mats = transform.FindChild("SignalRed").GetComponent<Renderer>().materials;
			transform.FindChild("SignalRed").GetComponent<Renderer>().materials = new Material[] { mats[0] = Game.inputController.signal_mat[(int)_state] };
		}
	}

}
