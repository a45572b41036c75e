using UnityEngine;

/// <summary>
/// The menu canvas objects MenuInstantiator loads: MenuScene holds the prefab, then its instance.
/// </summary>
public static class MyMenu {

	public static GameObject MenuScene;
	public static GameObject MenuSceneCamera;
	public static GameObject MenuObjects;
}
