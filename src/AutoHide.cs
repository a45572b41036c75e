using UnityEngine;
using System.Collections;

//This script is attached to the sidebar parent in the train's cockpit.
public class AutoHide : MonoBehaviour
{
    public static GameObject sidebar = null;
    public static int sidebarcount;
    public static bool isSidebarHiding;

    float right;
    float left = -180;

    void Start()
    {
        // Destroy takes effect after this frame, so the rest of Start still runs and still sets
        // sidebar.
        if (PlayerPrefs.GetInt("gameplay3") == 0)                       //this decides the gameplay type between auto accceleration and manual acceleration.
        {
            Destroy(this.GetComponent<AutoHide>());
        }
        sidebar = gameObject;
        try
        {
            isSidebarHiding = false;
            sidebarcount = 1;
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }



    void Update()
    {
        try
        {
            // Counts frames since the last touch in the left strip. A touch there resets the count
            // to 1.
            sidebarcount++;
            if (Input.GetMouseButton(0))
            {
                // Integer division means a 1080-wide screen gives a strip of x below 135.
                if (Input.mousePosition.x < Screen.width / 8)//this is for the workspace of left sidebar space... if the mouse click is within the sidebar, it will show on-click
                {
                    sidebarcount = 1;
                    if (isSidebarHiding)
                    {
                        StartCoroutine(ShowSideBar());
                    }
                }
            }
            // After 400 idle frames, about 6.7 seconds at 60 fps, the bar hides. isSidebarHiding
            // prevents a second hide from starting.
            if (sidebarcount % 400 == 0 && !isSidebarHiding)            //if the player is not doing anything for 400 frames, then hide the side bar.
            {
                StartCoroutine(HideSideBar());
            }
        }
        catch (System.Exception e) { FeatureManager.handleException(e.StackTrace.ToString()); }
    }

    /// <summary>
    /// Slides 700 × fixedDeltaTime per frame, 14 units at a step of 0.02, and stops early if
    /// ShowSideBar clears the flag.
    /// </summary>
    IEnumerator HideSideBar()
    {
        isSidebarHiding = true;
        while (sidebar.transform.localPosition.x > left && isSidebarHiding)
        {
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x - 700f * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);
            yield return null;
        }
        sidebar.transform.localPosition = new Vector3(-180f, 0, 0);
        yield return null;
    }
    /// <summary>
    /// right is 0, so the bar slides 24 units per frame at a step of 0.02 until x reaches 0.
    /// </summary>
    IEnumerator ShowSideBar()
    {
        isSidebarHiding = false;
        while (sidebar.transform.localPosition.x < right && !isSidebarHiding)
        {
            sidebar.transform.localPosition = new Vector3(sidebar.transform.localPosition.x + 1200f * Time.fixedDeltaTime, sidebar.transform.localPosition.y, sidebar.transform.localPosition.z);

            yield return null;
        }
        sidebar.transform.localPosition = Vector3.zero;
        yield return null;
    }



}
