/*
 * Switches the main camera between up to ten viewpoints around the player train, and runs the
 * pantograph animation that takes over the camera for a while. Init finds the train's lights,
 * cabin and weather effects, reads which cameras are enabled from PlayerPrefs and sets the
 * starting light state. NextCamera picks the next enabled index, and CameraScripts switches off
 * every camera rig component before setting up the chosen one. Update adds pinch zoom for the two
 * in-cab views and, for camera 4, calls SignalCamera each frame to move between trackside signals.
 * StationCamera and Panthograph_Ani override the view, and the pantograph coroutine then restores
 * the last saved camera.
 */
using UnityEngine;
using System.Collections;

public class CameraControls : MonoBehaviour {
	public Camera mainCamera;
	public GameObject[] CamposObjects;
	/// <summary>
	/// Indexed by camera number; Init fills it from the PlayerPrefs keys "camera0" to "camera8" and
	/// applies extra rules for indices 8 and 9.
	/// </summary>
	public bool[] isCameraEnabled;
	public float perspectiveZoomSpeed = 0.3f;        // The rate of change of the field of view in perspective mode.
	public GameObject otherTarget;
	public int totalCams = 10;
	/// <summary>
	/// -1 means no camera has been chosen yet, so the first NextCamera call starts its search at
	/// index 0.
	/// </summary>
	public int CamCount = -1;
	public GameObject train_player;
	/// <summary>
	/// Holds the step SignalCamera has reached; case 4 of CameraScripts resets it so the camera
	/// attaches to the next signal ahead.
	/// </summary>
	public SignalAssign assign;
	/// <summary>
	/// prev_signal is where the signal camera currently sits; current_signal is the next signal
	/// ahead once one is reported.
	/// </summary>
	public static TrackItem prev_signal;
	public static TrackItem current_signal;
	public int cabcount = -1, cablightcount = 2;
	public int headlightcount = 2;
	public int headcount = -1;
	public static GameObject headLight;
	public static GameObject player_engine = null;
	public static GameObject cabin;
	public static GameObject cabinLight;
	public static GameObject ultralightBeam;
	/// <summary>
	/// Captured once in Init so that cameras 0 and 1 can put the headlight back, because every
	/// other camera moves it to CabinLightPos.
	/// </summary>
	public static Vector3 originalLightPos;
	public static Vector3 CabinLightPos;
	public static int cameraEnabledCount;
	public static GameObject Rain;
	public static GameObject Storm;
	public GameObject[] rainChild;
	public GameObject[] stormChild;
	public bool sparkSound;
	/// <summary>
	/// StationCamera sets this to 9, which stops Update from driving the signal camera; the
	/// pantograph coroutine later overwrites it with the restored camera number.
	/// </summary>
	public static int camnum;
	public GameObject panthograph11;
	public GameObject panthograph12;
	public GameObject panthograph21;
	public GameObject panthograph22;
	public void Init(){
		// Everything below depends on an object named "player" whose parent is the whole train and
		// whose parent's first child holds the lights, cabin and camera anchors; without it Init
		// does nothing.
		if(GameObject.Find("player")) {
			rainChild = new GameObject[2];
			stormChild = new GameObject[2];
			train_player = GameObject.Find("player").transform.parent.gameObject;
			player_engine = GameObject.Find("player");
			cabinLight = train_player.transform.GetChild(0).gameObject.transform.FindChild("cabinlight").gameObject;
			headLight = train_player.transform.GetChild(0).gameObject.transform.FindChild("headlight").gameObject;
			ultralightBeam = train_player.transform.GetChild(0).gameObject.transform.FindChild("UltralightBeam").gameObject;
			mainCamera = Camera.main;
			Rain = GameObject.Find("Rain");
			Storm = GameObject.Find("Storm");
			// Each weather object needs children 0 and 1; CameraScripts shows child 0 for outside
			// views and child 1 for the in-cab views in weather 3 or 4.
			for(int k = 0; k < 2; k++) {
				rainChild[k] = Rain.transform.FindChild("FX_Rain" + k).gameObject;
				stormChild[k] = Storm.transform.FindChild("FX_Storm" + k).gameObject;
			}
			Game.weatherInitialiser.Rain = Rain;
			Game.weatherInitialiser.Storm = Storm;
			Rain.SetActive(false);
			Storm.SetActive(false);
			originalLightPos = headLight.transform.localPosition;
			CabinLightPos = train_player.transform.GetChild(0).gameObject.transform.FindChild("outviewlight").gameObject.transform.localPosition;

			cabin = train_player.transform.GetChild(0).gameObject.transform.FindChild("TrainCabin").gameObject;
			headLight.SetActive(false);
			cabinLight.SetActive(false);
			totalCams = 10;
			CamposObjects = new GameObject[totalCams];
			isCameraEnabled = new bool[totalCams];
			cameraEnabledCount = 0;

			// Only indices 0 to 8 are read from PlayerPrefs; index 9 is set only by the rules
			// inside this loop.
			for(int i = 0; i < totalCams - 1; i++) {
				if(PlayerPrefs.GetInt("camera" + i) == 1) {
					cameraEnabledCount += 1;
					isCameraEnabled[i] = true;
				} else {
					isCameraEnabled[i] = false;
				}
				//1 is for enabled
				if(isCameraEnabled[totalCams - 2]) {
					isCameraEnabled[UnityEngine.Random.Range(totalCams - 2,totalCams)] = true;
				} else {
					isCameraEnabled[totalCams - 1] = true;
				}
			}
			// Lights start off at night and on otherwise; the two button handlers then
			// apply these flags.
			if(Game.gameData.time == (int)Game.Time.Night) {
				Game.inputController.headlightcheck = false;
				Game.inputController.cablightcheck = false;
			}
			else {
				Game.inputController.headlightcheck = true;
				Game.inputController.cablightcheck = true;
			}
			// Both handlers act on the headlightcheck and cablightcheck flags, so those flags must
			// be set before these calls.
			Game.inputController.CabinlLightBtnFunc();
			Game.inputController.HeadLightBtnFunc();
			otherTarget = CamposObjects[0];
		}
	}
	/// <summary>
	/// Steps forward from the current camera and wraps to 0 once the index reaches 8, so only
	/// cameras 0 to 7 take part in cycling. The loop ends only when it lands on an enabled index
	/// different from the starting CamCount; for example, from 7 it tries 0, then 1, and stops at
	/// the first enabled one.
	/// </summary>
	public void NextCamera() {
		int p=CamCount;
		int k=CamCount;
		while (k == CamCount) {
			p+=1;
			if(p>=totalCams-2){
				p=0;
			}
			if(isCameraEnabled[p]==true){
				CamCount=p;
			}
		}
		CameraScripts(CamCount);
	}

