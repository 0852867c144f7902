/*
 * Runs the track carousel for the current cup. On enable it builds three LevelData entries for
 * that cup, puts their billboard materials on LevelSelectGeo's children, and shows the front
 * entry's name and saved record. Swipes and next/prev buttons rotate the list, wrap one child of
 * the row to the other end, and start a 15-unit sideways slide that Update lerps. Select or double
 * click stores the front track in CupManager; back returns to cup select. Either way the menu
 * hides, and OnFadeOut switches screen and, for a selection, starts the race after 0.35s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TrackSelect : MonoBehaviour {

	public struct LevelData
	{
		public string name;
		public int trackIndex;
		public string materialName;
	};


	MainMenu m_MainMenu;
	public SwipeAndClick SwipeArea;

	public bool m_bLevelsUnlocked;
	private List<LevelData> m_Levels;

	MainMenu.eMenuScreens m_NextScreen;

	public Transform LevelSelectGeo;
	public Animator Title;
	public Text NameTag;
	public Text RecordText;

	private Vector3 m_targetPos;
	private Vector3 m_origPos;
	private float InterpRate = 2.0f;
	/// <summary>
	/// -1 means no slide is running; 0 to 1 is the current slide's progress, advanced by InterpRate
	/// per second, so a slide takes half a second. Move handlers ignore input while this is 0 or
	/// more.
	/// </summary>
	private float m_InterpTime = -1;
	private bool m_bStart = false;
	
	/// <summary>
	/// The child wrapped from one end of the row to the other by the last move; m_LimboOffset is
	/// the x shift Update applies to it when the slide finishes.
	/// </summary>
	private Transform m_LimboTransform;
	private int m_LimboOffset = 0;

	void Awake()
	{
		m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();
		
		SwipeArea.OnDoubleClick = OnDoubleClick;
		SwipeArea.OnDragLeft = OnDragLeft;
		SwipeArea.OnDragRight = OnDragRight;
	}

	void OnEnable()
	{
		SoundManager.Instance.Play("Audio/UI/sfxHudOpen");
		
		m_LimboOffset = 0;
		m_NextScreen = MainMenu.eMenuScreens.TRANSITION;
		
		m_Levels = new List<LevelData>();
		
		// Each cup yields three entries in track index order 0 to 2; any cup other than the first
		// three is treated as PIPEPEAK.
		if(CupManager.Instance.GetCup() == CupManager.eCUP.CITY)
		{
			LevelData track;
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CITY, 0);
			track.trackIndex = 0;
			track.materialName = "UI/TrackSelect/City/CityTrack1";	
			m_Levels.Add (track);
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CITY, 1);
			track.trackIndex = 1;
			track.materialName = "UI/TrackSelect/City/CityTrack2";	
			m_Levels.Add (track);	
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CITY, 2);
			track.trackIndex = 2;
			track.materialName = "UI/TrackSelect/City/CityTrack3";	
			m_Levels.Add (track);		
		}
		else if(CupManager.Instance.GetCup() == CupManager.eCUP.SCRAPYARD)
		{
			LevelData track;
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.SCRAPYARD, 0);
			track.trackIndex = 0;
			track.materialName = "UI/TrackSelect/Scrapyard/Scrapyard1";	
			m_Levels.Add (track);
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.SCRAPYARD, 1);
			track.trackIndex = 1;
			track.materialName = "UI/TrackSelect/Scrapyard/Scrapyard2";	
			m_Levels.Add (track);	
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.SCRAPYARD, 2);
			track.trackIndex = 2;
			track.materialName = "UI/TrackSelect/Scrapyard/Scrapyard3";	
			m_Levels.Add (track);	
		}
		else if(CupManager.Instance.GetCup() == CupManager.eCUP.CONSTRUCTION)
		{
			LevelData track;
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CONSTRUCTION, 0);
			track.trackIndex = 0;
			track.materialName = "UI/TrackSelect/Construction/Construction1";	
			m_Levels.Add (track);
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CONSTRUCTION, 1);
			track.trackIndex = 1;
			track.materialName = "UI/TrackSelect/Construction/Construction2";	
			m_Levels.Add (track);	
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.CONSTRUCTION, 2);
			track.trackIndex = 2;
			track.materialName = "UI/TrackSelect/Construction/Construction3";	
			m_Levels.Add (track);					
		}
		else
		{
			LevelData track;
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.PIPEPEAK, 0);
			track.trackIndex = 0;
			track.materialName = "UI/TrackSelect/PipePeak/PipePeak1";	
			m_Levels.Add (track);
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.PIPEPEAK, 1);
			track.trackIndex = 1;
			track.materialName = "UI/TrackSelect/PipePeak/PipePeak2";	
			m_Levels.Add (track);	
			
			track = new LevelData();
			track.name = CupManager.Instance.GetTrackName(CupManager.eCUP.PIPEPEAK, 2);
			track.trackIndex = 2;
			track.materialName = "UI/TrackSelect/PipePeak/PipePeak3";	
			m_Levels.Add (track);					
		}
		
		// override material
		int index = 0;
		// Child i gets the material of list entry i, so the row is expected to have at most three
		// children, each with a Billboard02/Screen renderer.
		foreach (Transform child in LevelSelectGeo)
		{
			Transform Billboard = child.transform.Find("Billboard02/Screen");
			MeshRenderer billRend = Billboard.GetComponent<MeshRenderer>();
			LevelData item = m_Levels[index];
			index++;
			billRend.material = Resources.Load<Material>(item.materialName);
		}
		
		// Restores the position the last slide aimed for; on the first enable m_targetPos is still
		// the zero vector.
		LevelSelectGeo.localPosition = m_targetPos;
		
		// An offset of 0 makes a zero-length slide that still refreshes the labels for the front
		// entry.
		ShowLevel(0);
	}
	
	public void OnBackPressed()
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		SoundManager.Instance.Play("Audio/UI/sfxBigZoom");
		
		m_NextScreen = MainMenu.eMenuScreens.CUPSELECT;

		m_bStart = false;
		Title.Play("Out", 0, 0);
		m_MainMenu.AnimationTrigger("Hide");
	}
	
	public void OnFadeOut()
	{
		m_MainMenu.SetActiveScreen(m_NextScreen);
		
		if(m_bStart)
		{
			Invoke("StartGame", 0.35f);
		}
	}
	
	public void ShowLevel(int offset)
	{
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		
		m_origPos = LevelSelectGeo.localPosition;
		// Slides are relative to the current position: offset -15 moves the row 15 units left over
		// the next half second.
		m_targetPos = m_origPos + new Vector3(offset, 0, 0);
		m_InterpTime = 0;
		
		NameTag.text = m_Levels[0].name;
		
		
		// The record is stored under the track name; a missing key reads as 0 and shows "00:00". A
		// record of 125.7 shows "02:05", dropping the hundredths.
		float saveTime = PlayerPrefs.GetFloat(m_Levels[0].name);

		float numMinutes = Mathf.Floor(saveTime/60);
		float numSeconds = Mathf.Floor(saveTime % 60);
		
		string minutes = numMinutes.ToString("00");
		string seconds = numSeconds.ToString("00");
		
		RecordText.text = minutes + ":" + seconds;		
		
		SoundManager.Instance.Play("Audio/UI/sfxHydraulicsDown", Random.Range(0.9f, 1.1f));		
	}
	
	public void OnSelect()
	{
		m_bStart = true;
		// The front entry is the chosen track; m_bStart makes OnFadeOut schedule StartGame once
		// the menu has hidden.
		CupManager.Instance.SetTrack(m_Levels[0].trackIndex);
		Title.Play("Out", 0, 0);
		m_MainMenu.AnimationTrigger("Hide");
		
		Camera.main.GetComponent<AudioSource>().mute = true;
		
		if(!Globals.g_muteMusic)
		{
			SoundManager.Instance.Play("Audio/Music/TitleFinish");
		}
		
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
		SoundManager.Instance.Play("Audio/UI/sfxHydraulicsDown");
	}
	
	public void Update()
	{
		if(m_InterpTime >= 0)
		{
			m_InterpTime += Time.deltaTime * InterpRate;
			// Lerp clamps its factor to 1, so the last frame lands exactly on m_targetPos.
			LevelSelectGeo.localPosition = Vector3.Lerp(m_origPos, m_targetPos, m_InterpTime);
			if(m_InterpTime > 1.0f)
			{
				m_InterpTime = -1;
				
				if(m_LimboTransform != null)
				{
					// This shift is in world space and waits for the slide to end. A right move
					// sets the offset to 0 because it has already moved its child.
					m_LimboTransform.position += new Vector3(m_LimboOffset, 0, 0);
				}
			}
		}		
	}
	
	public void StartGame()
	{
	 	LevelLoader.Instance.LoadLevel( CupManager.Instance.GetTrack() );
	}
	
	public void OnDragRight()
	{
		if(m_InterpTime >= 0)
		{
			return;
		}
		
		// Rotates the list so the last entry becomes the front. It makes child 2 the first sibling
		// and moves it 45 units left at once, three 15-unit steps, then slides the row 15 units
		// right.
		LevelData item = m_Levels[m_Levels.Count-1];
		m_Levels.RemoveAt(m_Levels.Count-1);
		
		m_LimboTransform = LevelSelectGeo.GetChild(2);
		m_LimboTransform.SetAsFirstSibling();
		m_LimboOffset = 0;
		m_LimboTransform.position -= new Vector3(45, 0, 0);
		
		m_Levels.Insert(0, item);
		
		ShowLevel(15);
	}
	
	public void OnDragLeft()
	{
		if(m_InterpTime >= 0)
		{
			return;
		}
				
		// Mirror of OnDragRight: the front entry goes to the back and child 0 becomes the last
		// sibling, but its 45-unit move right waits for Update through m_LimboOffset.
		LevelData item = m_Levels[0];
		m_Levels.RemoveAt(0);
		
		m_LimboTransform = LevelSelectGeo.GetChild(0);
		m_LimboTransform.SetAsLastSibling();
		m_LimboOffset = 45;
		
		m_Levels.Add(item);
		
		ShowLevel(-15);
	}
	
	public void OnNextPressed()
	{
		if(m_InterpTime >= 0)
		{
			return;
		}
		
		// Same steps as OnDragLeft.
		LevelData item = m_Levels[0];
		m_Levels.RemoveAt(0);
		
		m_LimboTransform = LevelSelectGeo.GetChild(0);
		m_LimboTransform.SetAsLastSibling();
		m_LimboOffset = 45;
		
		m_Levels.Add(item);
		
		ShowLevel(-15);					
	}
	
	public void OnPrevPressed()
	{
		if(m_InterpTime >= 0)
		{
			return;
		}

		// Same steps as OnDragRight.
		LevelData item = m_Levels[m_Levels.Count-1];
		m_Levels.RemoveAt(m_Levels.Count-1);
		
		m_LimboTransform = LevelSelectGeo.GetChild(2);
		m_LimboTransform.SetAsFirstSibling();
		m_LimboOffset = 0;
		m_LimboTransform.position -= new Vector3(45, 0, 0);
		
		m_Levels.Insert(0, item);
				
		ShowLevel(15);
	}
	
	public void OnDoubleClick()
	{
		OnSelect();
	}
}
