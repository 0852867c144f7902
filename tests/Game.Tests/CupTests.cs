/*
 * Checks CupManager's cup table: RaceComplete takes each finishing order, sums points per driver
 * and ranks them, and after the last track gives Standings before the game ends. Racer builds the
 * minimal finisher entry these calls read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CupTests : World
{
	static GameManager.PlayerStats Racer(string name)
	{
		GameObject kart = new GameObject(name);
		kart.AddComponent<PlayerCharacter>().name = name;
		GameManager.PlayerStats stats = new GameManager.PlayerStats();
		stats.driver = kart;
		return stats;
	}

	[Fact]
	public void CupTableRanksBySummedPointsAndEndsAfterTheLastTrack()
	{
		CupManager cup = CupManager.Instance;
		cup.SetCup(CupManager.eCUP.CITY, 0);
		GameManager.PlayerStats jack = Racer("Jack"), max = Racer("Max"), dan = Racer("Dan");

		// Jack places first then third, Max second then first, Dan third then second; the sums 25,
		// 27 and 22 fit 15, 12 and 10 points per place.
		cup.RaceComplete(new List<GameManager.PlayerStats> { jack, max, dan });
		cup.RaceComplete(new List<GameManager.PlayerStats> { max, dan, jack });
		Assert.Equal(new[] { "Max", "Jack", "Dan" }, new[] { cup.GetEntryAtRank(1).driver, cup.GetEntryAtRank(2).driver, cup.GetEntryAtRank(3).driver });
		Assert.Equal(new[] { 27, 25, 22 }, new[] { cup.GetEntryAtRank(1).points, cup.GetEntryAtRank(2).points, cup.GetEntryAtRank(3).points });
		// Only three drivers raced, so rank 4 has no driver.
		Assert.Null(cup.GetEntryAtRank(4).driver);

		// After the third race the track is "Standings", and only one more RaceComplete, here with
		// no finishers, ends the game.
		cup.RaceComplete(new List<GameManager.PlayerStats> { dan, jack, max });
		Assert.Equal("Standings", cup.GetTrack());
		Assert.False(cup.IsGameOver());
		cup.RaceComplete(new List<GameManager.PlayerStats>());
		Assert.True(cup.IsGameOver());
	}
}
