/*
 * Pause menu that plays open and close sounds with its enabled state. Resume and quit both unpause
 * first; quit then cleans up the level and loads the main menu.
 */
using UnityEngine;

public class PauseScreen : MenuScreen {
	public void OnEnable()
	{
		SoundManager.Instance.Play("Audio/UI/sfxMenuOpen");
	}

	public void OnDisable()
	{
		SoundManager.Instance.Play("Audio/UI/sfxMenuClose");
	}
	
	public void ResumeButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");

		Globals.Pause(false);
		GlobalUI.Instance.ShowPause(false);
	}

	public void QuitButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");

		// Unpauses before cleanup and the scene load, so the next scene does not start paused.
		Globals.Pause(false);
		GameManager.Instance.LevelCleanup();
		LevelLoader.Instance.LoadLevel("MainMenu", "GlobalUI");
	}

	public void SettingsButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");

		GlobalUI.Instance.ShowSettings();
	}
}
