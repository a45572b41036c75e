/*
 * Builds the game scene in a coroutine, yielding frames between steps to spread the loading work.
 * It first checks the current tier's route bundle: for a downloaded route it adds a
 * SignalController to each child of "signal", and for a built-in route it caches the terrain
 * objects. It then mutes audio, creates the GameScene root and TierData, caches the track-set
 * components and applies Tier1 graphics settings. Last, it instantiates the input controller,
 * render camera, game script, UI sound, main camera and sky from Resources, storing references in
 * static Game fields that later steps and other classes read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class Gameinstantiator : MonoBehaviour {
    private GameObject clone_low_datail;
    private GameObject medium_terrain;
    private GameObject gameControllerInst;
    private GameObject signal;
    private GameObject[] signalChild;
    private GameObject Ambient;
    private GameObject[] AmbientChild;
    public Routeinfo routeinfo;
    private IEnumerator Start() {
        routeinfo = null;
        routeinfo = MenuITS.allAssetManager.Infos[(int)AssetBundleType.route].GetComponent<Routeinfo>();
        // A signal controller is added only when the route's bundle is not built in; the terrain
        // lookups in the other branch are what the Tier1 branch below uses.
        if (routeinfo.routeClass[Game.gameData.tier].GetComponent<AssetBundleClass>().downloadState != DownloadState.built_in) {
            signal = GameObject.Find("signal");
            signalChild = new GameObject[signal.transform.childCount];
            for (int i = 0; i < signalChild.Length; i++) {
                signalChild[i] = signal.transform.GetChild(i).gameObject;
                signalChild[i].AddComponent<SignalController>();
            }
        } else {
            clone_low_datail = GameObject.Find("cloning_lowdetail");
            medium_terrain = GameObject.Find("medium_terrain");
        }
        // Sets global audio volume to 0; it stays muted when this coroutine ends.
        AudioListener.volume = 0;
        if (Game.gameData.tier == (int)Tier.Tier1) {
            // For Tier1, moves the menu loading screen under the scene's Canvas at unit scale and
            // a fixed offset.
            Game.loadingScreenMenu.transform.parent = GameObject.Find("Canvas").transform;
            Game.loadingScreenMenu.transform.localScale = new Vector3(1, 1, 1);
            Game.loadingScreenMenu.transform.localPosition = new Vector3(5, 0, 0);
        }
        Game.GameScene = new GameObject();
        Game.GameScene.name = "GameScene";
        Game.GameScene.transform.position = Vector3.zero;
        Game.GameScene.transform.eulerAngles = Vector3.zero;
        yield return null;
        GameObject myTierData = new GameObject();
        myTierData.name = "TierData";
        myTierData.transform.parent = Game.GameScene.transform;
        myTierData.AddComponent<TierData>();
        Game.tierData = myTierData.GetComponent<TierData>();
        Game.trackSetData = GameObject.Find("TrackSet").GetComponent<TrackSetData>();
        Game.trackSet = GameObject.Find("TrackSet").gameObject.GetComponent<TrackSet>();
        if (Game.gameData.tier == (int)Tier.Tier1) {
            // Medium terrain is hidden on low graphics or at night. High terrains are spawned only
            // on ultra graphics in daytime, one per frame.
            if (PlayerPrefs.GetInt("graphics") == (int)Settings.colormode.low) {
                medium_terrain.gameObject.SetActive(false);
            } else if (Game.gameData.time == (int)Game.Time.Night) {
                medium_terrain.gameObject.SetActive(false);
            }
            if (PlayerPrefs.GetInt("graphics") == (int)Settings.colormode.ultra) {
                if (Game.gameData.time != (int)Game.Time.Night) {
                    for (int i = 0; i < Game.trackSet.high_terrains.Length; i++) {
                        Instantiate(Game.trackSet.high_terrains[i]);
                        yield return null;
                    }
                }
            }
            // Marks each object tagged "static" as static, one object per frame.
            GameObject[] staticObjects = GameObject.FindGameObjectsWithTag("static");
            for (int i = 0; i < staticObjects.Length; i++) {
                staticObjects[i].gameObject.isStatic = true;
                yield return null;
            }
        }
        // The local name shadows the class name inside this method. The controller is parented
        // under GameScene and scaled to zero, and its Init is not called here.
        GameObject InputController = Instantiate(Resources.Load("InputController")) as GameObject;
        Game.inputController = InputController.GetComponent<InputController>();
        Game.inputController.transform.parent = Game.GameScene.transform;
        InputController.transform.localScale = new Vector3(0, 0, 0);
        GC.Collect();
        yield return null;
        // MessagingSystem comes from inside the input controller prefab and is then moved out
        // under the GameScene root.
        GameObject MessagingSystem = InputController.transform.FindChild("MessagingSystem").gameObject;
        Game.messagingSystem = MessagingSystem.GetComponent<MessagingSystem>();
        Game.messagingSystem.transform.parent = Game.GameScene.transform;
        GC.Collect();
        yield return null;
        Game.RenderTrainCamParent = Instantiate(Resources.Load("RenderTrainCam")) as GameObject;
        // Needs the prefab to contain Camera/RenderCamTarget and Camera/renderTop/RenderCamText.
        Game.RenderCamTarget = Game.RenderTrainCamParent.transform.FindChild("Camera").transform.FindChild("RenderCamTarget").gameObject;
        Game.RenderCamText = Game.RenderTrainCamParent.transform.FindChild("Camera").transform.FindChild("renderTop").transform.FindChild("RenderCamText").gameObject.GetComponent<TextMesh>();
        Game.renderCamScript = Game.RenderTrainCamParent.GetComponent<RenderCamScript>();
        Game.RenderTrainCamParent.transform.parent = Game.GameScene.transform;
        // The render target is taken out from under the camera, so it no longer follows the
        // camera's transform.
        Game.RenderCamTarget.transform.parent = Game.GameScene.transform;
        GC.Collect();
        yield return null;
        GameObject GameScript = Instantiate(Resources.Load("GameScript")) as GameObject;
        GameScript.transform.parent = Game.GameScene.transform;
        yield return null;
        // These managers are found by name only after GameScript is instantiated and a frame has
        // passed.
        GameObject tempCrashManager = GameObject.Find("CrashManager");
        Game.crashManager = tempCrashManager.GetComponent<CrashManager>();
        if (Game.gameData.tier == (int)Tier.Tier1) {
            GameObject tempWeatherInitialiser = GameObject.Find("WeatherInitialiser");
            Game.weatherInitialiser = tempWeatherInitialiser.GetComponent<WeatherInitialiser>();
        }
        // The UI sound object and main camera stay at the scene root, while the sky goes under
        // GameScene.
        GameObject uisoundobject = Instantiate(Resources.Load("Assets/UISoundObject")) as GameObject;
        GameObject maincam = Instantiate(Resources.Load("Assets/Main Camera")) as GameObject;
        GameObject mainsky = Instantiate(Resources.Load("Assets/Sky")) as GameObject;
        mainsky.transform.parent = Game.GameScene.transform;

        // Waits one second before a final garbage collection.
        yield return new WaitForSeconds(1f);
        
        GC.Collect();
        yield return null;

    }
}
