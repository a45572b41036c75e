/*
 * Runs the player's train. Each frame it turns accelerator and brake input into a speed, passes
 * that speed to the TrainController, and refreshes the HUD readouts for the next signal, track
 * change, speed limit and station. Start builds helper objects and finds the doors. It subscribes
 * to path-finder events and starts the repeating coroutines, including the first station stop at
 * spawn. Distances to the four kinds of upcoming item are kept in parallel arrays indexed by the
 * TrackItemType cast to int; they are updated from the distance travelled and cleared whenever an
 * item is crossed. Stopping at zero speed inside the station window runs the station routine,
 * which opens the doors and then moves on to the next station, loads another level, or ends the
 * game. Missed stations, red signals passed, speeding and buffer hits lead to messages, score
 * penalties or EndGameRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq; 
public class PlayerTrainManager : MonoBehaviour
{
	private Ray r;
	private RaycastHit hitinfo;
	/// <summary>
	/// Set to playing in Start and to gameover by EndGameRoutine; station checks and a second
	/// end-game run only happen while it is playing.
	/// </summary>
	public GameState gameState;
	/// <summary>
	/// Edge flag for the signal panel, so CheckForSignal shows or hides it only when the train
	/// enters or leaves the display range.
	/// </summary>
	public bool withinSignalRange;
	/// <summary>
	/// Static speed in the km/h scale; the display multiplies it by 0.6214 for MPH, and it is
	/// scaled by 0.205 before it goes to the TrainController.
	/// </summary>
	public static float speed;

	/// <summary>
	/// Static index into Realigning_pos that ReassigningPosition advances once per coupled car; it
	/// is set back to 0 only when it has reached the list's count.
	/// </summary>
	public static int rounding = 0;
	public List<GameObject> leftdoors = new List<GameObject>();
	public List<GameObject> rightdoors = new List<GameObject>();
	/// <summary>
	/// Starts from Game.compartment_count when the class loads and is recomputed in Start.
	/// </summary>
	public static int middle_compartment = Game.compartment_count;
	/// <summary>
	/// Cleared by setSignalActive each time the signal panel changes visibility, and set when the
	/// train halts while a red light is shown, so the halt message is queued once per approach.
	/// </summary>
	public bool stoppedAtSignal = true;
    /// <summary>
    /// Gates CheckForTrackItems in Update and the station window test; StationChangeActivities
    /// clears it and a newly found path sets it again.
    /// </summary>
    private bool StationChangeActivitiesCheck = true;
	#region Train Variables
	public TrainController trainController;
	public int train_id;
	public int[] compartment_id;
	public int no_of_compartments;
	public GameObject last;

	//For AccelerationControl
	public static float CurrentAccelValue;
	/// <summary>
	/// Station stop window in track units: 15 behind and 30 ahead normally. CheckForStation swaps
	/// the two values while the train is reversing.
	/// </summary>
	private float min_value = 15f;
	private float max_value = 30f;
	[HideInInspector]
	public static float lever_value = 0f;
	/// <summary>
	/// Last movement state seen by Update; comparing it with speed finds the frames where the train
	/// starts or stops.
	/// </summary>
	public PlayerState state = PlayerState.stopping;
	public DoorState doorState = DoorState.close;
	/// <summary>
	/// Side of the last door opening; CloseDoor reads it to close the same side.
	/// </summary>
	public PlatFormPosition platFormPosition = PlatFormPosition.left;
    #region all the trackitem position
    /// <summary>
    /// Next station, speed limit, signal and track-change item on the selected path, one slot per
    /// type; a null slot is refetched from the path finder.
    /// </summary>
    public TrackItem[] stored_track_item = new TrackItem[4];
	/// <summary>
	/// Train position along its spline at the moment stored_distance was sampled.
	/// </summary>
	public float[] stored_train_pos = new float[4];
	private CurvySpline[] stored_train_track = new CurvySpline[4];
	/// <summary>
	/// Current estimated distance per type; 15000 is written whenever a slot has no item or was
	/// just cleared.
	/// </summary>
	public float[] dist_to_trackitem = new float[4];
	/// <summary>
	/// Path-finder distance to the item at the moment of sampling; later distances are derived from
	/// it plus the distance travelled.
	/// </summary>
	public float[] stored_distance = new float[4];
	/// <summary>
	/// True while the sample in stored_distance is still valid because the train is on the same
	/// spline it was taken on.
	/// </summary>
	public bool[] isSameTrack = new bool[4];
	/// <summary>
	/// Whether the track-change widgets are shown. It starts true, so the first check with nothing
	/// to show hides them.
	/// </summary>
	public bool[] isShowing = new bool[4];
    #endregion
    #region train power system
    /// <summary>
    /// Read from PlayerPrefs "gameplay0"; 0 selects automatic braking through simpleAccelation and
    /// hides the brake handle.
    /// </summary>
    public static int Accelsimple;
	private EnginePowerCalculation powerCalculator;
	/// <summary>
	/// Used by ReverseBufferCheck as the distance within which a buffer stop counts as hit while
	/// reversing.
	/// </summary>
	public float train_length;
	#endregion
	#endregion

	/// <summary>
	/// Range within which signal, track-change and next-speed-limit readouts are shown; Start sets
	/// it to 300 or 10000 from "gameplay5".
	/// </summary>
	public float near_limit = 300;
	/// <summary>
	/// Upper clamp for speed; Start raises it to 400.
	/// </summary>
	public static int maxspeed = 200;
    /// <summary>
    /// Serves as both the once-only guard for the approaching-station message and the loop
    /// condition of DistToStationFlash.
    /// </summary>
    private bool distToStationBlinker;
    private GameObject previousTarget;
    private GameObject currentTarget;
    /// <summary>
    /// Direction the train is actually moving: the controller's direction, flipped while reversing.
    /// </summary>
    private Direction actualTrainDirection;
    private float swapValue;
    /// <summary>
    /// Current signal state as an int. It is compared with stored_state, and the lights are redrawn
    /// only when the two differ.
    /// </summary>
    private int traincon_state = 6;
    private int stored_state = 5;
    private List<GameObject> dependantTrainsList = new List<GameObject>();
    #region Reference variable to different Scripts
    public MessageSystem messageSystem;
    public TrainSoundManager soundManager;
	/// <summary>
	/// Absolute gap between each pair of coupled cars at spawn, in chain order, filled by
	/// RetakingTrainPosition.
	/// </summary>
	public List<float> Realigning_pos = new List<float>();
	/// <summary>
	/// Station distance when the path was found; RelocateRoutine waits until the train is more than
	/// 300 units away from that value.
	/// </summary>
	private float relocateDist;
    private bool is_kmph;
    /// <summary>
    /// Progress along the current route: no_path, in_path, station_missed or signal_missed;
    /// crossing events and station stops move it between these.
    /// </summary>
    private PlayerPathStatus playerPathStatus;
	public ScoreManager scoremanager;
    #endregion
    #region for speed calculation and display
    /// <summary>
    /// temp_speed holds the speed before a step, and speed_dt adds up the change made by
    /// acceleration and drag in one frame.
    /// </summary>
    private float temp_speed;
    private float speed_dt;
    #endregion
    #region for checking track_item
    /// <summary>
    /// Scratch flag shared by CheckForSignal, CheckForTrackChange and getDistanceToSpeedLimit; each
    /// one resets it before use.
    /// </summary>
    private bool condition;
	#endregion
	#region for speed limit display and speed calculation

	/// <summary>
	/// Limits read from the nearest speed-limit item for the travel direction; -10 is treated as a
	/// buffer stop, which hides the display and triggers BufferCrash.
	/// </summary>
	private float current_speedlimit, next_speedlimit;
    private TrackItem speedlimit_item;
    #endregion

    #region Game UI colors
    /// <summary>
    /// These colours also act as state: DistToStationGreen and OverSpeedingRed switch only between
    /// their two expected colours, and SpeedChangeFunc compares the signal light against gameUIred.
    /// </summary>
    Color32 gameUIyellow = new Color32(255, 209, 0, 255);
    Color32 gameUIgreen = new Color32(71, 216, 102, 255);
    Color32 gameUIred = new Color32(255, 0, 0, 255);
    #endregion

	// Use this for initialization
	void Start ()
    {
        // Any exception stops the rest of the setup and is reported with its stack trace only, so
        // later steps such as the event subscriptions may never run.
        try
        {
            // The ScoreManager lives on a child object of the train, so it is destroyed with it.
            GameObject tempObj = new GameObject("ScoreManager");
            tempObj.transform.parent = gameObject.transform;
            scoremanager = tempObj.AddComponent<ScoreManager>();
            scoremanager.Init();
            speed = 0f;
            state = PlayerState.stopping;
            playerPathStatus = PlayerPathStatus.no_path;
            Accelsimple = PlayerPrefs.GetInt("gameplay0");
            // With automatic braking the brake handle is hidden by scaling it to zero rather than
            // by disabling it.
            if (Accelsimple == 0)
            {
                Game.inputController.accbrakecontrols.brakeHandle.transform.localScale = Vector3.zero;
            }
            // "gameplay4" equal to 0 means km/h; any other value switches both unit labels to MPH.
            is_kmph = (PlayerPrefs.GetInt("gameplay4") == 0 ? true : false);
            if(!is_kmph)
            {
                Game.messagingSystem.alertUnit[3].text = "\tMPH";
                Game.messagingSystem.alertUnit[2].text = "\tMPH";
            }
            gameState = GameState.playing;
            near_limit = (PlayerPrefs.GetInt("gameplay5") == 0 ? 300 : 10000);

            // The sound manager is loaded from Resources and parented at the train's origin with
            // zero rotation, so its audio follows the train.
            soundManager = ((GameObject)Instantiate(Resources.Load("trainsoundmanager"))).GetComponent<TrainSoundManager>();

            soundManager.gameObject.transform.parent = transform;
            soundManager.gameObject.transform.localPosition = Vector3.zero;
            soundManager.gameObject.transform.localEulerAngles = Vector3.zero;
            Game.camTargetCount = Game.inputController.pauseMenuManager.no_path_message.GetComponent<Text>();
            #region get the doors
            // Doors are found by exact object name among every transform under Game.player's
            // parent. Each one gets a DoorScript set for its opening sense and side, and is added
            // to the left or right list.
            Transform[] temp = Game.player.transform.parent.GetComponentsInChildren<Transform>();
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i].gameObject.name == "left_door_clockwise")
                {
                    temp[i].gameObject.AddComponent<DoorScript>();
                    temp[i].gameObject.GetComponent<DoorScript>().clockwise = true;
                    temp[i].gameObject.GetComponent<DoorScript>().right = false;
                    leftdoors.Add(temp[i].gameObject);
                }
                else if (temp[i].gameObject.name == "left_door_anticlockwise") 
                {
                    temp[i].gameObject.AddComponent<DoorScript>();
                    temp[i].gameObject.GetComponent<DoorScript>().clockwise = false;
                    temp[i].gameObject.GetComponent<DoorScript>().right = false;
                    leftdoors.Add(temp[i].gameObject);
                }
                else if (temp[i].gameObject.name == "right_door_clockwise")
                {
                    temp[i].gameObject.AddComponent<DoorScript>();
                    temp[i].gameObject.GetComponent<DoorScript>().clockwise = true;
                    temp[i].gameObject.GetComponent<DoorScript>().right = true;
                    rightdoors.Add(temp[i].gameObject);

                }
                else if (temp[i].gameObject.name == "right_door_anticlockwise")
                {
                    temp[i].gameObject.AddComponent<DoorScript>();
                    temp[i].gameObject.GetComponent<DoorScript>().clockwise = false;
                    temp[i].gameObject.GetComponent<DoorScript>().right = true;
                    rightdoors.Add(temp[i].gameObject);
                }
            }
            #endregion
            // Even counts give n/2 and odd counts give n/2+1 through integer division, so 4
            // compartments give 2 and 5 give 3.
            if (Game.compartment_count % 2 == 0)
            {
                middle_compartment = Game.compartment_count / 2;
            }
            else
            {
                middle_compartment = Mathf.RoundToInt(Game.compartment_count) / 2 + 1;
            }

            // Clears all four slots; isShowing starts true so the first track-change check hides
            // the widgets.
            for (int i = 0; i < 4; i++)
            {
                stored_train_pos[i] = 0;
                stored_train_track[i] = null;
                dist_to_trackitem[i] = 15000f;
                stored_distance[i] = 0;
                isSameTrack[i] = false;
                isShowing[i] = true;
            }
            stored_state = 5;

            // These four handlers are removed again in OnDestroy.
            trainController = (TrainController)GetComponent("TrainController");
            trainController.isPlayer = true;
            trainController.pathFinder.pathFoundEvent += pathFoundEventFired;
            trainController.trainSignalCrossed += SignalCrossed;
            trainController.pathFinder.trackItemCrossed += onTrackItemCrossed;
            trainController.pathFinder.trackItemCrossedInPath += onTrackItemCrossedInPath;
            StationChangeActivitiesCheck = true;
            // Starts the overspeed colour loop, then builds Realigning_pos with
            // RetakingTrainPosition. The list has to be filled before ReassigningPositionLoop,
            // started below, re-spaces the cars.
            StartCoroutine(OverspeedingCheckRoutine());
            RetakingTrainPosition(GetComponent<TrackItem>());
            powerCalculator = (EnginePowerCalculation)transform.GetChild(0).GetComponent("EnginePowerCalculation");
            messageSystem = GameObject.Find("MessageMenu").GetComponent<MessageSystem>();
            messageSystem.init();
            // Runs the first-stop version of the station routine at the spawn platform.
            StartCoroutine(StationChangeActivities(true));
            StartCoroutine(SpeedLimitCheck());
            maxspeed = 400;
            StartCoroutine(ReassigningPositionLoop());
            StartCoroutine(ReverseBufferCheckCoroutine());
            Game.messagingSystem.alertText[4].color = gameUIyellow;
        }
        catch(Exception e)
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }
    void OnDestroy()
    {
		// Removes the handlers added in Start, so path-finder events no longer call into this
		// destroyed component.
		trainController.trainSignalCrossed -= SignalCrossed;
		trainController.pathFinder.pathFoundEvent -= pathFoundEventFired;
		trainController.pathFinder.trackItemCrossed -= onTrackItemCrossed;
		trainController.pathFinder.trackItemCrossedInPath -= onTrackItemCrossedInPath;
    }

    public void pathFoundEventFired()
    {
        try
        {
            // Only the start of the coroutine is inside the try; exceptions raised later in the
            // coroutine are not caught here.
            StartCoroutine(pathFoundEventFiredCoroutine());
        }
        catch(Exception e)
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }

    IEnumerator pathFoundEventFiredCoroutine()
    {
        // The accelerator and path prompt come back only when the doors are closed, and are shown
        // only when the render camera is off.
        if (doorState == DoorState.close)
        {
            if (Game.renderCamScript.isRenderCamActive)
            {
                Game.messagingSystem.PathFound(false);
                Game.inputController.accbrakecontrols.HideorShowAccelerator(false);
            }
            else
            {
                Game.messagingSystem.PathFound(true);
                Game.inputController.accbrakecontrols.HideorShowAccelerator(true);
            }
        }
        TrackItem previousTargetStation = Game.target_station;
        // The target station is the last item of the selected path; its platform's station and
        // platform ids are published for other code.
        Game.target_station = trainController.pathFinder.selected_path.path[trainController.pathFinder.selected_path.path.Count - 1];
        if (trainController.pathFinder.selected_path.path[trainController.pathFinder.selected_path.path.Count - 1].GetComponent<PlatformController>())
        {
            Game.link_stationId = trainController.pathFinder.selected_path.path[trainController.pathFinder.selected_path.path.Count - 1].GetComponent<PlatformController>().station_id;
            Game.link_platformId = trainController.pathFinder.selected_path.path[trainController.pathFinder.selected_path.path.Count - 1].GetComponent<PlatformController>().platform_id;
        }
        // currentStation follows the target only when the path leads to a different station.
        if (previousTargetStation != Game.target_station)
        {
            Game.currentStation = Game.target_station;
        }
        // Clears every cached item and refills the caches at once for the new path, then allows
        // station detection again.
        relocateDist = Mathf.Abs(trainController.pathFinder.getDistanceToStation());
        for (int i = 0; i < 4; i++)
        {
            stored_track_item[i] = null;
            dist_to_trackitem[i] = 15000f;
        }
        CheckForTrackItems();
        StationChangeActivitiesCheck = true;
        // After a second the passenger relocation watch starts, the route is marked in_path, and
        // the stopper marker moves onto the target station at a fixed local offset and rotation.
        yield return new WaitForSeconds(1f);
        StartCoroutine (RelocateRoutine());
        playerPathStatus = PlayerPathStatus.in_path;
        Game.inputController.stopper.transform.parent = Game.target_station.transform;
        Game.inputController.stopper.transform.localPosition = new UnityEngine.Vector3(0, 0.142f, 0);
        Game.inputController.stopper.transform.localEulerAngles = new UnityEngine.Vector3(0, 90, 0);
    }

	#region station functions
    private void OpenDoor(bool firstTime = false)
    {
        // Opening the doors hides the HUD, menu, accelerator percentage and path prompt until the
        // station routine restores them.
        Game.inputController.pauseMenuManager.Hud_Component.SetActive(false);
        Game.inputController.pauseMenuManager.gamemenu_Component.SetActive(false);
        Game.inputController.pauseMenuManager.accel_percentage.SetActive(false);
        Game.messagingSystem.PathFound(false);
        Game.inputController.accbrakecontrols.HideorShowAccelerator(false);
        doorState = DoorState.open;
        // At spawn the side comes from currentStation; at later stops it comes from the target
        // station's platform.
        if (firstTime)
        {
            platFormPosition = Game.currentStation.GetComponent<PlatformController>().platformPosition;
        }
        else
        {
            platFormPosition = Game.target_station.GetComponent<PlatformController>().platformPosition;
        }
        // Only the left list is checked for being empty before either side is opened.
        if (leftdoors.Count > 0)
        {

            if (platFormPosition == PlatFormPosition.left)
            {
                if (Game.peopleManager != null)
                {
                    // Passengers get the doors on the platform side as targets, with their world
                    // positions and rotations copied at this moment.
                    HumanMovement.possibleTargets = leftdoors;
                    HumanMovement.possibleTargetspos = new Vector3[HumanMovement.possibleTargets.Count];
                    HumanMovement.possibleTargetsrot = new Vector3[HumanMovement.possibleTargets.Count];
                    for (int i = 0; i < HumanMovement.possibleTargets.Count; i++)
                    {
                        HumanMovement.possibleTargetspos[i] = HumanMovement.possibleTargets[i].transform.position;
                        HumanMovement.possibleTargetsrot[i] = HumanMovement.possibleTargets[i].transform.eulerAngles;
                    }
                }
                for (int i = 0; i < leftdoors.Count; i++)
                {
                    leftdoors[i].GetComponent<DoorScript>().OpenDoor();
                }
            }
            else
            { 
                if (Game.peopleManager != null)
                {

                    HumanMovement.possibleTargets = rightdoors;
                    HumanMovement.possibleTargetspos = new Vector3[HumanMovement.possibleTargets.Count];
                    HumanMovement.possibleTargetsrot = new Vector3[HumanMovement.possibleTargets.Count];
                    for (int i = 0; i < HumanMovement.possibleTargets.Count; i++)
                    {
                        HumanMovement.possibleTargetspos[i] = HumanMovement.possibleTargets[i].transform.position;
                        HumanMovement.possibleTargetsrot[i] = HumanMovement.possibleTargets[i].transform.eulerAngles;
                    }
                }
                for (int i = 0; i < rightdoors.Count; i++)
                {
                    rightdoors[i].GetComponent<DoorScript>().OpenDoor();
                }
            }
        }
    }

    private void CloseDoor()
    {
        // Closes the side recorded by the last OpenDoor, then brings back the path prompt and
        // accelerator only if a path is selected.
        if (platFormPosition == PlatFormPosition.left)
        {
            for (int i = 0; i < leftdoors.Count; i++)
            {
                leftdoors[i].GetComponent<DoorScript>().CloseDoor();
            }
        }
        else
        {
            for (int i = 0; i < rightdoors.Count; i++)
            {
                rightdoors[i].GetComponent<DoorScript>().CloseDoor();
            }
        }
        doorState = DoorState.close;
        if (trainController.pathFinder.selected_path != null)
        {
            if (Game.renderCamScript.isRenderCamActive)
            {
                Game.messagingSystem.PathFound(false);
                Game.inputController.accbrakecontrols.HideorShowAccelerator(false);
            }
            else
            {
                Game.messagingSystem.PathFound(true);
                Game.inputController.accbrakecontrols.HideorShowAccelerator(true);
            }
        }
    }

    private IEnumerator StationChangeActivities(bool firsttime = false)
    {
        // The banner ad is shown only when PlayerPrefs "showAd" is 1.
        if(PlayerPrefs.GetInt("showAd") == 1)
        {
            UIManager.adObject.bannerShow();
        }
        else
        {
            Debug.Log("show not called");
        }
        // Clearing the flag before the first yield stops Update and CheckForStation from starting
        // this routine again on the next frame.
        playerPathStatus = PlayerPathStatus.no_path;
        StationChangeActivitiesCheck = false;
        TrackItem tempstation = null;
        bool condition;
		// At spawn: show the station camera, wait a frame, place the platform's people, hide the
		// loading screen, then wait 3 s before restoring the input controller's scale. The stop
		// always continues to the door sequence.
		if (firsttime)
		{
            Game.inputController.cameracontrols.StationCamera(Game.currentStation);
            yield return null;
            if (Game.peopleManager != null && Game.currentStation.transform.FindChild("people"))
            {
                Game.peopleManager.SetPeople(Game.currentStation.transform.FindChild("people").gameObject);
            }
            if (Game.loadingScreenMenu != null)
            {
                Game.loadingScreenMenu.SetActive(false);
            }
            Canvas.ForceUpdateCanvases();
            yield return new WaitForSeconds(3f);
            Game.inputController.transform.localScale = new Vector3(1f, 1f, 1f);
            condition = true;
        }
        else
        {
            // At later stops the distance left to the station is passed to Remap with the ranges
            // 0–30 and 100–0, and the result is added to the accuracy score.
            scoremanager.stationsStopped++;
            scoremanager.stopAccuracyPoints += (int)AccBrakeControls.Remap(Mathf.Abs(dist_to_trackitem[(int)TrackItemType.station]), 0, 30, 100, 0);
            Game.inputController.cameracontrols.StationCamera(Game.target_station);
            // Continues only while stations remain. With 3 targets, stops at indices 0 and 1
            // continue, and the stop at index 2 ends the game with message 22.
            condition = Game.next_station_index < (Game.total_target_stations - 1);
        }
        OpenDoor(firsttime);
		if (condition)
        {
            if (!firsttime) 
			{
                // The reached message is built from the city of the station the train was heading
                // to, before target_station is advanced below.
                Game.next_station_index++;
                CityClass currentCityClass = MenuITS.allAssetManager.GetCityClassFromID(trainController.target_station);
				messageSystem.kind [5].phrase = "REACHED";
				messageSystem.kind [5].phrase += ":\t" + currentCityClass.name.ToUpper ();
                messageSystem.messageQueue (5);
                // A city with two or more routes is treated as a junction and loads another level;
                // otherwise the next platform is looked up on the current track set.
                bool isjunction = currentCityClass.route_id.Count < 2 ? false : true;
                if (!isjunction)
                {
                    // getStation is retried once per frame until it returns a platform, so this
                    // coroutine stalls while that lookup fails.
                    while (tempstation == null)
                    {
                        tempstation = GameController.trackManager.getStation(Game.target_station.GetComponent<PlatformController>().station_id, Game.gameData.stationid[Game.next_station_index], Game.target_station.GetComponent<PlatformController>().platform_id);
                        if (tempstation == null)
                        {
                            yield return null;
                        }
                    }
                    trainController.target_station = Game.gameData.stationid[Game.next_station_index];
                    // If the next platform faces the other way and the train is not reversing, the
                    // train manager swaps the train at one point.
                    if (trainController.direction != tempstation.GetComponent<PlatformController>().direction && !trainController.isReverse)
                    {
                        Game.trainManager.SwappingTrainOnepoint(gameObject.GetComponent<TrackItem>());
                    }
                }
                else
                {
                    // At a junction the tier comes from the next station's first route. The
                    // station list is cut to start at the station just reached, and the loading
                    // screen survives the scene load.
                    Game.gameData.tier = MenuITS.allAssetManager.GetCityClassFromID(Game.gameData.stationid[Game.next_station_index]).route_id[0];
                    int temp_index = Game.next_station_index - 1;
                    List<int> temp_stationid = new List<int>();
                    for (int i = temp_index; i < Game.gameData.stationid.Count; i++)
                    {
                        temp_stationid.Add(Game.gameData.stationid[i]);
                    }
                    Game.gameData.stationid.Clear();
                    Game.gameData.stationid = temp_stationid;
                    Game.loadingScreenMenu.SetActive(true);
                    Game.loadingScreenMenu.transform.parent = null;
                    GameObject.DontDestroyOnLoad(Game.loadingScreenMenu);
                    MenuITS.assetBundleDownload.removeFromMemory();
                    if (Game.gameData.tier == (int)Tier.Tier1)
                    {
                        Application.LoadLevel("Trackset0");
                    }
                    else
                    {
                        Application.LoadLevel("TrackSet_Server");
                    }
                }
            }
            if (Game.peopleManager != null)
            {
                StartCoroutine(Game.peopleManager.EnTrainPeople());
            }
            if (((CoachClass)(MenuITS.allAssetManager.GetAssetFromID(Game.gameData.coach_id)).GetComponent("CoachClass")).coachType == CoachType.Passenger)
            {
                messageSystem.messageQueue(23);
            }
            else
            {
                messageSystem.messageQueue(28);
            }
            #region Directon checking
            // Pressing the forward/reverse button takes the train out of reverse before the new
            // path search.
            if (trainController.isReverse)
            {
                Game.inputController.FwdRevBtnFunc();
            }
			// At later stops, existing track subscriptions are dropped and every path is searched
			// again from the new platform.
			if (!firsttime) 
			{
                 GameController.trackManager.unsubscribeAll(trainController);
                 StartCoroutine(trainController.pathFinder.findAllPaths());
            }
            #endregion
            // Doors stay open for 10 s. The message after that depends on whether the path search
            // has selected a path by then.
            yield return new WaitForSeconds(10f);

            if (trainController.pathFinder.selected_path != null)
            {
                if (((CoachClass)(MenuITS.allAssetManager.GetAssetFromID(Game.gameData.coach_id)).GetComponent("CoachClass")).coachType == CoachType.Passenger)
                {
                    messageSystem.messageQueue(24);
                }
                else
                {
                    messageSystem.messageQueue(30);
                }
            }
            else
            {
                messageSystem.messageQueue(25);
            }
			CloseDoor();
            // At spawn the engine asset is found by id. Electric engines run the pantograph
            // animation. Others restore the last camera angle, falling back to camera 0 when it is
            // disabled, and bring back the HUD.
            if (firsttime)
			{
				for(int i=0;i<MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].transform.childCount;i++)
				{
					if(Game.gameData.engine_id == MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].transform.GetChild(i).GetComponent<AssetBundleClass>().id)
					{
						if(MenuITS.allAssetManager.Infos[(int)AssetBundleType.engine].transform.GetChild(i).GetComponent<EngineClass>().motiveType==MotiveType.electric)
						{
							Game.inputController.cameracontrols.Panthograph_Ani(transform.parent.gameObject,false,trainController.direction);
						}
						else
						{
							CameraControls.camnum = PlayerPrefs.GetInt("lastCameraAngle");
							if (Game.inputController.cameracontrols.isCameraEnabled[CameraControls.camnum])
							{
								Game.inputController.cameracontrols.CameraScripts(CameraControls.camnum);
							}
							else
							{
								CameraControls.camnum =0;
								Game.inputController.cameracontrols.CameraScripts(CameraControls.camnum);
							}
							Game.inputController.pauseMenuManager.Hud_Component.SetActive(true);
							Game.inputController.pauseMenuManager.gamemenu_Component.SetActive(true);
							Game.inputController.pauseMenuManager.accel_percentage.SetActive(true);
						}
					}
				}
			}
			else
			{
                // At later stops the camera and the HUD are restored directly.
                CameraControls.camnum = Game.inputController.cameracontrols.CamCount;
                Game.inputController.cameracontrols.CameraScripts(Game.inputController.cameracontrols.CamCount);
				Game.inputController.pauseMenuManager.Hud_Component.SetActive(true);
				Game.inputController.pauseMenuManager.gamemenu_Component.SetActive(true);
				Game.inputController.pauseMenuManager.accel_percentage.SetActive(true);
            }
        }
        else
        {
            // When no station remains the game ends with message 22, which EndGameRoutine counts
            // as a completed simulation.
            StartCoroutine(EndGameRoutine(22));
        }
        yield return null;
    }
    #endregion

    #region Train Movement
    //For Train Movement
    public void ApplySpeeds()
    {
        #region accelaration
        // Engine acceleration is applied only at or below maxspeed; speed_dt records what this
        // step changed.
        CurrentAccelValue = Game.inputController.accbrakecontrols.accCounterTranslation;
        if (speed <= maxspeed)
        {
            temp_speed = speed;
            speed = powerCalculator.calculateSpeed(speed, Game.inputController.accbrakecontrols.accCounterTranslation);
            speed_dt = speed - temp_speed;
        }
        #endregion 
        #region decelartion
        // Drag is always applied, and its change is added to speed_dt so automatic braking sees
        // the net change for the frame.
        temp_speed = speed;
        speed = decelaration(speed);
        speed_dt += speed - temp_speed;
        #endregion
        #region simple accleration or complex accleration
        // In simple mode the brake value is written for the player from the frame's speed change.
        if (Accelsimple == 0)
        {
            Game.inputController.accbrakecontrols.brakeCounterTranslation = simpleAccelation(speed_dt);
        }
        #endregion
        #region calculating speed
        // Braking removes brakeCounterTranslation × 7 per second, so a brake value of 0.5 takes
        // off 3.5 per second; the result is then clamped to 0..maxspeed.
        speed -= Game.inputController.accbrakecontrols.brakeCounterTranslation * 7f * Time.deltaTime;
        if(speed<=0)
        {
            speed = 0;
        }
        if(speed> maxspeed)
        {
            speed = maxspeed;
        }
        #endregion 
        // The sign of the controller speed follows the direction, and 0.205 converts from the km/h
        // scale to the controller's units.
        if (trainController.direction == Direction.forward)
        {
            trainController.current_speed = speed * 0.205f;
        }
        else
        {
            trainController.current_speed = -speed * 0.205f;
        }
        // The speed readout is rounded; in MPH mode it is scaled by 0.6214, so 100 shows as 62.
        if (is_kmph)
        {
            Game.messagingSystem.alertText[3].text = Mathf.RoundToInt(Mathf.Abs(speed)) + string.Empty;
        }
        else
        {
            Game.messagingSystem.alertText[3].text = Mathf.RoundToInt(Mathf.Abs(speed * 0.6214f)) + string.Empty;
        }
    }

    /// <summary>
    /// Called by Update only on a stop or start edge. zero is true when the train has just halted.
    /// </summary>
    public void SpeedChangeFunc(bool zero)
    {
        if (zero)
        {
            // A halt passes true to the forward/reverse button only when the train is not on a
            // connecting spline.
            if (!trainController.checkIfConnectingSpline())
            {
                Game.inputController.FwdRevBtnTrainHalt(true);
            }
            else
            {
                Game.inputController.FwdRevBtnTrainHalt(false);
            }
            // A halt counts as a stop at a signal only if the signal panel is visible with a red
            // light. The message is queued only on a path, and stoppedAtSignal stops it from
            // repeating until the panel toggles again.
            if (!stoppedAtSignal)
            {
                if (Game.messagingSystem.SignalDisplay.activeInHierarchy)
                {
                    if (Game.messagingSystem.SignalLight.GetComponent<Image>().color == gameUIred)
                    {
                        if (playerPathStatus == PlayerPathStatus.in_path)
                        {
                            messageSystem.messageQueue(9);
                        }
                        stoppedAtSignal = true;
                    }
                }
            }
        }
        else
        {
            Game.inputController.FwdRevBtnTrainHalt(false);
        }
    }
    #endregion

    void Update()
    {

        // Only changes between zero and non-zero speed call SpeedChangeFunc; the state flips at
        // the same moment.
        if (state == PlayerState.running)
        {
            if (speed == 0)
            {
                state = PlayerState.stopping;
                SpeedChangeFunc(true);
            }
        }
        else if (state == PlayerState.stopping)
        {
            if (speed > 0)
            {
                state = PlayerState.running;
                SpeedChangeFunc(false);
            }
        }
        // Speed is computed before the controller's update, so the train moves with this frame's
        // value.
        ApplySpeeds(); 

        trainController.MyUpdate(true);
        // Item checks pause while the station routine runs, which also keeps the station readout
        // frozen.
        if (StationChangeActivitiesCheck)
        {
            CheckForTrackItems();
        }
        // Sound speed is normalised by 200, so 100 gives 0.5.
        soundManager.speed = speed / 200;
        soundManager.throttle = Game.inputController.accbrakecontrols.accCounterTranslation;
        soundManager.braking = Game.inputController.accbrakecontrols.brakeCounterTranslation;
    }
    public void CheckForTrackItems()
    {
        // Copies the controller position into this TrackItem, so other code reading track_position
        // sees where the train is.
        GetComponent<TrackItem>().track_position = trainController.current_position;
        try
        {
            getDistanceToItems();
            // The station check runs only with a full path while playing; with a target but no
            // full path the station readout shows "TDB".
            if (Game.target_station)
            {
                if (trainController.pathFinder.state == PathFinderState.full_path)
                {
                    if (gameState == GameState.playing)
                    {
                        CheckForStation();
                    }
                }
                else
                {
					if (Game.messagingSystem.alertText[4].text.ToString () != "TDB") 
					{
						Game.messagingSystem.alertText [4].text = "TDB";
					}
                }
            }
            CheckForSignal();
            CheckForTrackChange();
            getDistanceToSpeedLimit();
        }
        catch (Exception e)
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }

	#region Next Item
	public void getDistanceToItems ()
	{
        // For each of the four slots: fetch the next item if the slot is empty, take one
        // path-finder distance sample, then update the distance from the travel along the same
        // spline.
        if (trainController.pathFinder.selected_path != null)
        {
            for (int i = 0; i < 4; i++)
            {
                if (stored_track_item[i] == null)
                {
                    stored_track_item[i] = getNextIteminPath((TrackItemType)i);
                    isSameTrack[i] = false;
                }
                // After sampling, i is stepped back so the same slot is processed again in this
                // pass and gets a distance at once.
                if (!isSameTrack[i])
                {
                    if (stored_track_item[i] != null)
                    {
                        stored_distance[i] = Mathf.Abs(getDistanceToItem(stored_track_item[i]));
                        stored_train_pos[i] = trainController.current_position;
                        stored_train_track[i] = trainController.current_track;
                        isSameTrack[i] = true;
                        i--;
                    }
                }
                else
                {
                    if (stored_train_track[i] == trainController.current_track)
                    {
                        if (trainController.pathFinder.selected_path != null)
                        {
                            if (trainController.pathFinder.selected_path.path.Count > 0)
                            {

                                if (!trainController.isReverse)
                                {
                                    // Forward: the sample minus the distance moved, so a 500
                                    // sample taken at position 100 becomes 440 at position 160.
                                    // Reversing adds the distance moved instead.
                                    dist_to_trackitem[i] = stored_distance[i] - Mathf.Abs(stored_train_pos[i] - trainController.current_position);
                                }
                                else
                                {
                                    dist_to_trackitem[i] = stored_distance[i] + Mathf.Abs(stored_train_pos[i] - trainController.current_position);
                                }
                            }
                            else
                            {
                                if (!trainController.isReverse)
                                {
                                    dist_to_trackitem[i] = stored_distance[i] + Mathf.Abs(stored_train_pos[i] - trainController.current_position);
                                }
                            }

                            // A negative distance means the item has been passed, so the slot is
                            // cleared and refetched next time.
                            if (dist_to_trackitem[i] < 0)
                            {
                                stored_track_item[i] = null;
                                dist_to_trackitem[i] = 15000f;
                            }
                        }
                        else
                        {
                            Game.messagingSystem.PathFound(false);
                        }
                    }
                    else
                    {
                        // On a new spline the slot is cleared and i is stepped back, so the item
                        // is refetched and sampled again in this pass.
                        stored_distance[i] = dist_to_trackitem[i];
                        isSameTrack[i] = false;
                        stored_track_item[i] = null;
                        dist_to_trackitem[i] = 15000f;
                        i--;
                    }
                }
            }
        }
	}	
	
	public float getDistanceToItem (TrackItem _item)
	{
		// The path-finder result may be signed; callers take its absolute value.
		return trainController.pathFinder.getDistanceToTrackChangeItem(_item);
	}
	
	public TrackItem getNextIteminPath (TrackItemType _type)
	{
		// Maps the four slot types to the matching path-finder query; any other type gives null.
		switch (_type)
		{
			case TrackItemType.station:
				return trainController.pathFinder.getNextStationItem();
			case TrackItemType.speedlimit:
				return trainController.pathFinder.getNextSpeedLimitItem();
			case TrackItemType.Signal:
				return trainController.pathFinder.getNextSignalItem();
			case TrackItemType.trackchange:
				return trainController.pathFinder.getNextTrackChangeItem();
		}
		return null;
	}
	#endregion

	#region other functions
    public IEnumerator EndGameRoutine (int type)
	{
        // Runs only once, because it sets gameover and later calls fail this test. It hides the
        // banner, HUD and menus and queues the end message first.
        if (gameState == GameState.playing)
		{
            if (PlayerPrefs.GetInt("showAd") == 1)
            {
                UIManager.adObject.bannerHide();
            } 
            Game.inputController.pauseMenuManager.Hud_Component.SetActive(false);
            Game.inputController.pauseMenuManager.gamemenu_Component.SetActive(false);
            Game.inputController.pauseMenuManager.accel_percentage.SetActive(false);
            messageSystem.messageQueue(type);
			gameState = GameState.gameover;
			yield return null;
            // Type 22 comes from finishing every station. It increments "SimulationsCompleted",
            // and in chapter play it unlocks the next level; chapter 2 and level 3 give
            // "ChapterLevelUnlock24" and "ChapterLevelSucess23".
            if(type == 22)
            {
                if (PlayerPrefs.HasKey("SimulationsCompleted"))
                {
                    PlayerPrefs.SetInt("SimulationsCompleted", PlayerPrefs.GetInt("SimulationsCompleted") + 1);
                }
                else
                {
                    PlayerPrefs.SetInt("SimulationsCompleted", 1);
                }
                if (Game.chapteravailable)
                {
                    PlayerPrefs.SetInt("ChapterLevelUnlock" + Game.chapter + (Game.chapter_Level + 1), 1);
                    PlayerPrefs.SetInt("ChapterLevelSucess" + Game.chapter + Game.chapter_Level, 1);
                }
            }
            // The interstitial is shown only when "showAd" is 1, then the report menu is filled
            // for the current game mode.
            if (PlayerPrefs.GetInt("showAd") == 1)
            {
                UIManager.adObject.ShowInterstitial();
            }
            Game.inputController.reportMenuManager.SetValues(Game.gamemode);
        }
    }
	#region check for signal
	public void CheckForSignal()
	{
        condition = false;
        // Without a cached path signal, or without a path, the controller's nearest signal is
        // used. Its distance is measured directly from track positions.
        if (stored_track_item[(int)TrackItemType.Signal] == null || trainController.pathFinder.selected_path == null)
        {
            if (trainController.is_item_exist[(int)TrackItemType.Signal])
            {
                condition = true;
                traincon_state = (int)trainController.track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().state;
                // The lights are redrawn only when the signal state differs from the last one
                // shown.
                if (stored_state != traincon_state)
                {
                    stored_track_item[(int)TrackItemType.Signal] = trainController.track_item[(int)TrackItemType.Signal];
                    stored_state = (int)stored_track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().state;
                    refreshSignalLights();
                }
                dist_to_trackitem[(int)TrackItemType.Signal] = Mathf.Abs(trainController.current_position - trainController.track_item[(int)TrackItemType.Signal].track_position);
            }
        }
        else
        {
            // With a cached path signal, only a state change is checked here; its distance comes
            // from getDistanceToItems.
            condition = true;
			traincon_state = (int)stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
            if (stored_state != traincon_state)
            {
				stored_state = (int)stored_track_item [(int)TrackItemType.Signal].GetComponent<SignalController> ().state;
                refreshSignalLights();
            }
        }

        // The 3 subtracted in the text means the display reads zero three units before the
        // signal, and the panel hides inside that gap.
        if (dist_to_trackitem[(int)TrackItemType.Signal] < near_limit && dist_to_trackitem[(int)TrackItemType.Signal] > 3 && trainController.isReverse == false && condition)
        {
            // The panel is shown and refreshed once, when the train enters the range.
            if (!withinSignalRange)
            {
                withinSignalRange = true;
                refreshSignalLights();
                setSignalActive(true);
            }
			Game.messagingSystem.alertText [0].text = ((int)dist_to_trackitem [(int)TrackItemType.Signal] - 3) + string.Empty;
        
        }
		else
		{
            if (withinSignalRange)
            {
				withinSignalRange = false;
                setSignalActive(false);
            }
		}
	}

    /// <summary>
    /// Each state moves the light to one of three preset positions and colours it; red uses
    /// gameUIred so SpeedChangeFunc can detect it.
    /// </summary>
    public void refreshSignalLights()
    {
        if (stored_track_item[(int)TrackItemType.Signal])
        {
            if (stored_track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().state == SignalState.Red)
            {
                Game.messagingSystem.SignalLight.GetComponent<RectTransform>().localPosition = Game.messagingSystem.textposition[0];
                Game.messagingSystem.SignalLight.GetComponent<Image>().color = gameUIred;
            }
            if (stored_track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().state == SignalState.Yellow)
            {
                Game.messagingSystem.SignalLight.GetComponent<RectTransform>().localPosition = Game.messagingSystem.textposition[1];
                Game.messagingSystem.SignalLight.GetComponent<Image>().color = Color.yellow;
            }
            if (stored_track_item[(int)TrackItemType.Signal].GetComponent<SignalController>().state == SignalState.Green)
            {
                Game.messagingSystem.SignalLight.GetComponent<RectTransform>().localPosition = Game.messagingSystem.textposition[2];
                Game.messagingSystem.SignalLight.GetComponent<Image>().color = Color.green;
            }
        }
    }

    public void setSignalActive(bool active)
    {
        // Acts only when the panel's visibility really changes, and each change re-arms the
        // stop-at-red message.
        if (active != Game.messagingSystem.text_parent[0].gameObject.activeInHierarchy)
        {
            Game.messagingSystem.text_parent[0].gameObject.SetActive(active);
            Game.messagingSystem.SignalDisplay.SetActive(active);
            Game.messagingSystem.SignalLight.SetActive(active);
            stoppedAtSignal = false;
        }
    }
    #endregion

    #region Track Change Function
    public void CheckForTrackChange()
    {
        condition = false;
        // The widgets show when the cached switch's connected track is the current spline, the
        // train is not on a connecting spline, and the switch is within near_limit.
        if (stored_track_item[(int)TrackItemType.trackchange] != null)
        {
            if (stored_track_item[(int)TrackItemType.trackchange].connected_track == trainController.current_track && !trainController.is_connecting_spline && dist_to_trackitem[(int)TrackItemType.trackchange] < near_limit)
            {
                condition = true;
            }
        }
        if (condition)
        {
            // On the show edge the train is warned with message 27 if it is above the current
            // limit and message 29 otherwise; the distance is then updated every frame.
            if (condition != isShowing[(int)TrackItemType.trackchange])
            {
                isShowing[(int)TrackItemType.trackchange] = condition;
                if (speed > current_speedlimit)
                {
                    messageSystem.messageQueue(27);
                }
                else
                {
                    messageSystem.messageQueue(29);
                }
                Game.messagingSystem.alertText[1].gameObject.SetActive(true);
                Game.messagingSystem.alertLabel[1].gameObject.SetActive(true);
                Game.messagingSystem.alertUnit[1].gameObject.SetActive(true);
            }

            Game.messagingSystem.alertText[1].text = ((int)dist_to_trackitem[(int)TrackItemType.trackchange]) + string.Empty;
        }
        else
        {
            // On the hide edge the slot's sample is marked stale, so the next switch distance is
            // sampled again.
            if (condition != isShowing[(int)TrackItemType.trackchange])
            {
                isShowing[(int)TrackItemType.trackchange] = condition;
                Game.messagingSystem.alertText[1].gameObject.SetActive(false);
                Game.messagingSystem.alertLabel[1].gameObject.SetActive(false);
                Game.messagingSystem.alertUnit[1].gameObject.SetActive(false);
                isSameTrack[(int)TrackItemType.trackchange] = false;
            }
        }
    }
    #endregion
    #region speed functions
    public void getDistanceToSpeedLimit()
    {
        condition = false;
        // With no cached limit, the controller's nearest limit item is used only when there is no
        // path; with a path but no cached limit nothing is shown.
        if (stored_track_item[(int)TrackItemType.speedlimit] == null)
        {
            if (trainController.pathFinder.selected_path == null)
            {
                if (trainController.is_item_exist[(int)TrackItemType.speedlimit])
                {
                    condition = true;
                    speedlimit_item = trainController.track_item[(int)TrackItemType.speedlimit];
                    dist_to_trackitem[(int)TrackItemType.speedlimit] = Mathf.Abs(speedlimit_item.track_position - trainController.current_position);
                }
                else
                {
                    condition = false;
                }
            }
        }
        else
        {
            speedlimit_item = stored_track_item[(int)TrackItemType.speedlimit];
            condition = true;
        }

        if (condition)
        {
            // speedlimit[0] applies when moving forward and speedlimit[1] when moving backward;
            // the other value is the limit after the item.
            if (trainController.direction == Direction.forward)
            {
				current_speedlimit = speedlimit_item.GetComponent<SpeedLimitController>().speedlimit[0];
				next_speedlimit = speedlimit_item.GetComponent<SpeedLimitController>().speedlimit[1];
            }
            else
            {
				current_speedlimit = speedlimit_item.GetComponent<SpeedLimitController>().speedlimit[1];
				next_speedlimit = speedlimit_item.GetComponent<SpeedLimitController>().speedlimit[0];
            }
            // -10 marks a buffer stop and hides the limit display. The next limit is shown only
            // within near_limit.
            if (current_speedlimit != -10)
            {
                if (is_kmph)
                {
                    Game.messagingSystem.alertText[2].text = string.Empty + current_speedlimit;
                    if (dist_to_trackitem[(int)TrackItemType.speedlimit] < near_limit)
                    {
                        Game.messagingSystem.alertText[7].text = string.Empty + Mathf.RoundToInt(next_speedlimit);
                    }
                }
                else
                {
                    Game.messagingSystem.alertText[2].text = string.Empty + Mathf.RoundToInt(Mathf.Abs(current_speedlimit * 0.6214f));
                    if (dist_to_trackitem[(int)TrackItemType.speedlimit] < near_limit)
                    {
                        Game.messagingSystem.alertText[7].text = string.Empty + Mathf.RoundToInt(Mathf.Abs(next_speedlimit * 0.6214f));
                    }
                }
            }
            else
            {
                condition = false;
            }
        }
        if (condition)
        {
            // The distance panel is switched on only when it is hidden and the render camera is
            // off.
            if (!Game.messagingSystem.text_parent[5].activeInHierarchy)
            {
                if(!Game.renderCamScript.isRenderCamActive)
                {
                    Game.messagingSystem.text_parent[5].SetActive(true);
                }
                else
                {
                    Game.messagingSystem.text_parent[5].SetActive(false);
                }
            }
            Game.messagingSystem.alertText[5].text = string.Empty + Mathf.RoundToInt(dist_to_trackitem[(int)TrackItemType.speedlimit]);
        }
        else
        {
            if (Game.messagingSystem.text_parent[5].activeInHierarchy)
            {
                Game.messagingSystem.text_parent[5].SetActive(false);
            }
        }
    }

    IEnumerator ReverseBufferCheckCoroutine()
    {
        // Every 0.4 s while playing, moving and reversing, checks for a buffer stop close behind
        // the train.
        while (true)
        {
            yield return new WaitForSeconds(0.4f);
            if (gameState == GameState.playing)
            {
                if ((speed > 0) && (trainController.isReverse))
                {
                    ReverseBufferCheck();
                }
            }
        }
    }

    void ReverseBufferCheck()
    {
        // Uses the controller's nearest speed-limit item. A -10 limit for the current direction
        // within train_length ends in BufferCrash.
        if (trainController.is_item_exist[(int)TrackItemType.speedlimit])
        {
            TrackItem item = trainController.track_item[(int)TrackItemType.speedlimit];
            float dist = Mathf.Abs(item.track_position - trainController.current_position);
            if (Mathf.Abs(dist) < train_length)
            {
                if (trainController.direction == Direction.forward)
                {
					if (item.GetComponent<SpeedLimitController>().speedlimit[0] == (-10))
                    {
                        BufferCrash();
                    }
                }
                else if(trainController.direction == Direction.backward)
                {
					if (item.GetComponent<SpeedLimitController>().speedlimit[1] == (-10))
                    {
                        BufferCrash();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Subscribed in Start and removed in OnDestroy; it takes no action.
    /// </summary>
    void SignalCrossed(TrackItem t)
    {
    }

	public float getDistanceToSignal ()
	{
		// A rounded distance of 0 counts as no result and falls back to the controller's signal. A
		// path distance of 0.4 rounds to 0 and uses the fallback.
		float tempDistance = Mathf.RoundToInt (Mathf.Abs (trainController.pathFinder.getDistanceToSignal ()));
        if (tempDistance == 0)
        {
            if (trainController.is_item_exist[(int)TrackItemType.Signal])
            {
                tempDistance = Mathf.RoundToInt(Mathf.Abs(trainController.track_item[(int)TrackItemType.Signal].track_position - trainController.current_position));
            }
        }
		return tempDistance;
	}

	public float getDistanceToTrackChangeItem ()
	{
		// Same rounding and fallback as getDistanceToSignal, but for the next track-change item.
		float tempDistance =  Mathf.RoundToInt (Mathf.Abs (trainController.pathFinder.getDistanceToTrackChangeItem ())); 
		if (tempDistance == 0) 
		{
            if (trainController.is_item_exist[(int)TrackItemType.trackchange])
            {
                tempDistance = Mathf.RoundToInt(Mathf.Abs(trainController.track_item[(int)TrackItemType.trackchange].track_position - trainController.current_position));
            }
		}
		return tempDistance; 
	}

    IEnumerator RelocateRoutine()
	{
        // Checks every second until the station distance differs by more than 300 from its value
        // when the path was found. With 1200 stored, 890 differs by 310 and ends the wait.
        while (true)
        {
            if (Mathf.Abs(relocateDist - dist_to_trackitem[(int)TrackItemType.station]) > 300)
            {
                break;
            }
            yield return new WaitForSeconds(1f);
        }
        // Removes the old platform's people, waits 2 s, then fills the target platform from its
        // "people" child if it has one.
        if (Game.target_station)
        {
			if (Game.peopleManager != null)
            {
				Game.peopleManager.RemovePeople ();
            }
			yield return new WaitForSeconds (2f);
			if (Game.peopleManager != null&& Game.target_station.transform.FindChild ("people")) 
			{
				Game.peopleManager.SetPeople(Game.target_station.transform.FindChild("people").gameObject);
			}
		}
		yield return null; 
	}

    #region Position Reassign
    public IEnumerator ReassigningPositionLoop()
    {
        while (true)
        {
            // Every 3 s, unless on a connecting spline, re-spaces the coupled cars from the stored
            // gaps.
            yield return new WaitForSeconds(3f);  
			if(!trainController.checkIfConnectingSpline())
            ReassigningPosition (gameObject.GetComponent<TrackItem>());
        }
    }
	public TrackItem ReassigningPosition(TrackItem player)
	{
		// Because rounding is static and reset only here, each full pass has to reach the list's
		// end before the next pass can start from the first gap.
		if (rounding == Realigning_pos.Count) {
			rounding = 0;
		}
		// Offset sign: +1 forward and not reversing, -1 forward and reversing, -1 backward and not
		// reversing, +1 backward and reversing.
		int frommodifier = 0;
		if (trainController.direction == Direction.forward)
		{
			if (!trainController.isReverse) {
				frommodifier = 1;
			} else {
				frommodifier = -1;
			}
		}
		if (trainController.direction == Direction.backward)
		{
			if (!trainController.isReverse) {
				frommodifier = -1;
			} else {
				frommodifier = 1;
			}
		}
        if (player.trackItemType == TrackItemType.Train)
        {
            if (rounding < Realigning_pos.Count)
			{
                // Sets the next car's distance to this car's distance minus the gap times the
                // sign: at 500 with a gap of 20 and sign +1, the next car goes to 480. It then
                // recurses on that car.
                if (player.GetComponent<TrainController>().connected_items[1] != null)
				{
						player.GetComponent<TrainController>().connected_items[1].gameObject.GetComponent<SplineWalkerDistance>().Distance = player.GetComponent<SplineWalkerDistance>().Distance - Realigning_pos[rounding] * frommodifier;
						player = player.GetComponent<TrainController>().connected_items[1];
					rounding++;
					return ReassigningPosition(player);
				}
				else
				{
					return player;
				}
			}
        }
        else if (player.trackItemType == TrackItemType.Compartment)
        {
            if (rounding < Realigning_pos.Count)
			{
                if (player.GetComponent<CompartmentController>().connected_items[1] != null)
				{
						player.GetComponent<CompartmentController>().connected_items[1].gameObject.GetComponent<SplineWalkerDistance>().Distance = player.GetComponent<SplineWalkerDistance>().Distance - Realigning_pos[rounding] * frommodifier;
						player = player.GetComponent<CompartmentController>().connected_items[1];
					rounding++;
					return ReassigningPosition(player);
				}
				else
				{
					return player;
				}
			}
		}
		// Null is returned once every gap is used, or for an item that is neither a train nor a
		// compartment; the last car is returned when the chain ends first.
		return null;
	}
	#endregion
    // Train Position

	public TrackItem RetakingTrainPosition(TrackItem player)
	{
        // Walks the chain through connected_items[1], appending the absolute gap of initial
        // distances per pair; an engine at 500 and a car at 478 add 22. Each call appends again,
        // and it returns the last car.
        float _dis = 0;
        if (player.trackItemType == TrackItemType.Train)
		{
		if (player.GetComponent<TrainController>().connected_items[1] != null)
			{
					_dis = player.gameObject.GetComponent<SplineWalkerDistance>().InitialDistance - player.gameObject.GetComponent<TrainController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
			Realigning_pos.Add(Mathf.Abs(_dis));
                player = player.GetComponent<TrainController>().connected_items[1];
				return RetakingTrainPosition(player);

			}
		else
			{
				return player;
			}
		}
        else if (player.trackItemType == TrackItemType.Compartment)
		{
			if (player.GetComponent<CompartmentController>().connected_items[1] != null)
			{
					_dis = player.GetComponent<CompartmentController>().GetComponent<SplineWalkerDistance>().InitialDistance - player.GetComponent<CompartmentController>().connected_items[1].GetComponent<SplineWalkerDistance>().InitialDistance;
			Realigning_pos.Add( Mathf.Abs(_dis));
                player = player.GetComponent<CompartmentController>().connected_items[1];
				return RetakingTrainPosition(player);
			}
			else
			{
				return player;
			}
		}
		return null;
	}

    public void CheckForStation()
    {
        // Reverse running swaps min_value and max_value once, so the station window stays 30/15
        // while reversing, and goes back to 15/30 when reversing ends.
        if (trainController.isReverse)
        {
            if (min_value < max_value)
            {
                swapValue = min_value;
                min_value = max_value;
                max_value = swapValue;
            }
            // While reversing, the train actually moves opposite to its facing direction.
            if (trainController.direction == Direction.forward)
            {
                actualTrainDirection = Direction.backward;
            }
            else
            {
                actualTrainDirection = Direction.forward;
            }
        }
        else
        {
            // Out of reverse, the window goes back to min 15, max 30 whatever state the swap left
            // it in.
            actualTrainDirection = trainController.direction;
            swapValue = Mathf.Min(min_value, max_value);
            max_value = Mathf.Max(min_value, max_value);
            min_value = swapValue;
        }
        if (!trainController.isReverse)
        {
            // Without a cached station item, the raw signed difference from the target's position
            // is used.
            if (stored_track_item[(int)TrackItemType.station] == null)
            {
                dist_to_trackitem[(int)TrackItemType.station] = Game.target_station.track_position - trainController.current_position;
            }
        }

        // After the target has been crossed, the signed distance is recomputed every frame.
        // Forward running accepts d above -min and below max, so with 15/30 the train may stop up
        // to 30 units before or 15 units past the target.
        if (playerPathStatus == PlayerPathStatus.station_missed)
        {
            dist_to_trackitem[(int)TrackItemType.station] = Game.target_station.track_position - trainController.current_position;
            if (actualTrainDirection == Direction.forward)
            {
                if (StationChangeActivitiesCheck && dist_to_trackitem[(int)TrackItemType.station] > -min_value && dist_to_trackitem[(int)TrackItemType.station] < max_value)
                {
                    DistToStationGreen(true);
                    // Stopping inside the window starts the station routine; the routine clears
                    // the check flag, so it starts only once.
                    if (trainController.current_speed == 0)
                    {
                        StartCoroutine(StationChangeActivities(false));
                    }
                }
                else
                {
                    DistToStationGreen(false);
                }
            }
            else
            {
                // Backward running mirrors the window: d below min and above -max.
                if (StationChangeActivitiesCheck && dist_to_trackitem[(int)TrackItemType.station] < min_value && dist_to_trackitem[(int)TrackItemType.station] > -max_value)
                {
                    DistToStationGreen(true);
                    if (trainController.current_speed == 0)
                    {
                        StartCoroutine(StationChangeActivities(false));
                    }
                }
                else
                {
                    DistToStationGreen(false);
                }
            }
        }
        else
        {
            // On the normal approach the absolute distance must be under max_value (30, or 15
            // after the reverse swap), and the controller's station item must be the target.
            if (StationChangeActivitiesCheck && Mathf.Abs(dist_to_trackitem[(int)TrackItemType.station]) < max_value)
            {
                DistToStationGreen(true);
                if (trainController.current_speed == 0)
                {
                    if (trainController.track_item[(int)TrackItemType.station] == Game.target_station)
                    {
                        StartCoroutine(StationChangeActivities(false));
                    }
                }
            }
            else
            {
                DistToStationGreen(false);
            }
            if (trainController.pathFinder.selected_path != null)
            {
                // Within 200 units the approaching message is queued once and the label starts
                // flashing; moving outside clears the flag, which also stops the flash loop.
                if (StationChangeActivitiesCheck && Mathf.Abs(dist_to_trackitem[(int)TrackItemType.station]) < 200f)
                {
                    if (!distToStationBlinker)
                    {
						messageSystem.kind [6].phrase = "APPROACHING STATION";
						messageSystem.kind [6].phrase += ":\t" + MenuITS.allAssetManager.GetCityClassFromID (trainController.target_station).name.ToUpper ();
						messageSystem.messageQueue(6);
                        distToStationBlinker = true;
                        StartCoroutine(DistToStationFlash());
                    }
                }
                else
                {
                    distToStationBlinker = false;
                }
            }
        }
        if (StationChangeActivitiesCheck)
        {
            Game.messagingSystem.alertText[4].text = Mathf.RoundToInt(Mathf.Abs(dist_to_trackitem[(int)TrackItemType.station])) + string.Empty;
        }
        // The signed station distance is published on every check, even while the readout is
        // frozen.
        Game.link_spawnDistance = dist_to_trackitem[(int)TrackItemType.station];
    }

	public void onTrackItemCrossed (TrackItem _item)
	{
        try
        {
            // Crossing the target marks it as missed. Each signal crossed while in this state
            // queues message 8 and applies the station-missed penalty.
            if (_item == Game.target_station)
            {
                playerPathStatus = PlayerPathStatus.station_missed;
            }
            if (_item.trackItemType == TrackItemType.Signal)
            {
                if (playerPathStatus == PlayerPathStatus.station_missed)
                {
                    messageSystem.messageQueue(8);
                    scoremanager.PenaliseForStationMissed(Game.target_station.GetComponent<PlatformController>().station_id);
                }
            }
            else if (_item.trackItemType == TrackItemType.trackchange)
            {
                // Crossing a switch that changes tracks above the current limit costs comfort
                // points. Crossing any switch after running a red ends the game with 31, and after
                // missing the station with 11.
                if (speed > current_speedlimit)
                {
                    if (_item.transform.parent.GetComponent<ConnectingTrack>().switchTracks == true)
                    {
                        scoremanager.PenaliseForComfort();
                    }
                }
                if (playerPathStatus == PlayerPathStatus.signal_missed)
                {
                    StartCoroutine(EndGameRoutine(31));
                }
                else if (playerPathStatus == PlayerPathStatus.station_missed)
                {
                    StartCoroutine(EndGameRoutine(11));
                }
            }
            else if (_item.trackItemType == TrackItemType.speedlimit)
            {
                // Crossing a limit item flashes its label. A -10 limit in the direction of travel
                // means the train has reached a buffer stop.
                StartCoroutine(SpeedLimitLabelFlash());
				if (trainController.direction == Direction.forward)
                {
					if (_item.GetComponent<SpeedLimitController>().speedlimit[0] == (-10))
                    {
                        BufferCrash();
                    }
                }
                else if (trainController.direction == Direction.backward)
                {
					if (_item.GetComponent<SpeedLimitController>().speedlimit[1] == (-10))
                    {
                        BufferCrash();
                    }
                }
            }

            // Every crossing clears all four caches because the next items may have changed; they
            // are refilled at once unless the station routine runs.
            for (int i = 0; i < 4; i++)
            {
                isSameTrack[i] = false;
                stored_track_item[i] = null;
                dist_to_trackitem[i] = 15000f;
            }
            if (StationChangeActivitiesCheck)
            {
                CheckForTrackItems();
            }
        }
        catch (Exception e)
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
	}

	public void onTrackItemCrossedInPath (TrackItem _item)
	{
		// Only signals matter here. A red sets signal_missed and queues message 2 in any path
		// state; green and other states queue a message only while in_path.
		if (_item.trackItemType == TrackItemType.Signal)
		{
			if (_item.GetComponent<SignalController>().state == SignalState.Red)
			{
				playerPathStatus = PlayerPathStatus.signal_missed;
				messageSystem.messageQueue(2);	
			}
			else if (_item.GetComponent<SignalController>().state == SignalState.Green)
			{
				if (playerPathStatus == PlayerPathStatus.in_path)
				{
                    messageSystem.messageQueue(3);	
                }
			}
			else
			{
                if (playerPathStatus == PlayerPathStatus.in_path)
                {
                    messageSystem.messageQueue(1);
                }
			}
		}
	}
	public void BufferCrash ()
	{
		// Below 20 the hit only queues a warning; at 20 or more the game ends with message 13.
		// Either way every speed value and both input counters are set to zero.
		if (speed < 20)
		{
            messageSystem.messageQueue(32);
		}
		else
		{
            StartCoroutine(EndGameRoutine(13));
        }

        speed = 0;
		trainController.current_speed = 0;
		trainController.mysplinewalkerdistance.Speed = 0;

        Game.inputController.accbrakecontrols.accCounter = 0f;
        Game.inputController.accbrakecontrols.brakeCounter = 0f;
	}
	#endregion
   
	public float decelaration(float speed)
	{
        // Drag removes 2% of speed per second: 100 with a 0.02 s frame becomes 99.96.
        speed = speed - (speed * 0.02f * Time.deltaTime);
		return speed;
	}
	public float simpleAccelation(float speed_dt)
	{
        float returnValue = 0;
        // speed_dt becomes a per-second rate. A throttle of 0.01 or less gives full brake (1).
        speed_dt /= Time.deltaTime;
        if (Game.inputController.accbrakecontrols.accCounterTranslation <= 0.01)
 		{
            return 1;
		}
        // Below 0.1 per second the brake is (0.1 − rate) / 2.2, capped at 1: a rate of −1.0 gives
        // 0.5 and 0.05 gives about 0.023. A rate of 0.1 or more gives no brake.
        if(speed_dt < 0.1f)
        {
            speed_dt = -speed_dt + 0.1f;
            if(speed_dt > 2.2f)
            {
                speed_dt = 2.2f;
            }
            returnValue = speed_dt / 2.2f;
        }
        return returnValue;
	}
	public void TeldetixAccelaration()
	{
        // Adds (throttle − 3 × brake) × 60 per second with no clamping; throttle 0.5 and no brake
        // add 30 per second.
        speed += (Game.inputController.accbrakecontrols.accCounterTranslation * 1f - Game.inputController.accbrakecontrols.brakeCounterTranslation * 3f) * Time.deltaTime * 60f*1f;
	}


	#region speed
	public IEnumerator SpeedLimitCheck()
	{
        // Every 7 s, while the limit is not a buffer stop, speeding queues message 10 and reports
        // a penalty; otherwise it reports no penalty.
        if (current_speedlimit != -10)
        {
            if (speed > current_speedlimit)
            {        
                messageSystem.messageQueue(10);
                scoremanager.PenaliseForSpeed(true);
            }
            else
            {
                scoremanager.PenaliseForSpeed(false);
            }
        }
        yield return new WaitForSeconds (7f);
        // It repeats by starting a fresh copy of itself after the wait, not by looping.
        StartCoroutine(SpeedLimitCheck());
    }
    #endregion
    #region Color and animation

    private void DistToStationGreen(bool setgreen)
    {
        // Only yellow and green are swapped, so any other colour on the station readout is left
        // alone.
        if (setgreen)
        {
            if (Game.messagingSystem.alertText[4].color == gameUIyellow)
            {
                Game.messagingSystem.alertText[4].color = gameUIgreen;
            }
        }
        else
        {
            if (Game.messagingSystem.alertText[4].color == gameUIgreen)
            {
                Game.messagingSystem.alertText[4].color = gameUIyellow;
            }
        }
    }
    #region Temp Over Speed Function
    IEnumerator OverspeedingCheckRoutine()
    {
        // The speed readout turns red above the current limit, unless the limit is the -10 buffer
        // marker.
        if (speed > current_speedlimit && current_speedlimit != -10)
        {
            OverSpeedingRed(true);
        }
        else
        {
            OverSpeedingRed(false);
        }
        // The check runs every 0.1 s within 10 of the limit and every 1 s otherwise: at limit 80,
        // speed 75 checks fast and speed 60 slow. Each run starts a fresh copy of itself.
        if(Mathf.Abs(speed - current_speedlimit) > 10f)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(OverspeedingCheckRoutine());
    }

    private void OverSpeedingRed(bool setred)
    {
        // Only yellow and red are swapped, leaving any other colour untouched.
        if (setred)
        {
            if (Game.messagingSystem.alertText[3].color == gameUIyellow)
            {
                Game.messagingSystem.alertText[3].color = gameUIred;
            }
        }
        else
        {
            if (Game.messagingSystem.alertText[3].color == gameUIred)
            {
                Game.messagingSystem.alertText[3].color = gameUIyellow;
            }
        }
    }
    #endregion
    private IEnumerator SpeedLimitLabelFlash()
    {
        #region renderCamera
        // Blinks the limit label three times, 0.4 s off and 0.4 s on, about 2.4 s in all; with the
        // render camera on it just hides the label.
        if (!Game.renderCamScript.isRenderCamActive)
        {
            int _i = 0;
            while (_i < 3)
            {
                Game.messagingSystem.alertLabel[2].gameObject.SetActive(false);
                yield return new WaitForSeconds(0.4f);
                Game.messagingSystem.alertLabel[2].gameObject.SetActive(true);
                yield return new WaitForSeconds(0.4f);
                _i++;
            }
        }
        else
        {
            Game.messagingSystem.alertLabel[2].gameObject.SetActive(false);
        }
        #endregion
        yield return null;
    }

    private IEnumerator DistToStationFlash()
    {
        // Blinks while distToStationBlinker stays true, then leaves the label visible.
        while (distToStationBlinker)
        {
            Game.messagingSystem.alertLabel[4].gameObject.SetActive(false);
            yield return new WaitForSeconds(0.4f);
            Game.messagingSystem.alertLabel[4].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.4f);
            yield return null;
        }
        Game.messagingSystem.alertLabel[4].gameObject.SetActive(true);
        yield return null;
    }
    #endregion
}
