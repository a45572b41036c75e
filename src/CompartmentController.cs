/*
 * Moves one train compartment along splines behind its locomotive and carries it across track
 * switches. The TrainController calls Drive and then MyUpdate on each compartment, front to back.
 * MyUpdate either lets the SplineWalkerDistance advance itself or shifts the compartment by the
 * locomotive's distance moved this frame. Each update also finds the nearest non-train item ahead.
 * Passing a trackchange item lets changeTrack move the compartment onto the connecting spline.
 * Drive then notices that spline's end, and changedTrack places the compartment on the destination
 * track. The chain methods recurse through connected_items[1], so one call on the first
 * compartment reaches all of them.
 */
using UnityEngine;
using System;

public class CompartmentController : MonoBehaviour
{
    /// <summary>
    /// Set by init from the locomotive and used for its isLog, isReverse and pathFinder.
    /// </summary>
    public TrainController trainController;
    /// <summary>
    /// The walker whose Distance, Spline and Speed this component reads and writes; Start fills it
    /// in.
    /// </summary>
    public SplineWalkerDistance mysplinewalkerdistance;
    public CurvySpline current_track;
    /// <summary>
    /// Travel direction along current_track: forward means Distance grows, backward means it
    /// shrinks.
    /// </summary>
    public Direction direction;
    public float current_speed;
    public bool is_connecting_spline;
    /// <summary>
    /// Direction along the connecting spline. It is forward when entered at the CP000 end (starting
    /// near 0 and heading to Length) and backward when entered at the other end.
    /// </summary>
    public Direction connecting_spline_direction;
    /// <summary>
    /// Set by changeTrack while the compartment is on a connecting spline and cleared to null by
    /// changedTrack.
    /// </summary>
    public ConnectingTrack connectingTrack;

    /// <summary>
    /// Slot 1 holds the next unit behind in the chain, and null there marks the last compartment.
    /// Slot 0 is not read in this class.
    /// </summary>
    public TrackItem[] connected_items = new TrackItem[2];
    /// <summary>
    /// Nearest qualifying item ahead on current_track, valid only while isTrackItemExists is true.
    /// Both are reset after each reaction or track change so that a fresh search runs.
    /// </summary>
    public TrackItem nextTrackItem;
    public bool isTrackItemExists;
    public float current_position;
    /// <summary>
    /// How far the compartment ran past the connecting spline's end, carried over onto the
    /// destination track by changedTrack.
    /// </summary>
    private float track_change_offset;

    #region UnityMethods
    // Use this for initialization
    void Start() {
        // The walker's initial spline becomes current_track. The cast assumes a CurvySpline.
        mysplinewalkerdistance = GetComponent<SplineWalkerDistance>();
        current_track = (CurvySpline)mysplinewalkerdistance.Spline;
    }
    #endregion

    #region MyMethods
    /// <summary>
    /// Stores the train and passes it down the chain, so a call on the first compartment
    /// initializes every compartment behind it.
    /// </summary>
    public void init(TrainController train)
    {
        trainController = train;
        if (connected_items[1] != null)
            connected_items[1].GetComponent<CompartmentController>().init(train);
    }

