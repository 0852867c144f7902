/*
 * Runs one race from setup to results as a scene singleton. GameStart resets per-race state and
 * starts ProcessGameStart, which spawns the player and opponents, seeds their rank entries, orders
 * the lap trackers and sets up the camera before the flythrough plays. When the flythrough ends,
 * the HUD countdown runs and Go enables every vehicle. Lap and checkpoint events then arrive
 * through PlayerLapComplete and UpdateRank, which drive the HUD and lead to RaceComplete. Ranking
 * lives in m_stats, keyed by driver, and is rebuilt into m_rank by SortRank only when m_bRankDirty
 * is set.
 */
using Talnoria;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;

public class GameManager : NUSingletonMonoBehaviour<GameManager>
{
	private GameObject	m_player;
	private CameraTrack m_camera;
	private bool m_bGameOver = false;
    private bool	m_bRaceComplete = false;
    private bool    m_bRaceStarted = false;
	/// <summary>
	/// Public flag for other scripts; nothing in this class reads or writes it.
	/// </summary>
	public bool m_bDoingTrick;
	
	/// <summary>
	/// Set by every rank update and every GameStart so that the next SortRank rebuilds m_rank;
	/// SortRank clears it.
	/// </summary>
	private bool m_bRankDirty = true;
	
	/// <summary>
	/// Per-driver progress used for ranking: lap and lapCollider are how far the driver has got,
	/// and updateOrder breaks ties in favour of whoever reported first.
	/// </summary>
	public struct PlayerStats
	{
		public GameObject 	driver;
		public int 			lap;
		public int 			lapCollider;
		public int 			updateOrder;
	}
	
	private Globals.eGAMEMODE	m_eGameMode = Globals.eGAMEMODE.RACE;
	
	private Dictionary<GameObject, PlayerStats> 	m_stats;
	private List<PlayerStats>						m_rank;
	/// <summary>
	/// Counter stamped into each UpdateRank call; it is not reset in GameStart, so it only keeps
	/// growing.
	/// </summary>
	private int										m_updateOrder;
	private int										m_iNumberOfLapsComplete;
	private int										m_iNumberOfLapsRequired = 3;
	private Craner									m_craner;
	private GameObject								m_flythrough;

    /// <summary>
    /// One entry per lap: the last entry is the lap in progress, and PlayerLapComplete appends a
    /// fresh 0 each time a lap ends.
    /// </summary>
    private List<float> m_lapTimes;
    public List<float> lapTimes { get { return m_lapTimes; } }
	
	/// <summary>
	/// Music mute state as seen at the last check; Update compares it against Globals.g_muteMusic
	/// to start or stop the driving loop when the setting changes mid-race.
	/// </summary>
	private bool m_bOldMute = Globals.g_muteMusic;

    /// <summary>
    /// Initializes the third-party SDKs and caches interstitials for several locations. It creates
    /// the Craner from Resources and keeps it alive across scene loads, because DriverOutOfBounds
    /// hands every stray driver to it.
    /// </summary>
    public override void Awake()
    {
        Apptentive.Initialize("YOUR_APPTENTIVE_API_KEY");
        ChartboostSDK.CBExternal.init();
        ChartboostSDK.CBExternal.cacheInterstitial(CBLocation.MainMenu);
        ChartboostSDK.CBExternal.cacheInterstitial(CBLocation.LevelStart);
        ChartboostSDK.CBExternal.cacheInterstitial(CBLocation.LevelComplete);
        ChartboostSDK.CBExternal.cacheInterstitial(CBLocation.Quit);
        NUSingleton<Flurry>.Instance.Init("YOUR_FLURRY_API_KEY");
        NUSingleton<Flurry>.Instance.Initialize("YOUR_FLURRY_API_KEY");
		Xplode.Initialize("YOUR_XPLODE_APP_KEY", XplodeErrorCallback);
		GameObject go = (GameObject)Instantiate( Resources.Load("Characters/Craner") );
		m_craner = go.GetComponent<Craner>();
		DontDestroyOnLoad(m_craner);
	}
	
	public void XplodeErrorCallback (string error)
	{
	    if (error != null)
	    {
	        Debug.Log(error);
	    }
	}
	
