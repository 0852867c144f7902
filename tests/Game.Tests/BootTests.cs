/*
 * Drives the game's boot frame by frame through the shared host and checks which levels load and
 * in what order, whether the loading screen is up, and what the boot writes to the log. Each test
 * registers levels by name, starts the boot or builds a scene, advances frames and then asserts.
 */
using UnityEngine;
using Xunit;

public class BootTests : BootWorld
{
	[Fact]
	public void FirstLoadBringsUpTheMenuAndGlobalUIBehindTheLoadingScreen()
	{
		Scenes.RegisterBootLevels();
		Scenes.Boot();
		Frames(3);
		Assert.Equal(new[] { "Loading" }, Host.levelsLoaded);
		Assert.True(LoadingScreenUp);

		Frames(30);
		Assert.Equal(new[] { "Loading", "MainMenu", "GlobalUI" }, Host.levelsLoaded);
		Assert.False(LoadingScreenUp);
		Assert.False(LevelLoader.Instance.IsScreenVisible());
		Assert.NotNull(GameObject.Find("MainMenu/Foreground Canvas/TitleScreen"));
		Assert.NotNull(Object.FindObjectOfType<GlobalUIPrefab>());
		Assert.True(Host.LogContains("[Chartboost] init"));
		Assert.True(Host.LogContains("com.flurry.android.FlurryAgent.onStartSession"));
	}

	[Fact]
	public void AfterTheBootARaceModeCupLoadsItsFirstTrack()
	{
		Host.RegisterLevel("CityOval", () => new GameObject("Track"));
		Scenes.RegisterBootLevels(MenuWorld.MenuScreens);
		Scenes.Boot();
		Frames(30);
		PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.RACE);
		Object.FindObjectOfType<MainMenu>().SetActiveScreen(MainMenu.eMenuScreens.CUPSELECT);
		Host.RunFor(1);
		GameObject cups = GameObject.Find("MainMenu/Foreground Canvas/CupSelect");
		cups.GetComponent<CupSelect>().OnSelect();
		Host.Send(cups, "OnFadeOut");
		Frames(60);
		Assert.Contains("CityOval", Host.levelsLoaded);
	}

	[Fact]
	public void LoadingScreenWaitsForEveryLevelAndForWhoeverHoldsIt()
	{
		Scenes.RegisterBootLevels();
		// GlobalUI is registered again here as a bare object; it still loads, but the loading
		// screen stays up afterwards, as the next asserts expect.
		Host.RegisterLevel("GlobalUI", () => new GameObject("NoBootstrapHere"));
		Scenes.Boot();
		Frames(30);
		Assert.Contains("GlobalUI", Host.levelsLoaded);
		Assert.True(LoadingScreenUp);

		// Holding the screen before reporting the load keeps it up through the next 30 frames;
		// only DismissLoadingScreen brings it down.
		LevelLoader.Instance.KeepLoadingScreen();
		LevelLoader.Instance.LevelLoaded();
		Frames(30);
		Assert.True(LoadingScreenUp);

		LevelLoader.Instance.DismissLoadingScreen();
		Frames(5);
		Assert.False(LoadingScreenUp);
	}

	[Fact]
	public void AnUnregisteredLevelLogsUnitysErrorAndLeavesTheScreenUp()
	{
		Scenes.RegisterBootLevels();
		// A bare scene is built instead of calling Boot, so the unknown level is requested
		// directly.
		Host.Build(() => new GameObject("Boot"));
		LevelLoader.Instance.LoadLevel("MainMenu", "Nowhere");
		Frames(30);
		Assert.True(Host.LogContains("Level 'Nowhere' (-1) couldn't be loaded"));
		Assert.DoesNotContain("Nowhere", Host.levelsLoaded);
		Assert.True(LoadingScreenUp);
	}
}
