/*
 * Checks the sound manager, the start-up of the analytics, ad and promotion services, the JSON and
 * reward parsers and the debug keys. Each test calls a singleton or component, moves simulated
 * time with Host.Step, Host.Run or Host.RunFor, and then reads back what was recorded: clips
 * reported by Playing, lines in Host.log, or the Java calls in Host.AndroidCalls. Later steps in a
 * test depend on the state earlier steps left, so their order matters.
 */
using System.Collections;
using System.Collections.Generic;
using Talnoria;
using UnityEngine;
using Xunit;

public class SoundTests : World
{
	[Fact]
	public void TenChannelsReplaceTheEarliestOfNoHigherPriorityAndDropQuickRepeats()
	{
		SoundManager sound = SoundManager.Instance;
		AudioClip[] clips = new AudioClip[10];
		for (int i = 0; i < 10; i++)
		{
			clips[i] = Clip("s" + i, 2);
			// Every clip lasts 2 seconds. s0 gets priority 10 and s1 to s9 get 50, one frame
			// apart, so all ten channels are full in start order. The asserts below show that the
			// smaller number is the stronger priority: the 50 for late takes the channel of s1,
			// the earliest 50, and leaves s0 alone.
			sound.Play("s" + i, 1, i == 0 ? 10 : 50);
			Host.Step();
		}
		AudioClip late = Clip("late", 2), minor = Clip("minor", 2);
		sound.Play("late", 1, 50);
		Assert.Single(Playing(late));
		Assert.Single(Playing(clips[0]));
		Assert.Empty(Playing(clips[1]));
		Assert.Single(Playing(clips[2]));

		Host.Step();
		// Every channel now holds a 50 or a 10, so a 60 outranks none of them and does not play.
		sound.Play("minor", 1, 60);
		Assert.Empty(Playing(minor));
		Assert.Single(Playing(clips[0]));

		// Two seconds is the clip length, so every channel is free again. A second s3 in the same
		// frame is dropped, but a call four frames later plays next to the first one.
		Host.RunFor(2);
		sound.Play("s3");
		sound.Play("s3");
		Assert.Single(Playing(clips[3]));
		Host.Run(4);
		sound.Play("s3");
		Assert.Equal(2, Playing(clips[3]).Count);

		// Stopping s3 and waiting out the clip length empties the channels, so ten different paths
		// then fit one per channel.
		sound.Stop("s3");
		Host.RunFor(2);
		for (int i = 0; i < 10; i++)
			sound.Play("s" + i);
		Assert.All(clips, clip => Assert.Single(Playing(clip)));
	}

	[Fact]
	public void LoopsPlayOncePerPathStopByPathOrAllAndGoSilentWhilePaused()
	{
		SoundManager sound = SoundManager.Instance;
		AudioClip music = Clip("music", 2), engine = Clip("engine", 2), beep = Clip("beep", 2);
		sound.StartLoop("music");
		sound.StartLoop("music");
		sound.StartLoop("engine", 1);
		Assert.Single(Playing(music));

		// Pausing sets the running loop's volume to 0 instead of stopping it. The short Play
		// overload is ignored while paused, but the longer overload with its last two arguments
		// set to 1 still plays.
		sound.Pause(true);
		Assert.True(sound.IsPaused());
		Assert.Equal(0, Playing(music)[0].volume);
		sound.Play("beep");
		Assert.Empty(Playing(beep));
		sound.Play("beep", 1, 50, 1, 1);
		Assert.Single(Playing(beep));
		sound.Pause(false);
		Assert.Equal(0.8f, Playing(music)[0].volume);

		// While looping is muted, a pause and unpause cycle leaves the loop at volume 0, so
		// unpausing does not undo the mute.
		sound.MuteLooping(true);
		sound.Pause(true);
		sound.Pause(false);
		Assert.Equal(0, Playing(music)[0].volume);

		sound.StopLoop("music");
		Assert.Empty(Playing(music));
		Assert.Single(Playing(engine));
		sound.StopAllLooping();
		Assert.Empty(Playing(engine));
	}
}

