/*
 * Keeps a registry of tracks, trains and platforms and answers queries about what lies ahead of or
 * behind a position on a track, which station platforms are free, and which platform serves a
 * destination. Each TrackType keeps its track's items sorted by track_position and points every
 * item's two adjacent_track_items slots at its neighbours. The platform queries read those slots
 * to see whether a train or compartment sits next to a platform. TrackManager sends item additions
 * and removals to the TrackType whose track matches the item's connected_track. Two coroutines
 * walk train_list: one switches AI train sound by distance from the main camera, the other
 * refreshes train paths in two staggered passes guarded by isRefreshing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//TrackManager will generally be used to manage the whole game control
public class TrackManager : MonoBehaviour
{
    /// <summary>
    /// Holds the running refreshTrains coroutine and is cleared when that coroutine finishes.
    /// </summary>
    private Coroutine refresh;
    /// <summary>
    /// Set true as soon as refreshTrains starts and false after its second pass. refreshAllTrains
    /// ignores calls while it is true, so a request made during a run is dropped, not queued.
    /// </summary>
    private bool isRefreshing;
    public List<TrackType> tracks = new List<TrackType>();//holds all tracks in terms of TrackType class
    /// <summary>
    /// Filled by AddTrain and read by both coroutines, which expect each entry to have a
    /// pathFinder.
    /// </summary>
    public List<TrainController> train_list = new List<TrainController>();
    public List<PlatformController> platforms = new List<PlatformController>();
    // Use this for initialization
    void Start()
    {
        // checkProximity loops forever, so it is started once here.
        StartCoroutine(checkProximity());
    }

    // Update is called once per frame
    void Update()
    {
        // P forces a path refresh of all trains. O calls getStationData for station 1 and discards
        // the result.
        if (Input.GetKeyDown(KeyCode.P))
            refreshAllTrains();
        if(Input.GetKeyDown(KeyCode.O))
        {
            this.getStationData(1);
        }
    }
    //Check Distance of all trains from camera
    public IEnumerator checkProximity()
    {
        while (true)
        {
            // The wait comes first, so the first distance check runs two seconds after Start.
            yield return new WaitForSeconds(2f);
            for (int i = 0; i < train_list.Count; i++)
            {
                if (!train_list[i].isPlayer)
                {
                    // Every non-player train is expected to carry an AITrainManager. Without one,
                    // temp_ai is null and the next line throws.
                    AITrainManager temp_ai = train_list[i].GetComponent<AITrainManager>();
                    // Sound goes off beyond 250 units and on within 200. Between the two it keeps
                    // its state, so a train near one threshold does not toggle every check. Sound
                    // is only switched off while the render camera is inactive.
                    if (temp_ai.soundActive)
                    {
                        if (!Game.renderCamScript.isRenderCamActive && Vector3.Distance(train_list[i].transform.position, Camera.main.transform.position) > 250f)
                        {
                            temp_ai.soundActiveFunc(false);
                        }
                    }
                    else
                    {
                        if(Vector3.Distance(train_list[i].transform.position, Camera.main.transform.position) < 200f)
                        {
                            temp_ai.soundActiveFunc(true);
                        }
                    }
                    
                }
            }
        }
    }
    void OnDestroy()
    {
        StopCoroutine(checkProximity());
    }
    //when ever track item is created it will be added in the particular track manager
    public void AddTrackItem(TrackItem _trackitem)
    {
        // Every TrackType whose spline matches gets the item. An item whose connected_track
        // matches none is silently not stored.
        for (int i = 0; i < tracks.Count; i++)
        {
            if (_trackitem.connected_track == tracks[i].track)
            {
                tracks[i].AddTrackItem(_trackitem);
            }
        }
    }
    //returns either the next track item ahead of the train or behind the train
    public TrackItem getNextItem(CurvySpline track, float position, Direction _direction)
    {
        for (int i = 0; i < tracks.Count; i++)
        {
            if (track == tracks[i].track)
            {
                // track_items is sorted by ascending track_position. Scanning forward, the first
                // fixed item with a greater position is the nearest one ahead. Scanning backward
                // from the end, the first with a smaller position is the nearest behind. Trains
                // and compartments are skipped, and an item exactly at position is never returned.
                // Example: items at 10, 20 (train) and 30 with position 15 give 30 forward and 10
                // backward.
                if (_direction == Direction.forward)
                {
                    for (int k = 0; k < tracks[i].track_items.Count; k++)
                    {
                        if (tracks[i].track_items[k].trackItemType != TrackItemType.Train && tracks[i].track_items[k].trackItemType != TrackItemType.Compartment)
                            if (tracks[i].track_items[k].track_position > position)
                            {
                                return tracks[i].track_items[k];
                            }
                    }
                }
                else
                {
                    for (int k = tracks[i].track_items.Count - 1; k >= 0; k--)
                    {
                        if (tracks[i].track_items[k].trackItemType != TrackItemType.Train && tracks[i].track_items[k].trackItemType != TrackItemType.Compartment)
                            if (tracks[i].track_items[k].track_position < position)
                            {
                                return tracks[i].track_items[k];
                            }
                    }
                }
            }
        }
        // Reached when the spline is not registered or no fixed item lies in that direction.
        return null;
    }
    //when track item is removed from the scene, it will be removed from the list
    public void removeTrackItem(TrackItem _t)
    {
        // Removal is routed the same way as AddTrackItem, by matching connected_track.
        for (int i = 0; i < tracks.Count; i++)
        {
            if (_t.connected_track == tracks[i].track)
            {
                tracks[i].removeItem(_t);
            }
        }
    }
    //DEPRECATED: when plugin is not completely developed, call this function in start to initialize the train pathfinder, if no track items are created. 
    public void FindPathForTrains()
    {
        // Starts findAllPaths for every Train item on any track whose path finder has no
        // selected_path yet.
        for (int i = 0; i < tracks.Count; i++)
        {
            for (int j = 0; j < tracks[i].track_items.Count; j++)
            {
                if (tracks[i].track_items[j].trackItemType == TrackItemType.Train)
                {
                    if (tracks[i].track_items[j].GetComponent<TrainController>().pathFinder.selected_path == null)
                        StartCoroutine(tracks[i].track_items[j].GetComponent<TrainController>().pathFinder.findAllPaths());
                }
            }
        }
    }
    //refreshes all the trains, checks the current path of the train, if the value is null, it initializes all possible paths.
    //Do not call this method everytime a value is changed, it is inefficient to do so. Call this function only after all the blocks in the scene are initialized.
    public void refreshAllTrains(TrackItem except = null)
    {
        //Forces all the trains to update the path
        if (!isRefreshing)
            refresh = StartCoroutine(refreshTrains(except));
    }
    /// <summary>
    /// Pass one goes over every train. A train with a path calls refreshPath, and one without calls
    /// setNextSignalToRed(false). It yields one frame per train. Pass two starts a path search for
    /// trains still without a path, one train every 0.3 seconds. With 10 trains, pass two takes
    /// about three seconds, and refreshAllTrains is ignored for that whole time.
    /// </summary>
    private IEnumerator refreshTrains(TrackItem except=null)
    {
        isRefreshing = true;
        // The flag is set before the first yield, and the work starts two frames after the call.
        // Changes made later in the calling frame are therefore seen by pass one.
        yield return null;
        yield return null;
        for (int i = 0; i < train_list.Count; i++)
        {
            if(train_list[i].pathFinder.selected_path != null)
            {
                try
                {
                    train_list[i].pathFinder.refreshPath();
                }
                catch(Exception e)
                {
                    // Only the stack trace is logged. The loop goes on with the next train, so one
                    // failing refresh does not stop the pass.
                    Debug.Log("" + e.StackTrace);
                }
            }else
            {
                train_list[i].pathFinder.setNextSignalToRed(false);
            }
            yield return null;
        }
        yield return null;
        for (int i = 0; i < train_list.Count; i++)
        {
            bool cond = true;
            // The excluded train is found by comparing the TrackItem on the train's GameObject
            // with except.
            if(except!=null && except == train_list[i].GetComponent<TrackItem>())
            {
                cond = false;
            }
            if (cond)
            {
                if(train_list[i].pathFinder.selected_path == null)
                {
                    // Only a not_refreshed train starts a new search and is marked
                    // recently_refreshed. A train in any other state gets needs_refresh instead of
                    // a second search.
                    if (train_list[i].pathFinder.refreshState == RefreshState.not_refreshed)
                    {
                        StartCoroutine(train_list[i].pathFinder.findAllPaths());
                        train_list[i].pathFinder.refreshState = RefreshState.recently_refreshed;
                    }
                    else
                    {
                        train_list[i].pathFinder.refreshState = RefreshState.needs_refresh;
                    }
                }
            }
            yield return new WaitForSeconds(0.3f);
        }
        // Clearing the flag here lets the next refreshAllTrains call start a new run.
        refresh = null;
        isRefreshing = false;
        yield return null;
    }
    //unsubscribes all the track_items from the train
    public void unsubscribeAll(TrainController train)
    {
        // Every non-train item on every track drops this train's TrackItem from its subscriptions.
        for (int i = 0; i < tracks.Count; i++)
        {
            for (int j = 0; j < tracks[i].track_items.Count; j++)
            {
                if(tracks[i].track_items[j].trackItemType != TrackItemType.Train)
                    tracks[i].track_items[j].removeSubscription(train.GetComponent<TrackItem>());
            }
        }
        // The path finder is reset to having no path, so the refresh below sends this train
        // through pass two. If a refresh is already running, that call is ignored.
        train.pathFinder.setNextSignalToRed(false);
        train.pathFinder.state = PathFinderState.no_path;
        train.pathFinder.selected_path = null;
        train.pathFinder.isPossibilitiesFound = false;
        refreshAllTrains();
    }
    public void AddTrain(TrainController _trainController)
    {
        train_list.Add(_trainController);
    }
    //returns the total and available platform counts of the station
    public StationStatusData getStationData(int station_id)
    {
        //platformID
        List<int> platformIDs = new List<int>();
        // A platform item counts as free only when it has no subscribers and neither neighbour
        // slot holds a train or compartment.
        StationStatusData sData = new StationStatusData();
        for (int i = 0; i < tracks.Count; i++)
        {
            for(int j=0;j<tracks[i].track_items.Count;j++)
            {
                if(tracks[i].track_items[j].trackItemType == TrackItemType.station)
                {
                    if(tracks[i].track_items[j].GetComponent<PlatformController>().station_id == station_id)
                    {
                        sData.total_platforms++;
                        if(tracks[i].track_items[j].getSubscribedNumber()==0)
                        {
                            //Check if anything is present inside platform
                            bool available_status = true;
                            // Slot 0 is the previous item and slot 1 the next, as set by
                            // TrackType.setReference. Either is null at the ends of a track.
                            for (int k = 0; k < 2; k++)
                            {
                                if (tracks[i].track_items[j].adjacent_track_items[k] != null)
                                {
                                    if (tracks[i].track_items[j].adjacent_track_items[k].trackItemType == TrackItemType.Train || tracks[i].track_items[j].adjacent_track_items[k].trackItemType == TrackItemType.Compartment)
                                    {
                                        available_status = false;
                                        break;
                                    }
                                }
                            }
                            if (available_status)
                            {
                                platformIDs.Add(tracks[i].track_items[j].GetComponent<PlatformController>().platform_id);                                
                            }
                        }
                    }
                }
            }
        }
        // Sorting puts equal IDs side by side. The loop below then counts each adjacent equal pair
        // once. Example: free IDs [1,1,2,2,3] give 2 available, because platform 3 has only one
        // free item. Three equal IDs [4,4,4] form two pairs and also give 2.
        platformIDs.Sort();
        //Remove One of the links
        for(int i=0;i<platformIDs.Count-1;i++)
        {
            if(platformIDs[i] == platformIDs[i+1])
            {
                sData.available_platforms++;
            }
        }
        // Only total_platforms is halved, because available_platforms was already counted per
        // pair. An odd total of 5 items becomes 2.
        sData.half();
        return sData;
    }
    //This function returns track item with specified station_id and destination value
    public TrackItem getStation(int station_id, int destination, PlatformType platform_type = PlatformType.passenger)
    {
        // Reads GameController.trackManager's tracks, not this instance's. A platform qualifies
        // when neither neighbour is a train or compartment, its type equals platform_type or is
        // both, and destination is in possible_targets_ids. Subscriptions are not checked, unlike
        // in getStationData.
        List<TrackItem> possible_platforms = new List<TrackItem>();
        for (int i = 0; i < GameController.trackManager.tracks.Count; i++)
        {
            for (int j = 0; j < GameController.trackManager.tracks[i].track_items.Count; j++)
            {
                if (GameController.trackManager.tracks[i].track_items[j].trackItemType == TrackItemType.station && GameController.trackManager.tracks[i].track_items[j].GetComponent<PlatformController>().station_id == station_id)
                {
                    bool available_status = true;
                    for (int k = 0; k < 2; k++)
                    {
                        if (GameController.trackManager.tracks[i].track_items[j].adjacent_track_items[k] != null)
                        {
                            if(GameController.trackManager.tracks[i].track_items[j].adjacent_track_items[k].trackItemType == TrackItemType.Train || GameController.trackManager.tracks[i].track_items[j].adjacent_track_items[k].trackItemType==TrackItemType.Compartment)
                            {
                                available_status = false;
                                break;
                            }
                        }
                    }
                    if (available_status)
                    {
                        TrackItem temp = GameController.trackManager.tracks[i].track_items[j];
                        if (temp.GetComponent<PlatformController>().platformType == platform_type || temp.GetComponent<PlatformController>().platformType == PlatformType.both)
                        {
                            for (int k = 0; k < temp.GetComponent<PlatformController>().possible_targets_ids.Count; k++)
                            {
                                if (temp.GetComponent<PlatformController>().possible_targets_ids[k] == destination)
                                {
                                    possible_platforms.Add(temp);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        if (possible_platforms.Count > 0)
        {
            // The integer overload of Random.Range excludes its maximum, so the index runs from 0
            // to Count-1. Any qualifying platform may be chosen.
            return possible_platforms[UnityEngine.Random.Range(0, possible_platforms.Count)];
        }
        else
            Debug.Log("No Route");
        return null;
    }
    //This function returns platform with specified station, platform_id and destination value
    public TrackItem getStation(int station_id, int destination, int platform_id)
    {
        // Returns the first item in track and list order that matches station, platform_id and
        // destination. Neighbours and subscriptions are not checked, so an occupied platform can
        // be returned.
        for (int i = 0; i < GameController.trackManager.tracks.Count; i++)
        {
            for (int j = 0; j < GameController.trackManager.tracks[i].track_items.Count; j++)
            {
                if (GameController.trackManager.tracks[i].track_items[j].trackItemType == TrackItemType.station && GameController.trackManager.tracks[i].track_items[j].GetComponent<PlatformController>().station_id == station_id && GameController.trackManager.tracks[i].track_items[j].GetComponent<PlatformController>().platform_id == platform_id)
                {
                    TrackItem temp = GameController.trackManager.tracks[i].track_items[j];
                    for (int k=0;k<temp.GetComponent<PlatformController>().possible_targets_ids.Count;k++)
                    {
                        if (temp.GetComponent<PlatformController>().possible_targets_ids[k] == destination)
                        {
                            return temp;
                        }
                    }
                }
            }
        }
        return null;
    }
    //Gets all platform ids
    public List<int> getPlatformIDs(int stationID)
    {
        // Adds one entry per station item, so an ID appears as many times as items share it. The
        // list is neither sorted nor deduplicated.
        List<int> platformIDs = new List<int>();
        for (int i = 0; i < GameController.trackManager.tracks.Count; i++)
        {
            for (int j = 0; j < GameController.trackManager.tracks[i].track_items.Count; j++)
            {
                if (GameController.trackManager.tracks[i].track_items[j].trackItemType == TrackItemType.station && GameController.trackManager.tracks[i].track_items[j].GetComponent<PlatformController>().station_id == stationID)
                {
                    platformIDs.Add(GameController.trackManager.tracks[i].track_items[j].GetComponent<PlatformController>().platform_id);
                }
            }
        }
        return platformIDs;
    }
    //Checks for desired result
    public bool checkIfAllPlatformsInitialized()
    {
        // An empty platform list counts as not initialized.
        if (this.platforms.Count == 0)
            return false;
        for(int i=0;i<this.platforms.Count;i++)
        {
            if (!this.platforms[i].IsPossible)
                return false;
        }
        return true;
    }
    //Calculate possible targets based on destination number
    public void calculateTargetsForAllPlatforms()
    {
        for (int i = 0; i < this.platforms.Count; i++)
        {
            // Each platform recomputes its own targets. No state is kept here, so calling it again
            // simply recomputes them.
            this.platforms[i].calculatePossibleTargets();
        }
    }
}
/// <summary>
/// Holds the station counts built by getStationData. total_platforms counts station items until
/// half() is called.
/// </summary>
public class StationStatusData
{
    public int total_platforms;
    public int available_platforms;
    public StationStatusData()
    {
        total_platforms = 0;
        available_platforms = 0;
    }
    /// <summary>
    /// Integer division drops any odd remainder.
    /// </summary>
    public void half()
    {
        total_platforms = total_platforms / 2;
    }
    public override string ToString()
    {
        return "Total Platforms :" + total_platforms + "  available platforms:" + available_platforms;
    }
}
//TrackType class basically keeps a track of all the track_items available on a single track
public class TrackType:MonoBehaviour
{
    /*Every track will hold all track_item list 
     * */
    public CurvySpline track;
    /// <summary>
    /// Kept in ascending track_position order. Each item's adjacent_track_items is relinked by
    /// setReference whenever the list changes.
    /// </summary>
    public List<TrackItem> track_items = new List<TrackItem>(); 
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    //Simply adds an element into list, rest all things will be done by TrackManager
    public void AddTrackItem(TrackItem _ti)
    {
        // Insertion and relinking of neighbours both happen in sortAndInsertTrackItems.
        sortAndInsertTrackItems(_ti);
    }
    //removes element from this.tracks_item list
    public void removeItem(TrackItem _ti)
    {
        // After RemoveAt, index i holds the old next item and i-1 the old previous one. Relinking
        // both closes the gap. When the last item is removed, i equals Count, so only i-1 is
        // updated and its next slot becomes null.
        for(int i=0;i<this.track_items.Count;i++)
        {
            if(_ti == this.track_items[i])
            {
                this.track_items.RemoveAt(i);
                // Only the spare capacity shrinks. Contents and order stay the same.
                this.track_items.TrimExcess();
                if (i < track_items.Count)
                {
                    setReference(i);
                }
                if (i > 0)
                {
                    setReference(i - 1);
                }
                break;
            }
        }
    }
    //Sort in such a way that track_items have adjacent reference at any cost. True Solution!!
    public void sortAndInsertTrackItems(TrackItem _trackitem)
    {
        // The new item goes before the first item with a greater position, so items at equal
        // positions go after the existing ones. The new item and both neighbours are then
        // relinked. Example: [5,10] plus 7 inserts at index 1, and indices 0, 1 and 2 are updated.
        for (int i = 0; i < track_items.Count; i++)
        {
            if(track_items[i].track_position > _trackitem.track_position)
            {
                track_items.Insert(i, _trackitem);
                setReference(i);
                if (i > 0)
                {
                    setReference(i-1);
                }
                if(i < track_items.Count - 1)
                {
                    setReference(i + 1);
                }
                i = track_items.Count;
                break;
            }else if(i == track_items.Count-1)
            {
                track_items.Add(_trackitem);
                if(i < track_items.Count - 1)
                {
                    setReference(i + 1);
                }
                setReference(i);
                i = track_items.Count;
                break;
            }
        }
        // An empty list skips the loop. The first item is added without setting its neighbour
        // slots.
        if(track_items.Count == 0)
        {
            track_items.Add(_trackitem);
        }
    }
    /// <summary>
    /// Slot 0 gets the previous item and slot 1 the next, or null at either end of the list. Any
    /// exception is logged by stack trace, and the rest of the relink for that item is skipped.
    /// </summary>
    private void setReference(int i)
    {
        try
        {
            if (i > 0)
            {
                track_items[i].adjacent_track_items[0] = track_items[i - 1];
            }
            else
            {
                track_items[i].adjacent_track_items[0] = null;
            }
            if (i < track_items.Count - 1)
            {
                track_items[i].adjacent_track_items[1] = track_items[i + 1];
            }
            else
            {
                track_items[i].adjacent_track_items[1] = null;
            }
        }
        catch (Exception e)
        {
            Debug.Log("" + e.StackTrace);
        }
    }
}
