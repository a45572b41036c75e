/*
 * Drives a locomotive along splines. Each MyUpdate reads the position, lets Drive finish any
 * connecting spline, reacts to items passed, and searches for the nearest item ahead of each type.
 * It then advances the walker and hands the distance moved to the compartment chain. changeTrack
 * moves the train onto a connecting spline and changedTrack moves it onto the destination track,
 * reporting crossings to TrainPathFinder. Exiting where the switch is not set raises trainDerail,
 * and passing a signal raises trainSignalCrossed.
 */
using UnityEngine;
using System;

public class TrainController : MonoBehaviour
{
    public TrainType trainType;
	public PlatformType platformType;
	public Direction direction;
	public CurvySpline current_track;
	public float current_position;
	public float current_speed;
    public bool is_connecting_spline;
	public Direction connecting_spline_direction;
	public ConnectingTrack connectingTrack;

	public TrainPathFinder pathFinder;
	public SplineWalkerDistance mysplinewalkerdistance;
	public int target_station;

    public bool isLog;
    public bool isReverse;
    public bool isPlayer;

	/// <summary>
	/// Slot k holds the nearest item ahead whose trackItemType casts to k, valid while
	/// is_item_exist[k] is true. The four slots cover type values 0 to 3.
	/// </summary>
	public TrackItem[] track_item = new TrackItem[4];
    public bool[] is_item_exist = new bool[4];
    /// <summary>
    /// Events take an optional item. trainDerail is raised with null, and trainSignalCrossed with
    /// the signal passed.
    /// </summary>
    public delegate void TrainControllerDelegate(TrackItem t = null);
    public event TrainControllerDelegate trainDerail;
    public event TrainControllerDelegate trainSignalCrossed;
    public TrackItem[] connected_items = new TrackItem[2];

    /// <summary>
    /// Distance the walker moved during this frame's doUpdate, forwarded to the compartments.
    /// </summary>
    private float diff;
    private float prev_value;
    /// <summary>
    /// Per-type count of items ahead found in the current search. A zero count empties that type's
    /// slot.
    /// </summary>
    private int[] iterations = new int[4];
    private bool is_front;
    private int changetrackcount;
    /// <summary>
    /// Distance past the item being checked, negative before it is reached. It is set in
    /// reactToTrackItems and used by changeTrack as the entry distance. Drive resets it to the
    /// overshoot at a connecting spline's end.
    /// </summary>
    private float track_change_offset;
	#region UnityMethods
	// Use this for initialization
	void Start () {
        // All slots start empty. The path finder is added before registration and before any
        // update, so the reactions can always call it. Compartments get their train reference
        // before the first frame.
        for (int k = 0; k < is_item_exist.Length; k++)
        {
            is_item_exist[k] = false;
        }
        current_track = (CurvySpline)GetComponent<SplineWalkerDistance>().Spline;
        mysplinewalkerdistance = GetComponent<SplineWalkerDistance>();
        pathFinder = gameObject.AddComponent<TrainPathFinder>();
        initCompartments();
		GameController.trackManager.AddTrain ( this );
    }
	#endregion

	#region MyMethods
	/// <summary>
	/// Order matters here. Drive may finish a connecting spline, the reaction uses slots filled by
	/// the previous frame's search, and the search refills them. diff is measured only across
	/// doUpdate, so a track change's position jump is excluded. For example, 10.0 to 10.4 gives
	/// 0.4. The locomotive always calls doUpdate, while active is only passed on to the
	/// compartments.
	/// </summary>
	public void MyUpdate(bool active = true){
        try
        {
            if (current_track != null)
            {
                current_position = mysplinewalkerdistance.Distance;
                Drive();
                reactToTrackItems();
                detectNextTrackItems();
                prev_value = mysplinewalkerdistance.Distance;
                mysplinewalkerdistance.doUpdate();
                diff = mysplinewalkerdistance.Distance - prev_value;
                if (connected_items[1] != null)
                {
                    moveConnectedItems(connected_items[1], active, diff);
                }
            }
            else
            {
                try
                {
                    // With no track yet, each frame retries reading the spline from the walker and
                    // skips movement.
                    current_track = (CurvySpline)mysplinewalkerdistance.Spline;
                }
                catch (Exception e)
                {
                    Debug.Log(e.StackTrace);
                }
            }
        }
        catch (Exception e)
        {
            // Other failures go to FeatureManager.handleException instead of stopping the frame
            // loop.
            FeatureManager.handleException(e.StackTrace.ToString());
        }
	}

