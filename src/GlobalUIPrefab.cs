/*
 * Manages the global overlay panels. Awake initialises GlobalUI, finds each panel as a named child
 * and hides them all. SetPanelActive records shown panels so that repeating a show or hide does
 * nothing, and routes real changes through EnablePanel. EnablePanel toggles the matching child and
 * passes the screenData to its MenuScreen only when turning it on.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalUIPrefab : MonoBehaviour {

	public enum eGlobalScreens {
		SETTINGS,
		PAUSE,
		INFO,
		CONFIRM,
		BUSY,
		BABYGATE,
		NONE,
	}

	/// <summary>
	/// Panels currently shown; entries are added and removed only in SetPanelActive, so none
	/// appears twice.
	/// </summary>
	private List<eGlobalScreens>	m_activeScreens;

	private Transform	m_SettingsPanel;
	private Transform	m_PausePanel;
	private Transform	m_ConfirmPanel;
	private Transform	m_InfoPanel;
	private Transform	m_BusyPanel;
	private Transform	m_BabyGate;


	public void Awake() {

		GlobalUI.Instance.Init();

		m_activeScreens = new List<eGlobalScreens>();

		// Each panel must be a direct child with exactly this name, since DisableAllScreens
		// dereferences all six right after.
		m_PausePanel = transform.Find( "PausePanel" );
		m_SettingsPanel = transform.Find( "SettingsPanel" );
		m_ConfirmPanel = transform.Find( "ConfirmPanel" );
		m_InfoPanel = transform.Find( "InfoPanel" );
		m_BusyPanel = transform.Find( "BusyPanel" );
		m_BabyGate = transform.Find( "BabyGate" );

		DisableAllScreens();
	}
	public void SetPanelActive( eGlobalScreens panel, bool active ) {
		SetPanelActive( panel, active, new MenuScreen.screenData() );
	}
	public void SetPanelActive( eGlobalScreens panel, bool active, MenuScreen.screenData notify ) {
		if( active && !m_activeScreens.Contains( panel ) ) {
			m_activeScreens.Add( panel );
			EnablePanel( panel, notify );
		}
		else if( !active && m_activeScreens.Contains( panel ) ) {
			m_activeScreens.Remove( panel );
			// Hiding passes on as false, so SetData is not called.
			EnablePanel( panel, new MenuScreen.screenData(), false );
		}
	}
	private void EnablePanel( eGlobalScreens panel ) {
		EnablePanel( panel, new MenuScreen.screenData() );
	}
	private void EnablePanel( eGlobalScreens panel, MenuScreen.screenData del ) {
		EnablePanel( panel, del, true );
	}
	/// <summary>
	/// NONE matches no case and changes nothing.
	/// </summary>
	private void EnablePanel( eGlobalScreens panel, MenuScreen.screenData del, bool on ) {
		switch ( panel ) {
		case eGlobalScreens.SETTINGS:
			m_SettingsPanel.gameObject.SetActive( on );
			if( on ) m_SettingsPanel.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		case eGlobalScreens.PAUSE:
			m_PausePanel.gameObject.SetActive( on );
			if( on ) m_PausePanel.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		case eGlobalScreens.CONFIRM:
			m_ConfirmPanel.gameObject.SetActive( on );
			if( on ) m_ConfirmPanel.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		case eGlobalScreens.INFO:
			m_InfoPanel.gameObject.SetActive( on );
			if( on ) m_InfoPanel.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		case eGlobalScreens.BUSY:
			m_BusyPanel.gameObject.SetActive( on );
			if( on ) m_BusyPanel.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		case eGlobalScreens.BABYGATE:
			m_BabyGate.gameObject.SetActive( on );
			if( on ) m_BabyGate.gameObject.GetComponent<MenuScreen>().SetData( del );
			break;
		}
	}
	private void DisableAllScreens() {
		m_SettingsPanel.gameObject.SetActive( false );
		m_PausePanel.gameObject.SetActive( false );
		m_ConfirmPanel.gameObject.SetActive( false );
		m_InfoPanel.gameObject.SetActive( false );
		m_BusyPanel.gameObject.SetActive( false );
		m_BabyGate.gameObject.SetActive( false );
	}
}
