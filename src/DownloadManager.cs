using UnityEngine;

public class DownloadManager : MonoBehaviour
{
    public GameObject download_Tab;
    /// <summary>
    /// The array is allocated with five slots for the five download options, but an
    /// Inspector-assigned array replaces it with whatever length is set there.
    /// </summary>
    public UnityEngine.UI.Button[] DownloadManager_Option = new UnityEngine.UI.Button[5];


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
