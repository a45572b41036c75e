/*
 * Turns vertical mouse drags on two HUD colliders into an accelerator value from 0 to 100 and a
 * brake value from 1 to 100, and rotates the matching lever models to show them. Init sets the
 * starting values. MyUpdate runs the input path each time it is called from outside: it raycasts
 * from the HUD camera on press, turns the drag distance into a value while held, keeps that value
 * as the base for the next drag on release, then clamps it and applies it. autoShaftMovement
 * applies the current values whether or not a drag is active, and HideorShowAccelerator switches
 * the whole control set on or off.
 */
using System;
using UnityEngine;


public class AccBrakeControls : MonoBehaviour
{
    /// <summary>
    /// Scales the accelerator drag: at 0.2, a 540 px upward drag on a 1080 px wide screen adds 0.2
    /// * 540 / 1080 = 0.1 to accCounter.
    /// </summary>
    public float accLeverFactor = 0.2f;

    public GameObject accelerationHandle;
    public GameObject brakeHandle;
    public GameObject accelerator;
    public GameObject brake;
    public float brakingFactor;
    public float brakeFactor;
    public Camera Camera_HUD;
    public Ray r;
    public RaycastHit hitinfo;
    public GameObject accCollider;
    public GameObject brakeCollider;

    /// <summary>
    /// Mouse positions recorded when a press lands on the accelerator or brake collider; each drag
    /// is measured from them.
    /// </summary>
    Vector2 initPos;
    Vector2 binitPos;

    /// <summary>
    /// True while a drag that began on the matching collider is in progress; cleared on any
    /// release.
    /// </summary>
    bool inputFlag;
    bool binputFlag;

    public float accCounter;
    public float brakeCounter;
    /// <summary>
    /// Values kept at the last release; each drag adds its offset to these, so successive drags
    /// build on each other instead of restarting from the initial value.
    /// </summary>
    float oldAccCounter;
    float oldBrakeCounter;
    public float accCounterTranslation;
    public float brakeCounterTranslation;
    float diff;
    float bdiff;



    public void Init()
    {
        accCounter = 0f;
        // Each counter starts at the lower limit that limitAccCounter enforces for it.
        brakeCounter = 1f;
    }

