/*
 * Rotates the object from single-finger drags, adding the drag to the yaw x and pitch y each frame
 * and clamping pitch to yMinLimit..yMaxLimit. While camera 0 is active, yaw is also limited around
 * a reference child of the train.
 */
using UnityEngine;

public class CamRotate : MonoBehaviour
{

    public static CameraControls cameraControl;

    public float xSpeed = 80.0f;
    public float ySpeed = 40.0f;

    public float yMinLimit;
    public float yMaxLimit;

    public float xMinLimit;
    public float xMaxLimit;

    Touch touch;
    float x;
    float y;

    void Awake()
    {

    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Touches in the rightmost sixth of the screen (x at or beyond width / 1.2) do not
                // rotate the camera.
                if (Input.mousePosition.x < Screen.width / 1.20f)
                {
                    touch = Input.GetTouch(0);
                    // Deltas are scaled by half the speed and by the fixed timestep rather than
                    // the frame time.
                    x += touch.deltaPosition.x * xSpeed * 0.5f * Time.fixedDeltaTime;
                    y -= touch.deltaPosition.y * ySpeed * 0.5f * Time.fixedDeltaTime;
                }
            }
        }

        // In camera 0, yaw is clamped to 15 degrees either side of the yaw of the "campos0" child.
        if (((Game.inputController.cameracontrols.CamCount == 0)))                 //for this particular cam, only orbital motion is allowed
        {
            // Example: a campos0 yaw of 30 gives yaw limits of 15 to 45.
            xMinLimit = Game.inputController.cameracontrols.train_player.transform.GetChild(0).gameObject.transform.FindChild("campos0").transform.localEulerAngles.y - 15f;
            xMaxLimit = Game.inputController.cameracontrols.train_player.transform.GetChild(0).gameObject.transform.FindChild("campos0").transform.localEulerAngles.y + 15f;


            x = ClampAngle(x, xMinLimit, xMaxLimit);
            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        y = ClampAngle(y, yMinLimit, yMaxLimit);		//this controls the vertical rotation angle limit.

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        transform.localRotation = rotation;
    }

    /// <summary>
    /// Wraps the angle by at most one turn before clamping: 370 becomes 10, then Mathf.Clamp keeps
    /// it within min..max.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
        {
            angle += 360F;
        }
        if (angle > 360F)
        {
            angle -= 360F;
        }
        return Mathf.Clamp(angle, min, max);
    }

}
