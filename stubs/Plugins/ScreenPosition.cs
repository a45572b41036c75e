// Stand-in for the screen-placement package's ScreenPosition: the nine screen anchors that
// src/ScreenPlacementExtension.cs places objects at.
public enum ScreenPosition {
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
}
