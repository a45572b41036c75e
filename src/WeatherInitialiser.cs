/*
 * Sets up the sky, lights, fog, rain and tree tint for the chosen weather and time of day. Start
 * launches Init, which sets the nightDiffuse materials to shader2, waits for the cloned camera and
 * sky and for Rain and Storm to be assigned, and loads seven sky textures. It then reads weather
 * and time from Game.gameData, finds the scene lights, and runs weatherInit before timeInit, so
 * time settings override weather settings. Rain and storm set a flag that Update uses once to
 * start a repeating check of the camera against the bounds.
 */
using UnityEngine;
using System.Collections;

public class WeatherInitialiser : MonoBehaviour
{
    public Shader shader1;
    public Shader shader2;
    /// <summary>
    /// Filled by Init from Resources. Index 5 is shared by rain and storm, and index 6 is the night
    /// sky.
    /// </summary>
    public Texture2D[] weather_texture = new Texture2D[7];
    /// <summary>
    /// These materials use shader2 by default and shader1 only at night.
    /// </summary>
    public Material[] nightDiffuse;
    public int weatherIndex;
    public int timeIndex;
    private Camera mainCamera;
    public GameObject Sky;
    public GameObject Rain;
    public GameObject Storm;
    private GameObject NightLight;
    /// <summary>
    /// Set by weatherInit for rain or storm; Update clears it and starts boundCheck once.
    /// </summary>
    private bool rainDomeFlag;
    /// <summary>
    /// Objects whose BoxCollider volumes swap the active rain effect for rainOutside while the
    /// camera is inside them.
    /// </summary>
    public GameObject[] bounds;
    public static GameObject rainOutside;
    public Material[] tree;
    public static Light dirLight;
    void Start()
    {
        try 
        {
            StartCoroutine(Init());
        }
        catch (System.Exception e) 
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }
    IEnumerator Init() 
    {
        for (int i = 0; i < nightDiffuse.Length; i++) 
        {
            nightDiffuse[i].shader = shader2;
        }

        rainDomeFlag = false;

        // Polls once per frame for the cloned camera and sky, which later steps look up by name.
        while (GameObject.Find("Main Camera(Clone)") == null) 
        {
            yield return null;
        }

        while (GameObject.Find("Sky(Clone)") == null) 
        {
            yield return null;
        }

        // Rain and Storm must be assigned elsewhere; Init waits indefinitely until both are
        // non-null.
        while (Rain == null || Storm == null) 
        {
            yield return null;
        }

        Sky = GameObject.Find("Sky(Clone)");                
        weather_texture[0] = (Texture2D)Resources.Load("sKY-01");
        weather_texture[1] = (Texture2D)Resources.Load("sKY-2");
        weather_texture[2] = (Texture2D)Resources.Load("sKY-05");
        weather_texture[3] = (Texture2D)Resources.Load("sKY-09");
        weather_texture[4] = (Texture2D)Resources.Load("sKY-11");
        weather_texture[5] = (Texture2D)Resources.Load("sKY-17");
        weather_texture[6] = (Texture2D)Resources.Load("sKY-18");

        // White is only a default. weatherInit replaces it for weather 0–1 with time 0–3 and for
        // weather 2–4.
        Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(255, 255, 255, 255);

        weatherIndex = Game.gameData.weather;
        timeIndex = Game.gameData.time;

        // A single try covers every lookup. If any named object is missing, the steps after it are
        // skipped, but weatherInit and timeInit still run.
        try 
        {
            RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
            mainCamera = GameObject.Find("Main Camera(Clone)").GetComponent<Camera>();
            NightLight = GameObject.Find("NightLight");
            // NightLight starts off; timeInit turns it on only at night.
            NightLight.SetActive(false);
            dirLight = GameObject.Find("Sun").GetComponent<Light>();
            dirLight.color = new Color32(255, 255, 255, 255);
            // Lightning stays off unless weatherInit picks storm.
            dirLight.GetComponent<Lightning>().enabled = false;
            rainOutside = GameObject.Find("RainOutside");
            rainOutside.SetActive(false);
        }
        catch (System.Exception e) 
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }

