/*
 * Searches the graph of TrackItems for routes and distances between items or to a station
 * platform. Each public method clears paths, runs one recursive search from a start item in a
 * direction, and then reads paths, so results last only until the next public call. FindPath
 * follows adjacent_track_items link by link, while FindPathInLoop and FindPathInLoopStations scan
 * each spline's ordered TrackType.track_items. At a switch checkpoint every search keeps going
 * straight and also crosses the parent ConnectingTrack to its other end when the travel direction
 * allows; handleTrackChangeItem does this crossing for the list scans.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class PathFinder : MonoBehaviour {

    /// <summary>
    /// Routes found by the last search, appended in the order branches reach their goal;
    /// getDistance measures only the first.
    /// </summary>
    public List<PathType> paths = new List<PathType>();
    // Use this for initialization
    List<PlatformController> stations_possible = new List<PlatformController>();
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Returns 0 both when no route exists in either direction and when the route has zero length.
    /// </summary>
    public float FindDistanceBetween(TrackItem item1, TrackItem item2, int direction = 0)
    {
        paths.Clear();
        paths.TrimExcess();
        // Searches from item1 towards item2 (FindPath takes the target first); the backward search
        // runs only if the forward one finds nothing.
        FindPath(item2, new PathType(), item1,Direction.forward);
        if(paths.Count>0)
        {
            return getDistance(item1);
        }
        else
        {
            FindPath(item2, new PathType(), item1, Direction.backward);
            if (paths.Count > 0)
            {
                return getDistance(item1);
            }
        }
        return 0;
    }

    /// <summary>
    /// Station lookup by id: scans spline item lists from station and reports whether a platform
    /// with that station_id, facing the same direction, is reachable.
    /// </summary>
    public bool FindIfPathExists(TrackItem station, Direction direction, int destination)
    {
        paths.Clear();
        paths.TrimExcess();
        FindPathInLoop(destination, new PathType(), station, direction);
        if (paths.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Walks the first route, with start_spline as the spline being measured and cur as the last
    /// position. Example: a route item1(A,10), x(A,30), item2(A,50) gives 0 + 20 + 20 = 40, because
    /// the route begins with start_item itself and contributes nothing.
    /// </summary>
    public float getDistance(TrackItem start_item)
    {
        if (paths.Count > 0)
        {
            CurvySpline start_spline = start_item.connected_track;
            float distance = 0;
            float cur = start_item.track_position;
            for (int i = 0; i < paths[0].path.Count; i++)
            {
                if (paths[0].path[i].connected_track == start_spline)
                {
                    distance = distance + Mathf.Abs(cur - paths[0].path[i].track_position);
                }
                else
                {
                    // A change of spline adds the full length of the spline on the item's parent,
                    // not the part actually travelled, and later same-spline steps measure from
                    // this item's position.
                    distance = distance + paths[0].path[i].transform.parent.gameObject.GetComponent<CurvySpline>().Length;
                    start_spline = paths[0].path[i].connected_track;
                }
                cur = paths[0].path[i].track_position;
            }
            return distance;
        }
        return 0;
    }

    /// <summary>
    /// Reachability of one exact item, using the link-by-link search that ends a branch on
    /// revisiting an item.
    /// </summary>
    public bool FindIfPathExists(TrackItem station, Direction direction, TrackItem destination)
    {
        paths.Clear();
        paths.TrimExcess();
        FindPath(destination, new PathType(), station, direction);
        if (paths.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Depth-first walk along adjacent_track_items[(int)direction], passing each call a new
    /// PathType built from the current one. A branch ends when the next link is null, or at a
    /// station whose station_id equals dest and whose platform direction matches; that route is
    /// recorded in paths. Any other station is walked past.
    /// </summary>
    void FindPath(int dest, PathType path, TrackItem current_node, Direction direction)
    {
        if (current_node != null)
        {
            path.Add(current_node, direction);
                switch (current_node.trackItemType)
                {
                    case TrackItemType.trackchange:
                        // The straight-through branch is tried first, then the crossing branch
                        // below.
                        FindPath(dest,new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        int switchEnd;
                        // A checkpoint named CP000 is end 0 of its switch, and any other name
                        // counts as end 1.
                        if (current_node.gameObject.name == "CP000")
                            switchEnd = 0;
                        else
                            switchEnd = 1;
                        // Crossing happens only when the travel direction equals the one listed
                        // for the entry end. Example: entering at CP000 going forward with
                        // directionCompatible {forward, forward}, isSwappedDirection is true, so
                        // the walk continues backward from connectedTrackItems[1].
                        if (direction == current_node.transform.parent.GetComponent<ConnectingTrack>().directionCompatible[switchEnd])
                        {
                            if (current_node.transform.parent.GetComponent<ConnectingTrack>().isSwappedDirection)
                            {
                                if (direction == Direction.forward)
                                    direction = Direction.backward;
                                else
                                    direction = Direction.forward;
                            }
                            if (switchEnd == 0)
                                switchEnd = 1;
                            else
                                switchEnd = 0;
                            current_node = current_node.transform.parent.GetComponent<ConnectingTrack>().connectedTrackItems[switchEnd];
                            FindPath(dest, new PathType(path), current_node, direction);
                        }
                        break;
                    case TrackItemType.speedlimit:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                    break;
                    case TrackItemType.station:
                    // A matching platform ends this branch, and other stations are passed through.
                    if (current_node.GetComponent<PlatformController>().station_id == dest && current_node.GetComponent<PlatformController>().direction == direction)
                        paths.Add(new PathType(path));
                    else
                        FindPath(dest,new PathType(path), current_node.adjacent_track_items[(int)direction],direction);
                        break;
                    case TrackItemType.Signal:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.Train:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.Compartment:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                }           
        }
    }

    /// <summary>
    /// Same walk as above but stops on reaching the exact item, and a branch that comes back to an
    /// item already on it ends there, so a closed loop of track ends the search.
    /// </summary>
    void FindPath(TrackItem dest, PathType path, TrackItem current_node, Direction direction)
    {
        // Skipping items already on this branch ends walks around a closed loop; an item reached
        // by separate branches is still visited once per branch.
        if (current_node != null && !path.path.Contains(current_node))
        {
            path.Add(current_node, direction);
            // The target is recorded and this branch ends, while other branches keep searching, so
            // paths can hold several routes.
            if (current_node == dest)
            {
                paths.Add(new PathType(path));
            }
            else
            {
                switch (current_node.trackItemType)
                {
                    case TrackItemType.trackchange:
                        FindPath(dest ,new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        int switchEnd;
                        if(current_node.gameObject.name=="CP000")
                            switchEnd = 0;
                        else
                            switchEnd = 1;
                        if (direction == current_node.transform.parent.GetComponent<ConnectingTrack>().directionCompatible[switchEnd])
                        {
                            if (current_node.transform.parent.GetComponent<ConnectingTrack>().isSwappedDirection)
                            {
                                if (direction == Direction.forward)
                                    direction = Direction.backward;
                                else
                                    direction = Direction.forward;
                            }
                            if (switchEnd == 0)
                                switchEnd = 1;
                            else
                                switchEnd = 0;
                            // After the flip, switchEnd indexes the far end, so the walk resumes
                            // from that checkpoint on its own spline.
                            current_node = current_node.transform.parent.GetComponent<ConnectingTrack>().connectedTrackItems[switchEnd];
                            FindPath(dest, new PathType(path), current_node, direction);
                        }
                        break;
                    case TrackItemType.speedlimit:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.station:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.Signal:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.Train:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                    case TrackItemType.Compartment:
                        FindPath(dest, new PathType(path), current_node.adjacent_track_items[(int)direction], direction);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Scans the start item's spline through its TrackType.track_items, using ascending indexes for
    /// forward and descending for backward, and ignores items before the start. From the start on,
    /// each item joins path. A station matching dest and direction is recorded and ends this
    /// spline's scan, while each switch checkpoint met first starts a crossing branch as the scan
    /// goes on. Reaching the end of the list without a match ends the branch.
    /// </summary>
    void FindPathInLoop(int dest, PathType path, TrackItem current_node, Direction direction)
    {
        if (current_node != null)
        {
            // The start item's connected_track needs a TrackType, and list index order is taken as
            // order along the spline.
            TrackType currentTrackType = current_node.connected_track.GetComponent<TrackType>();
            bool track_started = false;
            if (direction == Direction.forward)
            {
                for (int z = 0; z < currentTrackType.track_items.Count; z++)
                {
                    if (track_started)
                    {
                        path.Add(currentTrackType.track_items[z], direction);
                        if (currentTrackType.track_items[z].trackItemType == TrackItemType.station)
                        {
                            if (currentTrackType.track_items[z].GetComponent<PlatformController>().station_id == dest && currentTrackType.track_items[z].GetComponent<PlatformController>().direction == direction)
                            {
                                paths.Add(new PathType(path));
                                break;
                            }
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {
                            // The branch gets a PathType built from the path so far, while this
                            // loop keeps appending later items to its own path.
                            handleTrackChangeItem(null,new PathType(path), currentTrackType.track_items[z], direction, 1, dest);

                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                        path.Add(currentTrackType.track_items[z], direction);
                    }
                }
            }
            else
            {
                // Backward travel reads the same list from its last index down to 0.
                for (int z = currentTrackType.track_items.Count - 1; z >= 0; z--)
                {
                    if (track_started)
                    {
                        path.Add(currentTrackType.track_items[z], direction);
                        if (currentTrackType.track_items[z].trackItemType == TrackItemType.station)
                        {
                            if (currentTrackType.track_items[z].GetComponent<PlatformController>().station_id == dest && currentTrackType.track_items[z].GetComponent<PlatformController>().direction == direction)
                            {
                                paths.Add(new PathType(path));
                                break;
                            }
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {
                            handleTrackChangeItem(null, new PathType(path), currentTrackType.track_items[z], direction, 1, dest);

                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                        path.Add(currentTrackType.track_items[z], direction);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same scan as the station overload, except the goal is one exact item, and each crossing
    /// passes type 0 so the branch keeps aiming at it.
    /// </summary>
    void FindPathInLoop(TrackItem dest, PathType path, TrackItem current_node, Direction direction)
    {
        if (current_node != null)
        {
            TrackType currentTrackType = current_node.connected_track.GetComponent<TrackType>();
            bool track_started = false;
            if (direction == Direction.forward)
            {
                for (int z = 0; z < currentTrackType.track_items.Count; z++)
                {
                    if (track_started)
                    {
                        path.Add(currentTrackType.track_items[z], direction);
                        if (currentTrackType.track_items[z] == dest)
                        {
                            paths.Add(new PathType(path));
                            break;
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {
                            handleTrackChangeItem(dest, new PathType(path), currentTrackType.track_items[z],  direction, 0);

                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                        path.Add(currentTrackType.track_items[z], direction);
                    }
                }
            }
            else
            {
                for (int z = currentTrackType.track_items.Count - 1; z >= 0; z--)
                {
                    if (track_started)
                    {
                        path.Add(currentTrackType.track_items[z], direction);
                        if (currentTrackType.track_items[z] == dest)
                        {
                            paths.Add(new PathType(path));
                            break;
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {
                            handleTrackChangeItem(dest, new PathType(path), currentTrackType.track_items[z], direction, 0);

                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                        path.Add(currentTrackType.track_items[z], direction);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Crosses one switch and resumes the scan on the spline at the far end. type 0 continues
    /// FindPathInLoop toward item dest, type 1 continues toward station int_dest, and any other
    /// value continues FindPathInLoopStations without a path. If direction differs from
    /// directionCompatible for the entry end, nothing happens and the caller's straight scan is the
    /// only continuation.
    /// </summary>
    public void handleTrackChangeItem(TrackItem dest, PathType path, TrackItem current_node, Direction direction, int type,int int_dest=-1)
    {
        int switchEnd;
        if (current_node.gameObject.name == "CP000")
            switchEnd = 0;
        else
            switchEnd = 1;
        if (direction == current_node.transform.parent.GetComponent<ConnectingTrack>().directionCompatible[switchEnd])
        {
            if (current_node.transform.parent.GetComponent<ConnectingTrack>().isSwappedDirection)
            {
                if (direction == Direction.forward)
                    direction = Direction.backward;
                else
                    direction = Direction.forward;
            }
            if (switchEnd == 0)
                switchEnd = 1;
            else
                switchEnd = 0;
            // After the swap, switchEnd indexes the opposite end's checkpoint, whose own spline
            // the next scan reads.
            current_node = current_node.transform.parent.GetComponent<ConnectingTrack>().connectedTrackItems[switchEnd];
            if (type == 0)
                FindPathInLoop(dest, new PathType(path), current_node, direction);
            else if(type==1)
                FindPathInLoop(int_dest, new PathType(path), current_node, direction);
            else
                FindPathInLoopStations(int_dest, null, current_node, direction);
        }
    }
    /// <summary>
    /// Collects, across every route reachable from _station, the first platform facing _direction
    /// on each scanned spline; Distinct drops repeats of a platform reached by several routes.
    /// </summary>
    public List<PlatformController> getAllPossibleStations(TrackItem _station, Direction _direction)
    {
        stations_possible.Clear();
        FindPathInLoopStations(0, null, _station, _direction);
        List<PlatformController> distinct = stations_possible.Distinct().ToList();
        return distinct;
    }

    /// <summary>
    /// Like FindPathInLoop, but it records platforms instead of routes. On each spline the first
    /// station facing the travel direction is collected and ends the scan, stations facing the
    /// other way are skipped, and switch checkpoints before it branch across. Collection starts
    /// after the start item, so the start is never collected.
    /// </summary>
    void FindPathInLoopStations(int dest, PathType path, TrackItem current_node, Direction direction)
    {
        if (current_node != null)
        {
            TrackType currentTrackType = current_node.connected_track.GetComponent<TrackType>();
            bool track_started = false;
            if (direction == Direction.forward)
            {
                for (int z = 0; z < currentTrackType.track_items.Count; z++)
                {
                    if (track_started)
                    {
                        
                        if (currentTrackType.track_items[z].trackItemType == TrackItemType.station)
                        {
                            if (currentTrackType.track_items[z].GetComponent<PlatformController>().direction == direction)
                            {
                                
                                stations_possible.Add(currentTrackType.track_items[z].GetComponent<PlatformController>());
                                break;
                            }
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {
                            handleTrackChangeItem(null, null, currentTrackType.track_items[z], direction, 2, dest);

                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                    }
                }
            }
            else
            {
                for (int z = currentTrackType.track_items.Count - 1; z >= 0; z--)
                {
                    if (track_started)
                    {

                        if (currentTrackType.track_items[z].trackItemType == TrackItemType.station)
                        {
                            if (currentTrackType.track_items[z].GetComponent<PlatformController>().direction == direction)
                            {
                                
                                stations_possible.Add(currentTrackType.track_items[z].GetComponent<PlatformController>());
                                break;
                            }
                        }
                        else if (currentTrackType.track_items[z].trackItemType == TrackItemType.trackchange)
                        {

                            handleTrackChangeItem(null, null, currentTrackType.track_items[z], direction, 2, dest);
                        }
                    }
                    else if (current_node == currentTrackType.track_items[z])
                    {
                        track_started = true;
                    }
                }
            }
        }
    }
}