    /// <summary>
    /// When isActive is true, the walker moves itself using the Speed set by Drive. When it is
    /// false, the position moves by |diff| in the travel direction. For example, diff -0.3 while
    /// backward moves 10 to 9.7. Any exception is logged, and the rest of that frame's work is
    /// skipped.
    /// </summary>
    public void MyUpdate(bool isActive = true, float diff = 0) {
        try
        {
            // Read first so that the reaction and search below compare against this frame's
            // position.
            current_position = mysplinewalkerdistance.Distance;
            if (trainController.isLog) {
            }
            // An item left over from a previous spline is ignored until the search replaces it.
            if (isTrackItemExists && nextTrackItem.connected_track == current_track)
                reactToTrackChanger();
            // Runs after the reaction, so an item just crossed (flag cleared) is replaced by the
            // next one in the same frame.
            detectNextTrackItems();
            if (isActive)
                mysplinewalkerdistance.doUpdate();
            else
            {
                // On a connecting spline, the spline's own direction sets the sign, not direction.
                if (is_connecting_spline)
                {
                    if (connecting_spline_direction == Direction.forward)
                    {
                        // Mathf.Abs discards diff's sign, so only the chosen direction decides
                        // which way the compartment moves.
                        current_position += Mathf.Abs(diff);
                    }
                    else
                    {
                        current_position -= Mathf.Abs(diff);
                    }
                }
                else
                {
                    if (direction == Direction.forward)
                    {
                        current_position += Mathf.Abs(diff);
                    }
                    else
                    {
                        current_position -= Mathf.Abs(diff);
                    }
                }
                // Writing Distance back is what actually moves the compartment along the spline.
                mysplinewalkerdistance.Distance = current_position;
            }

        }
        catch (Exception e)
        {
            Debug.Log(e.StackTrace);

        }
        

    }
  


    /// <summary>
    /// The crossing test is strict. Going forward, position 12.0 has not passed an item at 12.0,
    /// but 12.01 has. On a crossing, the compartment's own TrackItem is removed and re-added with
    /// its new position, and only trackchange items trigger further work. Other types just clear
    /// the target.
    /// </summary>
    public void reactToTrackChanger() {
        bool isPosReach = false;
        if (direction == Direction.forward) {
            isPosReach = current_position > nextTrackItem.track_position;
        } else {
            isPosReach = current_position < nextTrackItem.track_position;
        }
        
        if (isPosReach) {
            base.GetComponent<TrackItem>().track_position = current_position;
            GameController.trackManager.removeTrackItem(GetComponent<TrackItem>());
            GameController.trackManager.AddTrackItem(GetComponent<TrackItem>());
            switch (nextTrackItem.trackItemType) {
                case TrackItemType.trackchange:
                    changeTrack(nextTrackItem);
                    // Only the last compartment, and only while the train is not reversed, reports
                    // the crossing to the path finder.
                    if (!trainController.isReverse)
                    {
                        if (connected_items[1] == null)
                        {
                            trainController.pathFinder.track_item_crossed(nextTrackItem, trainController.GetComponent<TrackItem>());
                        }
                    }
                    break;
                case TrackItemType.speedlimit:
                    break;
                case TrackItemType.station:
                    break;
                case TrackItemType.Signal:
                    break;
            }
            // Clearing the flag makes the search that follows in MyUpdate pick a new target.
            isTrackItemExists = false;
        }
    }

    /// <summary>
    /// Writes the walker Speed using the locomotive's speed magnitude. The sign comes from the
    /// compartment's own direction, or from the connecting spline's direction while on one.
    /// Exceptions are logged and swallowed.
    /// </summary>
    public void Drive(float _current_speed) {
        try
        {
            if (is_connecting_spline)
            {
                if (connecting_spline_direction == Direction.forward)
                {
                    current_speed = Mathf.Abs(_current_speed);


                    // Both values are floored to two decimals, and the end counts as reached 0.1
                    // early. Example: Length 25.437 gives a threshold of 25.33. Position 25.35
                    // triggers, and the offset is 25.35 - 25.437 = -0.087.
                    if (Mathf.Floor(current_position * 100f) / 100f >= Mathf.Floor(current_track.Length * 100f) / 100f - 0.1f)
                    {
                        track_change_offset = current_position - current_track.Length;
                        changedTrack(Direction.forward);
                    }
                }
                else
                {
                    current_speed = -Mathf.Abs(_current_speed);

                    // Example: position 0.08 floors to 0.08, which is at most 0.1, so the track
                    // changes with offset -0.08.
                    if (Mathf.Floor(current_position * 100f) / 100f <= 0.1f)
                    {
                        track_change_offset = -current_position;
                        changedTrack(Direction.backward);
                    }
                }
            }
            else
            {

                if (direction == Direction.forward)
                {
                    current_speed = Mathf.Abs(_current_speed);
                }
                else
                {
                    current_speed = -Mathf.Abs(_current_speed);
                }
            }

            mysplinewalkerdistance.Speed = current_speed;

        }catch(Exception e)
        {
            Debug.Log(e.StackTrace);
        }
       


    }

