/*
 * Extension methods that move a GameObject or Transform so it appears at one of nine screen anchor
 * points. Every overload forwards to DoScreenPlacement and defaults the pixel offset to zero and
 * the camera to Camera.main. DoScreenPlacement then turns the anchor's pixel position into a world
 * point at the target's current depth.
 */
using UnityEngine;

public static class ScreenPlacementExtension
{
    /// <summary>
    /// Camera.main is looked up on each call; with no camera tagged MainCamera it is null and the
    /// placement throws.
    /// </summary>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }
    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }

    /// <summary>
    /// The Transform overloads call target.transform, which returns the same Transform.
    /// </summary>
    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, Camera.main);
    }
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, Vector2.zero, renderingCamera);
    }
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, Camera.main);
    }
    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        target.transform.DoScreenPlacement(position, pixelsFromEdge, renderingCamera);
    }


    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        Vector3 newPos = Vector3.zero;
        // Depth is the world z difference between target and camera. It keeps the target at its
        // current distance, but it only equals the view depth when the camera faces along world z.
        float distCamToTransformZ = -renderingCamera.transform.position.z + target.position.z;
        // Offsets push inward from the chosen edge: x is added at the left and subtracted at the
        // right, and y is subtracted at the top and added at the bottom. The middle column adds x
        // and the middle row subtracts y.
        switch (position)
        {
            case ScreenPosition.UpperLeft:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(0 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so a 1081 px wide screen gives 540.
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.UpperRight:
                // Example on a 1920x1080 screen with offset (20, 10): the screen point is (1900,
                // 1070).
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.Left:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(0 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.Middle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.Right:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.LowerLeft:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(0 + pixelsFromEdge.x, 0 + pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.LowerMiddle:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, 0 + pixelsFromEdge.y, distCamToTransformZ));
                break;
            case ScreenPosition.LowerRight:
                newPos = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, 0 + pixelsFromEdge.y, distCamToTransformZ));
                break;
        }
        // A position value outside the nine cases leaves newPos at zero, which moves the target to
        // the world origin.
        target.transform.position = newPos;
    }
}
