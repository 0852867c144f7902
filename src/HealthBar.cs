/*
 * Shows up to four health pips. Awake hides both the filled image and the disabled slot image of
 * every pip. SetMaxHealth then reveals the slot images and background for the level's maximum, and
 * SetHealth fills pips from the left. Each pip keeps a flag for whether it is shown, so its in and
 * out animations play only when that pip changes state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour {

	private Image m_healthPoint1;
	private Image m_healthPoint2;
	private Image m_healthPoint3;
	private Image m_healthPoint4;

	/// <summary>
	/// Whether each pip is currently filled; SetHealth compares against these flags to detect
	/// changes.
	/// </summary>
	private bool m_health1 = false;
	private bool m_health2 = false;
	private bool m_health3 = false;
	private bool m_health4 = false;

	//-----

	/// <summary>
	/// Initialize instance
	/// </summary>
	void Awake ()
    {
		m_healthPoint1 = base.transform.Find("Health1").GetComponent<Image>();
        m_healthPoint1.enabled = false;
		base.transform.Find("Health1_disabled").GetComponent<Image>().enabled = false;
		
		m_healthPoint2 = base.transform.Find("Health2").GetComponent<Image>();
        m_healthPoint2.enabled = false;
		base.transform.Find("Health2_disabled").GetComponent<Image>().enabled = false;
		
		m_healthPoint3 = base.transform.Find("Health3").GetComponent<Image>();
        m_healthPoint3.enabled = false;
		base.transform.Find("Health3_disabled").GetComponent<Image>().enabled = false;
		
		m_healthPoint4 = base.transform.Find("Health4").GetComponent<Image>();
        m_healthPoint4.enabled = false;
		base.transform.Find("Health4_disabled").GetComponent<Image>().enabled = false;
		
		// With all flags still false, this call plays no animation and only syncs state.
		SetHealth( 0 );
	}
	
	//-----
	
	public void SetMaxHealth( int max ) {
		// Only 2, 3 and 4 are handled; any other value changes nothing. Backgrounds and slot
		// images are only ever switched on here, so a later call with a smaller maximum leaves the
		// larger background active as well.
		if (max == 4) {
			base.transform.Find("Background4").gameObject.SetActive( true );
			
			base.transform.Find("Health1_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health2_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health3_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health4_disabled").GetComponent<Image>().enabled = true;
		} else if (max == 3) {
			base.transform.Find("Background3").gameObject.SetActive( true );
			
			base.transform.Find("Health1_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health2_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health3_disabled").GetComponent<Image>().enabled = true;
		} else if (max == 2) {
			base.transform.Find("Background2").gameObject.SetActive( true );
			
			base.transform.Find("Health1_disabled").GetComponent<Image>().enabled = true;
			base.transform.Find("Health2_disabled").GetComponent<Image>().enabled = true;
		}
	}
	
	//-----
	
	public void SetHealth(int health)
    {
		// 1
		if (health >= 1)
        {
            m_healthPoint1.enabled = true;
			if (!m_health1)
            {
                m_healthPoint1.gameObject.GetComponent<Animator>().Play( "HealthIn" );
			}

			m_health1 = true;
		} else
        {
			// The image is left enabled here; only the HealthOut animation is played on it.
			if (m_health1)
            {
			    m_healthPoint1.gameObject.GetComponent<Animator>().Play( "HealthOut" );
			}

			m_health1 = false;
		}
		
		// 2
		if (health >= 2)
        {
			m_healthPoint2.enabled = true;
			if (!m_health2)
            {
				m_healthPoint2.gameObject.GetComponent<Animator>().Play( "HealthIn" );
			}

			m_health2 = true;
		} else
        {
			if (m_health2)
            {
				m_healthPoint2.gameObject.GetComponent<Animator>().Play( "HealthOut" );
			}

			m_health2 = false;
		}
		
		// 3
		if (health >= 3)
        {
			m_healthPoint3.enabled = true;
			if (!m_health3)
            {
				m_healthPoint3.gameObject.GetComponent<Animator>().Play( "HealthIn" );
			}

			m_health3 = true;
		} else
        {
			if (m_health3)
            {
				m_healthPoint3.gameObject.GetComponent<Animator>().Play( "HealthOut" );
			}

			m_health3 = false;
		}
		
		// 4
		if (health >= 4)
        {
			m_healthPoint4.enabled = true;
			if (!m_health4)
            {
				m_healthPoint4.gameObject.GetComponent<Animator>().Play( "HealthIn" );
			}

			m_health4 = true;
		} else
        {
			if (m_health4)
            {
				m_healthPoint4.gameObject.GetComponent<Animator>().Play( "HealthOut" );
			}

			m_health4 = false;
		}
	}
}
