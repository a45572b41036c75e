using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

/// <summary>
/// One per train, added by TrainController. Finds the route to a platform of the target station
/// with the PathFinder search, reserves it by subscribing the train to its items (which throws the
/// switches), clears the signals on it and releases each item once the train has passed it.
/// </summary>
public class TrainPathFinder : PathFinder {

    public delegate void PathFoundDelegate();
    public event PathFoundDelegate pathFoundEvent;
    public event TrainController.TrainControllerDelegate trackItemCrossed;
    public event TrainController.TrainControllerDelegate trackItemCrossedInPath;

    public PathType selected_path;
    public PathFinderState state;
    public RefreshState refreshState;
    public bool isPossibilitiesFound;
    // The train whose reservation or carriages end this train's path.
    public TrainController dependantTrain;

    TrainController trainController;
    TrackItem trainItem;
    bool isSearching;
    // The signal closing a partial path: the route beyond it is known but not reserved yet.
    TrackItem closingSignal;
    // The station of the last path found. A train whose path was dropped while this is still its
    // target has arrived there and is picking a new one.
    int pathTarget = -1;
    // The station the last search was for. A new target gets a search of its own, as the refresh
    // asked for when the train let go of its path is dropped while another pass runs.
    int searchedTarget = -1;

    void Awake()
    {
        trainController = GetComponent<TrainController>();
        trainItem = GetComponent<TrackItem>();
    }

    void Update()
    {
        if (selected_path == null && trainController.target_station != searchedTarget)
            StartCoroutine(findAllPaths());
    }

    /// <summary>
    /// Starts a frame late, because the refresh pass marks refreshState after starting it, and waits
    /// while the train is off every track list (not registered yet, or on a connecting spline) or
    /// has arrived and has no new target yet.
    /// </summary>
    public IEnumerator findAllPaths()
    {
        if (isSearching)
            yield break;
        isSearching = true;
        do
            yield return null;
        while (!trainItem.isInitialized || trainController.is_connecting_spline || trainController.target_station == pathTarget);
        searchedTarget = trainController.target_station;
        refreshPath();
        isSearching = false;
        bool again = refreshState == RefreshState.needs_refresh;
        refreshState = RefreshState.not_refreshed;
        if (again && selected_path == null)
            StartCoroutine(findAllPaths());
    }

    public void refreshPath()
    {
        if (state == PathFinderState.full_path)
            setSignals();
        else
            reservePath();
    }

    /// <summary>
    /// Searches on from the red signal closing the held path or from the train, and reserves the
    /// shortest route that is free to its platform; if none is, the shortest one up to its last
    /// signal before the first item another train holds. The whole route goes into selected_path
    /// either way, so that the path ends at the platform.
    /// </summary>
    void reservePath()
    {
        TrackItem from = trainItem;
        Direction direction = trainController.direction;
        int kept = selected_path == null ? -1 : selected_path.path.IndexOf(closingSignal);
        if (kept >= 0)
        {
            from = closingSignal;
            direction = selected_path.directions[kept].direction;
        }
        TrackItem platform = getNextStationItem();
        dependantTrain = null;
        List<PathType> candidates = platformPaths(from, direction).OrderBy(p => getDistance(from, p)).ToList();
        isPossibilitiesFound = candidates.Count > 0;
        PathType chosen = null;
        int last = 0;
        for (int i = 0; i < candidates.Count && chosen == null; i++)
        {
            last = reserve(candidates[i], false);
            if (last > 0)
                chosen = candidates[i];
        }
        if (chosen == null && candidates.Count > 0)
        {
            chosen = candidates[0];
            last = reserve(chosen, true);
        }
        if (last > 0)
        {
            if (selected_path == null)
                selected_path = new PathType();
            // The route beyond the signal held is replaced; item 0 is the train itself or that signal.
            selected_path.path.RemoveRange(kept + 1, selected_path.path.Count - kept - 1);
            selected_path.directions.RemoveRange(kept + 1, selected_path.directions.Count - kept - 1);
            for (int i = 1; i < chosen.path.Count; i++)
                selected_path.Add(chosen.path[i], chosen.directions[i].direction);
            selected_path.removeTrains();
            pathTarget = trainController.target_station;
            state = PathFinderState.partial_path;
            closingSignal = chosen.path[last];
            if (last == chosen.path.Count - 1)
            {
                state = PathFinderState.full_path;
                selected_path.isFullyFound = true;
                dependantTrain = null;
                closingSignal = null;
            }
        }
        if (selected_path == null)
        {
            setNextSignalToRed(false);
            return;
        }
        setSignals();
        if (getNextStationItem() != platform && pathFoundEvent != null)
            pathFoundEvent();
    }

