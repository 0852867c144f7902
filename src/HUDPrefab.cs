/*
 * Drives the in-race heads-up display. Awake looks up its child widgets by hierarchy path and
 * hides the overlays, and race code then pushes rank, lap, time and state changes through the
 * public setters. Floating point messages go into a queue that Update drains one entry at a time,
 * spawning a copy of the points prefab for each. The end-of-race, wrong-way and cup-title overlays
 * are driven by animator triggers rather than by deactivation, so their objects stay active after
 * "Next" fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDPrefab : MonoBehaviour {

	public GameObject    m_points;
	public GameObject	 countdown;
	public FinishedRaceDialog finished;

	public Animator 	 raceDisplay;

	public Animator 	 timeTrialDisplay;

	public Animator 	 commonDisplay;
	public GameObject    CupTitle;
	public GameObject	 NewRecordParticles;
	public GameObject	 SteeringWheel;
	public GameObject	 Tutorial;
	public Text			 LapComplete;
	public Text			 TTLapComplete;
	public GameObject	 WrongWayImage;

	public AddCredits	 MoreCredits;

	private Text		     m_Rank;
	private Text		     m_Lap;
	private Text 			 m_TTLap;
	private Button		     m_PauseButton;
	private Text 			 m_Time;

	private struct Message {
		public string msg;
		public Vector3 pos;
		public Color color;
	}
	/// <summary>
	/// Pending floating messages in arrival order; Update shows index 0 and then removes it.
	/// </summary>
	private List<Message> m_messages;
	/// <summary>
	/// Seconds until the next queued message may spawn; it starts at zero, so the first message
	/// appears on the next Update.
	/// </summary>
	private float m_fMessageDelay;
	
	private Transform m_rearView;

	private Globals.eGAMEMODE m_StoredHudMode = Globals.eGAMEMODE.NONE;

	//-----
	
	// Use this for initialization
	void Awake ()
	{
		NUSingletonMonoBehaviour<HUD>.Instance.Init();

		// Each Find path must match the prefab hierarchy exactly; a renamed child makes Find
		// return null, and the GetComponent call then throws.
		m_Time = base.transform.Find("TimeTrial/Lap Time/CurrentLapTime").GetComponent<Text>();

		m_Rank = base.transform.Find("Race/Rank/RankValue").GetComponent<Text>();
		m_Lap = base.transform.Find("Race/Lap/LapValue").GetComponent<Text>();
		m_TTLap = base.transform.Find("TimeTrial/Lap/LapValue").GetComponent<Text>();
		m_PauseButton = base.transform.Find("Common/PauseButton").GetComponent<Button>();

		m_messages = new List<Message>();
		
		m_rearView = base.transform.Find("Race/RearView");
		
	    // Overlays start hidden; the later StartCountdown, ShowCupTitle, SetLap and ShowFinished
	    // calls switch them on.
	    countdown.SetActive(false);
	    CupTitle.SetActive(false);
	    LapComplete.transform.parent.gameObject.SetActive( false );
	    TTLapComplete.transform.parent.gameObject.SetActive( false );
	    finished.gameObject.SetActive( false );
	    WrongWayImage.SetActive( false );
	    NewRecordParticles.SetActive(false);
	    MoreCredits.gameObject.SetActive(false);
	}
	
	//-----
	
	public void HudOpen( Globals.eGAMEMODE mode ) 
	{
		commonDisplay.gameObject.SetActive(true);
 		// Any mode other than RACE, NONE included, gets the time trial layout.
 		if (mode == Globals.eGAMEMODE.RACE) {
			raceDisplay.gameObject.SetActive(true);
			timeTrialDisplay.gameObject.SetActive(false);
		} else {
			raceDisplay.gameObject.SetActive(false);
			timeTrialDisplay.gameObject.SetActive(true);
		}
		

	}
	
	//-----
	
	public void PauseButtonPressed()
	{
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play ("Audio/UI/ButtonClick");
		NUSingletonMonoBehaviour<GlobalUI>.Instance.ShowPause();
	}
	
	
	//-----
	
	public void Update ()
	{
		// The gap only counts down while positive, so it rests at zero or just below once spent.
		if (m_fMessageDelay>0.0f) {
			m_fMessageDelay -= Time.deltaTime;
		}
		// Example: three messages queued in one frame appear at about 0, 0.3 and 0.6 seconds, each
		// with a pop sound.
		if ((m_fMessageDelay<=0.0f) && (m_messages.Count>0)) {
			NUSingletonMonoBehaviour<SoundManager>.Instance.Play ("Audio/Obstacles/sfxPop");
			GameObject go = (GameObject)Instantiate( m_points, m_messages[0].pos, transform.rotation );
			go.name = "message";
		    // Parented under the rank text, so the spawned popup lives inside the HUD hierarchy.
		    go.transform.parent = m_Rank.gameObject.transform;
		    go.GetComponentInChildren<HUDPoints> ().SetPoints (m_messages [0].msg, m_messages [0].color, 0.5f, 2.0f);
			m_fMessageDelay = 0.3f;
			m_messages.RemoveAt(0);
		}
	}


    /// <summary>
    /// Picks the English suffix from the last two digits: 1 gives "1st", 12 gives "12th" because 11
    /// to 13 always take "th", 22 gives "22nd" and 113 gives "113th". The sign is ignored when
    /// choosing but kept in the text, so -3 gives "-3rd".
    /// </summary>
    static string OrdinalSuffix(int value)
    {
        // Start with the most common extension.
        string extension = "th";

        // Get the absolute value.
        int abs = Mathf.Abs(value);

        // Get the last digits.
        int last_digits = abs % 100;
        int digit = abs % 10;

        // Only the teens are wrong with "th".
        extension = ((last_digits >= 11) && (last_digits <= 13)) ? "th" :
            ((digit == 1) ? "st" :
                ((digit == 2) ? "nd" :
                    ((digit == 3) ? "rd" : "th"))
        );

        // Return the string.
        return value.ToString() + extension;
    }

	//-----
	
	public void SetRank(int value) 
	{
		// Zero or negative ranks show "--" instead of an ordinal.
		if (value <= 0) {
			m_Rank.text = "--";
		} else {
		    m_Rank.text = OrdinalSuffix(value);
		}

	} 

	
	//-----
	
	public void ShowMessage(string msg, Vector3 pos, Color c)
	{
		// A message at exactly the zero vector is dropped and never queued.
		if (pos != new Vector3(0.0f, 0.0f, 0.0f))
		{
			Message message;
			message.msg = msg;
			message.pos = pos;
			message.color = c;
		    m_messages.Add(message);
		}
	}
	
	//-----
	
	public void SetTime(string time)
	{
		m_Time.text = time;
	}
	
	
	//-----
	
	public void SetLap(int lap, int total)
	{
		// The race and time trial lap labels get the same text, e.g. "2 / 3".
		string result = lap.ToString() + " / " + total;         
		m_Lap.text = result;         
		m_TTLap.text = result;
		
		// The banner only shows for laps 2 through total: SetLap(1, 3) shows none, SetLap(3, 3)
		// shows "Lap 3" and SetLap(4, 3) shows none. Both banners are switched on here, and
		// nothing in this class switches them off again.
		if ((lap>1) && (lap<=total)) {
			string lapComplete = "Lap " + lap.ToString();
			LapComplete.text = lapComplete;
			LapComplete.transform.parent.gameObject.SetActive(true);
			TTLapComplete.text = lapComplete;
			TTLapComplete.transform.parent.gameObject.SetActive(true);
		}
	}
	
	
	//-----
	
	public void StartCountdown()
	{
	    countdown.SetActive(true);
	}
	
	//-----

	public void EnableSteeringWheel(bool on)
	{
		// Unity's null check also skips a reference that is unassigned or destroyed.
		if (this.SteeringWheel)
		{
			this.SteeringWheel.SetActive(on);
		}
	}
	
	//-----
	
	public void EnableRearview(bool on)
	{
		// m_rearView comes from Find in Awake and is null if the prefab lacks that child.
		if (m_rearView)
		{
			m_rearView.gameObject.SetActive(on);
		}
	}
	
	//-----
	
	public void ShowTutorial()
	{
		if (Tutorial) {
			Tutorial.SetActive( true );
			// Resetting Hide stops a pending Hide trigger from firing right after Show;
			// HideTutorial does the reverse and leaves the object active.
			Tutorial.GetComponent<Animator>().SetTrigger( "Show" );
			Tutorial.GetComponent<Animator>().ResetTrigger( "Hide" );
		}
	}
	
	//-----
	
	public void HideTutorial()
	{
		if (Tutorial) {
			Tutorial.GetComponent<Animator>().ResetTrigger( "Show" );
			Tutorial.GetComponent<Animator>().SetTrigger( "Hide" );
		}
	}
	
	//-----
	
	public void ShowFinished( Globals.eGAMEMODE raceType, bool isRecord )
	{
		// The wrong-way, common and mode-specific animators all get "Next"; a mode other than
		// TIMETRIAL or RACE advances only the first two.
		Animator anim = WrongWayImage.GetComponent<Animator>();
		anim.SetTrigger("Next");
		commonDisplay.SetTrigger("Next");
		
		if (raceType == Globals.eGAMEMODE.TIMETRIAL) {
			timeTrialDisplay.SetTrigger("Next");
		}  else if (raceType == Globals.eGAMEMODE.RACE) {
			raceDisplay.SetTrigger("Next");
		}

		finished.IsRecord = isRecord;
		
		finished.gameObject.SetActive( true );
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play ("Audio/UI/sfxFinished");
		
	}
	
	//-----
	
	public void ShowCupTitle( string cupTitle, string trackTitle, CupManager.eCUP cup )
	{
		CupTitleBar titleBar = CupTitle.GetComponent<CupTitleBar>();
		
		titleBar.CupTitle.text = cupTitle;
		titleBar.TrackTitle.text = trackTitle;
		// Titles and trophy are filled in before the bar is activated.
		titleBar.SetTrophy( cup );
		CupTitle.SetActive( true );
	}
	
	//-----
	
	public void HideCupTitle()
	{
		Animator anim;
		
		anim = CupTitle.GetComponent<Animator>();
		// Only fires the animator trigger; the object stays active.
		anim.SetTrigger("Next");
	}
	
	//-----
	
	public void WrongWay( bool on ) 
	{
		Animator anim = WrongWayImage.GetComponent<Animator>();		
		if (on) {
			// Playing from normalized time 0 on layer 0 restarts the intro even if it is already
			// running. Turning the image off only fires "Next" and leaves the object active.
			WrongWayImage.SetActive( on );
			anim.Play("WrongWay In", 0, 0f);
		} else {
			anim.SetTrigger("Next");
		}
	} 
	
	//-----
	
	public IEnumerator AddMoreCredits( int inital, int add, float delay )
	{
		// This is a coroutine, so it only has effect when started with StartCoroutine. It waits
		// the given delay, shows the starting total, then adds the amount through AddCredits after
		// a further half second.
		yield return new WaitForSeconds( delay ); 
		MoreCredits.SetValue( inital );
		MoreCredits.gameObject.SetActive(true);
		yield return new WaitForSeconds( 0.5f ); 
		MoreCredits.AddValue( add, true );
	}
}
