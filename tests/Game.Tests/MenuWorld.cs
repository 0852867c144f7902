/*
 * Builds the main menu and global UI levels for menu tests and gives them helpers to find, read
 * and drive screens. The constructor registers MenuScreens for the boot levels, builds both
 * levels, keeps the camera and MainMenu, and steps one frame. MenuScreens creates each foreground
 * screen with the fields its class reads, under the paths tests look up. ChoosingWorld adds swipe,
 * show and confirm helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu and GlobalUI levels as their scenes hold them: every menu screen two levels
/// under the MainMenu object with its inspector fields wired, the global panels, the main camera.
/// </summary>
public abstract class MenuWorld : BootWorld
{
	protected MainMenu menu;
	protected GameObject camera;
	/// <summary>
	/// The order fixes each truck's index, Jack 0 to Pete 5.
	/// </summary>
	protected static readonly string[] truckNames = { "Jack", "Max", "Dan", "BigRig", "Gabby", "Pete" };

	protected MenuWorld()
	{
		Scenes.RegisterBootLevels(MenuScreens);
		Host.Build(() =>
		{
			Scenes.MainMenu(MenuScreens);
			Scenes.GlobalUI();
		});
		// Its AudioSource is what the music setting mutes.
		camera = Camera.main.gameObject;
		menu = UnityEngine.Object.FindObjectOfType<MainMenu>();
		// One frame lets the menu show TitleScreen.
		Host.Step();
	}

	protected static T Get<T>(string screen) where T : Component
	{
		// Resolves through Scenes.Child from the MainMenu transform, not GameObject.Find, which
		// finds only active objects.
		return Scenes.Child(UnityEngine.Object.FindObjectOfType<MainMenu>().transform, "Foreground Canvas/" + screen).GetComponent<T>();
	}

	protected static GameObject Screen(string name)
	{
		// Null when the screen or a parent is inactive, which tests use to see a hidden screen.
		return GameObject.Find("MainMenu/Foreground Canvas/" + name);
	}

	/// <summary>The foreground screens that are active.</summary>
	protected static List<string> ActiveScreens()
	{
		// Direct children of the canvas in hierarchy order, judged by activeSelf.
		List<string> names = new List<string>();
		foreach (Transform t in GameObject.Find("MainMenu/Foreground Canvas").transform)
			if (t.gameObject.activeSelf)
				names.Add(t.name);
		return names;
	}

	/// <summary>A button handler, then the hide animation's OnFadeOut event, then the frame.</summary>
	protected static void PressAndFade(string screen, Action press)
	{
		// Found before the handler runs, so OnFadeOut reaches the pressed screen.
		GameObject go = Screen(screen);
		press();
		Host.Send(go, "OnFadeOut");
		Host.Step();
	}

	static Text Label(Transform parent, string name)
	{
		return Scenes.Child(parent, name, typeof(Text)).GetComponent<Text>();
	}

	static Image Lock(Transform parent)
	{
		// The Animator takes the LockIn trigger, and tests read the Price text with
		// GetComponentInChildren.
		GameObject lockImage = Scenes.Child(parent, "Lock", typeof(Image), typeof(Animator));
		Label(lockImage.transform, "Price");
		return lockImage.GetComponent<Image>();
	}

	static List<Toggle> Bars(Transform parent, string name)
	{
		List<Toggle> bars = new List<Toggle>();
		// Toggles named 0 to 4 under one stat row.
		for (int i = 0; i < 5; i++)
			bars.Add(Scenes.Child(parent, name + "/" + i, typeof(Toggle)).GetComponent<Toggle>());
		return bars;
	}

	internal static void MenuScreens(Transform menu)
	{
		Transform fg = Scenes.Child(menu, "Foreground Canvas").transform;
		foreach (string name in new[] { "TransitionMG", "ModeSelectMG", "CharacterSelectMG", "CupSelectMG", "StoreMG", "TrackSelectMG" })
			Scenes.Child(menu, "Midground/" + name, typeof(Animator));
		Scenes.Child(menu, "Background Canvas/ShipBG", typeof(Animator), typeof(MeshRenderer));

		Scenes.Child(fg, "Transition", typeof(Transition), typeof(Animator));

		ModeSelect mode = Scenes.Child(fg, "ModeSelect", typeof(ModeSelect)).GetComponent<ModeSelect>();
		mode.Title = Scenes.Child(mode.transform, "Title", typeof(Animator)).GetComponent<Animator>();
		// Named by the mode's ToString, the paths MenuTests clicks.
		foreach (Globals.eGAMEMODE m in new[] { Globals.eGAMEMODE.RACE, Globals.eGAMEMODE.TIMETRIAL, Globals.eGAMEMODE.NONE })
		{
			ModeButton button = Scenes.Child(mode.transform, m.ToString(), typeof(ModeButton)).GetComponent<ModeButton>();
			button.modeSelect = mode;
			button.mode = m;
		}

		CharacterSelect chars = Scenes.Child(fg, "CharacterSelect", typeof(CharacterSelect)).GetComponent<CharacterSelect>();
		Transform c = chars.transform;
		chars.SwipeArea = Scenes.Child(c, "SwipeArea", typeof(SwipeAndClick)).GetComponent<SwipeAndClick>();
		chars.CharacterIcons = Scenes.Child(c, "Icons", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		chars.BoostStats = Bars(c, "Boost");
		chars.AccelerationStats = Bars(c, "Acceleration");
		chars.SpeedStats = Bars(c, "Speed");
		chars.NameLabel = Label(c, "Name");
		chars.MountPoint = Scenes.Child(c, "MountPoint");
		chars.TruckPrefabs = new List<GameObject>();
		chars.LockedTruckPrefabs = new List<GameObject>();
		chars.TruckNames = new List<Sprite>();
		// Per truck: an icon toggle, a "<name>Truck" and a "<name>Locked" prefab and a name
		// sprite, in truckNames order.
		foreach (string truck in truckNames)
		{
			Scenes.Child(c, "Icons/" + truck, typeof(Toggle));
			chars.TruckPrefabs.Add(Host.Prefab(null, () => new GameObject(truck + "Truck")));
			chars.LockedTruckPrefabs.Add(Host.Prefab(null, () => new GameObject(truck + "Locked")));
			chars.TruckNames.Add(new Sprite { name = truck });
		}
		chars.ChangeParticles = Scenes.Child(c, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		chars.TruckNameTag = Scenes.Child(c, "NameTag", typeof(Image)).GetComponent<Image>();
		chars.m_CoinCountText = Label(c, "Coins");
		chars.m_lock = Lock(c);
		chars.Title = Scenes.Child(c, "Title", typeof(Animator)).GetComponent<Animator>();

		CupSelect cups = Scenes.Child(fg, "CupSelect", typeof(CupSelect)).GetComponent<CupSelect>();
		Transform u = cups.transform;
		cups.SwipeArea = Scenes.Child(u, "SwipeArea", typeof(SwipeAndClick)).GetComponent<SwipeAndClick>();
		cups.DifficultySwipeArea = Scenes.Child(u, "Difficulty/SwipeArea", typeof(SwipeAndClick)).GetComponent<SwipeAndClick>();
		cups.DifficultyText = Label(u, "Difficulty/Text");
		cups.Title = Scenes.Child(u, "Title", typeof(Animator)).GetComponent<Animator>();
		cups.LevelSelectGeo = Scenes.Child(u, "Cups").transform;
		// Models 15 apart on x in carousel order.
		string[] cupNames = { "City", "Construction", "Scrapyard", "PipePeak" };
		for (int i = 0; i < cupNames.Length; i++)
			Scenes.Child(cups.LevelSelectGeo, cupNames[i]).transform.localPosition = new Vector3(15 * i, 0, 0);
		cups.m_CoinCountText = Label(u, "Coins");
		cups.m_lock = Lock(u);
		cups.NameTag = Label(u, "Name");

		StoreScreen store = Scenes.Child(fg, "Store", typeof(StoreScreen)).GetComponent<StoreScreen>();
		Transform s = store.transform;
		store.m_CoinCountText = Label(s, "Coins");
		store.Title = Scenes.Child(s, "Title", typeof(Animator)).GetComponent<Animator>();
		store.smallPriceTag = Label(s, "SmallPrice");
		store.medPriceTag = Label(s, "MediumPrice");
		store.largePriceTag = Label(s, "LargePrice");
		store.Error = Label(s, "Error");
		foreach (StoreButton.creditTypes type in new[] { StoreButton.creditTypes.SMALL, StoreButton.creditTypes.MEDIUM, StoreButton.creditTypes.LARGE })
		{
			StoreButton button = Scenes.Child(s, type.ToString(), typeof(StoreButton)).GetComponent<StoreButton>();
			button.storeScreen = store;
			button.type = type;
		}

		TrackSelect tracks = Scenes.Child(fg, "TrackSelect", typeof(TrackSelect)).GetComponent<TrackSelect>();
		Transform k = tracks.transform;
		tracks.SwipeArea = Scenes.Child(k, "SwipeArea", typeof(SwipeAndClick)).GetComponent<SwipeAndClick>();
		tracks.LevelSelectGeo = Scenes.Child(k, "Tracks").transform;
		// Three track slots, each with a billboard screen renderer.
		for (int i = 0; i < 3; i++)
			Scenes.Child(tracks.LevelSelectGeo, i + "/Billboard02/Screen", typeof(MeshRenderer));
		tracks.Title = Scenes.Child(k, "Title", typeof(Animator)).GetComponent<Animator>();
		tracks.NameTag = Label(k, "Name");
		tracks.RecordText = Label(k, "Record");
	}
}

/// <summary>
/// Adds the helpers the choosing tests use on top of the menu scene.
/// </summary>
public abstract class ChoosingWorld : MenuWorld
{
	/// <summary>A one-finger drag across a swipe area, dx pixels to the right.</summary>
	protected static void Swipe(SwipeAndClick area, float dx)
	{
		// Starts at (500, 300) and ends dx to the side, so negative dx is a leftward drag.
		area.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(500, 300) });
		area.OnEndDrag(new UnityEngine.EventSystems.PointerEventData { position = new Vector2(500 + dx, 300) });
	}

	protected static void Show(MainMenu.eMenuScreens screen)
	{
		UnityEngine.Object.FindObjectOfType<MainMenu>().SetActiveScreen(screen);
		// One second of frames lets the new screen settle before assertions.
		Host.RunFor(1);
	}

	protected static string Label(string path)
	{
		// The path is under the foreground canvas, as in "Store/Coins".
		return Screen(path).GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static GameObject Confirm
	{
		// Null while the panel is hidden, because GameObject.Find skips inactive objects.
		get { return GameObject.Find("GlobalUIPrefab/ConfirmPanel"); }
	}
}
