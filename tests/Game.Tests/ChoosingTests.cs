/*
 * Drives the character, cup and track choosing screens through their own handlers and checks what
 * each choice shows and stores. Each test opens a screen with Show, moves its carousel with Swipe
 * and lets frames run with Host.RunFor. It then answers the shared Confirm panel or leaves with
 * PressAndFade. Credits and unlocks are read back from PurchaseManager and UnlockManager, and
 * choices from PlayerPrefs and CupManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChoosingTests : ChoosingWorld
{
	/// <summary>
	/// Looked up again on every access through Get.
	/// </summary>
	CharacterSelect chars { get { return Get<CharacterSelect>("CharacterSelect"); } }

	/// <summary>
	/// Instantiated models carry Unity's "(Clone)" suffix, so "JackTruck(Clone)" is Jack's unlocked
	/// model and a "Locked" name is that truck's locked model.
	/// </summary>
	string Mounted()
	{
		return chars.MountPoint.transform.GetChild(0).name;
	}

	/// <summary>
	/// Counts the lit toggles in one five-bar stat row, giving a number from 0 to 5.
	/// </summary>
	static int On(List<Toggle> bars)
	{
		return bars.FindAll(t => t.isOn).Count;
	}

	[Fact]
	public void CharacterSelectBrowsesTheSixTrucksAndStoresThePlayer()
	{
		// The carousel opens on Jack, index 0 of truckNames.
		Show(MainMenu.eMenuScreens.CHARACTERS);
		Assert.Equal("JackTruck(Clone)", Mounted());

		// A 40-pixel drag to the left moves one truck forward, from Jack to Max; Assert.Single
		// then checks the old model was replaced, not kept beside the new one.
		Swipe(chars.SwipeArea, -40);
		Host.RunFor(1);
		Assert.Equal("MaxLocked(Clone)", Mounted());
		Assert.Single(chars.MountPoint.transform.Cast<Transform>());
		// Bar counts in the order boost, acceleration, speed; Max is locked, so the lock shows its
		// price and gets the LockIn trigger.
		Assert.Equal(new[] { 1, 4, 5 }, new[] { On(chars.BoostStats), On(chars.AccelerationStats), On(chars.SpeedStats) });
		Assert.Equal("1500", chars.m_lock.GetComponentInChildren<Text>().text);
		Assert.Contains("LockIn", chars.m_lock.GetComponent<Animator>().triggers);

		// A 5-pixel drag is too short to move the carousel.
		Swipe(chars.SwipeArea, 5);
		Host.RunFor(1);
		Assert.Equal("MaxLocked(Clone)", Mounted());
		// Two right drags step back from Max to Jack, then wrap round to Pete, the last truck.
		Swipe(chars.SwipeArea, 40);
		Swipe(chars.SwipeArea, 40);
		Host.RunFor(1);
		Assert.Equal("PeteLocked(Clone)", Mounted());
		Assert.Equal("Pete", chars.TruckNameTag.sprite.name);
		// One frame is not enough for the model to change, though the swipe has already moved the
		// choice.
		Swipe(chars.SwipeArea, -40);
		Host.Step();
		Assert.Equal("PeteLocked(Clone)", Mounted());

		// The stored player is Jack, where the last swipe wrapped to from Pete, not the Pete model
		// still mounted; the double click also opens CupSelect.
		PressAndFade("CharacterSelect", chars.SwipeArea.OnDoubleClick);
		Assert.Equal("Jack", PlayerPrefs.GetString("Player"));
		Assert.Equal("Jack", CupManager.Instance.GetPlayer());
		Assert.Equal(new[] { "CupSelect" }, ActiveScreens());
	}

	[Fact]
	public void IconTogglePicksATruckDirectly()
	{
		Show(MainMenu.eMenuScreens.CHARACTERS);
		// Index 4 in truckNames is Gabby, reached without swiping.
		chars.CharacterTogglePressed(4);
		Host.RunFor(1);
		Assert.Equal("GabbyLocked(Clone)", Mounted());
		Assert.Equal(new[] { 3, 2, 2 }, new[] { On(chars.BoostStats), On(chars.AccelerationStats), On(chars.SpeedStats) });
	}

	[Fact]
	public void BuyingATruckWithCreditsUnlocksItAndCountsTheCoinsDown()
	{
		// Pete's price of 250 out of 300 leaves 50.
		PurchaseManager.Instance.AddCredits(300);
		Show(MainMenu.eMenuScreens.CHARACTERS);
		Swipe(chars.SwipeArea, 40);
		Host.RunFor(1);

		// On a locked truck the select button asks through the global Confirm panel instead of
		// choosing.
		chars.SelectButtonPressed(false);
		Assert.Equal("Would you like to buy Pete for 250 credits?", Confirm.transform.Find("Text").GetComponent<Text>().text);
		Confirm.GetComponent<ConfirmScreen>().YesButtonPressed();
		Assert.True(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.PETE));
		Assert.Equal(50, PurchaseManager.Instance.GetCredits());
		// The balance drops at once, but the coin label counts down: after one frame it does not
		// read 50 yet, after a second it does.
		Host.Step();
		Assert.NotEqual("50", chars.m_CoinCountText.text);
		Host.RunFor(1);
		Assert.Equal("50", chars.m_CoinCountText.text);
		// Once unlocked, Pete's ordinary model replaces the locked one.
		Assert.Equal("PeteTruck(Clone)", Mounted());
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());
	}

	[Fact]
	public void TooFewCreditsOffersTheStoreWhichReturnsToItsSender()
	{
		// Max costs 1500, more than the 300 held.
		PurchaseManager.Instance.AddCredits(300);
		Show(MainMenu.eMenuScreens.CHARACTERS);
		Swipe(chars.SwipeArea, -40);
		Host.RunFor(1);

		chars.SelectButtonPressed(false);
		Assert.StartsWith("You do not have enough credit to buy Max.", Confirm.transform.Find("Text").GetComponent<Text>().text);
		// Declining leaves the screen and the balance unchanged.
		Confirm.GetComponent<ConfirmScreen>().NoButtonPressed();
		Host.Step();
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());
		Assert.Equal(300, PurchaseManager.Instance.GetCredits());

		chars.SelectButtonPressed(false);
		// Accepting opens the Store, whose back button returns to CharacterSelect with nothing
		// bought.
		PressAndFade("CharacterSelect", Confirm.GetComponent<ConfirmScreen>().YesButtonPressed);
		Assert.Equal(new[] { "Store" }, ActiveScreens());
		Get<StoreScreen>("Store").OnBackPressed();
		Host.Step();
		Assert.Equal(new[] { "CharacterSelect" }, ActiveScreens());
		Assert.False(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.MAX));
	}

	[Fact]
	public void BuyingACupUnlocksItAndTooFewCreditsGoesToTheStoreAndBack()
	{
		// 1200 credits cover Scrapyard's 1000 and leave 200.
		PurchaseManager.Instance.AddCredits(1200);
		CupSelect cups = Get<CupSelect>("CupSelect");
		// The Store is shown once before CupSelect, yet its later back press still returns to
		// CupSelect, the screen that opened it.
		Show(MainMenu.eMenuScreens.STORE);
		Show(MainMenu.eMenuScreens.CUPSELECT);
		// Two left drags go from City past Construction to Scrapyard.
		Swipe(cups.SwipeArea, -40);
		Host.RunFor(1);
		Swipe(cups.SwipeArea, -40);
		Host.RunFor(1);
		cups.OnSelect();
		Assert.Equal("Would you like to buy Scrapyard for 1000 credits?", Confirm.transform.Find("Text").GetComponent<Text>().text);
		Confirm.GetComponent<ConfirmScreen>().YesButtonPressed();
		Assert.True(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.SCRAPYARD_CUP));
		Host.RunFor(1);
		Assert.Equal("200", cups.m_CoinCountText.text);

		// Back on Construction, the 200 left cannot buy it, so Yes opens the Store showing the
		// same balance.
		Swipe(cups.SwipeArea, 40);
		Host.RunFor(1);
		cups.OnSelect();
		Confirm.GetComponent<ConfirmScreen>().YesButtonPressed();
		Host.Step();
		Assert.Equal(new[] { "Store" }, ActiveScreens());
		Assert.Equal("200", Label("Store/Coins"));
		Get<StoreScreen>("Store").OnBackPressed();
		Host.Step();
		Assert.Equal(new[] { "CupSelect" }, ActiveScreens());
		Assert.Equal(200, PurchaseManager.Instance.GetCredits());
	}

	[Fact]
	public void CupCarouselWrapsStoresTheDifficultyAndPricesLockedCups()
	{
		CupSelect cups = Get<CupSelect>("CupSelect");
		Show(MainMenu.eMenuScreens.CUPSELECT);
		Assert.Equal("City", cups.NameTag.text);
		Assert.Equal("EASY", cups.DifficultyText.text);

		List<string> seen = new List<string>();
		// Four left drags pass the other three cups and wrap back to City.
		for (int i = 0; i < 4; i++)
		{
			Swipe(cups.SwipeArea, -40);
			Host.RunFor(1);
			seen.Add(cups.NameTag.text);
		}
		Assert.Equal(new[] { "Construction", "Scrapyard", "Pipe Peak", "City" }, seen);
		// A right drag from City wraps to Pipe Peak, locked at 300.
		Swipe(cups.SwipeArea, 40);
		Host.RunFor(1);
		Assert.Equal("Pipe Peak", cups.NameTag.text);
		Assert.Equal("300", cups.m_lock.GetComponentInChildren<Text>().text);
		Assert.Contains("LockIn", cups.m_lock.GetComponent<Animator>().triggers);

		// The difficulty swipe acts without a frame, stores HARD under "Difficulty", and a left
		// drag sets EASY back.
		Swipe(cups.DifficultySwipeArea, 40);
		Assert.Equal("HARD", cups.DifficultyText.text);
		Assert.Equal((int)CupManager.eDIFFICULTY.HARD, PlayerPrefs.GetInt("Difficulty"));
		Swipe(cups.DifficultySwipeArea, -40);
		Assert.Equal(CupManager.eDIFFICULTY.EASY, CupManager.Instance.GetDifficulty());
	}

	[Theory]
	[InlineData(false, 2)]
	[InlineData(true, 3)]
	public void RaceModeCupPicksOpponentsAndLoadsItsFirstTrack(bool hard, int opponents)
	{
		// Gives the load at the end a CityOval level, which Host.levelsLoaded records.
		Host.RegisterLevel("CityOval", () => new GameObject("Track"));
		PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.RACE);
		// Dan is the player, so he must not be among the opponents.
		CupManager.Instance.SetPlayer("Dan");
		CupManager.Instance.SetCup(CupManager.eCUP.CITY, 2);
		CupSelect cups = Get<CupSelect>("CupSelect");
		Show(MainMenu.eMenuScreens.CUPSELECT);
		// One change from the default EASY gives HARD, which the data row pairs with three
		// opponents instead of two.
		if (hard)
			cups.OnDifficultyChange();

		PressAndFade("CupSelect", cups.OnSelect);
		Assert.Equal(opponents, CupManager.Instance.GetOpponents().Count);
		Assert.DoesNotContain("Dan", CupManager.Instance.GetOpponents());
		// The set is as large as the list only if no opponent is picked twice.
		Assert.Equal(opponents, new HashSet<string>(CupManager.Instance.GetOpponents()).Count);
		Assert.Equal("CityOval", CupManager.Instance.GetTrack());
		Assert.Equal(new[] { "Transition" }, ActiveScreens());
		Frames(60);
		Assert.Contains("CityOval", Host.levelsLoaded);
	}

	[Fact]
	public void TimeTrialCupGoesToTrackSelectWhichShowsBestTimesAndLoadsTheChosenTrack()
	{
		Host.RegisterLevel("CityRace2", () => new GameObject("Track"));
		PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.TIMETRIAL);
		// A stored best of 75.4 seconds shows as 01:15, whole minutes and seconds.
		PlayerPrefs.SetFloat("FAST 500", 75.4f);
		Show(MainMenu.eMenuScreens.CUPSELECT);
		PressAndFade("CupSelect", Get<CupSelect>("CupSelect").OnSelect);
		Assert.Equal(new[] { "TrackSelect" }, ActiveScreens());
		Host.RunFor(1);

		TrackSelect tracks = Get<TrackSelect>("TrackSelect");
		Assert.Equal("FAST 500", tracks.NameTag.text);
		Assert.Equal("01:15", tracks.RecordText.text);
		// TRAFFIC JAM has no stored time and shows 00:00.
		Swipe(tracks.SwipeArea, -40);
		Host.RunFor(1);
		Assert.Equal("TRAFFIC JAM", tracks.NameTag.text);
		Assert.Equal("00:00", tracks.RecordText.text);

		// Selecting loads the chosen track's level, CityRace2, after the transition frames.
		PressAndFade("TrackSelect", tracks.OnSelect);
		Frames(60);
		Assert.Contains("CityRace2", Host.levelsLoaded);
	}
}