	/// <summary>
	/// Resets per-race state, reads the mode stored under the "Mode" key and starts setup by
	/// coroutine name. LevelCleanup's StopAllCoroutines can therefore stop setup partway through.
	/// </summary>
	public void GameStart() {
		
		SoundManager.Instance.StopAllLooping();
		
		m_bRankDirty = true;
		m_bRaceComplete = false;
		m_bGameOver = false;
		
		m_eGameMode = (Globals.eGAMEMODE)PlayerPrefs.GetInt("Mode");
		m_bRaceStarted = false;
		
		m_stats = new Dictionary<GameObject, PlayerStats>();
		m_rank = new List<PlayerStats>();
		
		m_lapTimes = new List<float>();
        // Seeds the first lap's timer entry, which Update then accumulates into.
        m_lapTimes.Add(0.0f);
		
		m_iNumberOfLapsComplete = 0;
		
		Globals.MuteMusic(Globals.g_muteMusic);
		LevelLoader.Instance.KeepLoadingScreen();
		StartCoroutine("ProcessGameStart");
	}
	
	/// <summary>
	/// The lap count is 2 on easy outside time trial and 3 otherwise, and autoplay forces it to 1.
	/// The flythrough is hidden until StartFlythrough runs.
	/// </summary>
	private IEnumerator ProcessGameStart()
    {
		string PlayerPrefab = "Characters/" + CupManager.Instance.GetPlayer();
		
		if (CupManager.Instance.GetDifficulty()==CupManager.eDIFFICULTY.EASY && PlayerPrefs.GetInt("Mode")!=(int)Globals.eGAMEMODE.TIMETRIAL)
			m_iNumberOfLapsRequired = 2;
		else
			m_iNumberOfLapsRequired = 3;
		
		if (Globals.g_autoPlay) m_iNumberOfLapsRequired = 1;
		
		m_flythrough = GameObject.Find("Flythrough");
		if (m_flythrough!=null)
			m_flythrough.SetActive(false);
			
		UnityEngine.Object playerTemplate = Resources.Load( PlayerPrefab );
		m_player = (GameObject)Instantiate( playerTemplate );
		m_player.transform.position = GameObject.Find("PlayerStart").transform.position;
		m_player.transform.rotation = GameObject.Find("PlayerStart").transform.rotation;
	
		// The player is added to ranking before opponents, so every spawned driver has a -1 entry
		// even before it crosses a tracker.
		InitRankStats(m_player);
		if (Globals.g_autoPlay)
		{
			m_player.AddComponent<DriverAI>();
		}
		else
		{
			m_player.AddComponent<DriverHuman>() ;
            m_player.GetComponent<PlayerCharacter>().SetHuman();
			m_player.GetComponent<IDriver>().SetNavPos( GameObject.Find("PlayerStart").transform );
		}

		
		HUD.Instance.EnableRearview(true);
		HUD.Instance.EnableSteeringWheel(false);
		
		string name = string.Empty;
		List<StartSpot> startSpots = new List<StartSpot>();
		startSpots.AddRange(FindObjectsOfType<StartSpot>());
		// Spots are ordered by the integer parsed from the name after its first 8 characters, so
		// opponent i goes to the spot with the i-th smallest number; a name that is too short or
		// has no number there makes int.Parse throw.
		startSpots.Sort(delegate(StartSpot x, StartSpot y) { int xi = int.Parse(x.name.Substring(8)); int yi = int.Parse(y.name.Substring(8));
															if (xi < yi) return (-1); else if (xi > yi) return (+1); else return (0); });
		for (int i = 0; i < startSpots.Count; i++)
		{
			name = CupManager.Instance.GetOpponentAt(i);
			// An empty opponent name leaves that spot without a driver.
			if (name != string.Empty)
			{
				startSpots[i].Spawn("Characters/" + name);
				InitRankStats(startSpots[i].GetDriver());
			}
		}
		
		// Disable vechicle engine; will enable at Go
		foreach (IDriver d in FindObjectsOfType<IDriver>())
			d.SetVehicleEnabled(false);

		// Finds the tracker flagged as the start line and numbers the tracker graph from it;
		// without one, trackers keep whatever order they had.
		LapTracker start = null;
		
		foreach (LapTracker l in FindObjectsOfType<LapTracker>())
		{
			if (l.StartLine) {
				start = l;
				break;
			}
		}
		
		if (start == null)
			Debug.LogWarning("Missing a LapTracker configured as the startline.");
		else
			OrderLapTrackers(start, 0);
		
		Globals.MuteSound(Globals.g_muteSFX);
		
		// Initialize camera
		m_camera = Camera.main.GetComponent<CameraTrack>();
		if (m_camera == null)
			Debug.LogWarning("you must add a CameraTrack to the main camera.");
		
		m_camera.SetCameraMode(CameraTrack.eCameraMode.SIMPLEFOLLOW);
		m_camera.SetTarget(m_player.GetComponent<CameraTarget>());

        LevelLoader.Instance.DismissLoadingScreen();
        ChartboostSDK.CBExternal.showInterstitial(CBLocation.LevelStart);

		// Waits until the end of the frame so the spawned objects are in place before the
		// flythrough starts.
		yield return new WaitForEndOfFrame();
		
		StartFlythrough();
	}

