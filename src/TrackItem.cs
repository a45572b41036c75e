/*
 * Describes one object placed on a spline, such as a checkpoint, signal, station, speed limit,
 * train or compartment, with its spline, its position along it, links to its neighbours and the
 * trains currently claiming it. Start waits for GameController.trackManager, reads spline and
 * position, registers with the manager and then sets isInitialized. Claims go to the local
 * subscribed list, except on switch checkpoints, where subscribe, removeSubscription,
 * getSubscribedNumber and getSubscribedItem forward to the parent ConnectingTrack's shared queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackItem : MonoBehaviour {

    public TrackItemType trackItemType;
    public CurvySpline connected_track;
    public float track_position;
    public bool isInitialized;
    public List<TrackItem> subscribed = new List<TrackItem>();
    /// <summary>
    /// Neighbours indexed by (int)Direction; PathFinder follows the entry for the travel direction,
    /// and a null entry ends that route.
    /// </summary>
    public TrackItem[] adjacent_track_items = new TrackItem[2];
    // Use this for initialization
    IEnumerator Start () {
        // Registration waits until the manager exists, checking once per frame.
        while (GameController.trackManager == null)
            yield return null;
        // Trains and compartments take spline and distance from SplineWalkerDistance, and every
        // other item takes them from SplineAlign; track_position is that distance along the
        // spline.
        if (trackItemType == TrackItemType.Train || trackItemType == TrackItemType.Compartment)
        {
            connected_track = (CurvySpline)GetComponent<SplineWalkerDistance>().Spline;
            track_position = GetComponent<SplineWalkerDistance>().InitialDistance;
        }
        else
        {
            connected_track = (CurvySpline)GetComponent<SplineAlign>().Spline;
            track_position = GetComponent<SplineAlign>().Distance;
        }
        GameController.trackManager.AddTrackItem(this.GetComponent<TrackItem>());
        isInitialized = true;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetSpline(CurvySpline cs)
    {
        connected_track = cs;
    }

    /// <summary>
    /// next matters only on switch checkpoints, where it decides whether the claim is for the
    /// switched position.
    /// </summary>
    public void subscribe(TrackItem _train, TrackItem next=null)
    {
        if (trackItemType == TrackItemType.trackchange)
        {
            transform.parent.GetComponent<ConnectingTrack>().Subscribe(this, next, _train);
        }
        else
        {
            AddItem(_train);
        }
    }
    public void AddItem(TrackItem _train)
    {
        bool alreadySubscribed=false;
        for(int i=0;i<subscribed.Count;i++)
        {
            if(subscribed[i]==_train)
            {
                alreadySubscribed = true;
            }
        }
        // A train already listed is not added again, so a single Remove in removeSubscription
        // clears it.
        if(!alreadySubscribed)
            subscribed.Add(_train);
    }

    public int getSubscribedNumber()
    {
        if(trackItemType==TrackItemType.trackchange)
        {
            return transform.parent.GetComponent<ConnectingTrack>().subscription.Count;
        }
        else
        {
            return subscribed.Count;
        }
    }
    public void removeSubscription(TrackItem _train,TrackItem next=null)
    {
        // Unity's implicit bool check, so a null or destroyed train removes nothing.
        if (_train)
        {
            if (trackItemType != TrackItemType.trackchange)
            {
                subscribed.Remove(_train);
                subscribed.TrimExcess();
                // A signal is also told that the train has passed it.
                if (trackItemType == TrackItemType.Signal)
                {
                    GetComponent<SignalController>().crossedSignal(_train);
                }
            }
            else
            {
                transform.parent.GetComponent<ConnectingTrack>().removeSubscription(_train, next);
            }
        }
    }

    // For switch
    public TrackItem getSubscribedItem(int id)
    {
        if (trackItemType == TrackItemType.trackchange)
        {
            return transform.parent.GetComponent<ConnectingTrack>().getSubscribedItem(id);
        }
        else
        {
            if (id < subscribed.Count)
            {
                return subscribed[id];
            }
        }
        return null;
    }

    public TrainController getTrainController()
    {
        // A compartment hands back the controller of the train it belongs to, and any other
        // non-train item logs and returns null.
        if(trackItemType==TrackItemType.Train || trackItemType == TrackItemType.Compartment)
        {
            if (trackItemType == TrackItemType.Train)
            {
                return GetComponent<TrainController>();
            }
            else
            {
                return GetComponent<CompartmentController>().trainController;
            }
        }
        Debug.Log("Non train asks for train controller, bad coding.");
        return null;
    }

    public Direction getDirection()
    {
        if (trackItemType == TrackItemType.Train)
        {
            return getTrainController().direction;
        }
        else if (trackItemType == TrackItemType.Compartment)
        {
            return GetComponent<CompartmentController>().direction;
        }
        // Items that are neither trains nor compartments report Direction.none.
        return Direction.none;
    }
}
