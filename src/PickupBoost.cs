/*
 * Boost pickup. When a drive train that is not already boosting enters the trigger, the pickup
 * hides its child meshes and projectors, boosts that drive train for m_fBoostTime seconds and
 * disarms itself. Update then counts down two seconds before showing the visuals again and
 * re-arming the pickup.
 */
using UnityEngine;

public class PickupBoost : MonoBehaviour {

	public float m_fBoostTime = 5.0f;
    public float m_fResetTime;

	IDriveTrain m_driver;
	bool m_bEnabled = true;

    void OnTriggerEnter(Collider coll)
    {
		if (!m_bEnabled) 
			return;
		
        m_driver = coll.gameObject.GetComponent<IDriveTrain>();
		if (m_driver != null && !m_driver.IsBoost()) {
			foreach(MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
				m.enabled = false;
			foreach(Projector p in GetComponentsInChildren<Projector>())
				p.enabled = false;

			m_driver.Boost (m_fBoostTime);
			m_bEnabled = false;
			m_fResetTime = 2.0f;
		}
    }

	// Update is called once per frame
	void Update () {
		if (m_fResetTime > 0) {
			m_fResetTime -= Time.deltaTime;
			if (m_fResetTime <= 0) {
				foreach(MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
					m.enabled = true;
				foreach(Projector p in GetComponentsInChildren<Projector>())
					p.enabled = true;
				m_bEnabled = true;
			}
		}
	}
}
