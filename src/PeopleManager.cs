using UnityEngine;
using System.Collections;

/// <summary>
/// The crowd on the platform the player train stops at next. SetPeople puts a StationScript on the
/// platform's "people" object, over a copy of the PeopleSample templates AI0..AI8. That object holds
/// the idle points cp0..cp19 and seats Sit0..Sit19, and a child "walking" whose children are the
/// walking paths (StationScript leaves the first one unused).
/// </summary>
public class PeopleManager : MonoBehaviour {
	public GameObject peopleSample;
	private StationScript station;

	public void SetPeople(GameObject people) {
		station = people.AddComponent<StationScript>();
		station.peopleParent = Instantiate(peopleSample);
		station.peopleParent.transform.parent = people.transform;
		station.idleParent = people;
		station.sittingParent = people;
		Transform walking = people.transform.FindChild("walking");
		station.walkingParent = new GameObject[walking.childCount];
		for (int i = 0; i < walking.childCount; i++) {
			station.walkingParent[i] = walking.GetChild(i).gameObject;
		}
	}

	/// <summary>
	/// Runs once the doors are open and HumanMovement knows them: the crowd walks to the nearest
	/// door and boards.
	/// </summary>
	public IEnumerator EnTrainPeople() {
		if (station) {
			station.loadP();
		}
		yield return null;
	}

	public void RemovePeople() {
		if (station) {
			Destroy(station.peopleParent);
			Destroy(station);
		}
	}
}