    /// <summary>
    /// The search's paths to the target station that end at a platform of the train's type or of
    /// both. The search stops at the first platform of the station on a line, so a path that ends
    /// at another type is searched on from there.
    /// </summary>
    List<PathType> platformPaths(TrackItem from, Direction direction)
    {
        List<PathType> found = new List<PathType>();
        FindIfPathExists(from, direction, trainController.target_station);
        foreach (PathType p in paths.ToList())
        {
            PlatformType type = p.path.Last().GetComponent<PlatformController>().platformType;
            if (type == trainController.platformType || type == PlatformType.both)
                found.Add(p);
            else
                foreach (PathType rest in platformPaths(p.path.Last(), p.directions.Last().direction))
                {
                    rest.path.InsertRange(0, p.path.Take(p.path.Count - 1));
                    rest.directions.InsertRange(0, p.directions.Take(p.directions.Count - 1));
                    found.Add(rest);
                }
        }
        return found;
    }

    /// <summary>
    /// Subscribes the train to p's items after the first. At the first item that another train
    /// stands on or holds first, it takes back what follows the last signal before it (everything
    /// unless keepPartial) and returns the index of the last item kept; 0 means nothing is kept.
    /// </summary>
    int reserve(PathType p, bool keepPartial)
    {
        int lastSignal = 0;
        for (int i = 1; i < p.path.Count; i++)
        {
            TrackItem holder = p.path[i];
            if (holder.trackItemType != TrackItemType.Train && holder.trackItemType != TrackItemType.Compartment)
            {
                p.path[i].subscribe(trainItem, i + 1 < p.path.Count ? p.path[i + 1] : null);
                holder = p.path[i].getSubscribedItem(0);
                // Two trains going straight over a junction from its two ends do not meet.
                if (p.path[i].trackItemType == TrackItemType.trackchange && p.path[i].transform.parent.GetComponent<ConnectingTrack>().compareWithFirstElement(trainItem, p.path[i]))
                    holder = trainItem;
            }
            if (holder.getTrainController() != trainController)
            {
                dependantTrain = holder.getTrainController();
                int kept = keepPartial ? lastSignal : 0;
                for (int j = kept + 1; j <= i; j++)
                    p.path[j].removeSubscription(trainItem);
                return kept;
            }
            if (p.path[i].trackItemType == TrackItemType.Signal)
                lastSignal = i;
        }
        return p.path.Count - 1;
    }

    /// <summary>
    /// From the end of the reserved part back: the signal closing a partial path red, the one before
    /// it yellow, every other green.
    /// </summary>
    void setSignals()
    {
        SignalState aspect = closingSignal == null ? SignalState.Green : SignalState.Red;
        for (int i = closingSignal == null ? selected_path.path.Count - 1 : selected_path.path.IndexOf(closingSignal); i >= 0; i--)
        {
            if (selected_path.path[i].trackItemType == TrackItemType.Signal)
            {
                selected_path.path[i].GetComponent<SignalController>().changeSignalState(aspect, name);
                aspect = aspect == SignalState.Red ? SignalState.Yellow : SignalState.Green;
            }
        }
    }

    /// <summary>
    /// Unless forced, a signal that another train has reserved keeps its aspect.
    /// </summary>
    public void setNextSignalToRed(bool force)
    {
        TrackItem signal = trainController.track_item[(int)TrackItemType.Signal];
        if (signal != null && (force || signal.getSubscribedNumber() == 0))
            signal.GetComponent<SignalController>().changeSignalState(SignalState.Red, name);
    }

