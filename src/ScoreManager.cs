/*
 * Holds the score counters for one run, which the report screen reads at the end. Init resets them
 * all and restarts a self-repeating check coroutine. Other code calls the Penalise methods while
 * the train runs.
 */
using UnityEngine;
using System.Collections;

public class ScoreManager : MonoBehaviour {
	public float stopAccuracyPoints;
	public float stopAverageAccuracyPoints;
	public float missionPoints;
	public float experiencePoints;
	public int comfort = 100;
	public int level;

	public float penalty;
	public float speedPenalty;
	public float stationMissedPenalty;
	public int stationsStopped;

	public Coroutine speedComfortCheckRoutine;
	private int brakingLimit = -10;
	private int accelerationLimit = 10;

	private int missedStationID = -100;
	private int speedPenaltyCheck = 0;

	public void Init(){
		missedStationID = -100;
		speedPenaltyCheck = 0;
		speedPenalty = 0;
		stationMissedPenalty = 0;
		stopAccuracyPoints = 0;
		stopAverageAccuracyPoints = 0;
		comfort = 100;
		stationsStopped = 0;
		missionPoints = 0;
		experiencePoints = 0;
		if (speedComfortCheckRoutine != null) {
			StopCoroutine(speedComfortCheckRoutine);
		}
		speedComfortCheckRoutine = StartCoroutine(SpeedComfortCheckRoutine());
		Debug.Log("stopAccuracyPoints1\t" + stopAccuracyPoints);
		Debug.Log("stopAverageAccuracyPoints2\t" + stopAverageAccuracyPoints);
	}

	public void PenaliseForStationMissed(int stationID) {
		// Counts one miss per station ID in a row. Repeated calls for the same station add 1, but
		// A, B, A adds 3. The -100 start value lets the first station count.
		if (missedStationID != stationID) {
			missedStationID = stationID;
			stationMissedPenalty = stationMissedPenalty + 1;
		}
	}

	/// <summary>
	/// A penalty is added on the second true call in a row. Any call that does not raise the
	/// counter resets it. true, true, true adds 1; true, false, true, true also adds 1.
	/// </summary>
	public void PenaliseForSpeed(bool penalise) {
		int previousSpeedPenaltyCheck = speedPenaltyCheck;
		if (penalise) {
			speedPenaltyCheck++;
			if (speedPenaltyCheck == 2) {
				speedPenalty = speedPenalty + 1;
			}
		}
		if (previousSpeedPenaltyCheck == speedPenaltyCheck) {
			speedPenaltyCheck = 0;
		}
	}

	public void PenaliseForComfort() {
		// Falls in steps of 2 from 100, so 50 calls bring it to 0.
		if (comfort > 0) {
			comfort = comfort - 2;
		}
	} 

	public IEnumerator SpeedComfortCheckRoutine() {
		float speed1 = PlayerTrainManager.speed;
		yield return new WaitForSeconds(1);
		float speed2 = PlayerTrainManager.speed;
		float diff = speed1 - speed2;
		if (diff > this.accelerationLimit) {
		} else if (diff < this.brakingLimit) {
		} 
		yield return new WaitForSeconds(3);

		// Repeats about every four seconds by starting a new copy of itself.
		speedComfortCheckRoutine = StartCoroutine(SpeedComfortCheckRoutine());
	}
}