	/// <summary>
	/// Starts by turning off every rig component, unparenting the camera and applying shared
	/// defaults: a 60-degree field of view, a far plane of 200, the headlight at the cabin-view
	/// position, the cabin hidden and child 0 of rain and storm shown. The switch then turns on
	/// only what the chosen view needs, so a call for another view undoes the previous one.
	/// </summary>
	public void CameraScripts(int camnumber) {
		if(Game.inputController.headlightcheck) {
			ultralightBeam.SetActive(true);
		}
		CamCount = camnumber;
		mainCamera.transform.parent = null;
		mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = false;
		mainCamera.gameObject.GetComponent<SmoothLookAt>().enabled = false;
		mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = false;
		mainCamera.gameObject.GetComponent<CamRotate>().enabled = false;

		mainCamera.gameObject.GetComponent<SmoothFollow>().heightDamping = 2.0f;
		mainCamera.gameObject.GetComponent<SmoothFollow>().rotationDamping = 3.0f;
		mainCamera.gameObject.GetComponent<Camera>().nearClipPlane = 0.07f;

		mainCamera.gameObject.GetComponent<Camera>().fieldOfView = 60f;
		mainCamera.gameObject.GetComponent<Camera>().far = 200.0f;

		headLight.transform.localPosition = CabinLightPos;
		cabin.SetActive(false);
		train_player.transform.GetChild(0).gameObject.transform.FindChild("WAP_new").GetComponent<Renderer>().enabled = true;

		rainChild[0].SetActive(true);
		rainChild[1].SetActive(false);
		stormChild[0].SetActive(true);
		stormChild[1].SetActive(false);
		// In weather 3 or 4, camera 7 is replaced by camera 0 before the number is saved, so
		// lastCameraAngle never stores 7 in that weather.
		if(Game.gameData.weather == 3 || Game.gameData.weather == 4) {
			
			//This camera cannot be used with rain because there's no roof above trainmount
			if(camnumber == 7) {
				CamCount = 0;
				camnumber = 0;
			}
		}
		// Camera 7 starts audio source 5; stopping it here first means it plays only while camera
		// 7 is the active view.
		if(UISoundManager.AS[5].isPlaying) {
			UISoundManager.AS[5].Stop();
		}
		PlayerPrefs.SetInt("lastCameraAngle",camnumber);
		switch (camnumber) {
		// In-cab view: the outer body renderer is hidden and the cabin shown, the camera sits at
		// pos0 under campos0 with a zeroed local pose, and CamRotate lets the player look around
		// within fixed limits.
		case 0:
			ultralightBeam.SetActive(false);
			train_player.transform.GetChild(0).gameObject.transform.FindChild("WAP_new").GetComponent<Renderer>().enabled = false;
			cabin.SetActive(true);
			headLight.transform.localPosition = originalLightPos;
			mainCamera.transform.parent = train_player.transform.GetChild(0).gameObject.transform.FindChild("campos" + camnumber).gameObject.transform.FindChild("pos" + camnumber);
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;

			mainCamera.gameObject.GetComponent<Camera>().fieldOfView = 50f;
			mainCamera.gameObject.GetComponent<Camera>().far = 230f;

			mainCamera.transform.position = mainCamera.transform.parent.position;
			mainCamera.gameObject.GetComponent<CamRotate>().enabled = true;
			mainCamera.gameObject.GetComponent<CamRotate>().xMinLimit = 0;
			mainCamera.gameObject.GetComponent<CamRotate>().xMaxLimit = 20;
			mainCamera.gameObject.GetComponent<CamRotate>().yMinLimit = -5;
			mainCamera.gameObject.GetComponent<CamRotate>().yMaxLimit = 25;
			// In weather 3 or 4, vertical look is locked at 0, and the second rain and storm
			// children replace the first ones for this view.
			if(Game.gameData.weather == 3 || Game.gameData.weather == 4) {
				mainCamera.gameObject.GetComponent<CamRotate>().yMinLimit = 0;
				mainCamera.gameObject.GetComponent<CamRotate>().yMaxLimit = 0;
				rainChild[0].SetActive(false);
				rainChild[1].SetActive(true);
				stormChild[0].SetActive(false);
				stormChild[1].SetActive(true);
			}
				

			break;
		// Second in-cab view, fixed at campos1 with no rotation script, using the same
		// weather-effect swap as camera 0.
		case 1:
			ultralightBeam.SetActive(false);
			train_player.transform.GetChild(0).gameObject.transform.FindChild("WAP_new").GetComponent<Renderer>().enabled = false;
			cabin.SetActive(true);
			headLight.transform.localPosition = originalLightPos;
			mainCamera.transform.parent = train_player.transform.GetChild(0).gameObject.transform.FindChild("campos" + camnumber).transform;
			mainCamera.transform.position = mainCamera.transform.parent.position;
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			if(Game.gameData.weather == 3 || Game.gameData.weather == 4) {
				rainChild[0].SetActive(false);
				rainChild[1].SetActive(true);
				stormChild[0].SetActive(false);
				stormChild[1].SetActive(true);
			}
			
			break;
		// Follows campos2 at 0.1 units with no height offset, so the camera sits almost on that
		// anchor.
		case 2:
			ultralightBeam.SetActive(false);
			mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = true;
			mainCamera.gameObject.GetComponent<SmoothFollow>().target = train_player.transform.GetChild(0).gameObject.transform.FindChild("campos" + camnumber).transform;
			mainCamera.gameObject.GetComponent<SmoothFollow>().distance = 0.1f;
			mainCamera.gameObject.GetComponent<SmoothFollow>().height = 0.0f;
			break;
		// Follows campos3 on the train's last vehicle, taken from PlayerTrainManager.last, instead
		// of an anchor on the engine.
		case 3:
			GameObject lastCoachCampos = null;
			mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = true;
			lastCoachCampos = player_engine.GetComponent<PlayerTrainManager>().last.gameObject.transform.FindChild("campos" + camnumber).gameObject;
			mainCamera.gameObject.GetComponent<SmoothFollow>().target = lastCoachCampos.transform;
			mainCamera.gameObject.GetComponent<SmoothFollow>().distance = 0.1f;
			mainCamera.gameObject.GetComponent<SmoothFollow>().height = 0.0f;
			break;
		// Resetting assign makes SignalCamera, which Update calls while CamCount is 4, attach the
		// camera to the next signal, while SmoothLookAt keeps it aimed at the engine.
		case 4:
			assign = SignalAssign.NoSignalAssigned;
			mainCamera.gameObject.GetComponent<SmoothLookAt>().target = player_engine.transform;
			mainCamera.gameObject.GetComponent<SmoothLookAt>().enabled = true;
			break;
		case 5:
			mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = true;
			mainCamera.gameObject.GetComponent<SmoothFollow>().target = train_player.transform.GetChild(0).gameObject.transform.FindChild("campos" + camnumber).transform;
			mainCamera.gameObject.GetComponent<SmoothFollow>().distance = 5f;
			mainCamera.gameObject.GetComponent<SmoothFollow>().height = 0.4f;
			break;
		// Free orbit around campos6 at distance 10, with the vertical angle limited to 10 to 60
		// degrees and any horizontal angle allowed.
		case 6:
			mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = true;
			mainCamera.gameObject.GetComponent<MouseOrbit>().Target = train_player.transform.GetChild(0).gameObject.transform.FindChild("campos" + camnumber).transform;
			mainCamera.gameObject.GetComponent<MouseOrbit>().Distance = 10.0f;
			mainCamera.gameObject.GetComponent<MouseOrbit>().yMinLimit=10;
			mainCamera.gameObject.GetComponent<MouseOrbit>().yMaxLimit=60.0f;
			mainCamera.gameObject.GetComponent<MouseOrbit>().xMinLimit=-360.0f;
			mainCamera.gameObject.GetComponent<MouseOrbit>().xMaxLimit=360.0f;
			break;
		// Overhead view: the anchor is campos7 on child middle_compartment*2 of the train, reset
		// to its local origin and turned 180 degrees about y, then followed from 50 units above.
		case 7:
			mainCamera.GetComponent<SmoothFollow>().enabled = true;
			mainCamera.GetComponent<SmoothFollow>().target = train_player.transform.GetChild(PlayerTrainManager.middle_compartment*2).transform.FindChild("campos" + camnumber).gameObject.transform;
			train_player.transform.GetChild(PlayerTrainManager.middle_compartment*2).transform.FindChild("campos" + camnumber).gameObject.transform.localPosition = Vector3.zero;
			train_player.transform.GetChild(PlayerTrainManager.middle_compartment*2).transform.FindChild("campos" + camnumber).gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
			mainCamera.GetComponent<SmoothFollow>().distance = 1.0f;
			mainCamera.GetComponent<SmoothFollow>().height = 50.0f;
			if(!UISoundManager.AS[5].isPlaying) {
				UISoundManager.AS[5].Play();
			}
			break;
		case 8:
			mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = true;
			mainCamera.gameObject.GetComponent<SmoothFollow>().target = otherTarget.transform;
			mainCamera.gameObject.GetComponent<SmoothFollow>().distance = 0.01f;
			mainCamera.gameObject.GetComponent<SmoothFollow>().height = 0.0f;
			break;
		case 9:
			//this camera works only for stations and that too 180deg inside to outside
			mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = true;
			mainCamera.gameObject.GetComponent<MouseOrbit>().Distance = 20.0f;
			mainCamera.gameObject.GetComponent<MouseOrbit>().yMinLimit=0;
			mainCamera.gameObject.GetComponent<MouseOrbit>().yMaxLimit=90.0f;
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Pinch zoom runs only for cameras 0 and 1 with exactly two touches; the signal camera runs
	/// only while camera 4 is active and camnum is not 9.
	/// </summary>
	void Update() {
		if(Input.touchCount==2) {
			if(CamCount==0 || CamCount==1)
				pinchZoom();
		}
		if(camnum != 9 && CamCount == 4) {
			SignalCamera();
		}
	}
	/// <summary>
	/// Works through three states using the signal that TrainController reports ahead. With no
	/// signal assigned, the camera is parented to that signal's anchor for this camera number. Once
	/// assigned, a different reported signal becomes current_signal. In the next-signal state, the
	/// camera stays at the previous signal while the train is nearer to it by track position. At
	/// position 100 with signals at 90 and 150 it stays (10 against 50); at 121 it moves on (31
	/// against 29).
	/// </summary>
	public void SignalCamera() {
		if(assign == SignalAssign.NoSignalAssigned && player_engine.GetComponent<TrainController>().is_item_exist[(int)TrackItemType.Signal] && player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal] != null) {
			prev_signal = player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal];
			current_signal = player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal];
			mainCamera.transform.parent = current_signal.transform.FindChild("campos" + CamCount);
			mainCamera.transform.position = mainCamera.transform.parent.position;
			assign = SignalAssign.SignalAssigned;
		}
		if((assign == SignalAssign.SignalAssigned) && player_engine.GetComponent<TrainController>().is_item_exist[(int)TrackItemType.Signal] && (prev_signal != player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal])) {
			current_signal = player_engine.GetComponent<TrainController>().track_item[(int)TrackItemType.Signal];
			assign = SignalAssign.NextSignalFound;
		}
		if(assign == SignalAssign.NextSignalFound) {
			if(Mathf.Abs(player_engine.GetComponent<TrainController>().current_position - prev_signal.track_position) < Mathf.Abs(player_engine.GetComponent<TrainController>().current_position - current_signal.track_position)) {
				mainCamera.transform.parent = prev_signal.transform.FindChild("campos" + CamCount);
				mainCamera.transform.position = mainCamera.transform.parent.position;
			} else {
				prev_signal = current_signal;
				mainCamera.transform.parent = current_signal.transform.FindChild("campos" + CamCount);
				mainCamera.transform.position = mainCamera.transform.parent.position;
				assign = SignalAssign.SignalAssigned;
			}
		}
	}

	/// <summary>
	/// Sets camnum to 9 to stop the signal camera, then parents the camera to Right_campos or
	/// Left_campos depending on the platform side, and MouseOrbit circles campos7 on the middle
	/// compartment at distance 15. If the platform is neither right nor left, the camera keeps its
	/// current parent.
	/// </summary>
	public void StationCamera(TrackItem cameraStation) {
		camnum = 9;
		train_player = GameObject.Find("player").transform.parent.gameObject;
		mainCamera = Camera.main;

		train_player.transform.GetChild(0).gameObject.transform.FindChild("WAP_new").GetComponent<Renderer>().enabled = true;
		mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = false;
		mainCamera.gameObject.GetComponent<SmoothLookAt>().enabled = false;
		mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = false;
		mainCamera.gameObject.GetComponent<CamRotate>().enabled = false;

		if(cameraStation.gameObject.GetComponent<PlatformController>().platformPosition == PlatFormPosition.right) {
			mainCamera.transform.parent = train_player.transform.GetChild(0).gameObject.transform.FindChild("Right_campos");
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			mainCamera.transform.position = mainCamera.transform.parent.position;
		}
		if(cameraStation.gameObject.GetComponent<PlatformController>().platformPosition == PlatFormPosition.left) {
			mainCamera.transform.parent = train_player.transform.GetChild(0).gameObject.transform.FindChild("Left_campos");
			mainCamera.transform.localPosition = Vector3.zero;
			mainCamera.transform.localEulerAngles = Vector3.zero;
			mainCamera.transform.position = mainCamera.transform.parent.position;
		}

		//this camera works only for station and that too 180deg inside to outside
		mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = true;
		mainCamera.gameObject.GetComponent<MouseOrbit>().Target = train_player.transform.GetChild(PlayerTrainManager.middle_compartment * 2).transform.FindChild("campos7").gameObject.transform;
		mainCamera.gameObject.GetComponent<MouseOrbit>().Distance = 15.0f;
		mainCamera.gameObject.GetComponent<MouseOrbit>().yMinLimit = 1;
		mainCamera.gameObject.GetComponent<MouseOrbit>().yMaxLimit = 60.0f;
		mainCamera.gameObject.GetComponent<MouseOrbit>().xMinLimit = -360.0f;
		mainCamera.gameObject.GetComponent<MouseOrbit>().xMaxLimit = 360.0f;
	}

	/// <summary>
	/// Fingers moving apart narrow the field of view and fingers moving together widen it. If the
	/// distance between them falls from 200 to 180 pixels, the difference is 20, and 20 * 0.3 adds
	/// 6 degrees. The result is clamped to 15 to 50 for camera 0 and 30 to 60 for camera 1.
	/// </summary>
	void pinchZoom() {
		Touch touchZero=Input.GetTouch(0);
		Touch touchOne=Input.GetTouch(1);

		Vector2 touchZeroPrevPos=touchZero.position-touchZero.deltaPosition;
		Vector2 touchOnePrevPos=touchOne.position-touchOne.deltaPosition;

		float prevTouchDeltaMag= (touchZeroPrevPos-touchOnePrevPos).magnitude;
		float touchDeltaMag= (touchZero.position-touchOne.position).magnitude;

		float deltaMagdiff=prevTouchDeltaMag-touchDeltaMag;

		mainCamera.fieldOfView+=deltaMagdiff*perspectiveZoomSpeed;

		if(CamCount == 0) {
			if(mainCamera.fieldOfView > 50)
				mainCamera.fieldOfView = 50;
			if(mainCamera.fieldOfView < 15)
				mainCamera.fieldOfView = 15;
		}
		if(CamCount == 1) {
			if(mainCamera.fieldOfView > 60)
				mainCamera.fieldOfView = 60;
			if(mainCamera.fieldOfView < 30)
				mainCamera.fieldOfView = 30;
		}
	}

	/// <summary>
	/// Moves the camera to the "pantograph" anchor and animates the given train's two pantographs
	/// in parallel coroutines, one with open false and one with open true. The second pantograph is
	/// first given a fixed starting pose; if any named child is missing, the exception is caught
	/// and only logged.
	/// </summary>
	public void Panthograph_Ani(GameObject train,bool open,Direction direction) {
		// Reset here because the open coroutine sets it and then reads it to decide whether to
		// play the spark sound.
		sparkSound = false;
		mainCamera.gameObject.GetComponent<SmoothFollow>().enabled = false;
		mainCamera.gameObject.GetComponent<SmoothLookAt>().enabled = false;
		mainCamera.gameObject.GetComponent<MouseOrbit>().enabled = false;
		mainCamera.gameObject.GetComponent<CamRotate>().enabled = false;

		mainCamera.transform.parent = train_player.transform.GetChild(0).transform.FindChild("pantograph");
		mainCamera.transform.position = mainCamera.transform.parent.position;
		mainCamera.transform.localPosition = Vector3.zero;
		mainCamera.transform.localEulerAngles = Vector3.zero;
		try {
			panthograph11 = train.gameObject.transform.GetChild(0).transform.FindChild("pantograph1").transform.FindChild("pantograph-01").gameObject;
			panthograph12 = train.gameObject.transform.GetChild(0).transform.FindChild("pantograph1").transform.FindChild("pantograph-02").gameObject;
			panthograph21 = train.gameObject.transform.GetChild(0).transform.FindChild("pantograph2").transform.FindChild("pantograph-01").gameObject;
			panthograph22 = train.gameObject.transform.GetChild(0).transform.FindChild("pantograph2").transform.FindChild("pantograph-02").gameObject;


			panthograph21.transform.localEulerAngles = new Vector3(359, panthograph11.transform.localEulerAngles.y, panthograph11.transform.localEulerAngles.z);
			panthograph22.transform.localEulerAngles = new Vector3(-69, 0, 0);
			panthograph22.transform.localPosition = new Vector3(panthograph12.transform.localPosition.x, 1.715f, panthograph12.transform.localPosition.z);

			StartCoroutine(panthograph_move(train,false,panthograph11,panthograph12));
			StartCoroutine(panthograph_move(train,true,panthograph21,panthograph22));
		} catch(System.Exception) {
			Debug.Log("pantograpgh not found");
		}
	}

	/// <summary>
	/// With open false, this raises part 1's x angle toward 359 at 5 degrees a second while part 2
	/// drops 0.05 units a second, then sets part 2 to 290 degrees. With open true, it lowers the
	/// angle to 339 (a 20-degree sweep from 359 takes about 4 seconds) while part 2 rises. Only
	/// that branch plays the spark, shows the HUD again and, a second later, restores the saved
	/// camera, or camera 0 if the saved one is disabled.
	/// </summary>
	IEnumerator panthograph_move(GameObject train,bool open,GameObject panthograph_1,GameObject panthograph_2) {
		if(!open) {
			while(panthograph_1.transform.eulerAngles.x < 359) {
				panthograph_1.transform.eulerAngles = new Vector3(panthograph_1.transform.eulerAngles.x + 5.0f * Time.deltaTime,panthograph_1.transform.eulerAngles.y,panthograph_1.transform.eulerAngles.z);
				panthograph_2.transform.position = new Vector3(panthograph_2.transform.position.x,panthograph_2.transform.position.y - 0.05f * Time.deltaTime,panthograph_2.transform.position.z);
				panthograph_2.transform.Rotate(new Vector3(4.0f * Time.deltaTime,panthograph_2.transform.localRotation.y,panthograph_2.transform.localRotation.z));
				yield return null;
			}
			panthograph_2.transform.localEulerAngles = new Vector3(290,0,0);
		} else {
			while(panthograph_1.transform.eulerAngles.x > 339) {
				panthograph_1.transform.eulerAngles = new Vector3(panthograph_1.transform.eulerAngles.x - 5.0f * Time.deltaTime,panthograph_1.transform.eulerAngles.y,panthograph_1.transform.eulerAngles.z);
				panthograph_2.transform.position = new Vector3(panthograph_2.transform.position.x,panthograph_2.transform.position.y + 0.05f * Time.deltaTime,panthograph_2.transform.position.z);
				panthograph_2.transform.Rotate(new Vector3(-4.0f * Time.deltaTime,panthograph_2.transform.localRotation.y,panthograph_2.transform.localRotation.z));
				// sparkSound becomes true only after at least one frame of movement, so no spark
				// plays when the angle already starts at or below 339.
				yield return null; sparkSound = true;
			}
			if(panthograph_1.transform.eulerAngles.x <= 339 && sparkSound) {
				train.transform.FindChild("player").GetComponent<PlayerTrainManager>().soundManager.SparkSound.Play();
			}
			Game.inputController.pauseMenuManager.Hud_Component.SetActive(true);
			Game.inputController.pauseMenuManager.gamemenu_Component.SetActive(true);
			Game.inputController.pauseMenuManager.accel_percentage.SetActive(true);
			yield return new WaitForSeconds(1.0f);
			camnum = PlayerPrefs.GetInt("lastCameraAngle");
			if(Game.inputController.cameracontrols.isCameraEnabled[camnum] == true) {
				Game.inputController.cameracontrols.CameraScripts(camnum);
			} else {
				camnum = 0;
				CameraScripts(camnum);
			}
		}
		yield return null;
	}
}
