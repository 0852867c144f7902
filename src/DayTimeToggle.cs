/*
 * Plays the day or night transition on this object's Animator whenever the parent Toggle changes;
 * the parent must hold a Toggle when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayTimeToggle : MonoBehaviour {

	private Toggle		m_Toggle;
	private Animator	m_Anim;

	void Start () {
		m_Toggle = transform.parent.GetComponent<Toggle>();
		m_Anim = GetComponent<Animator>();
		
		m_Toggle.onValueChanged.AddListener( OnToggleChanged );
	}

	void OnToggleChanged( bool value ) {
		if( value ) {
			m_Anim.Play("DayNight To Day",0,0);
		}
		else {
			m_Anim.Play("DayNight To Night",0,0);
		}
	}
}
