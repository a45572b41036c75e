/*
 * Two in-process facts drive HUD components directly: one clones the InputController prefab from
 * Resources and toggles its MessagingSystem with PathFound; the other pauses through
 * PauseMenuManager, tears the menu down and expects Time.timeScale back at 1.
 */
using UnityEngine;
using Xunit;

/// <summary>The driving HUD's route panels, on a copy of the game's own InputController prefab, and the pause.</summary>
public class DrivingHudTests
{
	[Fact]
	public void MessagingSystemShowsTheRoutePanelsOnlyWithAPath()
	{
		var hud = ((GameObject)Object.Instantiate(Resources.Load("InputController"))).GetComponentInChildren<MessagingSystem>();
		// init runs before any assert, and every panel is looked up in text_parent by its
		// AlertType cast to int.
		hud.init();
		Assert.False(hud.text_parent[(int)AlertType.next_station].activeInHierarchy);
		hud.PathFound(true);
		Assert.True(hud.text_parent[(int)AlertType.next_station].activeInHierarchy);
		Assert.True(hud.text_parent[(int)AlertType.speedlimit].activeInHierarchy);
		Assert.False(hud.SignalDisplay.activeInHierarchy);
		hud.PathFound(false);
		Assert.False(hud.text_parent[(int)AlertType.next_station].activeInHierarchy);
	}

	[Fact]
	public void LeavingAPausedDriveLetsTimeRunAgain()
	{
		var pause = new GameObject("PauseMenu").AddComponent<PauseMenuManager>();
		pause.PauseBtnFunc();
		Object.DestroyImmediate(pause.gameObject);
		Assert.Equal(1f, Time.timeScale);
	}
}
