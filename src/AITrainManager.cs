/*
 * Drives one AI-controlled train every frame through a small state machine. CheckForTrackItems
 * refreshes the cached distances to upcoming path items, then adjusts `state` through SlowSpeeds,
 * CheckForsignal and the station checks. ApplySpeeds turns `state` into a target speed, eases
 * toward it and hands the signed, scaled result to the TrainController. Once the train has stopped
 * at its target station, ReRoute picks a neighbouring city at random, waits until a station is
 * found and retargets the train. Start records the gaps between coupled cars, and ReassingLoop
 * periodically re-places each car behind the one ahead using those gaps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AITrainManager : MonoBehaviour
{

	/// <summary>
	/// Index into Realignning_pos for the car being placed by ReassigningPosition; it advances once
	/// per coupled car.
	/// </summary>
	public int rounding = 0;

	/// <summary>
	/// Starts at stop, so target speed is 0 until CheckForsignal finds a selected path and releases
	/// the train.
	/// </summary>
	public AIState state = AIState.stop;

	/// <summary>
	/// Eased speed in the same units as target_speed; it is multiplied by 0.205 for the controller
	/// and divided by 200 for the sound pitch.
	/// </summary>
	private float speed;

	private TrainController trainController;

	/// <summary>
	/// True from the moment the train halts at its target station until ReRoute finishes; while
	/// set, the signal and station checks are skipped, so ReRoute is started once per arrival.
	/// </summary>
	private bool isStation;


	/// <summary>
	/// Compared with the chosen candidate's list direction (1 forward, 0 backward) in ReRoute to
	/// decide whether the train must be swapped end for end.
	/// </summary>
	public int cityDirection;

	public int train_id;
	public int[] compartment_id;
	public int no_of_compartments;
	public int target_speed;
	public int current_station;

	/// <summary>
	/// Absolute InitialDistance gaps between consecutive coupled items, front to back, filled once
	/// in Start.
	/// </summary>
	public List<float> Realignning_pos = new List<float>();

	public TrainSoundManager soundManager;
	public bool soundActive;
	public GameObject cabin;

	public int ai_train_id;

	public bool isLog;

	public GameObject last_AI_Compart;

	/// <summary>
	/// Per-item-type caches indexed by the TrackItemType value; only slots 2 and 3 are filled by
	/// getDistanceToItems.
	/// </summary>
	public TrackItem[] stored_track_item = new TrackItem[4];
	public float[] stored_train_pos = new float[4];

	CurvySpline[] stored_train_track = new CurvySpline[4];
	/// <summary>
	/// 15000 is the value written whenever a slot is cleared, well above the 100 and 200 thresholds
	/// the state checks use.
	/// </summary>
	public float[] dist_to_trackitem = new float[4];
	public float[] stored_distance = new float[4];
	public bool[] isSameTrack = new bool[4];

	public string expressName;
	/// <summary>
	/// Assumed true at the start of each SlowSpeeds call and cleared while a track changer is still
	/// ahead or being entered.
	/// </summary>
	bool pastTrackChanger;
	bool stationNear;

	// Use this for initialization
	void Start ()
	{
		soundActive = false;
		// The cabin found under the first child of this object's parent is destroyed outright.
		cabin = transform.parent.GetChild (0).gameObject.transform.FindChild ("TrainCabin").gameObject;
		Destroy (cabin.gameObject);

		// Pantograph poses are reset only when pantograph1 exists, and pantograph2 is then
		// expected to exist as well.
		if (transform.parent.gameObject.transform.GetChild (0).transform.FindChild ("pantograph1") != null) {
			GameObject pantograph11 = transform.parent.gameObject.transform.GetChild (0).transform.FindChild ("pantograph1").transform.FindChild ("pantograph-01").gameObject;
			GameObject pantograph12 = transform.parent.gameObject.transform.GetChild (0).transform.FindChild ("pantograph1").transform.FindChild ("pantograph-02").gameObject;

			GameObject pantograph21 = transform.parent.gameObject.transform.GetChild (0).transform.FindChild ("pantograph2").transform.FindChild ("pantograph-01").gameObject;
			GameObject pantograph22 = transform.parent.gameObject.transform.GetChild (0).transform.FindChild ("pantograph2").transform.FindChild ("pantograph-02").gameObject;

			pantograph11.transform.localEulerAngles = new Vector3 (0f, pantograph11.transform.localEulerAngles.y, pantograph11.transform.localEulerAngles.z);
			pantograph12.transform.localPosition = new Vector3 (0.049f, 1.72f, 1.453f);
			pantograph12.transform.localEulerAngles = new Vector3 (290f, 0, 0f);
			pantograph22.transform.localEulerAngles = new Vector3 (270f, 0, 0f);
		}
		
		// The sound manager prefab is loaded from Resources and parented to this train at zero
		// offset and rotation.
		soundManager = ((GameObject)Instantiate (Resources.Load ("trainsoundmanager"))).GetComponent<TrainSoundManager> ();
		soundManager.gameObject.transform.parent = this.transform;
		soundManager.gameObject.transform.localPosition = Vector3.zero;
		soundManager.gameObject.transform.localEulerAngles = Vector3.zero;

		trainController = this.gameObject.GetComponent<TrainController> ();
		isStation = false;

		// Gaps must be recorded before ReassingLoop starts, because ReassigningPosition indexes
		// Realignning_pos.
		RetakingAITrainPosition (this.gameObject.GetComponent<TrackItem> ());
		StartCoroutine (ReassingLoop ());
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Order matters: state is updated from the track first, then speed, then the controller
		// moves. An exception is handed to FeatureManager and skips the rest of the frame.
		try {
			CheckForTrackItems ();
			ApplySpeeds ();
			trainController.MyUpdate (soundActive);
			if (soundActive) {
				// For example, a speed of 110 gives a sound speed of 0.55.
				soundManager.speed = speed / 200f;
			}
		} catch (System.Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	public void ApplySpeeds ()
	{
		// Any state not listed here keeps the previous target_speed.
		if (state == AIState.run) {
			target_speed = 110;
		} else if (state == AIState.stop) {
			target_speed = 0;
		} else if (state == AIState.signalStop) {
			target_speed = 0;
		} else if (state == AIState.approachingStation) {
			target_speed = 40;
		} else if (state == AIState.approchingTrackchanger) {
			target_speed = 50;
		} else if (state == AIState.inTrackchanger) {
			target_speed = 40;
		}

		// Braking is 16 units per second and acceleration 2, so 110 to 0 takes about 6.9 s but 0
		// to 110 takes 55 s. Only in stop does speed snap to 0 below 1.
		if (speed > target_speed) {
			speed -= Time.deltaTime * 16f;
			if (state == AIState.stop && speed < 1f) {
				speed = 0;
			}
		} else if (speed < target_speed) {
			speed += Time.deltaTime * 2f;
		}

		// The sign follows the controller's direction; for example, a speed of 110 backward gives
		// -22.55.
		if (trainController.direction == Direction.forward) {
			trainController.current_speed = speed * 0.205f;
		} else {
			trainController.current_speed = -speed * 0.205f;
		}


	}

	public void SlowSpeeds ()
	{
		// A train still approaching or inside a changer clears the flag; otherwise an
		// inTrackchanger state drops back to run at the end.
		pastTrackChanger = true;
		if (state == AIState.approchingTrackchanger) {
			// Reaching the connecting spline is what moves approchingTrackchanger to
			// inTrackchanger.
			if (trainController.checkIfConnectingSpline ()) {
				state = AIState.inTrackchanger;
				pastTrackChanger = false;
			}

		} else {
			// Uses the controller's own nearest track-change item; only a switching
			// ConnectingTrack within 100 units slows a running train.
			if (trainController.is_item_exist [(int)TrackItemType.trackchange]) {
				if (trainController.track_item [(int)TrackItemType.trackchange].transform.parent.GetComponent<ConnectingTrack> ().switchTracks) {
					if (Mathf.Abs (trainController.current_position - trainController.track_item [(int)TrackItemType.trackchange].track_position) < 100) {
						if (state == AIState.run) {
							state = AIState.approchingTrackchanger;

						}
						pastTrackChanger = false;
					}
				}
			}
		}
		if (pastTrackChanger) {
			if (state == AIState.inTrackchanger) {
				state = AIState.run;
			}
		}
	}

	public void CheckForsignal ()
	{
		// Without a selected path the train is forced to stop.
		if (trainController.pathFinder.selected_path != null) {
			if (stored_track_item [(int)TrackItemType.Signal] != null) {
				// A red cached signal stops the train inside 100 units of cached distance and
				// releases it while farther away; any other colour releases it.
				if (stored_track_item [(int)TrackItemType.Signal].gameObject.GetComponent<SignalController> ().state == SignalState.Red) {

					if (dist_to_trackitem [(int)TrackItemType.Signal] < 100) {
						state = AIState.signalStop;
						
					} else if (state == AIState.signalStop || state == AIState.stop) {
						state = AIState.run;
					}
				} else {
					if (state == AIState.signalStop || state == AIState.stop) {
						state = AIState.run;
					}
				}
			} else {
				// With no cached signal, signalStop is released first and then re-imposed below if
				// the path is nearly exhausted.
				if (state == AIState.signalStop) {
					state = AIState.run;
				}
				// With one or no path entries, the controller's nearest signal is measured by raw
				// position difference instead of the cached path distance.
				if (trainController.pathFinder.selected_path.path.Count <= 1) {
					if (trainController.is_item_exist [(int)TrackItemType.Signal]) {
						
						if (Mathf.Abs (trainController.track_item [(int)TrackItemType.Signal].track_position - trainController.current_position) < 100) {
							if (trainController.track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state == SignalState.Red 
								&& trainController.pathFinder.state != PathFinderState.full_path) {
								if (state != AIState.signalStop) {
									state = AIState.signalStop;
								}
							}
						}

					}
				}
				// An empty path holds the train unless the pathfinder already reports a full path.
				if (trainController.pathFinder.selected_path.path.Count < 1) {
					if (state != AIState.signalStop && trainController.pathFinder.state != PathFinderState.full_path) {
						state = AIState.signalStop;
					}
				}
			}
		} else {
			state = AIState.stop;
		}
	}

	public void checkForStationNear ()
	{
		// Only a platform facing the train's direction whose station_id equals target_station
		// counts; any other platform falls through to checkForStation.
		stationNear = false;
		if (trainController.is_item_exist [(int)TrackItemType.station]) {
			if (trainController.track_item [(int)TrackItemType.station].gameObject.GetComponent <PlatformController> ().direction == trainController.direction) {
				if (trainController.track_item [(int)TrackItemType.station].gameObject.GetComponent <PlatformController> ().station_id == trainController.target_station) {
					stationNear = true;
					if (Mathf.Abs (trainController.track_item [(int)TrackItemType.station].track_position - trainController.current_position) < 30) {
						state = AIState.stop;
						// current_speed is speed times 0.205, so this waits until speed is below
						// about 4.9 before starting ReRoute.
						if (Mathf.Abs (trainController.current_speed) < 1) {
							isStation = true;
							StartCoroutine (ReRoute ());
						}
					}
				}
			}
		}
		if (!stationNear) {
			checkForStation ();
		}
	}

	public void checkForStation ()
	{
		if (trainController.pathFinder.selected_path != null) {
			if (stored_track_item [(int)TrackItemType.station] != null) {
				// Within 200 units of cached distance a moving train switches to
				// approachingStation. A stopped train farther away becomes signalStop, which
				// CheckForsignal can then release to run.
				if (dist_to_trackitem [(int)TrackItemType.station] < 200) {
				
					if (state != AIState.stop && state != AIState.signalStop) {
						state = AIState.approachingStation;
					}
				}else if(state == AIState.stop){
					state = AIState.signalStop;
				}
			}
		}
	}

	public IEnumerator ReRoute ()
	{
		// Waits one frame before touching subscriptions and the controller's item lists.
		yield return null;
		
		GameController.trackManager.unsubscribeAll (trainController);
		trainController.FlushNextTrackItems ();
		
		int targetStationAI = -1;
		TrackItem tempstation = null;
		CityClass currentCityclass = MenuITS.allAssetManager.GetCityClassFromID (trainController.target_station);

		List<CityClass> fwd_rev_list = new List<CityClass> ();
		List<int> fwd_rev_list_dir = new List<int> ();

		// Candidates are up to two hops on each side, each hop chosen at random. The preferred
		// side comes first: with cityDirection 1 and two hops both ways, the list is [n1, n2, p1,
		// p2] and the directions are [1, 1, 0, 0].
		if (cityDirection == 1) {
			if (MenuITS.allAssetManager.GetNextCities (currentCityclass).Count > 0) {
				fwd_rev_list_dir.Add (1);
				fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (currentCityclass) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (currentCityclass).Count)]);
				if (MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count > 0) {
					fwd_rev_list_dir.Add (1);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count)]);
				}
			}
			if (MenuITS.allAssetManager.GetPreviousCities (currentCityclass).Count > 0) {
				fwd_rev_list_dir.Add (0);
				fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (currentCityclass) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (currentCityclass).Count)]);
				if (MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count > 0) {
					fwd_rev_list_dir.Add (0);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count)]);
				}
			}
		} else {
			if (MenuITS.allAssetManager.GetPreviousCities (currentCityclass).Count > 0) {
				fwd_rev_list_dir.Add (0);
				fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (currentCityclass) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (currentCityclass).Count)]);
				if (MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count > 0) {
					fwd_rev_list_dir.Add (0);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetPreviousCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count)]);
				}
			}
			if (MenuITS.allAssetManager.GetNextCities (currentCityclass).Count > 0) {
				fwd_rev_list_dir.Add (1);
				fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (currentCityclass) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (currentCityclass).Count)]);
				if (MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count > 0) {
					fwd_rev_list_dir.Add (1);
					fwd_rev_list.Add (MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()) [Random.Range (0, MenuITS.allAssetManager.GetNextCities (fwd_rev_list [fwd_rev_list.Count - 1].GetComponent<CityClass> ()).Count)]);
				}
			}
		}
		if (isLog) {
			for (int m = 0; m < fwd_rev_list.Count; m++) {
				Debug.Log (fwd_rev_list [m]);
			}
		}
		// Each candidate's own direction field is kept in parallel and becomes the new
		// cityDirection.
		List<int> AiDirections = new List<int> ();
		
		for (int m = 0; m < fwd_rev_list.Count; m++) {
			AiDirections.Add (fwd_rev_list [m].direction);
		}
		int tempAI_direction = -1;
		int temp_fwdrev_AI_direction = -1;

		// Candidates are tried in list order with a 1 s pause after each miss and 4 s after a
		// failed pass, repeating until getStation returns a station.
		while (tempstation == null) {
			for (int i = 0; i < fwd_rev_list.Count; i++) {
				targetStationAI = fwd_rev_list [i].stationid;
				tempstation = GameController.trackManager.getStation (trainController.target_station, targetStationAI, PlatformType.passenger);
				if (tempstation != null) {
					temp_fwdrev_AI_direction = fwd_rev_list_dir [i];
					tempAI_direction = AiDirections [i];
					break;
				}
				yield return new  WaitForSeconds (1f);
			}
			if (tempstation == null) {
				yield return new  WaitForSeconds (4f);
			}
		}

		if (tempstation) {
			// The swap compares with the list direction (1 or 0), but cityDirection then takes the
			// candidate's own direction field.
			if (cityDirection != temp_fwdrev_AI_direction) {
				Game.trainManager.GetComponent<TrainManager> ().SwappingTrainOnepoint (this.gameObject.GetComponent<TrackItem> ());
			}
			cityDirection = tempAI_direction;
			current_station = trainController.target_station;
			trainController.target_station = targetStationAI;
			// Clearing slots 2 and 3 makes the next getDistanceToItems fetch fresh items for the
			// new route.
			for (int i = 2; i < 4; i++) {
				isSameTrack [i] = false;
				stored_track_item [i] = null;
				dist_to_trackitem [i] = 15000;
			}
			isStation = false;
		}
	}

	public TrackItem RetakingAITrainPosition (TrackItem player)
	{
		float temp = 0f;
		// Walks connected_items[1] from the locomotive through each compartment, appending one gap
		// per link, and returns the last item. For InitialDistance values 500, 480 and 460 it
		// stores [20, 20]; any other item type returns null.
		if (player.trackItemType == TrackItemType.Train) {
			if (player.GetComponent<TrainController> ().connected_items [1] != null) {
				
				temp = player.gameObject.GetComponent<SplineWalkerDistance> ().InitialDistance - player.gameObject.GetComponent<TrainController> ().connected_items [1].GetComponent<SplineWalkerDistance> ().InitialDistance;
				Realignning_pos.Add (Mathf.Abs (temp));
				player = player.GetComponent<TrainController> ().connected_items [1];
				return RetakingAITrainPosition (player);
			}
			return player;
		} else if (player.trackItemType == TrackItemType.Compartment) {
			if (player.GetComponent<CompartmentController> ().connected_items [1] != null) {

				temp = player.GetComponent<CompartmentController> ().GetComponent<SplineWalkerDistance> ().InitialDistance - player.GetComponent<CompartmentController> ().connected_items [1].GetComponent<SplineWalkerDistance> ().InitialDistance;
				Realignning_pos.Add (Mathf.Abs (temp));
				player = player.GetComponent<CompartmentController> ().connected_items [1];
				return RetakingAITrainPosition (player);
			}
			return player;
		}
		return null;
	}

	public IEnumerator ReassingLoop ()
	{
		while (true) {
			// Runs every 3.1–5 s at random and skips a pass while the train is on a connecting
			// spline.
			yield return new WaitForSeconds (Random.Range (3.1f, 5f));
			if (!trainController.checkIfConnectingSpline ()) {
				ReassigningPosition (this.gameObject.GetComponent<TrackItem> ());
			}
			yield return null;
			yield return null;
		}
	}

	public TrackItem ReassigningPosition (TrackItem _player)
	{
		// rounding walks this train's Realignning_pos one gap per coupled car and wraps to 0
		// once all gaps are used.
		if (rounding == Realignning_pos.Count) {
			rounding = 0;
		}

		// The direction sign is +1 forward, -1 backward and 0 otherwise; with 0, every car is
		// placed at the leader's distance.
		int direction = 0;
		if (trainController.direction == Direction.forward) {
			direction = 1;
		}
		if (trainController.direction == Direction.backward) {
			direction = -1;
		}
		if (_player.trackItemType == TrackItemType.Train) {
			
			if (rounding < Realignning_pos.Count) {

				if (_player.GetComponent<TrainController> ().connected_items [1] != null) {
					// Places the next car one stored gap behind this one: leader Distance 1000
					// with gap 20 gives 980 forward or 1020 backward. current_position is then
					// matched to it.
					_player.GetComponent<TrainController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance = 
					 _player.GetComponent<SplineWalkerDistance> ().Distance - Realignning_pos [rounding] * direction;
					_player.GetComponent<TrainController> ().connected_items [1].gameObject.GetComponent<CompartmentController> ().current_position
					 = _player.GetComponent<TrainController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance;
					_player = _player.GetComponent<TrainController> ().connected_items [1];
					rounding++;
					return ReassigningPosition (_player);
				}
				return _player;
			}
		} else if (_player.trackItemType == TrackItemType.Compartment) {
			if (rounding < Realignning_pos.Count) {
				if (_player.GetComponent<CompartmentController> ().connected_items [1] != null) {
					_player.GetComponent<CompartmentController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance = 
					_player.GetComponent<SplineWalkerDistance> ().Distance - Realignning_pos [rounding] * direction;
					_player.GetComponent<CompartmentController> ().connected_items [1].gameObject.GetComponent<CompartmentController> ().current_position
					 = _player.GetComponent<CompartmentController> ().connected_items [1].gameObject.GetComponent<SplineWalkerDistance> ().Distance;
					_player = _player.GetComponent<CompartmentController> ().connected_items [1];
					rounding++;
					return ReassigningPosition (_player);
				}
				return _player;
			}
		}
		return null;
	}

	public void soundActiveFunc (bool _active)
	{
		if (soundManager != null) {
			// Acts only on a change of value; switching on reactivates the sound object and
			// schedules a horn 5 s later.
			if (soundActive != _active) {

				if (_active) {
					soundManager.gameObject.SetActive (true);
					StartCoroutine (soundHornCoroutine ());
				} else {
					soundManager.gameObject.SetActive (false);
				}
				soundActive = _active;
			}
		}
	}

	public void soundHorn ()
	{
		// The check lets a horn scheduled before sound was switched off pass silently.
		if (soundActive) {
			soundManager.AIsoundHorn ();
		}
	}

	IEnumerator soundHornCoroutine ()
	{
		yield return new WaitForSeconds (5f);
		soundHorn ();
		yield return null;
	}


	public void CheckForTrackItems ()
	{
		// The train's position is published on its TrackItem so other code reading track positions
		// sees it.
		gameObject.GetComponent<TrackItem> ().track_position = trainController.current_position;
		try {
			getDistanceToItems ();
			// SlowSpeeds is skipped while stopped, so a stopped train does not start approaching a
			// changer.
			if(state != AIState.stop){
				SlowSpeeds ();
			}
			if (!isStation) {
				CheckForsignal ();
			}
			// Station handling needs a full path; a train already approaching or stopped uses the
			// near check, which itself falls back to checkForStation.
			if (!isStation && trainController.pathFinder.state == PathFinderState.full_path) {
				if (state == AIState.approachingStation || state == AIState.stop) {
					checkForStationNear ();
				} else {
					checkForStation ();
				}
			}
		} catch (System.Exception e) {
			FeatureManager.handleException (e.StackTrace.ToString ());
		}
	}

	public void getDistanceToItems ()
	{
		if (trainController.pathFinder.selected_path != null) {
			// Slots 2 and 3 are the item types fetched here. When a slot is first seen, the path
			// distance, train position and track are recorded, and k-- reruns the same slot so its
			// distance is computed in the same frame.
			for (int k = 2; k < 4; k++) {
				if (stored_track_item [k] == null) {
					stored_track_item [k] = getNextIteminPath ((TrackItemType)k);
				
					isSameTrack [k] = false;
				}
				if (!isSameTrack [k]) {
				
					if (stored_track_item [k] != null) {
						stored_distance [k] = Mathf.Abs (getDistanceToItem (stored_track_item [k]));
						stored_train_pos [k] = trainController.current_position;
						stored_train_track [k] = trainController.current_track;
						isSameTrack [k] = true;
						k--;
					}
				} else {
					if (stored_train_track [k] == trainController.current_track) {
						if (trainController.pathFinder.selected_path != null) {
							if (trainController.pathFinder.selected_path.path.Count > 0) {
								// On the same track the distance shrinks by the travelled amount,
								// or grows when reversing: stored 300 at position 1000 and now at
								// 1080 gives 220.
								if (!trainController.isReverse) {
									dist_to_trackitem [k] = stored_distance [k] - Mathf.Abs (stored_train_pos [k] - trainController.current_position);
								} else {
									dist_to_trackitem [k] = stored_distance [k] + Mathf.Abs (stored_train_pos [k] - trainController.current_position);
								}
							} else {
								// With an empty path, a forward train's distance grows with travel
								// and a reversing one's is left unchanged.
								if (!trainController.isReverse) {
									dist_to_trackitem [k] = stored_distance [k] + Mathf.Abs (stored_train_pos [k] - trainController.current_position);
								}
							}
							// A negative distance means the item has been passed, so the slot is
							// cleared and refetched next frame.
							if (dist_to_trackitem [k] < 0) {
								stored_track_item [k] = null;
								dist_to_trackitem [k] = 15000;
							}
						} else {
							
							Game.messagingSystem.PathFound (false);
						}
					} else {
						// On a new track the last distance is carried over and the slot refetched
						// at once. A found item then overwrites stored_distance with a fresh path
						// distance.
						stored_distance [k] = dist_to_trackitem [k];
						isSameTrack [k] = false;
						stored_track_item [k] = null;
						dist_to_trackitem [k] = 15000;
						k--;
					}
				}
			}
		}
	}

	public float getDistanceToItem (TrackItem _item)
	{
		// Callers take the absolute value, so a signed result from the pathfinder still gives a
		// positive cached distance.
		return  trainController.pathFinder.getDistanceToTrackChangeItem (_item);
	}

	public TrackItem getNextIteminPath (TrackItemType _type)
	{
		// Maps each item type to its pathfinder query; any other type yields null and leaves the
		// slot empty.
		if (_type == TrackItemType.station) {
			return trainController.pathFinder.getNextStationItem ();
		} else if (_type == TrackItemType.speedlimit) {
			return trainController.pathFinder.getNextSpeedLimitItem ();
		} else if (_type == TrackItemType.Signal) {
			return trainController.pathFinder.getNextSignalItem ();
		} else if (_type == TrackItemType.trackchange) {
			return trainController.pathFinder.getNextTrackChangeItem ();
		}
		return null;
	}

}