	/// <summary>
	/// Walks the lap tracker graph depth-first from the start line and stops when a branch returns
	/// to it. Depth is raised before each successor, so a tracker with two successors at depth 2
	/// numbers them 3 and 4, and each then numbers its own descendants from there.
	/// </summary>
	void OrderLapTrackers(LapTracker l, int depth)
	{
		if (l.StartLine && depth > 0)
			return;

		l.SetOrder(depth);
		
		foreach (LapTracker e in l.next)
		{
			depth ++;
			OrderLapTrackers(e, depth);
		}
	}
	
	/// <summary>
	/// With no flythrough object, this goes straight to OnFlythroughComplete, so the countdown
	/// still starts.
	/// </summary>
	void StartFlythrough()
	{
		if (m_flythrough == null)
			OnFlythroughComplete();
		else
		{
			m_flythrough.SetActive(true);
			m_flythrough.GetComponent<Flythrough>().Play();
		}
	}
	
	public void OnFlythroughComplete()
	{
		HUD.Instance.SetRank(GetRank(GetPlayer()));
		HUD.Instance.SetLap(m_iNumberOfLapsComplete+1, m_iNumberOfLapsRequired);
		HUD.Instance.HudOpen(m_eGameMode);
		HUD.Instance.StartCountdown();
	}

	/// <summary>
	/// Called when the countdown ends: it switches the camera to full follow, enables every vehicle
	/// and starts the driving music unless music is muted.
	/// </summary>
	public void Go()
	{
		m_camera.SetCameraMode(CameraTrack.eCameraMode.FOLLOW);
		HUD.Instance.EnableRearview(true);
		HUD.Instance.EnableSteeringWheel(true);
		HUD.Instance.Tutorial(true);
		
		// Enable vehicle engine
		foreach (IDriver d in FindObjectsOfType<IDriver>())
			d.SetVehicleEnabled(true);
			
		m_bRaceStarted = true;
		m_bOldMute = Globals.g_muteMusic;
		if (!Globals.g_muteMusic)
			SoundManager.Instance.StartLoop("Audio/Music/DrivingMusic", 1);
	}
	
	/// <summary>
	/// Swaps the player's human controller for AI so the car keeps driving after the finish. It
	/// plays the finish audio, turns the camera to face mode and flips the enabled state of each
	/// AudioSource under the camera.
	/// </summary>
	public void RaceComplete()
	{
        HUD.Instance.Tutorial(false);
		
		HUD.Instance.EnableRearview(false);
		HUD.Instance.EnableSteeringWheel(false);
		if (m_player.GetComponent<DriverHuman>()!=null)
			m_player.GetComponent<DriverHuman>().ExitSlipZone();
		
		SoundManager.Instance.StopLoop("Audio/Music/DrivingMusic");
		if (!Globals.g_muteMusic)
			SoundManager.Instance.StartLoop("Audio/Music/Victory", 1);
		SoundManager.Instance.Play("Audio/Music/sfxCelebration");
		if (m_player.GetComponent<DriverHuman>()!=null)
		{
			Destroy(m_player.GetComponent<DriverHuman>());
			m_player.AddComponent<DriverAI>();
		}
		
		m_camera.SetCameraMode(CameraTrack.eCameraMode.FACE);
		foreach (AudioSource a in m_camera.GetComponentsInChildren<AudioSource>())
		{
			a.enabled = !a.enabled;
		}
		
		bool bRecord = false;
		
		// In time trial, the race time is the sum of all lap entries, which includes the 0 entry
		// added at the final crossing.
		if (PlayerPrefs.GetInt("Mode")==(int)Globals.eGAMEMODE.TIMETRIAL)
		{
            float totalTime = 0.0f;
            foreach (float lapTime in m_lapTimes)
            {
                totalTime += lapTime;
            }

            float bestTime = PlayerPrefs.GetFloat(CupManager.Instance.currentTrackName);
			// A stored 0 means no best time yet; the stored value is the sum of all lap entries in
			// seconds.
			if ( bestTime == 0.0f || totalTime < bestTime )
			{
				bRecord = true;
                PlayerPrefs.SetFloat(CupManager.Instance.currentTrackName, totalTime);
			}
		}
		
		// Once set, lap, rank and timer updates stop.
		m_bRaceComplete = true;
		
		HUD.Instance.ShowFinished(m_eGameMode, bRecord);
		
        if (UnityEngine.Random.Range(0, 2) == 0) SoundManager.Instance.Play("Audio/VO/Congratulations", 1.0f, 50);
        else SoundManager.Instance.Play("Audio/VO/Greatwork", 1.0f, 50);

		ChartboostSDK.CBExternal.showInterstitial(CBLocation.GameOver);
	}
	
