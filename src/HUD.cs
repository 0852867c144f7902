/*
 * Forwards race HUD requests from GameManager and others to the HUDPrefab found in the scene. Init
 * must be called to locate the prefab; until then, and whenever none exists, each call returns
 * without doing anything, except AddMoreCredits.
 */
using UnityEngine;

public class HUD : NUSingletonMonoBehaviour<HUD>
{	
	private HUDPrefab		m_hudPrefab;
	
	public void Init()
	{
		m_hudPrefab = GameObject.FindObjectOfType<HUDPrefab>();
	}
	
	public void SetTime(string time)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.SetTime(time);
	}
	
	public void SetRank(int value)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.SetRank(value);
	}
	
	/// <summary>
	/// GameManager passes the lap being driven as the first value and the required lap count as the
	/// second.
	/// </summary>
	public void SetLap(int distance, int total)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.SetLap(distance, total);
	}
	
	public void ShowMessage(string msg, Vector3 pos, Color c)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.ShowMessage(msg, pos, c);
	}
	
	public void HudOpen(Globals.eGAMEMODE mode)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.HudOpen(mode);
	}
	
	public void EnableRearview(bool on)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.EnableRearview(on);
	}
	
	public void EnableSteeringWheel(bool on)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.EnableSteeringWheel(on);
	}
	
	public void StartCountdown()
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.StartCountdown();
	}
	
	public void ShowFinished(Globals.eGAMEMODE raceType, bool isRecord)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.ShowFinished(raceType, isRecord);
	}
	
	public void ShowCupTitle(string cupTitle, string trackTitle, CupManager.eCUP cup)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.ShowCupTitle(cupTitle, trackTitle, cup);
	}
	
	public void HideCupTitle()
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.HideCupTitle();
	}
	
	public void WrongWay(bool on)
	{
		if (!m_hudPrefab)
			return;
		
		m_hudPrefab.WrongWay(on);
	}
	
	/// <summary>
	/// Shows or hides the tutorial on the prefab; GameManager turns it on at Go and off at
	/// RaceComplete.
	/// </summary>
	public void Tutorial(bool on)
	{
		if (!m_hudPrefab)
			return;

		if (on)
			m_hudPrefab.ShowTutorial();
		else
			m_hudPrefab.HideTutorial();
	}
	
	/// <summary>
	/// The prefab supplies the coroutine, but it runs on this HUD object, so stopping this object's
	/// coroutines also stops it.
	/// </summary>
	public void AddMoreCredits(int inital, int add, float delay)
	{
		StartCoroutine( m_hudPrefab.AddMoreCredits(inital, add, delay) );
	}
}
