/*
 * Holds a signal's colour for the TrackItem on the same object. Start sets Red and starts a
 * coroutine that re-broadcasts the current state to signalStateChangedEvent every 1.5 to 3.2
 * seconds. The state setter only logs, so changes go through changeSignalState or actualState.
 * crossedSignal turns the signal Red once no subscribers remain on the track item.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SignalController : MonoBehaviour {
	public delegate void SingalStateChangedDelegate(SignalState _state);
	public event SingalStateChangedDelegate signalStateChangedEvent;
	
	public SignalState actualState;
	public bool isLog;
	public Direction direction;
	public TrackItem track_item;
	public List<string> trains = new List<string>();

	public SignalState state{
		get{
			return this.actualState;
		}set{
			Debug.Log("CANT SET SIGNAL THIS WAY");
		}
	}

	void Start () {
		track_item = GetComponent<TrackItem>();
		changeSignalState(SignalState.Red);

		StartCoroutine(changeState());
	}

	void Update () {

	}

	private IEnumerator checkIfActive(){
		while(true){
			yield return new WaitForSeconds(3.0f);
			if(track_item.getSubscribedNumber() == 0){
				changeSignalState(SignalState.Red);
			}
		}
	}
	

	public void crossedSignal(TrackItem train){
		if(track_item.subscribed.Count == 0 ){
			changeSignalState(SignalState.Red);

		}


	}

	public void changeSignalState(SignalState _state, string _name = ""){
        // A name is recorded only when isLog is set and the name is non-empty; repeats are kept,
        // so trains grows by one per logged call.
        if(isLog){ if(_name != ""){ trains.Add(_name); }}
		actualState = _state;
	}

	private IEnumerator changeState(){

		while(true){
			yield return null;
			if(signalStateChangedEvent != null){
				signalStateChangedEvent(actualState);
			}
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 3.2f));
		}	
	}

	void OnDestroy(){
		StopCoroutine(changeState());
	}

}