	public bool IsRaceComplete()
	{
		return m_bRaceComplete;
	}
	
	/// <summary>
	/// In race mode, the rank is sorted and handed to CupManager, which decides whether the cup is
	/// over. Any other mode always ends the game here.
	/// </summary>
	public void CommitRaceResults()
	{
		if (m_eGameMode == Globals.eGAMEMODE.RACE)
		{
			SortRank();
			
			CupManager.Instance.RaceComplete(m_rank);
			m_bGameOver = CupManager.Instance.IsGameOver();
		}
		else
		{
			m_bGameOver = true;
		}
	}
	
	/// <summary>
	/// Each frame, this follows mid-race changes to the music mute setting. In time trial, it adds
	/// deltaTime to the current lap entry and shows it on the HUD rounded to hundredths.
	/// </summary>
	public void Update()
	{
		if (m_bOldMute != Globals.g_muteMusic && m_bRaceStarted && !m_bRaceComplete)
		{
			m_bOldMute = Globals.g_muteMusic;
			if (!m_bOldMute)
				SoundManager.Instance.StartLoop("Audio/Music/DrivingMusic", 1);
			else
				SoundManager.Instance.StopLoop("Audio/Music/DrivingMusic");
		}
		
        if (PlayerPrefs.GetInt("Mode") == (int)Globals.eGAMEMODE.TIMETRIAL && m_lapTimes!=null && m_lapTimes.Count>0 && m_bRaceStarted && !m_bRaceComplete)
        {
            // update lap time
            float lapTime = m_lapTimes[m_lapTimes.Count-1]+Time.deltaTime;
            m_lapTimes[m_lapTimes.Count-1] = lapTime;
            lapTime = Mathf.RoundToInt(lapTime * 100) / 100f;
			
			float minutes = Mathf.Floor (lapTime / 60);
			float seconds = Mathf.Floor (lapTime % 60);
			// Example: lapTime 75.37 gives minutes 1, seconds 15, hseconds about 37, shown as
			// 01:15:37.
			float hseconds = ((lapTime - minutes * 60) - seconds) * 100;
 
			HUD.Instance.SetTime(minutes.ToString("00") + ":" + seconds.ToString("00") + ":" + hseconds.ToString("00"));
        }
	}
	
	/// <summary>
	/// Marks the race complete so no further race updates run, then stops looping sounds and all
	/// coroutines on this object.
	/// </summary>
	public void LevelCleanup()
	{
		m_bRaceComplete = true;
		SoundManager.Instance.StopAllLooping();
		StopAllCoroutines();
		
		ChartboostSDK.CBExternal.showInterstitial(CBLocation.Quit);
	}
	
	/// <summary>
	/// The HUD shows the lap now being driven. With 3 laps required, the first crossing shows 2/3
	/// and plays Lap2, the second shows 3/3 and plays FinalLap, and the third calls RaceComplete.
	/// With 2 required, the first crossing plays FinalLap because that check comes first.
	/// </summary>
	public void PlayerLapComplete()
	{
		if (m_bRaceComplete || m_bGameOver)
			return;

        m_lapTimes.Add(0.0f);

		m_iNumberOfLapsComplete ++;
		

		if (m_iNumberOfLapsComplete != m_iNumberOfLapsRequired)
        {
            if (m_iNumberOfLapsComplete == m_iNumberOfLapsRequired - 1)
            {
                 SoundManager.Instance.Play("Audio/VO/FinalLap", 1.0f, 50);
            }
            else if (m_iNumberOfLapsComplete == 1)
            {
                 SoundManager.Instance.Play("Audio/VO/Lap2", 1.0f, 50);
            }
            else if (m_iNumberOfLapsComplete == 1)
            {
                 SoundManager.Instance.Play("Audio/VO/Lap3", 1.0f, 50);
            }
        }
	
		HUD.Instance.SetLap(m_iNumberOfLapsComplete+1, m_iNumberOfLapsRequired);
		
		if (m_iNumberOfLapsComplete >= m_iNumberOfLapsRequired)
		{
			RaceComplete();
		}
	}
	
	
	/// <summary>
	/// Adds a placeholder entry with -1 progress so the driver ranks behind anyone who has crossed
	/// a tracker; a driver already present is left as is.
	/// </summary>
	private void InitRankStats(GameObject driver)
	{
		if (m_stats.ContainsKey(driver))
			return;
		
		GameManager.PlayerStats stats;
		stats.driver = driver;
		stats.lap = -1;
		stats.lapCollider = -1;
		stats.updateOrder = -1;
		
		m_stats.Add(driver, stats);
	}
	
