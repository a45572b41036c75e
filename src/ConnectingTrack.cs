/*
 * Keeps, for one switch whose children are the checkpoints CP000, CP001 and so on, a queue of the
 * trains that have claimed it and the position each one wants. Init reads the spline and TrackItem
 * at each end checkpoint, and PathFinder uses them to jump across the switch. Trains join through
 * TrackItem.subscribe and leave through TrackItem.removeSubscription. The earliest claim still in
 * the queue sets switchTracks, so the switch follows first-come order, and compareWithFirstElement
 * and getSwitchState let callers ask about that queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class ConnectingTrack : MonoBehaviour {

    public CurvySpline spline;
    /// <summary>
    /// Mirrors the switched flag of subscription[0], and keeps its last value once the queue
    /// empties.
    /// </summary>
    public bool switchTracks;
    public bool isSwappedDirection;
    public CurvySpline[] tracks;
    /// <summary>
    /// Filled outside Init, with one entry per end: index 0 for CP000 and index 1 for the last
    /// checkpoint. Init and PathFinder read both indices, so it needs at least two elements.
    /// </summary>
    public Direction[] directionCompatible;
    /// <summary>
    /// Index 0 is the CP000 item and index 1 the last checkpoint's item; PathFinder lands on the
    /// opposite index after crossing.
    /// </summary>
    public TrackItem[] connectedTrackItems;
    public bool[] force_change = new bool[2];
    [SerializeField]
    public List<TrackSubscription> subscription = new List<TrackSubscription>();
    // Use this for initialization
    IEnumerator Start ()
    {
        // Init runs one frame later instead of during this object's first Start call.
        yield return null;
        Init();
        yield return null;
    }

    void Init()
    {
        spline = GetComponent<CurvySpline>();
        Transform[] pathTransform = gameObject.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren also returns this object's own Transform, so one is subtracted;
        // the rest are looked up by name CP000, CP001 and so on in index order.
        GameObject[] checkpoints = new GameObject[pathTransform.Length - 1];
        for (int cc = 0; cc < checkpoints.Length; cc++)
        {
            checkpoints[cc] = gameObject.transform.FindChild("CP" + string.Format("{0:000}", cc)).gameObject;
        }
        this.tracks = new CurvySpline[2];
        // The first and last checkpoints each sit on the spline they join, which is read from
        // their SplineAlign.
        this.tracks[0] = (CurvySpline)checkpoints[0].GetComponent<SplineAlign>().Spline;
        this.tracks[1] = (CurvySpline)checkpoints[checkpoints.Length-1].GetComponent<SplineAlign>().Spline;
        this.connectedTrackItems = new TrackItem[2];
        this.connectedTrackItems[0] = checkpoints[0].GetComponent<TrackItem>();
        this.connectedTrackItems[1] = checkpoints[checkpoints.Length - 1].GetComponent<TrackItem>();
        // Equal end directions set isSwappedDirection, which makes PathFinder reverse its travel
        // direction when crossing.
        if(this.directionCompatible[0] != this.directionCompatible[1])
        this.isSwappedDirection = false;
        else
        this.isSwappedDirection = true;

        subscription.Clear();

    }

    // Update is called once per frame
    void Update () {
		
	}

    public void Subscribe(TrackItem current, TrackItem next, TrackItem train)
    {
        // A null next item only logs, and no subscription is recorded.
        if (next != null)
        {
            if (next.trackItemType == TrackItemType.trackchange)
            {
                // A next item that is a checkpoint under the same parent means the train crosses
                // this switch, so it claims the switched position; any other next item claims the
                // straight position.
                if (next.gameObject.transform.parent == current.gameObject.transform.parent)
                {
                    if(train.GetComponent<TrainController>().isLog)
                    Debug.Log("Subscribe Track Change true:" + train.name + " item :" + current.name + " connnector:" + this.name);
                    SubscribeSwitch(train, true, current);
                }
                else
                {
                    if (train.GetComponent<TrainController>().isLog)
                        Debug.Log("Subscribe Track Change false:" + train.name + " item :" + current.name + " connnector:" + this.name);
                    SubscribeSwitch(train, false, current);
                }
            }
            else
            {
                SubscribeSwitch(train, false, current);
            }
        }
        else
        {
            Debug.Log("no next item to track changer, please check code");
        }
    }

    public void SubscribeSwitch(TrackItem train, bool isSwitch, TrackItem callingItem)
    {
        bool isExists = false;
        // Trains are matched by name, not by reference; a duplicate keeps its original place and
        // switched value.
        for (int i = 0; i < subscription.Count; i++)
        {
            if (subscription[i].train.name == train.name)
            {
                if (train.GetComponent<TrainController>().isLog)
                    Debug.Log("Already Exists:" + train.name + " item : connnector:" + this.name + "  calling item" + callingItem.name);
                isExists = true;
            }
        }
        if (!isExists)
        {
            if (train.GetComponent<TrainController>().isLog)
                Debug.Log("Subscribed:" + isSwitch + " Train:" + train.name + " connnector:" + this.name + "  calling item" + callingItem.name);
            subscription.Add(new TrackSubscription(train, isSwitch, callingItem));
        }
        if (train.GetComponent<TrainController>().isLog)
            Debug.Log(name + "switched to :" + subscription[0].switched + "  train:" + subscription[0].train.name + "  calling item" + callingItem.name);
        // The queue cannot be empty here, because the train was either found or just added; the
        // head's claim wins even when it belongs to another train.
        switchTracks = subscription[0].switched;
    }

    public void removeSubscription(TrackItem train, TrackItem next)
    {
        // Removal is skipped while the next item is another checkpoint of this same switch,
        // meaning the train is still crossing it.
        bool isRemove = true;
        if (next != null)
        {
            if (next.trackItemType == TrackItemType.trackchange)
            {
                if (this.transform == next.transform.parent)
                {
                    isRemove = false;
                }
            }
        }
        if(train.GetComponent<TrainController>().isLog)
            Debug.Log("remove subs called, isremove" + isRemove + " changer:" + name);
        if (isRemove)
        {
            string logstr = string.Empty;
            // Only the first entry with this train's name is removed before the loop stops, and
            // logstr gathers the entries scanned for the debug log.
            for (int i = 0; i < subscription.Count; i++)
            {
                logstr = logstr + "subs"+i+":" + subscription[i].train.name + "  train:" + train.name + "\n";
                if (subscription[i].train.name == train.name)
                {
                    if (train.GetComponent<TrainController>().isLog)
                        Debug.Log("REMOVED SUBS" + isRemove + " changer:" + name);
                    subscription.RemoveAt(i);
                    subscription.TrimExcess();
                    break;
                }
            }
            if(train.GetComponent<TrainController>().isLog)
            Debug.Log(logstr);
        }
        // With an empty queue, switchTracks keeps whatever value it had.
        if (subscription.Count > 0)
            switchTracks = subscription[0].switched;
    }

    public TrackItem getSubscribedItem(int id)
    {
        // Returns null for any id at or past the end of the queue.
        if(id < subscription.Count)
        {
            return subscription[id].train;
        }
        return null;
    }

    public bool compareWithFirstElement(TrackItem _train, TrackItem subscribed_checkpoint)
    {
        // id ends as the last index holding this train, or -1 if the train is not subscribed.
        int id = -1;
        for (int i=0;i<subscription.Count;i++)
        {
            if(subscription[i].train==_train)
            {
                id = i;
            }
        }
        if(id==-1)
        {
            return false;
        }
        // True only when this train is second in the queue, the head is a different train claimed
        // from a different checkpoint, and both claims are for the straight position. Example:
        // with queue [A(false, CP000), B(false, CP003)], querying B with CP003 gives true,
        // querying B with CP000 gives false, and it also gives false if A were switched.
        if (subscription.Count > 0 && 
            subscription[0].checkPoint != subscribed_checkpoint && 
            subscription[0].train != _train && 
            subscription[0].switched == subscription[id].switched && 
            subscription[0].switched == false && 
            id == 1)
        {
            return true;
        }
        return false;
    }

    public bool getSwitchState(TrackItem _train)
    {
        // The first matching entry decides, and a train with no entry reads as not switched.
        for (int i = 0; i < subscription.Count; i++)
        {
            if (subscription[i].train == _train)
            {
                return subscription[i].switched;
            }
        }
        return false;
    }
}
