/*
 * Shows a finished time trial's results. When enabled it hides every lap row under TimeWindow and
 * plays an open sound half a second later. NewRecordCheck reads IsRecord from the parent
 * FinishedRaceDialog. On a record it fires the "New Record" animator trigger, and half a second
 * later it turns on the HUD's record particles, which OnDestroy turns off again. Both paths run
 * ShowRaceTimes, which counts the total up on TotalTime while revealing one lap row per lap; OK
 * returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimeTrialResults : MonoBehaviour 
{
	public GameObject ResultPrefab;
	public Text TotalTime;
	public GameObject TimeWindow;
	
	private Animator m_Anim;

	void Awake()
	{
		m_Anim = GetComponent<Animator>();
	}
	
	void OnEnable()
	{
		// Rows start hidden so that ShowRaceTimes can reveal them one lap at a time.
		HideAllTimes();
		Invoke("PlayOpenSound", 0.5f);
	}

	void OnDestroy()
	{
		HUDPrefab hud = GetComponentInParent<HUDPrefab>();
		if(hud != null)
		{
			hud.NewRecordParticles.SetActive(false);
		}
	}
	
	public void PlayOpenSound()
	{
		SoundManager.Instance.Play("Audio/UI/sfxHudOpen");
	}
	
	public void OnOkPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		LevelLoader.Instance.LoadLevel("MainMenu", "GlobalUI");		
	}
	
	public void NewRecordCheck()
	{
		FinishedRaceDialog finished = GetComponentInParent<FinishedRaceDialog>();
		if(finished.IsRecord)
		{
			m_Anim.SetTrigger("New Record");		
			Invoke("DelayShowRaceTimes", 0.5f );
		}
		else
		{
			StartCoroutine(ShowRaceTimes());
		}
	}
	
	public void DelayShowRaceTimes()
	{
		HUDPrefab hud = GetComponentInParent<HUDPrefab>();
		hud.NewRecordParticles.SetActive(true);	
		
		StartCoroutine(ShowRaceTimes());
	}
	
	IEnumerator ShowRaceTimes()
	{
        //Wait a frame
        yield return null;
        GameManager gm = GameManager.Instance;
		float totalTime = 0;
		// The total is the sum of GameManager's lap times; with no laps it is 0, the loop below
		// never runs and only "00:00:00" is shown.
		for(int i = 0; i < gm.lapTimes.Count;++i)
		{
			totalTime += gm.lapTimes[i];
		}
		
		float amount = 0.0f;
		// increaseSpeed grows by 1 each frame, so the count accelerates: at 0.02s frames amount
		// rises by 0.02, then 0.04, then 0.06, and so on.
		float increaseSpeed = 1f;
		float runningTotal = 0.0f;
		int lap = -1;	
		
		SoundManager.Instance.StartLoop("Audio/UI/sfxPointCount");
		
		while(amount < totalTime)
		{
			string label = numberToTime(amount);
			TotalTime.text = label;
			// runningTotal is the end time of the last revealed lap, and child i of TimeWindow
			// displays lap i+1. With laps of 30 and 32, lap 1 appears on the first frame amount
			// exceeds 0 and lap 2 once it exceeds 30, at most one row per frame.
			if(amount > runningTotal)
			{
				lap++;
				runningTotal += gm.lapTimes[lap];
				GameObject lapDisplay = TimeWindow.transform.GetChild(lap).gameObject;
				lapDisplay.SetActive(true);
				SoundManager.Instance.Play("Audio/UI/sfxMenuOpen");
				TimeTrialListItem item = lapDisplay.GetComponent<TimeTrialListItem>();
				item.LapLabel.text = "LAP " + (lap+1).ToString();
				item.TimeLabel.text = numberToTime(gm.lapTimes[lap]);
			}
			yield return null;
			amount = Mathf.Min(amount + Time.deltaTime * increaseSpeed, totalTime);
			increaseSpeed += 1;
		}
		
		SoundManager.Instance.StopLoop("Audio/UI/sfxPointCount");
		
		// The loop exits before drawing the clamped final value, so the exact total is written
		// here.
		TotalTime.text = numberToTime(totalTime);
	}
	
	string numberToTime(float number)
	{
		// Rounded to hundredths first, so 75.996 carries into 01:16:00.
		number = Mathf.RoundToInt(number * 100) / 100f;
		float numMinutes = Mathf.Floor(number/60);
		float numSeconds = Mathf.Floor(number % 60);
		// For 125.37 this gives 2 minutes, 5 seconds and 37 hundredths, shown as "02:05:37".
		float numDecs = (number - (numMinutes*60) - (numSeconds)) * 100;
		
		string minutes = numMinutes.ToString("00");
		string seconds = numSeconds.ToString("00");
		string decs = numDecs.ToString("00");
		
		return minutes + ":" + seconds + ":" + decs;		
	}	
	
	void ClearTimeWindow()
	{
		foreach (Transform child in TimeWindow.transform) 
		{
		    Destroy(child.gameObject);
		}		
	}
	
	void HideAllTimes()
	{
		foreach (Transform child in TimeWindow.transform) 
		{
		    child.gameObject.SetActive(false);
		}		
	}
}
