/*
 * Drives the race flow end to end in the scene that RaceWorld builds. StartRace sets the mode,
 * player, difficulty, cup and opponent count, then steps once so GameBootstrap spawns the field.
 * Countdown sends the countdown's done message to release the field. Cross and Laps feed
 * lap-tracker trigger messages that move laps and ranks forward. Later tests chain these steps
 * into results, the cup table, the podium level and the main menu, using Host.RunFor and Frames to
 * let timed UI and level loads finish. Within a test, the CupManager and PurchaseManager
 * singletons carry points, track and credits from one step to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : RaceWorld
{
	[Fact]
	public void GameBootstrapSpawnsTheFieldFrozenAndTheCountdownLetsItGo()
	{
		// The driving music is fetched up front so the last assertion can require exactly one
		// source playing it once the countdown ends.
		AudioClip music = Clip("Audio/Music/DrivingMusic");
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);

		Assert.Equal("Max(Clone)", Player.name);
		// Level puts PlayerStart at (0,0,-5), and the player is spawned there.
		Assert.Equal(new Vector3(0, 0, -5), Player.transform.position);
		Assert.NotNull(Player.GetComponent<DriverHuman>());
		List<GameObject> opponents = Opponents();
		Assert.Equal(2, opponents.Count);
		Assert.Equal(CupManager.Instance.GetOpponentAt(0) + "(Clone)", opponents[0].name);
		// StartPos i sits at x = 4*(i+1), so the two opponents land at x = 4 and x = 8.
		Assert.Equal(new Vector3(4, 0, -5), opponents[0].transform.position);
		Assert.Equal(new Vector3(8, 0, -5), opponents[1].transform.position);
		Assert.NotNull(opponents[1].GetComponent<DriverAI>());
		Assert.Null(opponents[1].GetComponent<DriverHuman>());
		// Before the countdown, every driver is disabled and its rigidbody fully frozen.
		foreach (IDriver d in Object.FindObjectsOfType<IDriver>())
		{
			Assert.False(d.enabled);
			Assert.Equal(RigidbodyConstraints.FreezeAll, d.GetComponent<Rigidbody>().constraints);
		}
		// With the default four trackers, each tracker's order equals its index, counting from
		// Tracker0, which is the start line.
		Assert.Equal(new[] { 0, 1, 2, 3 }, trackers.ConvertAll(t => t.GetOrder()));
		Assert.Equal(CameraTrack.eCameraMode.SIMPLEFOLLOW, cameraObject.GetComponent<CameraTrack>().CameraMode);
		Assert.True(hud.countdown.activeSelf);
		// A HARD race shows three laps; EasyRacesNeedTwoLaps shows that EASY gives two.
		Assert.Equal("1 / 3", Text(hud, "Race/Lap/LapValue"));
		Assert.True(Host.LogContains("[Chartboost] showInterstitial Level Start"));

		// The countdown's done message is expected to enable the drivers, unfreeze them, switch
		// the camera to FOLLOW and start the music.
		Countdown();
		foreach (IDriver d in Object.FindObjectsOfType<IDriver>())
		{
			Assert.True(d.enabled);
			Assert.Equal(RigidbodyConstraints.None, d.GetComponent<Rigidbody>().constraints);
		}
		Assert.Equal(CameraTrack.eCameraMode.FOLLOW, cameraObject.GetComponent<CameraTrack>().CameraMode);
		Assert.False(hud.countdown.activeSelf);
		Assert.Single(Playing(music));
	}

	[Fact]
	public void ALevelWithNoStartLineWarnsAndStillStarts()
	{
		// Set up by hand rather than through StartRace, so Level can be called with startLine
		// false; no difficulty or opponent count is set here.
		PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.RACE);
		CupManager.Instance.SetPlayer("Jack");
		CupManager.Instance.SetCup(CupManager.eCUP.CITY, 0);
		Level(startLine: false);
		// One step runs GameBootstrap, which logs the missing start line and still gets the race
		// to a countdown that releases the player.
		Host.Step();
		Assert.True(Host.LogContains("Missing a LapTracker configured as the startline."));
		Countdown();
		Assert.True(Player.GetComponent<DriverHuman>().enabled);
	}

	[Fact]
	public void CrossingTrackersCountsLapsRanksAndWarnsAboutTheWrongWay()
	{
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		List<GameObject> opponents = Opponents();
		// Opponent 0 reaches tracker 1 before the player reaches tracker 0, so the player ranks
		// 2nd; two more crossings take the player one tracker past it, to 1st.
		Cross(opponents[0], trackers[0]);
		Cross(opponents[0], trackers[1]);
		Cross(Player, trackers[0]);
		Assert.Equal("2nd", Text(hud, "Race/Rank/RankValue"));
		Cross(Player, trackers[1]);
		Cross(Player, trackers[2]);
		Assert.Equal("1st", Text(hud, "Race/Rank/RankValue"));

		// Crossing tracker 1 right after tracker 2 runs backwards, which shows the wrong-way image
		// in its "WrongWay In" state.
		Cross(Player, trackers[1]);
		Assert.True(hud.WrongWayImage.activeSelf);
		Assert.Equal("WrongWay In", hud.WrongWayImage.GetComponent<Animator>().state);
		// With the animator forced into its loop, a further backwards crossing (0 after 1) leaves
		// it there; only the forward crossing of tracker 1 fires "Next".
		hud.WrongWayImage.GetComponent<Animator>().Play("WrongWay Loop");
		Cross(Player, trackers[0]);
		Assert.Equal("WrongWay Loop", hud.WrongWayImage.GetComponent<Animator>().state);
		Cross(Player, trackers[1]);
		Assert.Contains("Next", hud.WrongWayImage.GetComponent<Animator>().triggers);

		// The lap counter moves only when the start-line tracker 0 is crossed after 2 and 3: "1 /
		// 3" becomes "2 / 3" and the lap banner reads "Lap 2".
		Cross(Player, trackers[2]);
		Cross(Player, trackers[3]);
		Assert.Equal("1 / 3", Text(hud, "Race/Lap/LapValue"));
		Cross(Player, trackers[0]);
		Assert.Equal("2 / 3", Text(hud, "Race/Lap/LapValue"));
		Assert.Equal("Lap 2", hud.LapComplete.text);
		Assert.True(hud.LapComplete.transform.parent.gameObject.activeSelf);
		Assert.Equal("1st", Text(hud, "Race/Rank/RankValue"));
	}

	[Fact]
	public void EasyRacesNeedTwoLaps()
	{
		StartRace("Jack", 2, CupManager.eDIFFICULTY.EASY);
		Assert.Equal("1 / 2", Text(hud, "Race/Lap/LapValue"));
		Countdown();
		// Two laps are enough to complete an EASY race.
		Laps(Player, 2);
		Assert.True(GameManager.Instance.IsRaceComplete());
	}

	[Fact]
	public void FinishingFirstEndsTheRaceAndTheResultsAwardPointsAndCoins()
	{
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		List<GameObject> opponents = Opponents();
		// Opponent 0 stops after two laps while the player drives all three, so the player
		// finishes first.
		Laps(opponents[0], 2);
		Laps(Player, 3);
		Assert.True(GameManager.Instance.IsRaceComplete());
		Assert.True(hud.finished.gameObject.activeSelf);
		// On finishing, the player's kart gets a DriverAI at once; its DriverHuman is gone after
		// one more step, and the camera turns to FACE.
		Assert.NotNull(Player.GetComponent<DriverAI>());
		Host.Step();
		Assert.Null(Player.GetComponent<DriverHuman>());
		Assert.Equal(CameraTrack.eCameraMode.FACE, cameraObject.GetComponent<CameraTrack>().CameraMode);
		// The second opponent finishes after the player, so the placing order is Max, opponent 0,
		// opponent 1.
		Laps(opponents[1], 3);

		// FinishedDisplay's done message leads to the results panel, which the HUD wires up as
		// OnDoneCupRace.
		Host.Send(hud.finished.FinishedDisplay, "OnDone");
		Host.Step();
		RacePlacementStandings results = hud.finished.GetComponentInChildren<RacePlacementStandings>();
		string[] names = new string[3];
		for (int i = 0; i < 3; i++)
			names[i] = results.Spots[i].Name.text;
		Assert.Equal(new[] { "Max", CupManager.Instance.GetOpponentAt(0), CupManager.Instance.GetOpponentAt(1) }, names);
		// Places one to three score 15, 12 and 10; with three karts, the fourth results row stays
		// hidden.
		Assert.Equal(new[] { 15, 12, 10 }, new[] { results.Standings[0].scoreIncrease, results.Standings[1].scoreIncrease, results.Standings[2].scoreIncrease });
		Assert.False(results.Spots[3].gameObject.activeSelf);
		Assert.Equal(20, PurchaseManager.Instance.GetCredits());
		// After 3.5 s, the award faders show these three texts in child order.
		Host.RunFor(3.5f);
		List<string> awards = new List<string>();
		foreach (AwardFader a in results.GetComponentsInChildren<AwardFader>())
			awards.Add(a.Points.text);
		Assert.Equal(new[] { "+20", "+15", "+10" }, awards);

		// Next stores the race points in the cup standings and moves the cup on to its second
		// track.
		results.Next();
		Assert.Equal(15, CupManager.Instance.GetEntryAtRank(1).points);
		Assert.Equal("Max", CupManager.Instance.GetEntryAtRank(1).driver);
		Assert.Equal("CityRace2", CupManager.Instance.GetTrack());
	}

	[Fact]
	public void OvertakingOnTheLastStretchOfTheFinalLapWinsTheRace()
	{
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		GameObject rival = Opponents()[0];
		// Both karts sit at the start line after two laps. The rival then crosses 1 to 3 of its
		// final lap and still needs tracker 0. Laps(Player, 1) re-crosses 0 and then runs 1, 2, 3,
		// 0, so the player takes the line first.
		Laps(rival, 2);
		Laps(Player, 2);
		for (int i = 1; i < 4; i++)
			Cross(rival, trackers[i]);
		Laps(Player, 1);
		Assert.Equal("1st", Text(hud, "Race/Rank/RankValue"));
		Host.Send(hud.finished.FinishedDisplay, "OnDone");
		Host.Step();
		Assert.Equal("Max", hud.finished.GetComponentInChildren<RacePlacementStandings>().Spots[0].Name.text);
		Assert.Equal(20, PurchaseManager.Instance.GetCredits());
	}

	[Fact]
	public void TheRaceAlsoEndsWhenEveryOpponentHasFinished()
	{
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		List<GameObject> opponents = Opponents();
		// One opponent finishing is not enough; the race completes once both opponents have
		// finished, even though the player has not.
		Laps(opponents[0], 3);
		Assert.False(GameManager.Instance.IsRaceComplete());
		Laps(opponents[1], 3);
		Assert.True(GameManager.Instance.IsRaceComplete());
	}

	/// <summary>The player wins the cup's race at the track index, results and Next, up to the cup table.</summary>
	CupPlacementStandings WinAndShowTheCupTable(string player, int opponents, int track)
	{
		StartRace(player, opponents, CupManager.eDIFFICULTY.HARD);
		// SetTrack picks which cup race this is. Index 0 leads on to CityRace2, and index 2, the
		// last race, leads to the Standings level.
		CupManager.Instance.SetTrack(track);
		Countdown();
		// Only the player laps; the race completes on the player's finish alone, leaving the
		// opponents to be placed behind.
		Laps(Player, 3);
		return CupTable();
	}

	/// <summary>The finished race's results, then Next, up to the cup table.</summary>
	CupPlacementStandings CupTable()
	{
		// Done shows the race results; Next there activates the cup table, which is the results'
		// OnDoneGameObject, and the extra step lets it fill.
		Host.Send(hud.finished.FinishedDisplay, "OnDone");
		Host.Step();
		hud.finished.GetComponentInChildren<RacePlacementStandings>().Next();
		Host.Step();
		return hud.finished.GetComponentInChildren<CupPlacementStandings>();
	}

	[Fact]
	public void AfterTwoRacesTheCupTableShowsTheSummedPoints()
	{
		// CityRace2 is registered as a full race level so the second race can actually be driven.
		Host.RegisterLevel("CityRace2", () => Level());
		WinAndShowTheCupTable("Max", 2, 0).OnNextPressed();
		// Forty frames let the next level finish loading before its countdown is sent.
		Frames(40);
		Countdown();
		Laps(Opponents()[1], 3);
		Laps(Player, 3);
		CupPlacementStandings table = CupTable();
		// Under the 15/12/10 scheme, Max's 15 then 12 gives 27. The totals 25 and 22 match 10+15
		// and 12+10 for the two opponents.
		Assert.Equal(new[] { "27", "25", "22" }, table.Spots.GetRange(0, 3).ConvertAll(s => s.Score.text));
	}

	[Fact]
	public void AfterTheThirdRaceTheCupTableLeadsToThePodiumAndBackToTheMenu()
	{
		// Track index 2 makes this the cup's last race. After it the table shows Max on 15 and the
		// third place on 10, and leaves the fourth row hidden.
		CupPlacementStandings table = WinAndShowTheCupTable("Max", 2, 2);
		Assert.Equal("Max", table.Spots[0].Name.text);
		Assert.Equal("15", table.Spots[0].Score.text);
		Assert.Equal("10", table.Spots[2].Score.text);
		Assert.False(table.Spots[3].gameObject.activeSelf);
		table.OnNextPressed();
		// Next on the last race's table loads the Standings level and lets the loading screen go
		// down.
		Frames(40);
		Assert.Equal("Standings", Host.LevelName);
		Assert.False(LoadingScreenUp);

		Standings podium = Object.FindObjectOfType<Standings>();
		Assert.Equal(podium.podium1.position, GameObject.Find("Max(Clone)").transform.position);
		// After 3.5 s on the podium, the menu button's animator is sent "Show".
		Host.RunFor(3.5f);
		Assert.Contains("Show", podium.MenuButton.GetComponent<Animator>().triggers);
		podium.OnMainMenuPressed();
		Frames(40);
		Assert.NotNull(GameObject.Find("MainMenu/Foreground Canvas/TitleScreen"));
	}

	[Fact]
	public void BeforeTheLastRaceTheCupTableLoadsTheNextTrack()
	{
		// Here CityRace2 is only a bare object, because the test checks just that this level gets
		// loaded.
		Host.RegisterLevel("CityRace2", () => new GameObject("Track2"));
		WinAndShowTheCupTable("Dan", 1, 0).OnNextPressed();
		Frames(40);
		Assert.Equal("CityRace2", Host.LevelName);
	}

	[Fact]
	public void PauseStopsTimeResumesAndQuitsToTheMenuUnpaused()
	{
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		// Pausing sets timeScale to 0 and puts a PausePanel under GlobalUIPrefab; Resume restores
		// 1 and removes the panel.
		hud.PauseButtonPressed();
		GameObject pause = GameObject.Find("GlobalUIPrefab/PausePanel");
		Assert.NotNull(pause);
		Assert.Equal(0, Time.timeScale);
		pause.GetComponent<PauseScreen>().ResumeButtonPressed();
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("GlobalUIPrefab/PausePanel"));

		hud.PauseButtonPressed();
		// The PauseScreen found on the first pause is reused. Quit restores timeScale, marks the
		// race complete and logs the quit interstitial.
		pause.GetComponent<PauseScreen>().QuitButtonPressed();
		Assert.Equal(1, Time.timeScale);
		Assert.True(GameManager.Instance.IsRaceComplete());
		Assert.True(Host.LogContains("[Chartboost] showInterstitial Quit"));
		Frames(40);
		// Once back in the menu, the settings button must still open its panel under
		// GlobalUIPrefab.
		GameObject.Find("MainMenu/Foreground Canvas/TitleScreen").GetComponent<TitleScreen>().SettingsButtonPressed();
		Assert.NotNull(GameObject.Find("GlobalUIPrefab/SettingsPanel"));
	}

	[Fact]
	public void TheFlythroughShowsTheCupTitleUntilAKeySkipsItThenTheCountdownStarts()
	{
		// A flythrough shows the cup title bar and holds back the countdown, even across ten run
		// steps.
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD, flythrough: true);
		CupTitleBar bar = hud.CupTitle.GetComponent<CupTitleBar>();
		Assert.True(hud.CupTitle.activeSelf);
		Assert.Equal("City Cup", bar.CupTitle.text);
		Assert.Equal("FAST 500", bar.TrackTitle.text);
		Assert.False(hud.countdown.activeSelf);
		Host.Run(10);
		Assert.False(hud.countdown.activeSelf);

		// A key press ends the flythrough object and sends the title bar "Next". The countdown
		// then appears between 1.4 s and 1.6 s later, together with the race display.
		Input.PressKey(KeyCode.T);
		Host.Step();
		Assert.Null(GameObject.Find("Flythrough"));
		Assert.Contains("Next", hud.CupTitle.GetComponent<Animator>().triggers);
		Host.RunFor(1.4f);
		Assert.False(hud.countdown.activeSelf);
		Host.RunFor(0.2f);
		Assert.True(hud.countdown.activeSelf);
		Assert.True(hud.raceDisplay.gameObject.activeSelf);
	}
}

public class TimeTrialFlythroughTests : RaceWorld
{
	[Fact]
	public void ATimeTrialFlythroughTitlesItTimeTrialWithTheLastTrophy()
	{
		// A time trial with no opponents titles the bar "TIME TRIAL" and lights the fifth trophy,
		// index 4, not the first.
		StartRace("Jack", 0, CupManager.eDIFFICULTY.EASY, mode: Globals.eGAMEMODE.TIMETRIAL, flythrough: true);
		CupTitleBar bar = hud.CupTitle.GetComponent<CupTitleBar>();
		Assert.Equal("TIME TRIAL", bar.CupTitle.text);
		Assert.Equal("FAST 500", bar.TrackTitle.text);
		Assert.True(bar.Trophies[4].activeSelf);
		Assert.False(bar.Trophies[0].activeSelf);
	}
}
