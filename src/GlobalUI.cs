/*
 * Forwards global menu requests (pause, settings, busy, confirm, baby gate) to the GlobalUIPrefab
 * found in the scene. Init must run first: it locates the prefab and its PurchaseEmitter particle
 * system, and every Show/Hide call does nothing while no prefab was found.
 */
using UnityEngine;

public class GlobalUI : NUSingletonMonoBehaviour<GlobalUI>
{	
	private GlobalUIPrefab		m_globalUIPrefab;
	private ParticleSystem      m_purchaseEmitter;
	
	public void Init()
	{
		m_globalUIPrefab = GameObject.FindObjectOfType<GlobalUIPrefab>();

		if (m_purchaseEmitter == null && m_globalUIPrefab)
		{
			Transform t = m_globalUIPrefab.transform.Find("PurchaseEmitter");
			if (t)
				m_purchaseEmitter = t.GetComponent<ParticleSystem>();
		}
	}

	public void ShowPause()
	{
		ShowPause(true);
	}
	
	/// <summary>
	/// Pausing also sets the time scale through Globals.Pause, to 0 when on and back to the game
	/// scale when off, before the panel is toggled.
	/// </summary>
	public void ShowPause(bool on)
	{
		if (!m_globalUIPrefab)
			return;
		
		Globals.Pause(on);
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.PAUSE, on );
	}
	
	public void ShowSettings()
	{
		ShowSettings(true);
	}
	
	public void ShowSettings(bool on)
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.SETTINGS, on );
	}
	
	public void ShowBusy()
	{
		ShowBusy(true);
	}
	
	public void ShowBusy(bool on)
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.BUSY, on );
	}
	
	/// <summary>
	/// The notify data goes to the confirm panel with the request to show it; hiding passes none.
	/// </summary>
	public void ShowConfirm(MenuScreen.screenData notify)
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.CONFIRM, true, notify );
	}
	public void HideConfirm()
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.CONFIRM, false );
	}
	
	public void ShowBabyGate(MenuScreen.screenData notify)
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.BABYGATE, true, notify );
	}

	public void HideBabyGate()
	{
		if (!m_globalUIPrefab)
			return;
		
		m_globalUIPrefab.SetPanelActive( GlobalUIPrefab.eGlobalScreens.BABYGATE, false );
	}
	
	/// <summary>
	/// Plays the particle system found under the prefab in Init, along with the purchase sound.
	/// </summary>
	public void PurchaseFX()
	{
		m_purchaseEmitter.Play();
		SoundManager.Instance.Play("Audio/UI/sfxPurchase");
	}
}
