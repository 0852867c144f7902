/*
 * Pickup that, when a driver enters it, attaches a boom effect above that driver, sends every
 * other active IDriver into a slip zone and shakes the main camera. It then disables and hides
 * every PickupBoom in the scene, and each one re-enables itself after five seconds.
 */
using UnityEngine;

public class PickupBoom : MonoBehaviour
{
	public float 	m_fResetTime;
	
	IDriver m_driver;
	bool	m_bPlayerSucks = false;	
	
	private bool m_bEnabled = true;
	
	/// <summary>
	/// Also sets the reset timer: 5 s when disabling, and 0 when enabling so that Update leaves it
	/// alone.
	/// </summary>
	public void Enable(bool on)
	{
		m_bEnabled = on;
		foreach(MeshRenderer r in GetComponentsInChildren<MeshRenderer>())
		{
			r.enabled = on;	
		}
		
		if (on == false)
		{
			m_fResetTime = 5.0f;
		}
		else
		{
			m_fResetTime = 0;
		}
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if (m_bEnabled == false)
			return;

		m_driver = coll.gameObject.GetComponent<IDriver>();
		
		if (m_driver != null)
		{
			GameObject boom = (GameObject)Instantiate(Resources.Load("FX/BoomFX"));
			boom.GetComponent<HitSprite>().Configure(4.0f, m_driver.transform.position + Vector3.up * 4, 0.7f);
			boom.transform.parent = m_driver.transform;
			
			SoundManager.Instance.Play("Audio/Obstacles/sfxBoom");
			
			
			IDriver[] drivers = GameObject.FindObjectsOfType<IDriver>();
			foreach(IDriver other in drivers)
			{
				if (other != m_driver)
				{
					other.EnterSlipZone();
				}
			}
			
			Camera.main.GetComponent<CameraTrack>().Shake();
			
			
			PickupBoom[] items = GameObject.FindObjectsOfType<PickupBoom>();
			
			foreach(PickupBoom p in items)
			{
				p.Enable(false);
			}
			
		}
	}
	
	void Update()
	{
		if (m_fResetTime > 0)
		{
			m_fResetTime -= Time.deltaTime;
			if (m_fResetTime <= 0)
			{
				Enable(true);	
			}
			
		}
	}
}