    public void initCompartments()
    {
        if (connected_items[1] != null)
            connected_items[1].GetComponent<CompartmentController>().init(this);
    }

    /// <summary>
    /// Walks the chain front to back. Each compartment gets the locomotive's current_speed through
    /// Drive, then moves in MyUpdate, before the next one behind. Train-type units are skipped and
    /// end the walk.
    /// </summary>
    public void moveConnectedItems(TrackItem connectedItem, bool active = true,float diff = 0){
		if ( connectedItem .trackItemType ==  TrackItemType.Train ){
		} else if (connectedItem.trackItemType == TrackItemType.Compartment) {
			connectedItem .GetComponent<CompartmentController>().Drive( current_speed );
			connectedItem .GetComponent<CompartmentController>().MyUpdate (active,diff);
            if (connectedItem.GetComponent<CompartmentController>().connected_items[1] != null)
            {
                moveConnectedItems(connectedItem.GetComponent<CompartmentController>().connected_items[1],active,diff);
            }

        } 
	}

	/// <summary>
	/// Off a connecting spline, the walker simply takes current_speed with its own sign. On one,
	/// the sign follows the spline's direction, and the same two-decimal end test as in
	/// compartments triggers changedTrack.
	/// </summary>
	public void Drive(){
		mysplinewalkerdistance.Speed = current_speed;
		if (is_connecting_spline) {
			if (connecting_spline_direction == Direction.forward)	{
                mysplinewalkerdistance.Speed = Mathf.Abs(current_speed);
               

                if (Mathf.Floor(current_position * 100f) / 100f >= Mathf.Floor(current_track.Length * 100f) / 100f - 0.1f)
                {
                    track_change_offset = current_position - current_track.Length;
                    changedTrack(Direction.forward);
				}
			} else {
                mysplinewalkerdistance.Speed = -Mathf.Abs(current_speed);

                if (Mathf.Floor(current_position * 100f) / 100f <= 0.1f)
                {
                    track_change_offset = -current_position;
					changedTrack(Direction.backward);
				}
			}
		}
	}

