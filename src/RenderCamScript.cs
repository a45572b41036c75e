/*
 * Drives a second camera that, while the player's train stands still waiting behind other trains,
 * flies a shared marker (Game.RenderCamTarget) to the last train in that waiting chain and shows
 * it from above or from on board. Start waits until Game.player and Game.inputController exist,
 * sets up the camera, wires the button, parks the marker on this object and starts a two-second
 * polling loop. The loop decides the target and calls SetTarget, which shows the view through
 * RenderCamDraw and frames it through RenderCamRefresh. currentTarget, dependantTrainsList and
 * view_state are shared by all of these.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RenderCamScript : MonoBehaviour{

	/// <summary>
	/// When true, the polling loop re-aims at the end of the chain even if that train is already
	/// the current target. It is cleared after each re-aim and each view switch.
	/// </summary>
	private bool is_render_view = false;
	public RenderCamView view_state;
	public RenderCamView previous_state;
	public bool isRenderCamActive = false;
	public GameObject RenderCamButton;
	public Button RenderCam_Btn;
	private Ray r;
	private RaycastHit hitinfo;
	private bool isRunning;

	public GameObject rendercam;
	GameObject previousTarget;
	GameObject currentTarget;
	List<GameObject> dependantTrainsList = new List<GameObject>();

	/// <summary>
	/// Start is a coroutine so it can wait for the game's player and input controller before
	/// touching them.
	/// </summary>
	IEnumerator Start (){
		isRunning = false;
		RenderCamButton.SetActive (false);

		rendercam.GetComponent<Camera> ().enabled = false;
		isRenderCamActive = false;
		previousTarget = null;
		currentTarget = null;
		while (Game.player == null) { yield return null; }
		while (Game.inputController == null) { yield return null; }
		/* Expensive Initializations */
		yield return null;
		yield return null;
		RenderCamInit ();

		isRunning = true;

		RenderCam_Btn.onClick.AddListener(() =>{
			Rendercam_btns();
		}); 
			// currentTarget is still null here, so SetTarget takes its first branch. It parks the
			// marker on this object, deactivates the camera and restores the player's speed
			// handling.
			StartCoroutine (SetTarget (this.gameObject, false));
			StartCoroutine (RenderCamCoroutine ());
	}

	public void RenderCamInit(){
		rendercam.GetComponent<Camera> ().fieldOfView = 76.5f;

		rendercam.transform.FindChild ("renderBottom").transform.localPosition = new Vector3 (0, -0.713f, 0.91f);
		rendercam.transform.FindChild ("renderTop").transform.localPosition = new Vector3 (0, 0.564f, 0.909f);
	}

	void Update(){
		try {
			if(isRunning && Game.RenderTrainCamParent != null && rendercam.activeInHierarchy) {
				// Keeps the watched AI train's sound switched on every frame, but never for the
				// player's own train.
				if (currentTarget != null && currentTarget != Game.player && currentTarget.GetComponent<AITrainManager> ()) {
					currentTarget.GetComponent<AITrainManager> ().soundActive = true;
				}

				if (Input.GetMouseButtonDown (0)) {
					r = rendercam.GetComponent<Camera> ().ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (r, out hitinfo)) {
						if (hitinfo.collider.gameObject == GameObject.Find ("RenderCamSwitch")) {
							RenderCamButtonSwitch ();
						}
						// Minimizing disables only the Camera component and leaves the object
						// active, so the polling loop still counts it as shown. The restore button
						// calls Rendercam_btns.
						if (hitinfo.collider.gameObject == GameObject.Find ("minimize")) {
							rendercam.GetComponent<Camera> ().enabled = false;
							RenderCamButton.SetActive (true);
						}
					}
				}
			}
		} catch (System.Exception e){
			Debug.Log (e.StackTrace.ToString ());
		}
	}

	public IEnumerator RenderCamCoroutine(){
		while (true) {
			// Polls every two seconds instead of every frame.
			yield return new WaitForSeconds (2);
			
			bool signalRedCheck = false;
			if (Game.playerTrainManager.trainController.pathFinder.selected_path != null) {
				if (Game.playerTrainManager.stored_track_item [(int)TrackItemType.Signal] != null) {
					if (Game.playerTrainManager.stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state == SignalState.Red) {
						// A red signal only counts when it lies ahead, more than 0 and less than
						// 300 units away.
						if (Game.playerTrainManager.dist_to_trackitem [(int)TrackItemType.Signal] < 300 && Game.playerTrainManager.dist_to_trackitem [(int)TrackItemType.Signal] > 0) {
							signalRedCheck = true;
						}
					}
				}
			}
			if (Game.playerTrainManager.trainController.pathFinder.dependantTrain != null) {
				if (Game.playerTrainManager.trainController.pathFinder.selected_path == null || signalRedCheck) {
					// Tracking starts only once the player's train has fully stopped, with no path
					// or in front of a red signal.
					if (PlayerTrainManager.speed == 0) {
						GameObject dependantTrain = Game.playerTrainManager.trainController.pathFinder.dependantTrain.gameObject;
						// The list holds this check's chain only, so the last entry is the train at
						// its end.
						dependantTrainsList.Clear ();
						dependantTrainsList.Add (dependantTrain);
						// Follows each train's own dependant train to the end of the chain.
						// Revisiting a train stops the walk, so a loop A→B→C→B gives [A, B, C] and
						// C becomes the target.
						while (dependantTrain.GetComponent<TrainPathFinder> ().dependantTrain != null) {
							dependantTrain = dependantTrain.GetComponent<TrainPathFinder> ().dependantTrain.gameObject;
							if (!dependantTrainsList.Contains (dependantTrain)) {
								dependantTrainsList.Add (dependantTrain);
							} else {
								break;
							}
						}

						if(dependantTrainsList.Count >= 1) {
							Game.camTargetCount.text = "waiting for " + dependantTrainsList [dependantTrainsList.Count - 1].name;
						}

						if (currentTarget != dependantTrainsList[dependantTrainsList.Count - 1].gameObject || is_render_view){
							StartCoroutine (SetTarget (dependantTrainsList[dependantTrainsList.Count - 1], true));
							is_render_view = false;
						}
						// Skips the reset below, which would send the camera back to this object.
						continue;
					}
				}
			}
			// When there is nothing to wait for and the camera is shown, it returns to this
			// object. SetTarget then skips the flight and hides the camera 1.5 seconds later.
			if (rendercam.activeInHierarchy) {
				StartCoroutine (SetTarget (this.gameObject, false));
				continue;
			} else {
				Game.camTargetCount.text = " ";
			}
		}
	}

	/// <summary>
	/// View switching works only while the camera is enabled, not while it is minimized.
	/// </summary>
	public void RenderCamButtonSwitch(){
		if (rendercam.GetComponent<Camera> ().enabled) {
			if (view_state == RenderCamView.aerial) {
				view_state = RenderCamView.cabin;
			} else {
				view_state = RenderCamView.aerial;
			}
			RenderCamRefresh (view_state);
			is_render_view = false;
		}
	}

	/// <summary>
	/// Both views frame the last train in dependantTrainsList, so that list must already hold the
	/// current chain. The aerial view hovers 50 up at almost no distance. The onboard view follows
	/// the "campos1" child of the first child under the train's parent. The label drops the last
	/// character of expressName.
	/// </summary>
	public void RenderCamRefresh(RenderCamView _viewState){
		if (rendercam.GetComponent<Camera> ().enabled) {
			if (_viewState == RenderCamView.aerial) {
				currentTarget = dependantTrainsList [dependantTrainsList.Count - 1].gameObject;
				rendercam.GetComponent<SmoothFollow> ().target = currentTarget.transform;
				rendercam.GetComponent<SmoothFollow> ().height = 50;
				rendercam.GetComponent<SmoothFollow> ().distance = 0.1f;
				Game.RenderCamText.text = "Aerial view - " + currentTarget.GetComponent<AITrainManager> ().expressName.Substring (0, currentTarget.GetComponent<AITrainManager> ().expressName.Length - 1);
			} else {
				currentTarget = dependantTrainsList [dependantTrainsList.Count - 1].gameObject;
				rendercam.GetComponent<SmoothFollow> ().target = currentTarget.transform.parent.GetChild (0).transform.FindChild ("campos1").transform;
				rendercam.GetComponent<SmoothFollow> ().distance = 3;
				rendercam.GetComponent<SmoothFollow> ().height = 1;
				Game.RenderCamText.text = "Onboard view - " + currentTarget.GetComponent<AITrainManager> ().expressName.Substring (0, currentTarget.GetComponent<AITrainManager> ().expressName.Length - 1);
			}
			view_state = _viewState;
		}
	}

	/// <summary>
	/// The first branch runs only while there is no target yet. It places the marker and then sets
	/// the camera's active state from on_or_off. Later calls with a new target show the camera if
	/// needed, wait 1.5 seconds, frame the chain's end in aerial view and fly the marker there.
	/// </summary>
	public IEnumerator SetTarget(GameObject mytarget, bool on_or_off){
		if (currentTarget == null) {
			rendercam.SetActive(true);
			rendercam.GetComponent<Camera> ().enabled = true;
			currentTarget = mytarget;
			Game.RenderCamTarget.transform.parent = currentTarget.transform;
			Game.RenderCamTarget.transform.localPosition = Vector3.zero;
			Game.RenderCamTarget.transform.localEulerAngles = Vector3.zero;
			rendercam.SetActive(on_or_off);
			isRenderCamActive = on_or_off;
			if(!on_or_off){
				Game.playerTrainManager.SpeedChangeFunc(true);
			}
		} else if (currentTarget != mytarget) {

			if (!rendercam.activeInHierarchy) {
				StartCoroutine(RenderCamDraw(true));
				yield return new WaitForSeconds (1.5f);
			}

			previous_state = view_state;
			previousTarget = currentTarget;
			RenderCamRefresh (RenderCamView.aerial);
            currentTarget = mytarget;

            float upHeight = Vector3.Distance(previousTarget.transform.position, currentTarget.transform.position) / 5f;
			// The flight peaks 130 units above the new target, halfway between the two trains on
			// the ground plane.
			Vector3 midpoint = new Vector3 ((previousTarget.transform.position.x + currentTarget.transform.position.x) / 2,currentTarget.transform.position.y + 130f ,
										   (previousTarget.transform.position.z + currentTarget.transform.position.z) / 2);
				if (mytarget != this.gameObject) {
					float lerpfloat = 0f;
					// Each leg moves the lerp factor in 0.04 steps, one per frame, so it takes
					// about 25 frames. The reparenting below snaps the marker exactly onto the
					// target.
					while (lerpfloat < 1) {
						yield return null;
						Game.RenderCamTarget.transform.position = Vector3.Lerp (previousTarget.transform.position, midpoint, lerpfloat);
						lerpfloat += 0.04f;
					}
				
					lerpfloat = 0f;
					while (lerpfloat < 1) {
						yield return null;
						Game.RenderCamTarget.transform.position = Vector3.Lerp (midpoint, currentTarget.transform.position, lerpfloat);
						lerpfloat += 0.04f;
					}
				}
			Game.RenderCamTarget.transform.parent = currentTarget.transform;
			Game.RenderCamTarget.transform.localPosition = Vector3.zero;
			Game.RenderCamTarget.transform.localEulerAngles = Vector3.zero;
			// Hides the camera and restores the player's controls 1.5 seconds after a flight made
			// with on_or_off false.
			if(!on_or_off){
				yield return new WaitForSeconds(1.5f);
				StartCoroutine(RenderCamDraw(false));
			}
		} 
		yield return null;
	}

		/// <summary>
		/// Showing the camera stops the player's train, hides the accelerator and blocks the
		/// forward and reverse buttons. Hiding it reverses these steps, hides the restore button
		/// and clears the waiting text.
		/// </summary>
		public IEnumerator RenderCamDraw(bool isDraw){
				if (isDraw) {
						rendercam.SetActive (true);
						PlayerTrainManager.speed = 0;
						Game.inputController.accbrakecontrols.HideorShowAccelerator (false);
						Game.inputController.FwdRevBtnTrainHalt (false);
						isRenderCamActive = true;
						rendercam.GetComponent<Camera> ().enabled = true;
						Game.messagingSystem.PathFound (false);
				} else {
						rendercam.SetActive (false);
						PlayerTrainManager.speed = 0;
						Game.inputController.accbrakecontrols.HideorShowAccelerator (true);
						Game.inputController.FwdRevBtnTrainHalt (true);
						isRenderCamActive = false;
						Game.playerTrainManager.SpeedChangeFunc (true);
						RenderCamButton.SetActive (false);
						Game.messagingSystem.PathFound (true);
						Game.camTargetCount.text = string.Empty;
				}
				yield return null;
		}

		/// <summary>
		/// Restores the view after a minimize by enabling the Camera component again.
		/// </summary>
		public void Rendercam_btns(){
			rendercam.GetComponent<Camera> ().enabled = true;
			RenderCamButton.SetActive (false);
		}

	}
