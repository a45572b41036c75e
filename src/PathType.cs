/*
 * Plain data holders for a planned route. PathType keeps path and directions as parallel lists,
 * where directions[i] gives the travel direction and crossed state at path[i]. Add and
 * removeTrains change both lists at the same index so they stay aligned. TrackChangeDetails pairs
 * a track item with an isSwitch flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackChangeDetails
{
    public TrackItem changer;
    public bool isSwitch;

    public TrackChangeDetails(TrackItem _changer = null, bool _isSwtich = false)
    {
        changer = _changer;
        isSwitch = _isSwtich;
    }
}

public class PathType
{
    public bool isFullyFound;
    public List<TrackItem> path = new List<TrackItem>();
    public List<PathInfo> directions = new List<PathInfo>();
    public List<int> stations = new List<int>();

    public PathType()
    {
        path.Clear();
        directions.Clear();
        isFullyFound = false;
    }

    /// <summary>
    /// Builds new lists holding the same item and PathInfo references, so the lists are independent
    /// but their elements are shared.
    /// </summary>
    public PathType(PathType p)
    {
        for (int i = 0; i < p.path.Count; i++)
        {
            path.Add(p.path[i]);
        }

        for (int j = 0; j < p.directions.Count; j++)
        {
            directions.Add(p.directions[j]);
        }

        isFullyFound = p.isFullyFound;
    }

    /// <summary>
    /// The result reuses p1's own path and directions list objects, so later changes through either
    /// PathType show in both. isFullyFound stays false.
    /// </summary>
    public PathType Clone(PathType p1)
    {
        PathType new_path = new PathType();
        new_path.path = p1.path;
        new_path.directions = p1.directions;
        return new_path;
    }


    /// <summary>
    /// Removes train and compartment entries from both lists together. The i-- rechecks the element
    /// shifted into slot i, so [A, Train, Compartment, B] becomes [A, B].
    /// </summary>
    public void removeTrains()
    {
        for (int i = 0; i < path.Count; i++)
        {
            if (path[i].trackItemType == TrackItemType.Train || path[i].trackItemType == TrackItemType.Compartment)
            {
                path.RemoveAt(i);
                path.TrimExcess();
                directions.RemoveAt(i);
                directions.TrimExcess();
                i--;
            }
        }
    }

    public void Add(TrackItem _ti, Direction _d)
    {
        path.Add(_ti);
        directions.Add(new PathInfo(_d));
    }

}

public class PathInfo
{
    public Direction direction;
    public bool isCrossed;

    public PathInfo()
    {
        direction = Direction.forward;
        isCrossed = false;
    }

    public PathInfo(Direction _direction)
    {
        direction = _direction;
        isCrossed = false;
    }
}
