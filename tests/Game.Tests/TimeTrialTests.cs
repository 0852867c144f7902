/*
 * Runs a three-lap time trial on a fixed-step clock, then checks the stored best time and the
 * results panel that counts up the laps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TimeTrialTests : RaceWorld
{
	TimeTrialResults Results
	{
		get { return hud.finished.transform.Find("TimeTrial").GetComponent<TimeTrialResults>(); }
	}

	void Lap(float seconds, int frames)
	{
		// Runs the given number of frames, each the same length, adding up to seconds. It then
		// crosses trackers 1 to Count-1 and tracker 0 last, so a lap ends back at the start
		// tracker; with four trackers the order is 1, 2, 3, 0.
		Host.Run(frames, seconds / frames);
		for (int i = 1; i <= trackers.Count; i++)
			Cross(Player, trackers[i % trackers.Count]);
	}

	void TimeTrial(float firstLap)
	{
		StartRace("Jack", 0, CupManager.eDIFFICULTY.EASY, mode: Globals.eGAMEMODE.TIMETRIAL);
		Assert.Empty(Opponents());
		Assert.True(hud.timeTrialDisplay.gameObject.activeSelf);
		Assert.Equal("1 / 3", Text(hud, "TimeTrial/Lap/LapValue"));
		Countdown();
		Cross(Player, trackers[0]);
		// Crossing tracker 0 starts the clock. The 100 frames add up to the first lap minus one
		// 1/30 frame. 75.37 seconds reads as minutes, seconds and hundredths: 01:15:37.
		Host.Run(100, (firstLap - 1f / 30) / 100);
		Assert.Equal("01:15:37", Text(hud, "TimeTrial/Lap Time/CurrentLapTime"));
		Lap(0, 1);
		Lap(2, 8);
		Assert.False(GameManager.Instance.IsRaceComplete());
		Lap(3, 12);
		Assert.True(GameManager.Instance.IsRaceComplete());
	}

	[Fact]
	public void ThreeTimedLapsSetANewBestTimeAndTheResultsCountItUp()
	{
		TimeTrial(75.37f);
		// The best total, 75.37 + 2 + 3 = 80.37 seconds, is stored under FAST 500.
		Assert.Equal(80.37f, PlayerPrefs.GetFloat("FAST 500"), 3);
		Assert.True(hud.finished.IsRecord);

		Host.Send(hud.finished.FinishedDisplay, "OnDone");
		Assert.True(Results.gameObject.activeSelf);
		Assert.False(hud.finished.GetComponentInChildren<RacePlacementStandings>());
		Host.Send(Results.gameObject, "NewRecordCheck");
		Host.RunFor(0.6f);
		Assert.True(hud.NewRecordParticles.activeSelf);
		Host.Run(40);
		Transform window = Results.TimeWindow.transform;
		Assert.True(window.GetChild(0).gameObject.activeSelf);
		Assert.False(window.GetChild(2).gameObject.activeSelf);

		Host.Run(100);
		Assert.Equal("01:20:37", Results.TotalTime.text);
		Assert.Equal("LAP 1", Text(window, "Lap0/Lap"));
		Assert.Equal("01:15:37", Text(window, "Lap0/Time"));
		Assert.Equal("LAP 3", Text(window, "Lap2/Lap"));
		Assert.Equal("00:03:00", Text(window, "Lap2/Time"));

		Results.OnOkPressed();
		Frames(40);
		Assert.NotNull(GameObject.Find("MainMenu/Foreground Canvas/TitleScreen"));
	}

	[Fact]
	public void ASlowerRunKeepsTheOldBestTime()
	{
		// A stored best of 50 beats the 80.37 run, so it stays and no record particles appear.
		PlayerPrefs.SetFloat("FAST 500", 50);
		TimeTrial(75.37f);
		Assert.Equal(50, PlayerPrefs.GetFloat("FAST 500"));
		Assert.False(hud.finished.IsRecord);
		Host.Send(hud.finished.FinishedDisplay, "OnDone");
		Host.Send(Results.gameObject, "NewRecordCheck");
		Host.Run(150);
		Assert.False(hud.NewRecordParticles.activeSelf);
		Assert.Equal("01:20:37", Results.TotalTime.text);
	}
}
