/*
 * Sets up and drives the train HUD. Init starts the child controllers, wires the buttons and
 * chooses a screen layout, and MyUpdate passes per-frame work on to the accelerator/brake and
 * pause controls. The buttons switch cameras, apply an emergency brake, toggle the cabin light and
 * headlights (the button turns green when on) and flip the train's direction, with isReverse
 * deciding which of the forward and reverse buttons is visible. AspectRatioInit reads
 * Game.RenderTrainCamParent, so Init must run after that field is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InputController : MonoBehaviour {
	public Button camera_btn;
	public Button horn_btn;
	public Button brake_btn;
	public Button cabinlight_btn;
	public Button headlight_btn;
	public Button fwd_btn;
	public Button rev_btn;
    public Material[] signal_mat = new Material[3];

    public GameObject fwd_rev_parent;

	public AccBrakeControls accbrakecontrols;
	public CameraControls cameracontrols;
	public PauseMenuManager pauseMenuManager;
	public ReportMenuManager reportMenuManager;
	/// <summary>
	/// True after an odd number of direction flips; while true the forward button is shown and the
	/// reverse button hidden.
	/// </summary>
	private Boolean isReverse = false;
    public GameObject stopper;
    public GameObject SideButtonParent;

	public bool cablightcheck = false;
	public bool headlightcheck =false;
	public GameObject loadingScreenGame;
    public GameObject loadingBannerBG;
	public GameObject loadingText;
	
	public Text logtext;
	public CheckFrameRate checkframerate;

	/// <summary>
	/// Layout bucket chosen by AspectRatioInit, from 0 for the narrowest screens to 3 for the
	/// widest.
	/// </summary>
	public static int  aspectRatio;
    public Camera Camera_HUD;
    public GameObject textBottom;

		public void Init() {
			// The ad coroutine starts only when the "showAd" preference is exactly 1.
			if (PlayerPrefs.GetInt("showAd") == 1) {
				StartCoroutine(UIManager.adObject.Init());
			}
			AspectRatioInit();
			cameracontrols.Init();
			accbrakecontrols.Init();
			pauseMenuManager.Init();
			reportMenuManager.Init();
		camera_btn.onClick.AddListener(() => { CameraBtnFunc(); });
		// The horn uses HornButton's press and release events instead of onClick, so it sounds for
		// as long as it is held.
		horn_btn.gameObject.AddComponent<HornButton>();
		brake_btn.onClick.AddListener(() => { EmergencyBrakeBtnFunc(); });
		cabinlight_btn.onClick.AddListener(() => { CabinlLightBtnFunc(); });
		headlight_btn.onClick.AddListener (() => { HeadLightBtnFunc(); });
		fwd_btn.onClick.AddListener(() => { FwdRevBtnFunc(); });
		// Both buttons share one handler and only one is visible at a time; showing reverse at
		// start matches isReverse being false.
		rev_btn.onClick.AddListener(() => { FwdRevBtnFunc(); });
		fwd_btn.gameObject.SetActive(false);
		rev_btn.gameObject.SetActive(true);
			isReverse = false;
			logtext = GameObject.Find("logtext").GetComponent<Text>();
		
		Game.loadingScreenGame = loadingScreenGame;
        stopper = GameObject.Find("Stopper");
		}
		public void CameraBtnFunc() {
        Debug.Log("insideinput");
			// Cycles the camera only when more than two cameras are enabled.
			if(CameraControls.cameraEnabledCount > 2) {
            cameracontrols.NextCamera();
			}
		}
		public void HornBtnFunc() {
	    Game.playerTrainManager.soundManager.AIsoundHorn();
	}

	public void EmergencyBrakeBtnFunc() {
		// Acts only while the accelerator counter is nonzero and speed is above 10. When
		// Accelsimple is 0 it only zeroes the accelerator; otherwise it also sets the brake
		// counter to 100. Both paths then call autoShaftMovement and queue message 12.
		if(Game.inputController.accbrakecontrols.accCounter != 0 && PlayerTrainManager.speed > 10f) {
			if(PlayerTrainManager.Accelsimple == 0) {
				Game.inputController.accbrakecontrols.accCounter = 0f;
				Game.inputController.accbrakecontrols.autoShaftMovement ();

			} else {
				Game.inputController.accbrakecontrols.accCounter = 0f;
				Game.inputController.accbrakecontrols.brakeCounter = 100f;
				Game.inputController.accbrakecontrols.autoShaftMovement ();
			}
			Game.playerTrainManager.messageSystem.messageQueue(12);
		}
	}
	/// <summary>
	/// Toggles the cabin light, tints the button green (29,206,59) when on and white when off, and
	/// returns the new state.
	/// </summary>
	public bool CabinlLightBtnFunc() {
		cablightcheck =!cablightcheck;
		CameraControls.cabinLight.SetActive(cablightcheck);
		if (cablightcheck) {
			cabinlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
		} else {
			cabinlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		return cablightcheck;
	}
	public bool HeadLightBtnFunc() {
		headlightcheck =!headlightcheck;
			// Headlight mode switches two light objects together.
			CameraControls.ultralightBeam.SetActive(headlightcheck);
		CameraControls.headLight.SetActive(headlightcheck);
		if (headlightcheck) {
			headlight_btn.GetComponent<Image>().color = new Color32(29, 206, 59, 255);
		} else {
			headlight_btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		}
		return headlightcheck;
	}
	public void FwdRevBtnFunc() {
		// Reverses the train first, then flips isReverse and swaps which button is visible.
		Game.playerTrainManager.trainController.reverseTrain();
		isReverse = !isReverse;
		if (isReverse) {
			fwd_btn.gameObject.SetActive(true);
			rev_btn.gameObject.SetActive(false);
		} else {
			fwd_btn.gameObject.SetActive(false);
			rev_btn.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Shows the direction buttons only when check is true and the accelerator is active in the
	/// hierarchy. Because the parent may have been hidden earlier, it shows again whichever button
	/// matches isReverse.
	/// </summary>
	public void FwdRevBtnTrainHalt(Boolean check){
			if (check)
		{
				if(accbrakecontrols.accelerator.activeInHierarchy)
				{
					fwd_rev_parent.SetActive(true);
					if (isReverse)
					{
						
						fwd_btn.gameObject.SetActive(true);
						rev_btn.gameObject.SetActive(false);
					}
					else
					{
						fwd_btn.gameObject.SetActive(false);
						rev_btn.gameObject.SetActive(true);
					}

				}
			else
			   {
					fwd_rev_parent.SetActive(false);
					
				}
			

		}
		else
		{
			fwd_rev_parent.SetActive(false);
			
		}
	}
	/// <summary>
	/// This class has no Update, so its caller must call this every frame for the controls to
	/// respond.
	/// </summary>
	public void MyUpdate() {
		accbrakecontrols.MyUpdate();
			pauseMenuManager.MyUpdate();
	}
	void LateUpdate() {

	}
	/// <summary>
	/// Thresholds split common ratios: 4:3 (1.33) gives 0, 3:2 (1.5) gives 1, 16:10 (1.6) gives 2,
	/// and 16:9 (1.78) falls through to 3. Each bucket sets its own HUD size, element positions and
	/// render-camera viewport.
	/// </summary>
	public void AspectRatioInit() {
        Camera renderCam = Game.RenderTrainCamParent.transform.FindChild("Camera").GetComponent<Camera>();
        float aspectratio = Camera.main.aspect;
        if (aspectratio < 1.34f) {
            Debug.Log("iPad");
            InputController.aspectRatio = 0;
            Camera_HUD.orthographicSize = 4;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -1105, 0);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-879, 637, 34);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(26.62683f,14.46229f,1.351616f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(363, -2, 0);
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753f, 656.4f, 0);
            // Viewport rect is normalised x, y, width and height, so this is a centred box half
            // the screen wide.
            renderCam.rect = new Rect(0.25f, 0.31f, 0.5f, 0.45f);

        } else if (aspectratio < 1.51f) {
            Debug.Log("Wide");
            InputController.aspectRatio = 1;
            Camera_HUD.orthographicSize = 3.55f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -810, 0);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-877, 560, 34);

            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(23.68636f, 12.86518f, 1.202353f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(216, -2, 0);
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753f, 565f, 0);
            renderCam.rect = new Rect(0.29f, 0.31f, 0.44f, 0.45f);

        } else if (aspectratio < 1.61f) {
            Debug.Log("Wider");
            InputController.aspectRatio = 2;
            Camera_HUD.orthographicSize = 3.33f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -640, 0);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-881, 534, 34);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(22.301f,12.112f,1.132f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(147, 2, 0);
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753f, 509.8f, 0);
            renderCam.rect = new Rect(0.3f, 0.31f, 0.42f, 0.45f);
        } else {
            Debug.Log("Widest");
            InputController.aspectRatio = 3;
            Camera_HUD.orthographicSize = 3f;
            textBottom.GetComponent<RectTransform>().localPosition = new Vector3(0, -350, 0);
            pauseMenuManager.pause_btn.GetComponent<RectTransform>().localPosition = new Vector3(-876, 461, 34);
            loadingBannerBG.GetComponent<RectTransform>().localScale = new Vector3(20.012f, 10.86f, 1.015f);
            loadingBannerBG.GetComponent<RectTransform>().localPosition = new Vector3(30.35f, 2, 0);
            loadingText.GetComponent<RectTransform>().localPosition = new Vector3(753f, 468f, 0);
            renderCam.rect = new Rect(0.33f, 0.31f, 0.375f, 0.45f);
        }
    }
}