    /// <summary>
    /// Forward exits leave through connectedTrackItems[1] and backward exits through [0]. The
    /// destination spline is that end item's connected_track. Direction is swapped before
    /// placement, so the offset is applied in the new direction. Example: end item at 40, offset
    /// -0.087, forward gives Distance 39.913.
    /// </summary>
    public void changedTrack(Direction _d)
    {
        int index = 0;
        if (_d == Direction.forward)
            index = 1;

        current_track = connectingTrack.connectedTrackItems[index].connected_track;
        mysplinewalkerdistance.Spline = connectingTrack.connectedTrackItems[index].connected_track;
        
        if (connectingTrack.isSwappedDirection)
            changeDirection(true);
        

        if (direction == Direction.forward)
        {
            mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems[index].track_position + track_change_offset;
        }
        else
        {
            mysplinewalkerdistance.Distance = connectingTrack.connectedTrackItems[index].track_position - track_change_offset;
        }

        current_position = mysplinewalkerdistance.Distance;
      
        // The TrackItem is re-registered on the new spline at the new position. changeTrack
        // removed it when the compartment entered the connecting spline.
        GetComponent<TrackItem>().connected_track = current_track;
        GetComponent<TrackItem>().track_position = current_position;
        GameController.trackManager.AddTrackItem(GetComponent<TrackItem>());
        if (!connectingTrack.switchTracks && !connectingTrack.force_change[index])
        {


        }
        is_connecting_spline = false;
        // As with crossings, only the last compartment reports the exit item to the path finder.
        if (connected_items[1] == null)
        {
            trainController.pathFinder.track_item_crossed(connectingTrack.connectedTrackItems[index], trainController.GetComponent<TrackItem>());
        }
        // Clearing the target and the connecting track makes the next search start fresh on the
        // destination spline.
        nextTrackItem = null;
        isTrackItemExists = false;

        connectingTrack = null;
    }

    /// <summary>
    /// The crossed item's name picks the end: CP000 is index 0 and anything else is index 1. The
    /// compartment moves onto the connecting spline only if its direction matches
    /// directionCompatible[index] and switchTracks or force_change[index] is set. Otherwise it
    /// stays put, and only the target flag is cleared.
    /// </summary>
    public void changeTrack(TrackItem _ti)
    {
        int index;
        if (_ti.gameObject.name.Equals("CP000"))
            index = 0;
        else
            index = 1;
        connectingTrack = _ti.transform.parent.GetComponent<ConnectingTrack>();
        if (this.direction == connectingTrack.directionCompatible[index])
        {
            if (connectingTrack.switchTracks || connectingTrack.force_change[index])
            {
                is_connecting_spline = true;
                current_track = _ti.transform.parent.GetComponent<ConnectingTrack>().spline;
                mysplinewalkerdistance.Spline = current_track;
                // The compartment is absent from the track manager while on the connecting spline.
                // changedTrack adds it back.
                GameController.trackManager.removeTrackItem(GetComponent<TrackItem>());

            if (_ti.gameObject.name.Equals("CP000"))
                {
                    connecting_spline_direction = Direction.forward;

                    // The entry point is the overshoot past the item measured from 0. Position
                    // 12.05 past an item at 12.0 gives 0.05. Overshoots under 0.01 are raised to
                    // 0.01.
                    mysplinewalkerdistance.Distance = Mathf.Abs(current_position - nextTrackItem.track_position);
                    if (Mathf.Abs(current_position - nextTrackItem.track_position) < 0.01f)
                    {
                        mysplinewalkerdistance.Distance = 0.01f;
                    }
                }
                else
                {
                    connecting_spline_direction = Direction.backward;
                    // Entering from the far end places the compartment at Length minus the
                    // overshoot, capped at Length - 0.01.
                    mysplinewalkerdistance.Distance =
                    current_track.Length - Mathf.Abs(current_position - nextTrackItem.track_position);

                    if (Mathf.Abs(current_position - nextTrackItem.track_position) < 0.01f)
                    {
                        mysplinewalkerdistance.Distance = current_track.Length - 0.01f;
                    }
                }
                current_position = mysplinewalkerdistance.Distance;
            }
        }
        this.isTrackItemExists = false;
    }

