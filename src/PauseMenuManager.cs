using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause button and the HUD parts PlayerTrainManager hides at stops. Pausing stops game time,
/// so the trains and every timed wait stand still until the next press; the back key does the same
/// as the button while it shows. Leaving the drive lets time run again.
/// </summary>
public class PauseMenuManager : MonoBehaviour {
	public GameObject Hud_Component;
	public GameObject gamemenu_Component;
	public GameObject accel_percentage;
	public GameObject no_path_message;
	public GameObject pause_btn;
	public bool isPaused;

	public void Init() {
		isPaused = false;
		pause_btn.GetComponent<Button>().onClick.AddListener(() => {
			PauseBtnFunc();
		});
	}

	public void MyUpdate() {
		if (Input.GetKeyUp(KeyCode.Escape) && pause_btn.activeInHierarchy) {
			PauseBtnFunc();
		}
	}

	public void PauseBtnFunc() {
		isPaused = !isPaused;
		Time.timeScale = isPaused ? 0f : 1f;
	}

	void OnDestroy() {
		Time.timeScale = 1f;
	}
}