    public void MyUpdate()
    {
        try
        {
            if (Input.GetMouseButtonDown(0))
            {
                r = Camera_HUD.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(r, out hitinfo))
                {
                    // Physics.Raycast reports only the nearest hit, so one press starts at most
                    // one of the two drags.
                    if (hitinfo.collider.gameObject == accCollider)
                    {
                        initPos = Input.mousePosition;
                        inputFlag = true;
                    }

                    if (hitinfo.collider.gameObject == brakeCollider)
                    {
                        binitPos = Input.mousePosition;
                        binputFlag = true;
                    }

                }
            }


            if (Input.GetMouseButton(0))
            {
                if (inputFlag)
                {

                    // Measured from the press point rather than from the last frame, so diff is
                    // the total drag offset, not a per-frame step.
                    diff = accLeverFactor * (Input.mousePosition.y - initPos.y) / Screen.width;
                    accCounter = oldAccCounter + diff;

                }

                if (binputFlag)
                {
                    bdiff = brakingFactor * (Input.mousePosition.y - binitPos.y) / Screen.width;
                    brakeCounter = oldBrakeCounter + (bdiff);
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // Both bases are stored on every release, even for a lever that was not dragged;
                // the counters were last clamped to non-negative ranges, so Abs leaves them
                // unchanged.
                oldAccCounter = Mathf.Abs(accCounter);
                inputFlag = false;

                oldBrakeCounter = Mathf.Abs(brakeCounter);
                binputFlag = false;

            }
            // Clamping comes before shaftMovement so the lever angles, and the base stored on the
            // next release, come from in-range values.
            limitAccCounter();

            shaftMovement();
        }

        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

    /// <summary>
    /// Keeps accCounter within 0..100 and brakeCounter within 1..100.
    /// </summary>
    private void limitAccCounter()
    {
        if (accCounter > 100)
        {
            accCounter = 100;
        }
        if (accCounter < 0)
        {
            accCounter = 0;
        }

        if (brakeCounter > 100)
        {
            brakeCounter = 100;
        }
        if (brakeCounter < 1f)
        {
            brakeCounter = 1f;
        }
    }

    public void shaftMovement()
    {
        // Example: accCounter 50 gives 0.5, which Remap turns into a 45 degree lever angle (90 at
        // zero, 0 at full) and a label of 50%.
        accCounterTranslation = accCounter / 100f;


        if (accCounter <= 100f || accCounter >= 0)
        {

            // Only the lever being dragged is moved here.
            if (inputFlag)
            {
                accelerator.transform.localEulerAngles = new Vector3(Remap(accCounterTranslation, 0f, 1f, 90f, 0f), 0f, 0f);
                // The Unity object is tested for existence before its text is written.
                if (Game.messagingSystem.alertText[6])
                {							//this is swept speed here
                    Game.messagingSystem.alertText[6].text = ("" + (int)Remap(accCounterTranslation, 0f, 1f, 0f, 100f) + "%");
                }
            }
        }
        brakeCounterTranslation = brakeCounter / 100;
        if (brakeCounter <= 100f || brakeCounter >= 0)
        {
            if (binputFlag)
            {
                // The brake maps 0..1 onto 0..100 degrees, so the minimum brake of 1 gives a 1
                // degree tilt.
                brake.transform.localEulerAngles = new Vector3(Remap(brakeCounterTranslation, 0f, 1f, 0f, 100f), 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Same mapping as shaftMovement but without the drag checks, for callers that set accCounter
    /// or brakeCounter directly; it does not clamp them first.
    /// </summary>
    public void autoShaftMovement()
    {
        try
        {
            accCounterTranslation = accCounter / 100f;


            if (accCounter <= 100f || accCounter >= 0)
            {

                accelerator.transform.localEulerAngles = new Vector3(Remap(accCounterTranslation, 0f, 1f, 90f, 0f), 0f, 0f);
                if (Game.messagingSystem.alertText[6])
                {							//this is swept speed here
                    Game.messagingSystem.alertText[6].text = ("" + (int)Remap(accCounterTranslation, 0f, 1f, 0f, 100f) + "%");

                }
            }

            brakeCounterTranslation = brakeCounter / 100;
            if (brakeCounter <= 100f || brakeCounter >= 0)
            {
                brake.transform.localEulerAngles = new Vector3(Remap(brakeCounterTranslation, 0f, 1f, 0f, 100f), 0f, 0f);
            }
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

   
    public void HideorShowAccelerator(bool check)
    {
        try
        {

            // Showing the controls also hides the banner ad when the showAd preference is 1;
            // hiding them leaves the banner as it is.
            if (check && PlayerPrefs.GetInt("showAd") == 1)
            {
                UIManager.adObject.bannerHide();

            }

           
            accCollider.SetActive(check);
            brakeCollider.SetActive(check);

            accelerator.SetActive(check);

            brake.SetActive(check);

            accelerationHandle.SetActive(check);
            brakeHandle.SetActive(check);

            // The percentage label and the side and forward/reverse button groups switch together
            // with the levers.
            Game.messagingSystem.alertText[6].gameObject.SetActive(check);

            Game.inputController.SideButtonParent.SetActive(check);
            Game.inputController.fwd_rev_parent.SetActive(check);
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }

    }
 

    /// <summary>
    /// Linear map from [from1, to1] onto [from2, to2]; values outside the first range extrapolate,
    /// and from1 equal to to1 divides by zero.
    /// </summary>
    public static float Remap (float value, float from1, float to1, float from2, float to2)
	{ 
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}
}