public class AnalyticsTests : World
{
	[Fact]
	public void GameManagerStartsTheAnalyticsAdsAndPromotionServices()
	{
		// Boot levels are registered before the first GameManager.Instance access. The calls and
		// log lines checked here, including four interstitial cache requests, are all recorded by
		// the time that access returns.
		Scenes.RegisterBootLevels();
		GameManager manager = GameManager.Instance;
		Assert.Contains("com.apptentive.android.sdk.Apptentive.onStart(com.unity3d.player.UnityPlayer.currentActivity)", Host.AndroidCalls);
		Assert.Contains("com.flurry.android.FlurryAgent.init(com.unity3d.player.UnityPlayer.currentActivity, YOUR_FLURRY_API_KEY)", Host.AndroidCalls);
		Assert.Contains("com.flurry.android.FlurryAgent.onStartSession(com.unity3d.player.UnityPlayer.currentActivity, YOUR_FLURRY_API_KEY)", Host.AndroidCalls);
		Assert.Equal(4, Host.log.FindAll(l => l.StartsWith("[Chartboost] cacheInterstitial")).Count);
		Assert.True(Host.LogContains("[Chartboost] init"));
		Assert.True(Host.LogContains("[Xplode] Initialize YOUR_XPLODE_APP_KEY"));
		Assert.True(Xplode.IsInitialized());
		Assert.NotNull(Object.FindObjectOfType<Craner>());
	}

	[Fact]
	public void MatAndComScoreMeasureSessionsAndForegroundChanges()
	{
		GameObject go = null;
		// Both components are added and given their values inside one Host.Build. By its end, one
		// session has been measured and both values have reached the Java side.
		Host.Build(() =>
		{
			go = new GameObject("Analytics");
			go.AddComponent<MatScript>();
			ComScore score = go.AddComponent<ComScore>();
			score.customerC2 = "C2";
			score.publisherSecret = "secret";
		});
		Assert.Single(Host.log.FindAll(l => l == "[MAT] MeasureSession"));
		Assert.Contains("com.comscore.analytics.comScore.setCustomerC2(C2)", Host.AndroidCalls);
		Assert.Contains("com.comscore.analytics.comScore.setPublisherSecret(secret)", Host.AndroidCalls);
		// Pausing reports only leaving the foreground and keeps the session count at one. Resuming
		// reports entering it and measures a second session.
		Host.Send(go, "OnApplicationPause", true);
		Assert.Contains("com.comscore.analytics.comScore.onExitForeground()", Host.AndroidCalls);
		Assert.Single(Host.log.FindAll(l => l == "[MAT] MeasureSession"));
		Host.Send(go, "OnApplicationPause", false);
		Assert.Contains("com.comscore.analytics.comScore.onEnterForeground()", Host.AndroidCalls);
		Assert.Equal(2, Host.log.FindAll(l => l == "[MAT] MeasureSession").Count);
	}

	[Fact]
	public void FlurryPutsTheEventIntoAJavaMap()
	{
		// The event name doubles as the map key: put is looked up by its Java signature and called
		// with the name and value as Java strings, and then logEvent receives the name and the
		// map.
		NUSingleton<Flurry>.Instance.LogEventWithValue("Won", "City");
		Assert.Contains("JNI.GetMethodID(put, (Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;)", Host.AndroidCalls);
		Assert.Contains("JNI.CallObjectMethod(java.lang.String.new(Won), java.lang.String.new(City))", Host.AndroidCalls);
		Assert.Contains("com.flurry.android.FlurryAgent.logEvent(Won, java.util.HashMap.new())", Host.AndroidCalls);
	}

	[Fact]
	public void JsonRoundTripsThroughTheExtensions()
	{
		// The name holds a quote, a backslash, a newline and a non-ASCII letter, so escaping is
		// exercised in both directions. Numbers come back as double, a null value keeps its key,
		// and empty nested containers come back as ArrayList and Hashtable.
		Hashtable data = new Hashtable();
		data["name"] = "Max \"the\" \\ truck\n\u00e9";
		data["credits"] = 12.5;
		data["unlocked"] = true;
		data["locked"] = false;
		data["none"] = null;
		data["list"] = new ArrayList { 1.0, "two", new ArrayList(), new Hashtable() };
		Hashtable back = data.toJson().hashtableFromJson();
		Assert.Equal(data["name"], back["name"]);
		Assert.Equal(12.5, back["credits"]);
		Assert.Equal(true, back["unlocked"]);
		Assert.Equal(false, back["locked"]);
		Assert.True(back.ContainsKey("none"));
		Assert.Null(back["none"]);
		ArrayList list = (ArrayList)back["list"];
		Assert.Equal(1.0, list[0]);
		Assert.Equal("two", list[1]);
		Assert.IsType<ArrayList>(list[2]);
		Assert.IsType<Hashtable>(list[3]);

		// A string dictionary serialises with no spaces. Parsing accepts surrounding whitespace,
		// exponents (-2.5e1 becomes -25.0) and backslash-u escapes.
		Assert.Equal("{\"a\":\"b\"}", new Dictionary<string, string> { { "a", "b" } }.toJson());
		Assert.Equal(3, " [1, -2.5e1, \"\\u0041\"] ".arrayListFromJson().Count);
		Assert.Equal(-25.0, "[1, -2.5e1]".arrayListFromJson()[1]);
		Assert.Equal("A", "[\"\\u0041\"]".arrayListFromJson()[0]);
	}

