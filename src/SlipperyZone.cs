/*
 * Trigger zone placed like other PlaceableObjects. When a drive train enters, its DriverHuman gets
 * EnterSlipZone, or its DriverAI gets the call when no DriverHuman is present.
 */
using UnityEngine;

public class SlipperyZone : PlaceableObject 
{
    bool m_bTriggered = false;

    void OnTriggerEnter(Collider coll)
    {
        IDriveTrain driver = coll.gameObject.GetComponent<IDriveTrain>();
        if (driver != null && !m_bTriggered)
        {
            if (coll.gameObject.GetComponent<DriverHuman>() != null)
            {
                coll.gameObject.GetComponent<DriverHuman>().EnterSlipZone();
            }
            else
            {
                coll.gameObject.GetComponent<DriverAI>().EnterSlipZone();
            }
        }
    }

    void OnTriggerExit(Collider coll)
	{
		IDriveTrain driver = coll.gameObject.GetComponent<IDriveTrain>();
		if (driver != null)
		{
		}
	}
}
