/// <summary>
/// colormode holds the levels of the "graphics" key: low 0, ultra (high) 2.
/// </summary>
public class Settings {
	public enum colormode {
		low,
		ultra = 2
	}
}