    /// <summary>
    /// With isDynamic set, current_speed is negated as well, which changedTrack uses when a
    /// connecting track swaps direction.
    /// </summary>
    public void changeDirection(bool isDynamic = false)
    {
        if (this.direction == Direction.forward)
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
    /// Searches only the manager entry whose track is current_track. Among items strictly ahead
    /// that are neither Train nor Compartment, it keeps the nearest one: the smallest position
    /// going forward, the largest going backward. Example: forward at 10 with items at 15, 12 and 8
    /// picks 12. An existing target is only replaced by a nearer item and is not cleared when
    /// nothing lies ahead.
    /// </summary>
    public void detectNextTrackItems() {
        for (int i = 0; i < GameController.trackManager.tracks.Count; i++) {
		    if (current_track == GameController.trackManager.tracks[i].track) {
                for (int j = 0; j < GameController.trackManager.tracks[i].track_items.Count; j++) {
                    bool isFront = false;
                   if (direction == Direction.forward)
                    { isFront = current_position < GameController.trackManager.tracks[i].track_items[j].track_position; }
                   else {isFront = current_position > GameController.trackManager.tracks[i].track_items[j].track_position; }
                    if (isFront && GameController.trackManager.tracks[i].track_items[j].trackItemType != TrackItemType.Train && GameController.trackManager.tracks[i].track_items[j].trackItemType != TrackItemType.Compartment) {
                        if (isTrackItemExists) {
                            if (direction == Direction.forward)
                            {
                                if (GameController.trackManager.tracks[i].track_items[j].track_position < nextTrackItem.track_position)
                                {
                                    nextTrackItem = GameController.trackManager.tracks[i].track_items[j];
                                }
                            }
                            else {
                                 if (GameController.trackManager.tracks[i].track_items[j].track_position > nextTrackItem.track_position) {
                                       nextTrackItem = GameController.trackManager.tracks[i].track_items[j];
                                 }
                            }
                        } else {

                            nextTrackItem = GameController.trackManager.tracks[i].track_items[j];
                            isTrackItemExists = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flips this compartment and everything behind it, and drops targets so the next search looks
    /// the other way. Speed is untouched, because Drive re-derives its sign from direction each
    /// frame.
    /// </summary>
    public void swapDirection() {
        if (direction == Direction.forward)
        {
            direction = Direction.backward;
        }
        else
        {
            direction = Direction.forward;
        }

        if(connected_items[1] != null)
        {
            connected_items[1].GetComponent<CompartmentController>().swapDirection();
        }
        isTrackItemExists = false;
        nextTrackItem = null;

    }

    /// <summary>
    /// Clears the target on this and every later compartment.
    /// </summary>
    public void flushValues() {
        nextTrackItem = null;
        isTrackItemExists = false;
        if (connected_items[1] != null)
        {
            connected_items[1].GetComponent<CompartmentController>().flushValues();
        }
    }

    /// <summary>
    /// Returns true if this compartment or any compartment behind it is currently on a connecting
    /// spline.
    /// </summary>
    public bool checkIfConnectingSpline()
    {
        if (is_connecting_spline)
        {
            return true;
        }
        else
        {
            if (connected_items[1] != null)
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
    /// Sets the walker's FastInterpolation flag on this and every later compartment.
    /// </summary>
    public void fastInterpolation(bool _switch) {
        mysplinewalkerdistance.FastInterpolation = _switch;
        if (connected_items[1] != null) {
            connected_items[1].GetComponent<CompartmentController>().fastInterpolation(_switch);
        }
    }
	#endregion
}
