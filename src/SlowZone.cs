/*
 * Trigger zone that turns slow mode on for a driver's drive train on entry and off on exit;
 * objects without an IDriver are ignored.
 */
using UnityEngine;

public class SlowZone : MonoBehaviour {

    public void OnTriggerEnter(Collider coll)
    {
        GameObject go = coll.gameObject;
        if (go != null && coll.gameObject.GetComponent<IDriver>() != null)
        {
            go.GetComponent<IDriveTrain>().Slow(true);
        }
    }

    public void OnTriggerExit(Collider coll)
	{
		GameObject go = coll.gameObject;
		if (go != null && coll.gameObject.GetComponent<IDriver>() != null)
		{
			go.GetComponent<IDriveTrain>().Slow(false);
		}
	}
}