    public void detectNextTrackItems() {
        for (int i = 0; i < iterations.Length; i++)
        {
            iterations[i] = 0;
        }
        for (int i = 0; i < GameController.trackManager.tracks.Count; i++)
        {
            if (current_track == GameController.trackManager.tracks[i].track)
            {
                for (int j = 0; j < GameController.trackManager.tracks[i].track_items.Count; j++)
                {
                    // Considers only initialized items with a type value below 4, excluding
                    // trains, whose own connected_track is also the current spline.
                    if (
                        (int)GameController.trackManager.tracks[i].track_items[j].trackItemType < 4
                       && GameController.trackManager.tracks[i].track_items[j].isInitialized
                       && GameController.trackManager.tracks[i].track_items[j].trackItemType != TrackItemType.Train
                        && (GameController.trackManager.tracks[i].track_items[j].connected_track == current_track)
                        )
                    {


                        if (direction == Direction.forward) is_front = current_position < GameController.trackManager.tracks[i].track_items[j].track_position;
                        else is_front = current_position > GameController.trackManager.tracks[i].track_items[j].track_position;

                        if (is_front)
                        {
                            // The count is raised for every item ahead, even one that does not
                            // become the slot's nearest.
                            iterations[(int)GameController.trackManager.tracks[i].track_items[j].trackItemType]++;
                            for (int k = 0; k < track_item.Length; k++)
                            {
                                if((int)GameController.trackManager.tracks[i].track_items[j].trackItemType == k)
                                {
                                    if (is_item_exist[k])
                                    {
                                        
                                        if (direction == Direction.forward)
                                        {
                                            
                                            // A slot kept from earlier frames is only replaced by
                                            // a nearer item. Example: forward at 50 with the slot
                                            // holding 58, a signal at 55 takes its place.
                                            if (GameController.trackManager.tracks[i].track_items[j].track_position < track_item[k].track_position)
                                            {
                                                track_item[k] = GameController.trackManager.tracks[i].track_items[j];
                                            }
                                        }
                                        else
                                        {
                                            if (GameController.trackManager.tracks[i].track_items[j].track_position > track_item[k].track_position)
                                            {
                                                track_item[k] = GameController.trackManager.tracks[i].track_items[j];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        track_item[k] = GameController.trackManager.tracks[i].track_items[j];
                                        is_item_exist[k] = true;
                                    }
                                }
                            }
                            switch (GameController.trackManager.tracks[i].track_items[j].trackItemType)
                            {
                                case TrackItemType.trackchange:
                                    break;
                                case TrackItemType.speedlimit:
                                    break;
                                case TrackItemType.station:
                                    break;
                                case TrackItemType.Signal:
                                    break;
                            }
                        }
                    }
                }

            }
        }
        // After the scan, a slot is emptied if no item of its type lies ahead, or if its kept item
        // is now behind the train.
        for (int i = 0; i < iterations.Length; i++)
        {
            if (iterations[i] == 0)
            {
                track_item[i] = null;
                is_item_exist[i] = false;
            }
            else {
                if (direction == Direction.forward)
                {
                    if (track_item[i].track_position < current_position)
                    {
                        track_item[i] = null;
                        is_item_exist[i] = false;
                    }
                }
                else {
                    if (track_item[i].track_position > current_position)
                    {
                        track_item[i] = null;
                        is_item_exist[i] = false;
                    }
                }
            }
        }
    }

    public void changeDirection(bool isDynamic = false)
    {
        if (direction == Direction.forward)
        {
            direction = Direction.backward;
        }
        else
        {
            direction = Direction.forward;
        }

        if (isDynamic)
        {
            current_speed = -current_speed;
        }

    }

    /// <summary>
    /// Exits through connectedTrackItems[1] going forward and [0] going backward. Placement uses
    /// the current direction, and only afterwards does a swapped connecting track flip direction
    /// and speed. Example: end item at 40, offset -0.087, forward gives 39.913.
    /// </summary>
    public void changedTrack(Direction _d)
    {
        int index = 0;
        if (_d == Direction.forward)
            index = 1;
        
        current_track = connectingTrack.connectedTrackItems[index].connected_track;
        mysplinewalkerdistance.Spline = connectingTrack.connectedTrackItems[index].connected_track;
        
        if (direction == Direction.forward)
        {
            mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems[index].track_position + track_change_offset;
        }
        else
        {
            mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems[index].track_position - track_change_offset;
        }
        current_position = mysplinewalkerdistance.Distance;
        if (connectingTrack.isSwappedDirection)
            changeDirection(true);

        GetComponent<TrackItem>().connected_track = current_track;
        GetComponent<TrackItem>().track_position = current_position;
        GameController.trackManager.AddTrackItem(GetComponent<TrackItem>());

        is_connecting_spline = false;
        // A lone locomotive reports through track_item_crossed. With compartments attached, it
        // uses itemCrossed and ItemCrossedEvent, and the last compartment reports separately.
        if (connected_items[1] == null)
        {
            pathFinder.track_item_crossed(connectingTrack.connectedTrackItems[index], this.GetComponent<TrackItem>());
        }
        else
        {
            pathFinder.itemCrossed(connectingTrack.connectedTrackItems[index]);
            pathFinder.ItemCrossedEvent(connectingTrack.connectedTrackItems[index]);
        }
        // If the switch is set neither globally nor for this end at the moment of exit,
        // subscribers to trainDerail are notified.
        if (!connectingTrack.switchTracks && !connectingTrack.force_change[index])
        {
            if (trainDerail != null)
                trainDerail(null);

        }

        connectingTrack = null;
        
    }

	/// <summary>
	/// Works like the compartment version, but the entry distance comes from track_change_offset as
	/// set by reactToTrackItems. Example: offset 0.03 on a 20-long spline entered from the far end
	/// gives 19.97. Offsets below 0.01 are replaced by the 0.01 margin. The slots are not touched
	/// here.
	/// </summary>
	public void changeTrack(TrackItem _ti){
		int index;
		if (_ti .gameObject .name .Equals ("CP000")) 		index = 0;
		else                                            index = 1;

        connectingTrack = _ti .transform.parent.GetComponent<ConnectingTrack>();
        if (this.direction == connectingTrack.directionCompatible[index])
        {
            if (connectingTrack.switchTracks || connectingTrack.force_change[index])
            {
                is_connecting_spline = true;
               
                current_track = _ti.transform.parent.GetComponent<ConnectingTrack>().spline;
                mysplinewalkerdistance.Spline = current_track;
                GameController.trackManager.removeTrackItem(GetComponent<TrackItem>());

                if (_ti.gameObject.name.Equals("CP000"))
                {
                    connecting_spline_direction = Direction.forward;
                    mysplinewalkerdistance.Distance = track_change_offset;
                    if (track_change_offset < 0.01f)  mysplinewalkerdistance.Distance = 0.01f;
                }
                else
                {
                    connecting_spline_direction = Direction.backward;
                    mysplinewalkerdistance.Distance =
                        current_track.Length - track_change_offset;
                    if (track_change_offset < 0.01f) mysplinewalkerdistance.Distance = current_track.Length - 0.01f;
                }
            }
        }
	}

    /// <summary>
    /// Handles each valid slot whose item the train has strictly passed. It re-registers its own
    /// TrackItem at the current position and dispatches by type. Reversed trains always report
    /// trackchange crossings with track_item_crossed. Other types are always reported after the
    /// switch. Passed slots are emptied by the next search, not here.
    /// </summary>
    public void reactToTrackItems(){
		for (int i = 0; i < track_item.Length; i++) {
            if(is_item_exist[i])
            {
				bool isPosition  = false;
				if (direction == Direction.forward) {
					isPosition 	= current_position > track_item[i].track_position;
					track_change_offset = current_position - track_item[i].track_position;
				} else {
					isPosition 	= current_position < track_item[i].track_position;	
					track_change_offset = track_item[i].track_position - current_position;
				}
                if (isPosition) {
                        base.GetComponent<TrackItem>().track_position = current_position;
                        GameController.trackManager.removeTrackItem(GetComponent<TrackItem>());
                        GameController.trackManager.AddTrackItem(GetComponent<TrackItem>());
                        switch (track_item[i].trackItemType)
                        {
                            case TrackItemType.trackchange:
                                changeTrack(track_item[i]);
                                if (!isReverse)
                                {
                                    if (connected_items[1] == null)
                                    {
                                        pathFinder.track_item_crossed(track_item[i], this.GetComponent<TrackItem>());
                                    }
                                    else
                                    {
                                        pathFinder.itemCrossed(track_item[i]);
                                        pathFinder.ItemCrossedEvent(track_item[i]);
                                    }
                                }
                                else
                                {
                                    pathFinder.track_item_crossed(track_item[i], this.GetComponent<TrackItem>());
                                }
                                break;
                            case TrackItemType.speedlimit:
                                break;
                            case TrackItemType.station:
                                break;
                            case TrackItemType.Signal:

                                 if(trainSignalCrossed != null)
                                    trainSignalCrossed(track_item[i]);
                                break;
                        }
                        if (track_item[i].trackItemType != TrackItemType.trackchange)
                        {
                            pathFinder.track_item_crossed(track_item[i], this.GetComponent<TrackItem>());
                        }
                        // Fast interpolation stays off while any unit of the train is on a
                        // connecting spline, and is on otherwise.
                        if (checkIfConnectingSpline())
                        {
                            fastInterpolation(false);
                        }
                        else
                        {
                            fastInterpolation(true);
                        }
                }
            }
		}
	}

    /// <summary>
    /// Empties every slot on the locomotive and the target on every compartment, so the next search
    /// starts from scratch.
    /// </summary>
    public void FlushNextTrackItems()
    {
        for (int i = 0; i < track_item.Length; i++)
        {
            
            is_item_exist[i] = false;
			track_item[i] = null;
		}
        if (connected_items[1] != null)
        {
            connected_items[1].GetComponent<CompartmentController>().flushValues();
        }
    }

    /// <summary>
    /// Flips the locomotive and the whole chain, drops all targets, and toggles isReverse, which
    /// changes how trackchange crossings are reported.
    /// </summary>
    public void reverseTrain()
    {
        if (direction == Direction.forward)
        {
            direction = Direction.backward;
        }
        else
        {
            direction = Direction.forward;
        }

        if (connected_items[1] != null)
        {
            connected_items[1].GetComponent<CompartmentController>().swapDirection();
        }
        FlushNextTrackItems();
        isReverse = !isReverse;
    }

    /// <summary>
    /// True if the locomotive or any compartment behind it is on a connecting spline.
    /// </summary>
    public bool checkIfConnectingSpline()
    {
        if (is_connecting_spline)
        {
            return true;
        }
        else
        {
            if(connected_items[1] != null)
            {
                return connected_items[1].GetComponent<CompartmentController>().checkIfConnectingSpline();
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Applies the same FastInterpolation setting to the locomotive's walker and to every
    /// compartment.
    /// </summary>
    public void fastInterpolation(bool _switch)
    {
        mysplinewalkerdistance.FastInterpolation = _switch;
        if (connected_items[1] != null)
        {
            connected_items[1].GetComponent<CompartmentController>().fastInterpolation(_switch);
        }
    }
    #endregion

}
