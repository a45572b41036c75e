/*
 * Registers each platform with the shared TrackManager and works out which stations can be reached
 * from it. Start waits until both the pathfinder and the track manager exist, waits a random
 * number of frames, then asks the pathfinder for direct targets and sets IsPossible.
 * calculatePossibleTargets then follows those targets' own target lists recursively and collects
 * their station ids.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using UnityEngine.UI;


public class PlatformController : MonoBehaviour 
{
    public Direction direction;
    public PlatformType platformType;
    public int station_id;
    public int platform_id;
    public PlatFormPosition platformPosition;
    public List<PlatformController> possible_targets;
    public bool IsPossible;

    public List<int> possible_targets_ids = new List<int>();
    HashSet<PlatformController> reached_targets = new HashSet<PlatformController>();
	IEnumerator Start () 
    {
        while (Game.pathfinder == null) 
        {
            yield return null;
        }
        while (GameController.trackManager == null)
        {
            yield return null;
        }
        GameController.trackManager.platforms.Add(this);
        // Integer Random.Range excludes the upper bound, so this waits 1 to 9 frames before
        // calling the pathfinder.
        int loop =  Random.Range(1, 10);
        for (int i = 0; i < loop; i++)
        {
            yield return null;         
        }
        possible_targets = Game.pathfinder.getAllPossibleStations(GetComponent<TrackItem>(), direction);
        yield return null;
        IsPossible = true;
	}
	void Update () 
    {
	}

    /// <summary>
    /// Every platform reached must already have possible_targets. Each platform is followed once,
    /// so target links that form a cycle end the recursion.
    /// </summary>
    public void calculatePossibleTargets() 
    {
        reached_targets.Clear();
        for (int i = 0; i < possible_targets.Count; i++)
        {          
			addPossibleTarget(possible_targets[i]);
        }
        // The id list is never cleared, so ids build up across calls; Distinct drops repeats, e.g.
        // two reached platforms of station 4 leave a single 4.
        possible_targets_ids = possible_targets_ids.Distinct().ToList();
    }

    private void addPossibleTarget(PlatformController _pc) 
    {
        if (!reached_targets.Add(_pc))
            return;
        possible_targets_ids.Add(_pc.station_id);
        for (int i = 0; i < _pc.possible_targets.Count; i++)
        {
            addPossibleTarget(_pc.possible_targets[i]);
        }
    }
}