        // Order matters: timeInit runs second, so its ambient light and sun intensity replace
        // weatherInit's. For example, rain in the morning gets ambient 190 instead of the default
        // 100.
        weatherInit();
        timeInit();
    }
    void Update() 
    {
        try 
        {
            // The flag is cleared before starting, so only one boundCheck loop runs; boundCheck
            // restarts itself.
            if (rainDomeFlag) 
            {
                rainDomeFlag = false;
                StartCoroutine(boundCheck());
            }
        }
        catch (System.Exception e) 
        {
            FeatureManager.handleException(e.StackTrace.ToString());
        }
    }
    /// <summary>
    /// While the camera is inside a bound, swaps the active Rain or Storm for rainOutside. The
    /// activeInHierarchy check makes repeated calls do nothing.
    /// </summary>
    void staticRain() 
    {
        if (weatherIndex == 3) 
        {
            if (Rain.activeInHierarchy) 
            {
                Rain.SetActive(false);
                rainOutside.SetActive(true);
            }
        }
        else if (weatherIndex == 4) 
        {
            if (Storm.activeInHierarchy) 
            {
                Storm.SetActive(false);
                rainOutside.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Reverse of staticRain: restores Rain or Storm and hides rainOutside once the camera is
    /// outside every bound.
    /// </summary>
    void dynamicRain() 
    {
        if (weatherIndex == 3) 
        {
            if (!Rain.activeInHierarchy) 
            {
                Rain.SetActive(true);
                rainOutside.SetActive(false);
            }
        }
        else if (weatherIndex == 4) 
        {
            if (!Storm.activeInHierarchy) 
            {
                Storm.SetActive(true);
                rainOutside.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Tests the camera against each bound and waits one frame after each miss, so scanning n
    /// bounds takes up to n frames, while a hit stops at once. It then waits 0.2 seconds and starts
    /// a new copy of itself, so the check keeps repeating.
    /// </summary>
    IEnumerator boundCheck() 
    {
        int boundState = 0;
        for (int i = 0; i < bounds.Length; i++) 
        {
            if (bounds[i].GetComponent<BoxCollider>().bounds.Contains(mainCamera.transform.position)) 
            {
                boundState = 1;
                break;
            }
            yield return null;
        }
        if (boundState == 1) 
        {
            staticRain();
        }
        else if (boundState == 2)
        {
            staticRain();
        }
        else
        {
            dynamicRain();
        }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(boundCheck());
    }
    /// <summary>
    /// Resets every tree material to white, then darkens it by index: 0 gives 70 grey, 3 gives 200,
    /// and the Game.Time.Night value gives 25. Other indices stay white. timeInit passes the time
    /// index.
    /// </summary>
    public void AdjustTreeBrightness(int index) 
    {
        for (int i = 0; i < tree.Length; i++) 
        {
            tree[i].color =  new Color32(255, 255, 255, 255);
        }
        if (index == 0) 
        {
            for (int i = 0; i < tree.Length; i++) 
            {
                tree[i].color = new Color32(70, 70, 70, 255);
            }
        }
        else if (index == 3) 
        {
            for (int i = 0; i < tree.Length; i++) 
            {
                tree[i].color = new Color32(200, 200, 200, 255);
            }
        }
        else if (index == (int)Game.Time.Night) 
        {
            for (int i = 0; i < tree.Length; i++) 
            {
                tree[i].color = new Color32(25, 25, 25, 255);
            }
            Debug.Log("color adjusted");
            
        }
    }
    void weatherInit() 
    {
        // Default ambient of 100 grey, kept only by cases that set no ambient of their own:
        // weather 0 at time 0, weather 1 at times 0 and 3, fog, rain and storm, unless timeInit
        // overrides it.
        RenderSettings.ambientLight = new Color32(100, 100, 100, 255);
        // Weather 0 and 1 choose sky and background by time 0–3; weather 2–4 ignore time here.
        if (weatherIndex == 0 && timeIndex == 0) 
        {
            //Spring -> day

            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[0]; 
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(139, 164, 199,5);
        }
        else if (weatherIndex == 0 && timeIndex == 1) 
        {
            //Spring -> morning
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[4];     
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(119, 153, 188,5);
            RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
        }
        else if (weatherIndex == 0 && timeIndex == 2) 
        {
            //Spring -> evening
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[3];       
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(121, 155, 201,5);
            RenderSettings.ambientLight = new Color32(195, 195, 195, 255);
        }
        else if (weatherIndex == 0 && timeIndex == 3) 
        {
            //Spring ->sunset
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[2];
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(161, 93,  48,5);
            RenderSettings.ambientLight = new Color32(212, 167, 100, 255);
        }
        else if (weatherIndex == 1 && timeIndex == 0) 
        {
            //Winter -> day
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];       
            // All four weather-1 times share texture 1 and the same grey background; they differ
            // only in ambient.
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(115,115,115,5);
        }
        else if (weatherIndex == 1 && timeIndex == 1) 
        {
            //Winter ->morning
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];    
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(115, 115, 115, 5);
            RenderSettings.ambientLight = new Color32(205, 205, 205, 255);
          }
        else if (weatherIndex == 1 && timeIndex == 2) 
        {
            //Winter ->evening
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];    
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(115, 115, 115, 5);
            RenderSettings.ambientLight = new Color32(165,165,165, 255);
        }
        else if (weatherIndex == 1 && timeIndex == 3) 
        {
            //Winter ->sunset
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[1];    
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(115, 115, 115, 5);
        }
        else if (weatherIndex == 2) 
        {
            //Fog
            RenderSettings.fog = true;
            // Fog assigns no sky texture, so the sky material keeps its current one; at night
            // timeInit also sets a dark fog colour.
            RenderSettings.fogDensity = 0.01f;
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(127, 127, 128, 5);
        }
        else if (weatherIndex == 3) 
        {
            //Rain
            Sky.GetComponent<Renderer>().materials[0].mainTexture  = weather_texture[5];            
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133,5);

            Rain.SetActive(true);
            Rain.GetComponent<AudioSource>().Play();
            // Hands off to Update, which starts the repeating boundCheck.
            rainDomeFlag = true;
        }
        else if (weatherIndex == 4) 
        {
            //Storm
            Sky.GetComponent<Renderer>().materials[0].mainTexture = weather_texture[5];            
            Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(122, 122, 133,5);

            Storm.SetActive(true);
            Storm.GetComponent<AudioSource>().Play();
            rainDomeFlag = true;
            dirLight.GetComponent<Lightning>().enabled = true;
        }
    }
    void timeInit() 
    {
        // Resets the sun colour first. Each time from 0 to 3 sets the sun angle and intensity, and
        // weather 1, 3 and 4 lower the intensity.
        dirLight.color = new Color32(255, 255, 255, 255);
        try 
        { 
            if (timeIndex == 0) 
            {
                // E.g. weather 1 at time 0: 45° tilt, intensity 0.12, then lowered to 0.1.
                dirLight.transform.localEulerAngles = new Vector3(45, 0, 0);
                dirLight.intensity = 0.12f;
                if (weatherIndex ==1 || weatherIndex ==3 || weatherIndex ==4) 
                {
                    dirLight.intensity = 0.1f;
                }
            }
            else if (timeIndex == 1) 
            {
                dirLight.transform.localEulerAngles = new Vector3(70, 0, 0);
                dirLight.intensity = 0.2f;
                if (weatherIndex ==3) 
                {
                    RenderSettings.ambientLight = new Color32(190,190, 190, 255);
                }
                if (weatherIndex ==1 || weatherIndex ==3 || weatherIndex ==4) 
                {
                    dirLight.intensity = 0.1f;
                }
            }
            else if (timeIndex == 2) 
            {
                dirLight.transform.localEulerAngles = new Vector3(135, 0, 0);
                dirLight.intensity = 0.21f;
                if (weatherIndex == 3) 
                {
                    RenderSettings.ambientLight = new Color32(130, 130, 130, 255);
                }
                if (weatherIndex ==1 || weatherIndex ==3 || weatherIndex ==4) 
                {
                   dirLight.intensity = 0.1f;
                }
            }
            else if (timeIndex == 3) 
            {
                dirLight.transform.localEulerAngles = new Vector3(180, 0, 0);
                dirLight.intensity = 0.13f;
                if (weatherIndex ==1 || weatherIndex ==3 || weatherIndex ==4) 
                {
                    dirLight.intensity = 0.07f;
                }
            }   
            // Night overrides the sky texture, background and ambient set by weatherInit. The sun
            // goes to 0, except under weather 1, 3 or 4, where it is 0.07.
            if (timeIndex == (int)Game.Time.Night) 
            {
                for (int i = 0; i < nightDiffuse.Length; i++) 
                {
                    nightDiffuse[i].shader = shader1;
                }
                NightLight.SetActive(true);
                RenderSettings.ambientLight = new Color32(25, 25, 25, 255);
                Sky.GetComponent<Renderer>().materials[0].mainTexture= weather_texture[6];           
                Game.renderCamScript.rendercam.GetComponent<Camera>().backgroundColor = new Color32(11,13,12,5);    
                dirLight.intensity = 0f;
                if (weatherIndex == 2) 
                {
                    // Only fog at night gets a fog colour here; daytime fog keeps the scene's fog
                    // colour.
                    RenderSettings.fogColor = new Color32(25,25,25,255);
                }
                if (weatherIndex ==1 || weatherIndex ==3 || weatherIndex ==4) 
                {
                    dirLight.intensity = 0.07f;
                }
            }
            // Runs inside the try, so a failure earlier in timeInit skips the tree tint.
            AdjustTreeBrightness(timeIndex);
        } 
        catch (System.Exception e) 
        {
           FeatureManager.handleException(e.StackTrace.ToString());
        }
    }
}
