/*
 * Builds in code the race scene that every race test runs in, and gives tests the verbs to drive
 * it. The constructor registers the boot levels, a prefab for each of six karts and the Standings
 * level. Level builds the camera, start spots, a closed loop of lap trackers, the HUD, GlobalUI
 * and finally GameBootstrap inside one Host.Build, and fills the cameraObject, hud and trackers
 * fields that tests read. StartRace and Countdown wrap the menu choices and the countdown's end.
 * Cross and Laps send the trigger messages a kart and a tracker would get, and Player and
 * Opponents find the spawned karts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A race level as its scene and prefabs hold it: the karts' "Characters/name" prefabs, the start
/// spots, a loop of lap trackers with nav points, the main camera, the HUD and GlobalUI prefabs.
/// </summary>
public abstract class RaceWorld : BootWorld
{
	protected GameObject cameraObject;
	protected HUDPrefab hud;
	/// <summary>
	/// Cleared and refilled on every Level call, so trackers[i] is always the object named
	/// "Tracker" + i.
	/// </summary>
	protected List<LapTracker> trackers = new List<LapTracker>();

	protected RaceWorld()
	{
		Scenes.RegisterBootLevels();
		// Each kart is registered as the prefab "Characters/" + name, so a driver chosen by name
		// can be spawned from it.
		foreach (string name in new[] { "Jack", "Max", "Dan", "BigRig", "Gabby", "Pete" })
			KartPrefab(name);
		Host.RegisterLevel("Standings", StandingsLevel);
	}

	protected static GameObject C(Transform parent, string path, params Type[] components)
	{
		return Scenes.Child(parent, path, components);
	}

	/// <summary>
	/// The component type is handed to Scenes.Child and then read back from the child at path.
	/// </summary>
	protected static T Add<T>(Transform parent, string path) where T : Component
	{
		return Scenes.Child(parent, path, typeof(T)).GetComponent<T>();
	}

	protected static GameObject KartPrefab(string name)
	{
		return Host.Prefab("Characters/" + name, () => Kart(name));
	}

	/// <summary>A kart as its prefab holds it; scene-built when called outside Host.Prefab.</summary>
	protected static GameObject Kart(string name)
	{
		GameObject kart = new GameObject(name);
		Transform k = kart.transform;
		kart.AddComponent<Rigidbody>().mass = 100;
		// A kart carries two colliders, a box and a sphere; Cross and the out-of-bounds test send
		// a trigger for each of them.
		kart.AddComponent<BoxCollider>();
		kart.AddComponent<SphereCollider>();
		kart.AddComponent<AudioSource>();
		IDriveTrain train = kart.AddComponent<IDriveTrain>();
		List<WheelCollider> wheels = new List<WheelCollider>();
		// Wheels are created in the order FL, FR, RL, RR, so indexes 0 and 1 are the front pair
		// and 2 and 3 the rear pair below.
		foreach (string w in new[] { "FL", "FR", "RL", "RR" })
		{
			WheelCollider wheel = Add<WheelCollider>(k, "Wheels/" + w);
			wheel.isGrounded = true;
			wheel.radius = 1;
			wheel.suspensionDistance = 1;
			wheels.Add(wheel);
		}
		train.frontWheelColliders = new[] { wheels[0], wheels[1] };
		train.rearWheelColliders = new[] { wheels[2], wheels[3] };
		// Torque falls from 1 at input 0 to 0.5 at input 1, and braking rises from 0 to 1.
		train.torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
		train.brakingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		IVVisual visual = kart.AddComponent<IVVisual>();
		visual.frontWheels = new[] { C(k, "geo/FL").transform, C(k, "geo/FR").transform };
		visual.rearWheels = new[] { C(k, "geo/RL").transform, C(k, "geo/RR").transform };
		visual.shocks = C(k, "geo/Shocks").transform;
		visual.root = C(k, "geo/Root");
		visual.Smoke = C(k, "Smoke", typeof(ParticleSystem)).transform;
		visual.engineStart = "Audio/Vehicle/sfxEngineStart";
		visual.DirtParticles = C(k, "Dirt/Puff", typeof(ParticleSystem)).transform.parent;
		visual.MudParticles = C(k, "Mud/Puff", typeof(ParticleSystem)).transform.parent;
		ISteering steering = kart.AddComponent<ISteering>();
		// Only the front pair steers, both the colliders and their visual tires.
		steering.wheels = new List<WheelCollider> { wheels[0], wheels[1] };
		steering.tires = new List<Transform> { visual.frontWheels[0], visual.frontWheels[1] };
		CameraTarget target = kart.AddComponent<CameraTarget>();
		target.offset = new Vector3(0, 2, 5);
		target.lookOffset = new Vector3(0, 1, 0);
		kart.AddComponent<FXList>().m_Fx = new List<GameObject> { C(k, "BoostFX") };
		PlayerCharacter character = kart.AddComponent<PlayerCharacter>();
		character.name = name;
		// Voice clip paths are built from the kart name, for example "Audio/VO/MaxJump".
		character.JumpSound = new List<string> { "Audio/VO/" + name + "Jump" };
		character.SpinoutSound = new List<string> { "Audio/VO/" + name + "Spin" };
		C(k, "geo/Body", typeof(Animator));
		C(k, "geo/Shadow", typeof(Projector));
		return kart;
	}

	static Text Label(Transform parent, string path)
	{
		return Add<Text>(parent, path);
	}

	/// <summary>The race level: trackers in a loop, start spots, camera, HUD, GlobalUI.</summary>
	protected void Level(int trackerCount = 4, bool startLine = true, bool flythrough = false)
	{
		Host.Build(() =>
		{
			cameraObject = C(null, "Main Camera", typeof(Camera), typeof(AudioSource), typeof(CameraTrack));
			Host.SetTag(cameraObject, "MainCamera");
			C(null, "EventSystem", typeof(EventSystem));
			// The player spawns at (0,0,-5) and the three StartSpots at x = 4, 8 and 12, so at
			// most three opponents get a spot.
			C(null, "PlayerStart").transform.position = new Vector3(0, 0, -5);
			for (int i = 0; i < 3; i++)
				C(null, "StartPos" + i, typeof(StartSpot)).transform.position = new Vector3(4 * (i + 1), 0, -5);
			trackers.Clear();
			for (int i = 0; i < trackerCount; i++)
			{
				LapTracker t = Add<LapTracker>(null, "Tracker" + i);
				t.gameObject.AddComponent<BoxCollider>();
				// Trackers stand 20 units apart along z (0, 20, 40, 60 for four), and only
				// Tracker0 is the start line, and only when startLine is true.
				t.transform.position = new Vector3(0, 0, 20 * i);
				t.StartLine = startLine && i == 0;
				int q = 0;
				foreach (NavPoint.qualityType quality in new[] { NavPoint.qualityType.GOOD, NavPoint.qualityType.NEUTRAL, NavPoint.qualityType.BAD })
				{
					NavPoint nav = Add<NavPoint>(t.transform, quality.ToString());
					nav.quality = quality;
					// q runs 0, 1, 2, placing GOOD, NEUTRAL and BAD nav points at local x = -4, 0
					// and 4.
					nav.transform.localPosition = new Vector3(-4 + 4 * q++, 0, 0);
				}
				trackers.Add(t);
			}
			for (int i = 0; i < trackerCount; i++)
				trackers[i].next = new List<LapTracker> { trackers[(i + 1) % trackerCount] };
			hud = Hud();
			Scenes.GlobalUI();
			if (flythrough)
				C(null, "Flythrough", typeof(Flythrough));
			// GameBootstrap is the last object created; StartRace then steps once, so it runs
			// against the finished scene.
			C(null, "GameBootstrap", typeof(GameBootstrap));
		});
	}

	static HUDPrefab Hud()
	{
		// The child paths built here, such as "Race/Rank/RankValue", are the ones Text reads in
		// the tests.
		Transform h = new GameObject("HUD").transform;
		Label(h, "TimeTrial/Lap Time/CurrentLapTime");
		Label(h, "Race/Rank/RankValue");
		Label(h, "Race/Lap/LapValue");
		Label(h, "TimeTrial/Lap/LapValue");
		C(h, "Common/PauseButton", typeof(Button));
		C(h, "Race/RearView");
		HUDPrefab hud = h.gameObject.AddComponent<HUDPrefab>();
		hud.raceDisplay = Add<Animator>(h, "Race");
		hud.timeTrialDisplay = Add<Animator>(h, "TimeTrial");
		hud.commonDisplay = Add<Animator>(h, "Common");
		// The points popup prefab is registered with a null path and built from this factory.
		hud.m_points = Host.Prefab(null, () =>
		{
			GameObject points = new GameObject("Points");
			C(points.transform, "Pop", typeof(HUDPoints), typeof(Animator));
			Label(points.transform, "Pop/Text");
			return points;
		});
		hud.countdown = C(h, "Countdown", typeof(Countdown));
		CupTitleBar bar = Add<CupTitleBar>(h, "CupTitle");
		bar.gameObject.AddComponent<Animator>();
		bar.CupTitle = Label(h, "CupTitle/Cup");
		bar.TrackTitle = Label(h, "CupTitle/Track");
		bar.CupTrophyDisplay = C(h, "CupTitle/Trophy", typeof(Animator));
		// Five trophy slots, indexes 0 to 4; the time-trial title test checks indexes 4 and 0.
		bar.Trophies = new GameObject[5];
		for (int i = 0; i < 5; i++)
			bar.Trophies[i] = C(h, "CupTitle/Trophy/" + i);
		bar.Emitters = new[] { C(h, "CupTitle/Emitter0"), C(h, "CupTitle/Emitter1") };
		hud.CupTitle = bar.gameObject;
		hud.NewRecordParticles = C(h, "NewRecordParticles");
		hud.SteeringWheel = C(h, "SteeringWheel");
		hud.Tutorial = C(h, "Tutorial", typeof(Animator));
		hud.LapComplete = Label(h, "Race/LapComplete/Text");
		hud.TTLapComplete = Label(h, "TimeTrial/LapComplete/Text");
		hud.WrongWayImage = C(h, "WrongWay", typeof(Animator));
		hud.MoreCredits = Add<AddCredits>(h, "MoreCredits");
		hud.MoreCredits.gameObject.AddComponent<Animator>();
		hud.MoreCredits.textField = Label(h, "MoreCredits/Text");
		hud.MoreCredits.icon = Add<Image>(h, "MoreCredits/Icon");

		// The end-of-race chain runs from FinishedDisplay to Results for a cup race, then to the
		// cup table through OnDoneGameObject, then to its Next object; a time trial goes to
		// TimeTrial instead.
		Transform f = C(h, "Finished").transform;
		hud.finished = f.gameObject.AddComponent<FinishedRaceDialog>();
		hud.finished.particles = C(f, "Particles");
		FinishedRace done = Add<FinishedRace>(f, "Display");
		hud.finished.FinishedDisplay = done.gameObject;

		RacePlacementStandings results = Add<RacePlacementStandings>(f, "Results");
		results.gameObject.AddComponent<Animator>();
		results.NextButton = true;
		results.Icons = new Sprite[6];
		// Four rows, one per possible kart (the player plus three opponents); rows beyond the
		// field stay hidden.
		results.Spots = new RacePlacementPanel[4];
		results.Standings = new RacePlacementHelper[4];
		for (int i = 0; i < 4; i++)
		{
			RacePlacementPanel row = Add<RacePlacementPanel>(f, "Results/Row" + i);
			row.Background = Add<Image>(row.transform, "Background");
			row.Icon = Add<Image>(row.transform, "Icon");
			row.Name = Label(row.transform, "Name");
			row.ScoreIncrease = Label(row.transform, "Increase");
			row.Score = Label(row.transform, "Score");
			results.Spots[i] = row;
			results.Standings[i] = new RacePlacementHelper();
		}
		results.AwardFaderPrefab = Host.Prefab(null, () =>
		{
			GameObject fader = new GameObject("Award");
			fader.AddComponent<AwardFader>().Points = Label(fader.transform, "Points");
			return fader;
		});
		CupPlacementStandings table = Add<CupPlacementStandings>(f, "CupTable");
		results.OnDoneGameObject = table.gameObject;
		table.OnDoneGameObject = C(f, "CupTable/Next");
		table.Icons = new Sprite[6];
		table.Spots = new List<CupPlacementPanel>();
		for (int i = 0; i < 4; i++)
		{
			CupPlacementPanel row = Add<CupPlacementPanel>(f, "CupTable/Row" + i);
			row.Background = Add<Image>(row.transform, "Background");
			row.Icon = Add<Image>(row.transform, "Icon");
			row.Name = Label(row.transform, "Name");
			row.Score = Label(row.transform, "Score");
			table.Spots.Add(row);
		}
		// The cup table starts inactive and is shown only through the results' Next.
		table.gameObject.SetActive(false);
		done.OnDoneCupRace = results.gameObject;

		TimeTrialResults times = Add<TimeTrialResults>(f, "TimeTrial");
		times.gameObject.AddComponent<Animator>();
		times.TotalTime = Label(f, "TimeTrial/Total");
		times.TimeWindow = C(f, "TimeTrial/Window");
		// Three lap rows are built in the time-trial window.
		for (int i = 0; i < 3; i++)
		{
			TimeTrialListItem item = Add<TimeTrialListItem>(times.TimeWindow.transform, "Lap" + i);
			item.LapLabel = Label(item.transform, "Lap");
			item.TimeLabel = Label(item.transform, "Time");
		}
		done.OnDoneTimeTrial = times.gameObject;
		return hud;
	}

	static void StandingsLevel()
	{
		Standings podium = Add<Standings>(null, "Standings");
		podium.podium1 = C(null, "Podium1").transform;
		podium.podium2 = C(null, "Podium2").transform;
		podium.podium3 = C(null, "Podium3").transform;
		// Only podium2 is moved, to (-3,0,0); podium1 and podium3 stay at the origin.
		podium.podium2.position = new Vector3(-3, 0, 0);
		podium.MenuButton = C(null, "MenuButton", typeof(Animator)).transform;
		podium.Particles = new List<Transform>();
		C(null, "Bootstrap", typeof(Bootstrap));
	}

	/// <summary>
	/// Read through GameManager on every access, so it returns whichever kart the current level
	/// spawned as the player.
	/// </summary>
	protected GameObject Player { get { return GameManager.Instance.GetPlayer(); } }

	/// <summary>A kart crossing a tracker: two colliders on the kart, so two trigger messages each way.</summary>
	protected static void Cross(GameObject kart, LapTracker tracker)
	{
		// Each pass sends one enter to the kart, carrying the tracker's box, and one to the
		// tracker, carrying the kart's box on the first pass and its sphere on the second. Each
		// side therefore gets two messages for a single crossing.
		for (int i = 0; i < 2; i++)
		{
			Host.Send(kart, "OnTriggerEnter", tracker.GetComponent<BoxCollider>());
			Host.Send(tracker.gameObject, "OnTriggerEnter", i == 0 ? (Collider)kart.GetComponent<BoxCollider>() : kart.GetComponent<SphereCollider>());
		}
	}

	/// <summary>A kart driving the loop from the start line, through the start line `laps` times.</summary>
	protected void Laps(GameObject kart, int laps)
	{
		// With four trackers, each lap crosses 1, 2, 3, 0 after the opening 0. Laps(kart, 2) thus
		// crosses 0,1,2,3,0,1,2,3,0, passing the start line three times.
		Cross(kart, trackers[0]);
		for (int lap = 0; lap < laps; lap++)
			for (int i = 1; i <= trackers.Count; i++)
				Cross(kart, trackers[i % trackers.Count]);
	}

	/// <summary>A race set up from the menus, started by the level's GameBootstrap, up to the countdown.</summary>
	protected void StartRace(string player, int opponents, CupManager.eDIFFICULTY difficulty, Globals.eGAMEMODE mode = Globals.eGAMEMODE.RACE, bool flythrough = false)
	{
		// The mode is stored as an int under "Mode", and the cup is always CITY at index 0.
		PlayerPrefs.SetInt("Mode", (int)mode);
		CupManager.Instance.SetPlayer(player);
		CupManager.Instance.SetDifficulty(difficulty);
		CupManager.Instance.SetCup(CupManager.eCUP.CITY, 0);
		CupManager.Instance.SetOpponents(opponents);
		Level(flythrough: flythrough);
		Host.Step();
	}

	protected void Countdown()
	{
		// Sends the message the countdown would send when it ends, and steps once so the game
		// reacts.
		Host.Send(hud.countdown, "OnDoneCountdown");
		Host.Step();
	}

	protected List<GameObject> Opponents()
	{
		List<GameObject> karts = new List<GameObject>();
		// Spots without a driver are skipped, so the count equals the number of opponents spawned.
		foreach (StartSpot spot in UnityEngine.Object.FindObjectsOfType<StartSpot>())
			if (spot.GetDriver() != null)
				karts.Add(spot.GetDriver());
		return karts;
	}

	protected static string Text(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<Text>().text;
	}
}
