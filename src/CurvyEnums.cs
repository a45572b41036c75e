/// <summary>
/// Declares the option sets for spline clamping, up-vector setup, interpolation, orientation and
/// swirl, each numbered from zero in declared order.
/// </summary>
public enum CurvyClamping {
	Clamp = 0,
	Loop = 1,
	PingPong = 2
}

public enum CurvyInitialUpDefinition {
	ControlPoint = 0,
	MinAxis = 1
}

public enum CurvyInterpolation {
	Linear = 0,
	CatmulRom = 1,
	TCB = 2,
	Bezier = 3
}

public enum CurvyOrientation {
	None = 0,
	Tangent = 1,
	ControlPoints = 2
}

public enum CurvyOrientationSwirl {
	None = 0,
	Segment = 1,
	Spline = 2
}