    /// <summary>
    /// The head of a train with carriages has passed a junction checkpoint; the carriages still use
    /// the junction, so it is released when the last one reports it.
    /// </summary>
    public void itemCrossed(TrackItem item)
    {
        int i = selected_path == null ? -1 : selected_path.path.IndexOf(item);
        if (i >= 0)
            selected_path.directions[i].isCrossed = true;
    }

    public void ItemCrossedEvent(TrackItem item)
    {
        if (trackItemCrossed != null)
            trackItemCrossed(item);
        if (trackItemCrossedInPath != null && selected_path != null && selected_path.path.Contains(item))
            trackItemCrossedInPath(item);
    }

    /// <summary>
    /// The train has passed item: the events go out (unless the head already raised them, or item is
    /// a junction checkpoint no longer on the path) before the release, which turns a signal red.
    /// The item leaves the path with every earlier one not still waiting for the carriages, and the
    /// other trains may then take what was freed.
    /// </summary>
    public void track_item_crossed(TrackItem item, TrackItem train)
    {
        int i = selected_path == null ? -1 : selected_path.path.IndexOf(item);
        if (i < 0 ? item.trackItemType != TrackItemType.trackchange : !selected_path.directions[i].isCrossed)
            ItemCrossedEvent(item);
        item.removeSubscription(train, i >= 0 && i + 1 < selected_path.path.Count ? selected_path.path[i + 1] : null);
        for (int j = i; j >= 0; j--)
        {
            if (j < i && selected_path.directions[j].isCrossed)
                continue;
            if (j < i)
                selected_path.path[j].removeSubscription(train);
            selected_path.path.RemoveAt(j);
            selected_path.directions.RemoveAt(j);
        }
        GameController.trackManager.refreshAllTrains(train);
    }

    TrackItem getNextItemInPath(TrackItemType type)
    {
        for (int i = 0; selected_path != null && i < selected_path.path.Count; i++)
        {
            if (selected_path.path[i].trackItemType == type && !selected_path.directions[i].isCrossed)
                return selected_path.path[i];
        }
        return null;
    }

    /// <summary>
    /// The stop is the destination platform, the last item of the path.
    /// </summary>
    public TrackItem getNextStationItem()
    {
        if (selected_path != null && selected_path.path.Count > 0)
            return selected_path.path[selected_path.path.Count - 1];
        return null;
    }

    public TrackItem getNextSpeedLimitItem()
    {
        return getNextItemInPath(TrackItemType.speedlimit);
    }

    public TrackItem getNextSignalItem()
    {
        return getNextItemInPath(TrackItemType.Signal);
    }

    public TrackItem getNextTrackChangeItem()
    {
        return getNextItemInPath(TrackItemType.trackchange);
    }

    /// <summary>
    /// Distance along the path from the train to any item on it, summed as getDistance does; 0 when
    /// the item is not ahead on the path.
    /// </summary>
    public float getDistanceToTrackChangeItem(TrackItem item)
    {
        PathType ahead = new PathType();
        for (int i = 0; selected_path != null && i < selected_path.path.Count; i++)
        {
            if (!selected_path.directions[i].isCrossed)
                ahead.Add(selected_path.path[i], selected_path.directions[i].direction);
            if (selected_path.path[i] == item)
                return getDistance(trainItem, ahead);
        }
        return 0;
    }

    public float getDistanceToTrackChangeItem()
    {
        return getDistanceToTrackChangeItem(getNextTrackChangeItem());
    }

    public float getDistanceToSignal()
    {
        return getDistanceToTrackChangeItem(getNextSignalItem());
    }

    public float getDistanceToStation()
    {
        return getDistanceToTrackChangeItem(getNextStationItem());
    }

    float getDistance(TrackItem start_item, PathType p)
    {
        paths.Clear();
        paths.Add(p);
        return getDistance(start_item);
    }
}
