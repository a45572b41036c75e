using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The driving HUD. The arrays are indexed by AlertType: 0 signal distance, 1 junction distance,
/// 2 speed limit, 3 speed, 4 station distance, 5 speed-limit board distance, 6 throttle, 7 next
/// speed limit.
/// </summary>
public class MessagingSystem : MonoBehaviour {
	public Text[] alertText;
	public Text[] alertLabel;
	public Text[] alertUnit;
	public GameObject[] text_parent;
	public GameObject SignalDisplay;
	public GameObject SignalLight;
	// SignalLight positions for Red, Yellow and Green.
	public Vector3[] textposition = new Vector3[3];

	/// <summary>
	/// Hides the panels PlayerTrainManager shows on its own when their item comes near, and the
	/// route panels until a path is found. The speed starts in the yellow that the overspeed check
	/// swaps with red.
	/// </summary>
	public void init() {
		text_parent[(int)AlertType.upcoming_signal].SetActive(false);
		SignalDisplay.SetActive(false);
		SignalLight.SetActive(false);
		text_parent[(int)AlertType.upcoming_speedlimit_dist].SetActive(false);
		alertText[(int)AlertType.trainspeed].color = new Color32(255, 209, 0, 255);
		PathFound(false);
	}

	/// <summary>
	/// Shows the panels whose values come from the path (junction, speed limit, station) only while
	/// the train has one. It is called every frame in some states, so it does no more than that.
	/// </summary>
	public void PathFound(bool found) {
		text_parent[(int)AlertType.upcoming_trackchange].SetActive(found);
		text_parent[(int)AlertType.speedlimit].SetActive(found);
		text_parent[(int)AlertType.next_station].SetActive(found);
	}
}