	/// <summary>
	/// Records a driver's newest progress. The race ends in race mode once every driver other than
	/// the player has reached the required lap count, whether or not the player has finished.
	/// </summary>
	public void UpdateRank(GameObject driver, int lap, int lapCollider)
	{
		if (m_bRaceComplete || m_bGameOver)
			return;
		
		m_bRankDirty = true;
		
		GameManager.PlayerStats stats;
		stats.driver = driver;
		stats.lap = lap;
		stats.lapCollider = lapCollider;
		stats.updateOrder = m_updateOrder ++;
		
		if ( !m_stats.ContainsKey(driver) )
			m_stats.Add(driver, stats);
		else
			m_stats[driver] = stats;
		
		bool allDriverDone = true;
		
		foreach (GameManager.PlayerStats driverStats in m_stats.Values)
		{
			if (driverStats.lap < m_iNumberOfLapsRequired && driverStats.driver != GetPlayer())
				allDriverDone = false;
		}
		
		if (allDriverDone && m_eGameMode == Globals.eGAMEMODE.RACE)
			RaceComplete();
		
		// GetRank sorts m_rank here, so UpdateEmotion below reads a fresh order.
		HUD.Instance.SetRank(GetRank(GetPlayer()));
		UpdateEmotion();
	}
	
	/// <summary>
	/// Only the last place is sad when there is more than one driver; with 4 drivers, places 1 to 3
	/// are happy and 4 is sad. A lone driver is happy.
	/// </summary>
	private void UpdateEmotion()
	{
		int size = m_rank.Count;
		int place = 1;
		
		foreach (GameManager.PlayerStats driverStats in m_rank)
		{
            if (place == 1 || size > place)
                driverStats.driver.GetComponent<PlayerCharacter>().SetEmotion(PlayerCharacter.eMotion.HAPPY);
            else
                driverStats.driver.GetComponent<PlayerCharacter>().SetEmotion(PlayerCharacter.eMotion.SAD);
			place ++;
		}
	}

	/// <summary>
	/// Selection sort: each pass takes the best remaining entry by higher lap, then higher
	/// lapCollider, then lower updateOrder. At most 20 passes run, so only the first 20 drivers get
	/// a rank.
	/// </summary>
	public void SortRank()
	{
		if (!m_bRankDirty)
			return;
		
		m_rank.Clear();
		
		List<PlayerStats> sorting = new List<PlayerStats>();
		
		foreach (GameManager.PlayerStats driverStats in m_stats.Values)
		{
			sorting.Add(driverStats);
		}

		for (int j=0; sorting.Count>0 && j<20; j++)
		{
			GameManager.PlayerStats last;
			last.driver = null;
			last.lap = -1;
			last.lapCollider = -1;
			last.updateOrder = -1;
			
			foreach (GameManager.PlayerStats driverStats in sorting)
			{
				if (last.driver == null || driverStats.lap > last.lap ||
					(driverStats.lap == last.lap && driverStats.lapCollider > last.lapCollider) ||
					(driverStats.lap == last.lap && driverStats.lapCollider == last.lapCollider && driverStats.updateOrder < last.updateOrder))
				{
					last = driverStats;
				}
			}
			
			m_rank.Add( last );
			sorting.Remove(last);
		}
		
		m_bRankDirty = false;
	}
	
	/// <summary>
	/// Returns a 1-based position, or 0 when the driver has no entry in m_rank.
	/// </summary>
	public int GetRank(GameObject driver)
	{
		SortRank();
		
		int i = 0;
		foreach (GameManager.PlayerStats driverStats in m_rank)
		{
			i ++;
			if ( driverStats.driver == driver )
				return i;
		}
		
		return 0;
	}
	
	public int GetDriverCount()
	{
		return m_stats.Count;
	}
	
	/// <summary>
	/// The place is 1-based, and null is returned for 0, negative values or places past the ranked
	/// count.
	/// </summary>
	public GameObject GetDriverAtRank(int place)
	{
		SortRank();
		
		if (place <= 0)
			return null;
		if (place > m_rank.Count)
			return null;
		
		return m_rank[place-1].driver;
	}
	
	public GameObject GetPlayer()
	{
		return m_player;
	}
	
	public void DriverOutOfBounds(GameObject driver)
	{
		m_craner.RecoverDriver(driver);
	}
}
