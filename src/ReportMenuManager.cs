/*
 * Shows the end-of-run report. Init must run first: it takes the player's ScoreManager and wires
 * the OK button. SetValues derives the final scores, writes the text fields and animates each
 * meter through meterFillUp. In career mode it also adds the run's experience to a saved total. It
 * starts a timer that loads scene 0 after ten seconds unless OkBtn stops it first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ReportMenuManager : MonoBehaviour {

    public GameObject ReportMenu;
    public GameObject Container;
    public GameObject mission_parent;
    public Image comfortMeter, accuracyMeter, missionPointsMeter, penaltyMeter, totalMeter, levelOldMeter, levelNewMeter;

    public Text comfort_text, accuracy_text, missionPoints_text, penalty_text, total_text, missionPoints_label, total_label;

    public Button ok_btn;
    public ScoreManager scoremanager;
    public Coroutine autoExitRoutine;

    public void Init() {
        scoremanager = Game.playerTrainManager.scoremanager;
        ReportMenu.SetActive(false);
        ok_btn.onClick.AddListener(() => {
            OkBtn();
        });
    }
    
    public void SetValues(GameMode gamemode) {
        autoExitRoutine = StartCoroutine(AutoExitRoutine());

        ReportMenu.SetActive(true);

        scoremanager.penalty = scoremanager.speedPenalty + scoremanager.stationMissedPenalty;

        if (scoremanager.stationsStopped > 0) {
            // The average is cut to a whole number: 250 points over 3 stops gives 83. With no
            // stops the value from Init stays.
            scoremanager.stopAverageAccuracyPoints = (int)(scoremanager.stopAccuracyPoints /  scoremanager.stationsStopped);
        }
        Debug.Log("stopAccuracyPoints2\t" + scoremanager.stopAccuracyPoints);
        Debug.Log("stopAverageAccuracyPoints2\t" + scoremanager.stopAverageAccuracyPoints);

        penalty_text.text = "" + scoremanager.penalty;
        comfort_text.text = "" + scoremanager.comfort;
        accuracy_text.text = "" + scoremanager.stopAverageAccuracyPoints;

        // The penalty is its own maximum, so this meter is always full, even at zero, where
        // meterFillUp treats a zero maximum as full.
        StartCoroutine(meterFillUp(scoremanager.penalty, scoremanager.penalty, penaltyMeter, penalty_text));
        StartCoroutine(meterFillUp(100, scoremanager.comfort, comfortMeter, comfort_text));
        StartCoroutine(meterFillUp(100, scoremanager.stopAverageAccuracyPoints, accuracyMeter, accuracy_text));

        if (gamemode == GameMode.career_mode) {
            // 100 points per station, plus 100 at night and 100 for weather 3 or 4; e.g. 3
            // stations in weather 3 gives 400.
            scoremanager.missionPoints = Game.gameData.stationid.Count * 100;
            if (Game.gameData.time == (int)Game.Time.Night) {
                scoremanager.missionPoints += 100;
            }
            if (Game.gameData.weather == 3 || Game.gameData.weather == 4) {
                scoremanager.missionPoints += 100;
            }

            // Penalty is subtracted, comfort and accuracy are added. For example 400 − 3 + 90 + 80
            // = 567.
            scoremanager.experiencePoints = scoremanager.missionPoints - scoremanager.penalty + scoremanager.comfort + scoremanager.stopAverageAccuracyPoints;

            // Experience adds up across runs under the "ExperiencePoints" key.
            if (!PlayerPrefs.HasKey("ExperiencePoints")) {
                PlayerPrefs.SetInt("ExperiencePoints", (int)scoremanager.experiencePoints);
            } else {
                PlayerPrefs.SetInt("ExperiencePoints", PlayerPrefs.GetInt("ExperiencePoints") + (int)scoremanager.experiencePoints);
            }
            StartCoroutine(meterFillUp(scoremanager.missionPoints, scoremanager.missionPoints, missionPointsMeter, missionPoints_text));
            // The meter's maximum leaves the penalty out, so the bar shows how much penalties
            // reduced the total.
            StartCoroutine(meterFillUp(scoremanager.missionPoints + scoremanager.comfort + scoremanager.stopAverageAccuracyPoints, scoremanager.experiencePoints, totalMeter, total_text));

            missionPoints_text.text = "" + scoremanager.missionPoints;
            total_text.text = "" + scoremanager.experiencePoints;
        } else { // for simulation mode
            // Simulation mode hides the mission section and shows the saved count of completed
            // simulations instead.
            Container.transform.localPosition = new Vector3(-91, 0, 0);
            mission_parent.SetActive(false);
            total_label.text = "SIMULATIONS COMPLETED";
            total_text.text = "" + PlayerPrefs.GetInt("SimulationsCompleted");
            
            StartCoroutine(meterFillUp(PlayerPrefs.GetInt("SimulationsCompleted"), PlayerPrefs.GetInt("SimulationsCompleted"), totalMeter, total_text));
        }
    }

    public IEnumerator AutoExitRoutine() {
        yield return new WaitForSeconds(10);
        ReportMenu.SetActive(false);

        Game.loadingScreenGame.SetActive(true);
        Application.LoadLevel(0);
    }

    public void OkBtn() {
        // Stops the timer so the level is not loaded a second time. This path also destroys
        // Game.loadingScreenMenu.
        StopCoroutine(autoExitRoutine);
        ReportMenu.SetActive(false);

        Game.loadingScreenGame.SetActive(true);
        Destroy(Game.loadingScreenMenu);
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Writes the raw value as text, turns it into a fraction of maximum, then raises the fill by
    /// 0.01 each frame and finally snaps it to the exact value. For example, 80 of 100 takes about
    /// 80 frames to reach 0.8.
    /// </summary>
    public IEnumerator meterFillUp(float maximum, float achieved, Image meter, Text value) {

        meter.fillAmount = 0;
        value.text = "" + achieved;
        if (maximum == 0) {
            maximum = 1;
            achieved = 1;
        } else {
            achieved = achieved / maximum;
            maximum = 1;
        }
        float currentPlace = 0;
        while (currentPlace < achieved) {
            yield return null;
            currentPlace += 0.01f;
            meter.fillAmount = currentPlace;
        }
        meter.fillAmount = achieved;
        yield return null;

    }

    /// <summary>
    /// Maps a value linearly from one range onto another. Remap(5, 0, 10, 0, 100) gives 50.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
