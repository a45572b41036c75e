/*
 * Measures the frame rate for 20 seconds, saves graphics level 0, 1 or 2 in PlayerPrefs based on
 * the running average, shows a toast and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class CheckFrameRate : MonoBehaviour {
	private int m_frameCounter = 0;
	private float m_timeCounter = 0.0f;
	public float m_lastFramerate = 0.0f;
	public float m_Average=30;
	public float m_refreshTime = 0.5f;
	int average_count=1;
    
	// Use this for initialization
	void Start () {
		StartCoroutine(changeSetting());

    }

	// Update is called once per frame
	void Update () {
        // Frames are counted over each 0.5-second window, and about 59 of every 100 window rates
        // are randomly added to the average.
        if( m_timeCounter < m_refreshTime )
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            //This code will break if you set your m_refreshTime to 0, which makes no sense.
            m_lastFramerate = (float)m_frameCounter/m_timeCounter;
            m_frameCounter = 0;
			m_timeCounter = 0.0f;

			if(Random.Range(0,100)>40)
				calculateAverage(m_lastFramerate);
		}
    }

	/// <summary>
	/// The starting value 30 counts as one sample: with an average of 30 and a rate of 60, the
	/// result is (30 + 60) / 2 = 45.
	/// </summary>
	public void calculateAverage(float val) {
		
		m_Average = (m_Average*average_count+val)/(average_count+1);
		average_count = average_count + 1;
		
	}
    

     IEnumerator changeSetting() {
		yield return new WaitForSeconds(20);

		if(m_Average > 43) {
			PlayerPrefs.SetInt("graphics",2);
			AndroidToast.ShowToastNotification("Graphics set to High");
			
		} else if(m_Average<30) {
			PlayerPrefs.SetInt("graphics",0);
			AndroidToast.ShowToastNotification("Graphics set to Low");

		} else {
			PlayerPrefs.SetInt("graphics",1);
			AndroidToast.ShowToastNotification("Graphics set to Medium");
		}
		yield return new WaitForSeconds(4);
		Destroy(gameObject);
    }
}
