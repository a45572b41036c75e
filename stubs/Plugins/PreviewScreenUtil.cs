// Stand-in for the preview-screen package's PreviewScreenUtil. Nothing is drawn here, so an object covers
// no pixels on screen: its screen bounds are an empty rectangle.
using UnityEngine;

public class PreviewScreenUtil {
	public static Rect getObjectBounds(GameObject go) {
		return new Rect(0f, 0f, 0f, 0f);
	}
}
