using UnityEngine;

public class XScaleModifayer : MonoBehaviour
{
    public bool scaleDownOnly = false;
    public bool calulateStartOnly = false;

    public float XMaxSize = 10.0f;

    void Awake()
    {
        Calculate();
    }

    void FixedUpdate()
    {
        if (!calulateStartOnly)
        {
            Calculate();
        }
    }

    /// <summary>
    /// Scales the object so its bounds width becomes XMaxSize percent of the screen width. For
    /// example, a width of 1920 with XMaxSize 10 targets 192.
    /// </summary>
    public void Calculate()
    {
        Rect objectBounds = PreviewScreenUtil.getObjectBounds(gameObject);
        float width = Screen.width / 100f * XMaxSize;

        //if the object is already scaled so we don't need to modify it
        if (objectBounds.width < width && scaleDownOnly)
        {
            return;
        }
        //how much we need to scale it to make it just the target width
        float scaleFactor = width / objectBounds.width;

        // The factor multiplies the current scale. A zero bounds width makes the factor infinite.
        transform.localScale = transform.localScale * scaleFactor;
    }
}
