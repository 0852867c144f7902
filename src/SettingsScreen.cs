/*
 * Settings dialog whose music and sound toggles mirror and change the global mute state. Awake
 * finds the toggles by child path and sets them from the current flags. OnEnable replays the
 * fade-in, and quitting triggers an exit animation whose end event, OnQuitDone, hides the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsScreen : MenuScreen
{
	private Transform m_musicToggle;
	private Transform m_sfxToggle;
	private Animator m_anim;

	public void Awake()
	{
 		m_musicToggle = transform.Find("Dialog Background/Checkbox Group/Toggle Music");
		m_musicToggle.GetComponent<Toggle>().isOn = !Globals.g_muteMusic;

		m_sfxToggle = transform.Find("Dialog Background/Checkbox Group/Toggle SFX");
		m_sfxToggle.GetComponent<Toggle>().isOn = !SoundManager.Instance.IsPaused();
	}

	void OnEnable()
	{
		SoundManager.Instance.Play("Audio/UI/sfxSettingsIn");
		if (m_anim == null)
		{
			m_anim = GetComponent<Animator>();
		}
		// Restarting at normalized time 0 replays the fade each time the screen is re-enabled.
		m_anim.Play("Fade In", 0, 0.0f);
	}

	public void MusicTogglePressed()
	{
		Globals.MuteMusic(!m_musicToggle.GetComponent<Toggle>().isOn);
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
	}

	public void SFXTogglePressed()
	{
		Globals.MuteSound(!m_sfxToggle.GetComponent<Toggle>().isOn);
		SoundManager.Instance.Play("Audio/UI/ButtonClick");
	}

	public void QuitButtonPressed()
	{
		SoundManager.Instance.Play("Audio/UI/sfxSettingsOut");
		SoundManager.Instance.Play("Audio/UI/ButtonClick");

		m_anim.SetTrigger("Next");
	}

	public void OnQuitDone()
	{
		GlobalUI.Instance.ShowSettings(false);
	}
}
