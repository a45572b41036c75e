/*
 * Data holder that pairs a train track item with a checkpoint item and a flag saying whether a
 * switch is involved.
 */
using UnityEngine;

[SerializeField]
public class TrackSubscription
{
    [SerializeField]
    public bool switched;
    [SerializeField]
    public TrackItem train;
    [SerializeField]
    public TrackItem checkPoint;
	
    public TrackSubscription(TrackItem ti, bool isSwitch, TrackItem _check_point) 
    {
        train = ti;
        switched = isSwitch;
        checkPoint = _check_point;
    }
}