	[Fact]
	public void InvalidJsonOrTheWrongKindDecodesToNull()
	{
		// Each input is truncated, lacks a colon, has a trailing comma or trailing text, ends
		// inside a string, has the wrong top-level kind, or is null. Each one decodes to null
		// without throwing.
		Assert.Null("{\"a\":1".hashtableFromJson());
		Assert.Null("{\"a\" 1}".hashtableFromJson());
		Assert.Null("[1,]".arrayListFromJson());
		Assert.Null("[1] x".arrayListFromJson());
		Assert.Null("\"open".hashtableFromJson());
		Assert.Null("[1]".hashtableFromJson());
		Assert.Null("{}".arrayListFromJson());
		Assert.Null(((string)null).hashtableFromJson());
	}

	[Fact]
	public void ARewardReadsItsKeysAndLeavesMissingOnesAtTheirDefaults()
	{
		// The id key fills internalIdentifier, rewardIdentifier fills identifier, and credits
		// fills value. With none of them present, the strings stay null and value stays 0.
		Xplode.XPLReward full = new Xplode.XPLReward("{\"id\":\"r1\",\"rewardIdentifier\":\"coins\",\"credits\":250}".hashtableFromJson());
		Assert.Equal("r1", full.internalIdentifier);
		Assert.Equal("coins", full.identifier);
		Assert.Equal(250, full.value);
		Xplode.XPLReward empty = new Xplode.XPLReward("{}".hashtableFromJson());
		Assert.Null(empty.internalIdentifier);
		Assert.Null(empty.identifier);
		Assert.Equal(0, empty.value);
	}
}

public class PromotionTests : MenuWorld
{
	[Fact]
	public void MoreGamesAsksXplodeForTheStartPagePromotion()
	{
		Get<TitleScreen>("TitleScreen").MoreGameButtonPressed();
		Assert.True(Host.LogContains("[Xplode] PresentPromotion StartPage"));
		Assert.Equal("nothing available", Host.log[Host.log.Count - 1]);
	}
}

public class DebugKeyTests : RaceWorld
{
	static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Host.Step();
	}

	[Fact]
	public void EachDebugKeyDoesItsJob()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.EASY);
		Countdown();
		DebugManager keys = DebugManager.Instance;
		Key(KeyCode.T);
		Assert.Equal((int)Globals.eGAMEMODE.TIMETRIAL, PlayerPrefs.GetInt("Mode"));
		Key(KeyCode.R);
		Assert.Equal((int)Globals.eGAMEMODE.RACE, PlayerPrefs.GetInt("Mode"));
		Key(KeyCode.H);
		Assert.Equal(CupManager.eDIFFICULTY.HARD, CupManager.Instance.GetDifficulty());
		Key(KeyCode.E);
		Assert.Equal(CupManager.eDIFFICULTY.EASY, CupManager.Instance.GetDifficulty());
		Key(KeyCode.Alpha3);
		Assert.Equal("Dan", PlayerPrefs.GetString("Player"));
		Key(KeyCode.Alpha6);
		Assert.Equal("Pete", PlayerPrefs.GetString("Player"));

		// C clears both a bought unlock and the credit balance in one press.
		UnlockManager.Instance.Unlock(UnlockManager.eProduct.GABBY);
		PurchaseManager.Instance.AddCredits(50);
		Key(KeyCode.C);
		Assert.False(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.GABBY));
		Assert.Equal(0, PurchaseManager.Instance.GetCredits());

		Key(KeyCode.Q);
		Assert.True(Host.LogContains("current:"));
		Key(KeyCode.W);
		Assert.True(GameManager.Instance.IsRaceComplete());
		Key(KeyCode.S);
		Assert.Equal(0.3f, Time.timeScale);
	}
}
