/*
 * Fetches a details record, caches it in MenuITS.csd_global and hands it to listeners through
 * comingSoonDataEvent. Start launches loadData, which either downloads and parses the text or
 * reuses the cached object, and getDataValue cuts each field out of the chosen record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComingSoonFeature : MonoBehaviour {

    public delegate void ComingSoonDelegate(ComingSoonData _csd);
    /// <summary>
    /// When the data is already cached, the event fires inside Start, because a coroutine runs at
    /// once up to its first yield. Listeners must therefore subscribe before this Start runs.
    /// </summary>
    public event ComingSoonDelegate comingSoonDataEvent;

    public string[] details;
    public int game_id;

    void Start () {
        StartCoroutine(loadData());
    }
	
	void Update () {
		
	}

    IEnumerator loadData(){
        if(MenuITS.csd_global == null){
            WWW gameDetails = new WWW("http://trainsim.example/ServerCom/TestApplication/GameDetailFetch.php?id=1");
            while(!gameDetails.isDone){
                yield return null;
            }
            if(gameDetails.error == null){
                ComingSoonData csd = new ComingSoonData();
                yield return gameDetails;
                string DetailsString = gameDetails.text;
                // Records are separated by ';' and game_id picks one of them by index, so it must
                // be below the record count.
                details = DetailsString.Split(';');
                csd.id = getDataValue(details[game_id], "ID:");
                csd.name = getDataValue(details[game_id], "NAME:");
                csd.version = getDataValue(details[game_id], "VersionNumber:");
                csd.feature = getDataValue(details[game_id], "Feature:");
                csd.releasingDate = getDataValue(details[game_id], "ExpectedReleaseDate:");
                csd.credits = getDataValue(details[game_id], "Credits:");
                MenuITS.csd_global = csd;
                if(comingSoonDataEvent != null){
                    Debug.Log("log downloaded");
                    comingSoonDataEvent(csd);
                }    
            }
        }else{
            if (comingSoonDataEvent != null){
                Debug.Log("logged global data");
                comingSoonDataEvent(MenuITS.csd_global);
            }   
        }
    }
    /// <summary>
    /// Returns the text after the first match of label, up to the next '|' or to the end of the
    /// string. With data "ID:7|NAME:ab" and label "NAME:", IndexOf gives 5, plus 5 is 10, which
    /// yields "ab". With "ID:" it first yields "7|NAME:ab", which is then cut to "7".
    /// </summary>
    string getDataValue(string data, string label){
		string value = data.Substring(data.IndexOf(label)+label.Length);
		if (value.Contains("|")) value = value.Remove(value.IndexOf("|"));
		return value;
	}
}

public class ComingSoonData{
    public string name, id, version, feature, releasingDate, credits;
}
