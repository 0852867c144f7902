/*
 * Checks the main menu's screen flow and the global panels in the scene MenuWorld builds. Most
 * screen changes take effect only after the hide animation's OnFadeOut event and a frame, which
 * PressAndFade supplies; leaving the Store needs only the frame. The settings, confirm, info and
 * busy panels open through GlobalUI or GlobalUIPrefab and are found by path while active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : MenuWorld
{
	[Fact]
	public void ScreensFollowEachHandlerAndItsFadeOut()
	{
		Assert.Equal(new[] { "TitleScreen" }, ActiveScreens());

		PressAndFade("TitleScreen", Get<TitleScreen>("TitleScreen").PlayButtonPressed);
		Assert.Equal(new[] { "Transition" }, ActiveScreens());
		// Transition moves on to ModeSelect on its own fade-out, with no handler.
		PressAndFade("Transition", () => { });
		Assert.Equal(new[] { "ModeSelect" }, ActiveScreens());
		PressAndFade("ModeSelect", Get<ModeSelect>("ModeSelect").OnBackPressed);
		Assert.Equal(new[] { "TitleScreen" }, ActiveScreens());

		PressAndFade("TitleScreen", Get<TitleScreen>("TitleScreen").StoreButtonPressed);
		Assert.Equal(new[] { "Store" }, ActiveScreens());
		Get<StoreScreen>("Store").OnBackPressed();
		Host.Step();
		Assert.Equal(new[] { "TitleScreen" }, ActiveScreens());

		// Jumps to TrackSelect so each back press walks one step back, ending at ModeSelect.
		menu.SetActiveScreen(MainMenu.eMenuScreens.TRACKSELECT);
		Host.Step();
		PressAndFade("TrackSelect", Get<TrackSelect>("TrackSelect").OnBackPressed);
		Assert.Equal(new[] { "CupSelect" }, ActiveScreens());
		PressAndFade("CupSelect", Get<CupSelect>("CupSelect").OnBackPressed);
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());
		PressAndFade("CharacterSelect", Get<CharacterSelect>("CharacterSelect").OnBackButtonPressed);
		Assert.Equal(new[] { "ModeSelect" }, ActiveScreens());
	}

	[Fact]
	public void NewScreenDrawsOnlyFromTheEndOfTheFrameAndTheSameScreenChangesNothing()
	{
		// Until the frame ends, the new screen's animator and the ship background stay off and the
		// title screen stays active.
		menu.SetActiveScreen(MainMenu.eMenuScreens.TRANSITION);
		Animator anim = Screen("Transition").GetComponent<Animator>();
		Renderer ship = GameObject.Find("MainMenu/Background Canvas/ShipBG").GetComponent<Renderer>();
		Assert.False(anim.enabled);
		Assert.False(ship.enabled);
		Assert.NotNull(Screen("TitleScreen"));

		Host.Step();
		Assert.True(anim.enabled);
		Assert.True(ship.enabled);
		// GameObject.Find skips inactive objects, so null means the title screen was hidden.
		Assert.Null(Screen("TitleScreen"));

		// Asking for the current screen again only logs.
		menu.SetActiveScreen(MainMenu.eMenuScreens.TRANSITION);
		Host.Step();
		Assert.True(Host.LogContains("Trying to transition to exactly the same screen"));
		Assert.Equal(new[] { "Transition" }, ActiveScreens());
	}

	[Fact]
	public void ModeButtonsStoreRaceOrTimeTrialAndGoOnToCharacterSelect()
	{
		menu.SetActiveScreen(MainMenu.eMenuScreens.MODE);
		Host.Step();
		PressAndFade("ModeSelect", () => Screen("ModeSelect/RACE").GetComponent<ModeButton>().OnPointerClick(new PointerEventData()));
		Assert.Equal((int)Globals.eGAMEMODE.RACE, PlayerPrefs.GetInt("Mode"));
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());

		menu.SetActiveScreen(MainMenu.eMenuScreens.MODE);
		Host.Step();
		// Opponents set here are cleared by the TIMETRIAL button.
		CupManager.Instance.SetOpponents(3);
		PressAndFade("ModeSelect", () => Screen("ModeSelect/TIMETRIAL").GetComponent<ModeButton>().OnPointerClick(new PointerEventData()));
		Assert.Equal((int)Globals.eGAMEMODE.TIMETRIAL, PlayerPrefs.GetInt("Mode"));
		Assert.Empty(CupManager.Instance.GetOpponents());
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());

		menu.SetActiveScreen(MainMenu.eMenuScreens.MODE);
		Host.Step();
		// NONE only logs and keeps the stored mode.
		Screen("ModeSelect/NONE").GetComponent<ModeButton>().OnPointerClick(new PointerEventData());
		Assert.True(Host.LogContains("Yes, you clicked."));
		Assert.Equal((int)Globals.eGAMEMODE.TIMETRIAL, PlayerPrefs.GetInt("Mode"));
	}

	[Fact]
	public void SettingsMuteMusicAndSoundAndQuitHidesThePanel()
	{
		// Music starts muted, so its toggle opens off; effects start on.
		Globals.g_muteMusic = true;
		Get<TitleScreen>("TitleScreen").SettingsButtonPressed();
		GameObject panel = GameObject.Find("GlobalUIPrefab/SettingsPanel");
		Toggle music = panel.transform.Find("Dialog Background/Checkbox Group/Toggle Music").GetComponent<Toggle>();
		Toggle sfx = panel.transform.Find("Dialog Background/Checkbox Group/Toggle SFX").GetComponent<Toggle>();
		Assert.False(music.isOn);
		Assert.True(sfx.isOn);

		// The toggle is set first and the handler mirrors it: on clears g_muteMusic and unmutes
		// the camera's AudioSource, off does the reverse.
		music.isOn = true;
		panel.GetComponent<SettingsScreen>().MusicTogglePressed();
		Assert.False(Globals.g_muteMusic);
		Assert.False(camera.GetComponent<AudioSource>().mute);
		music.isOn = false;
		panel.GetComponent<SettingsScreen>().MusicTogglePressed();
		Assert.True(Globals.g_muteMusic);
		Assert.True(camera.GetComponent<AudioSource>().mute);

		sfx.isOn = false;
		panel.GetComponent<SettingsScreen>().SFXTogglePressed();
		Assert.True(SoundManager.Instance.IsPaused());
		Assert.True(Globals.g_muteSFX);

		// Quit starts the hide with Next; only OnQuitDone hides the panel.
		panel.GetComponent<SettingsScreen>().QuitButtonPressed();
		Assert.Contains("Next", panel.GetComponent<Animator>().triggers);
		Host.Send(panel, "OnQuitDone");
		Assert.Null(GameObject.Find("GlobalUIPrefab/SettingsPanel"));

		// The pause panel's settings button reopens the same panel.
		GlobalUI.Instance.ShowPause();
		GameObject.Find("GlobalUIPrefab/PausePanel").GetComponent<PauseScreen>().SettingsButtonPressed();
		Assert.NotNull(GameObject.Find("GlobalUIPrefab/SettingsPanel"));
	}

	[Fact]
	public void ConfirmAnswersItsCallerOnceAndInfoKeepsItsFirstText()
	{
		List<bool> answers = new List<bool>();
		MenuScreen.screenData ask = new MenuScreen.screenData { text = "Buy?", resultDelegate = answers.Add };
		GlobalUI.Instance.ShowConfirm(ask);
		GameObject confirm = GameObject.Find("GlobalUIPrefab/ConfirmPanel");
		Assert.Equal("Buy?", confirm.transform.Find("Text").GetComponent<Text>().text);
		confirm.GetComponent<ConfirmScreen>().YesButtonPressed();
		Assert.Null(GameObject.Find("GlobalUIPrefab/ConfirmPanel"));
		// The panel object is reused, so the first reference still works; each showing answers
		// once, giving true then false.
		GlobalUI.Instance.ShowConfirm(ask);
		confirm.GetComponent<ConfirmScreen>().NoButtonPressed();
		Assert.Equal(new[] { true, false }, answers);

		GlobalUIPrefab ui = Object.FindObjectOfType<GlobalUIPrefab>();
		ui.SetPanelActive(GlobalUIPrefab.eGlobalScreens.INFO, true, new MenuScreen.screenData { text = "first" });
		// A second request while the panel is open keeps the first text.
		ui.SetPanelActive(GlobalUIPrefab.eGlobalScreens.INFO, true, new MenuScreen.screenData { text = "second" });
		GameObject info = GameObject.Find("GlobalUIPrefab/InfoPanel");
		Assert.Equal("first", info.transform.Find("Text").GetComponent<Text>().text);
		info.GetComponent<InfoScreen>().Close();
		Assert.Null(GameObject.Find("GlobalUIPrefab/InfoPanel"));

		GlobalUI.Instance.ShowBusy();
		Assert.NotNull(GameObject.Find("GlobalUIPrefab/BusyPanel"));
		GlobalUI.Instance.ShowBusy(false);
		Assert.Null(GameObject.Find("GlobalUIPrefab/BusyPanel"));
	}
}
