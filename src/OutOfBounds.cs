/*
 * Reports drivers that stay inside this trigger. Entering registers a driver with zero time, and a
 * self-rescheduling Invoke every 0.2 s adds 0.2 to each registered driver. A driver whose time
 * passes 0.5, on the third tick, is sent to GameManager and removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class OutOfBounds : MonoBehaviour
{
    private Dictionary<GameObject, float> m_drivers;
    private List<GameObject> m_exited; 
    private float m_threshold = 0.5f;

    void Awake()
    {
        m_drivers = new Dictionary<GameObject, float>();

        Invoke("UpdateTime", 0.2f);
    }

    void OnTriggerEnter(Collider coll)
    {
        GameObject driver = coll.gameObject;

        if (driver != null && coll.gameObject.GetComponent<IDriver>() != null && m_drivers.ContainsKey(driver) == false)
        {
            m_drivers.Add(driver, 0);
            Debug.Log("adding : " + driver + " to out of bounds list.");
        }
    }

    private void UpdateTime()
    {
        // Works on a copy because changing the dictionary while enumerating it would throw. The
        // break means at most one driver is reported per tick.
        List<KeyValuePair<GameObject, float>> drivers = new List<KeyValuePair<GameObject, float>>(m_drivers); 

        foreach (KeyValuePair<GameObject, float> pair in drivers)
        {
            m_drivers[pair.Key]  = m_drivers[pair.Key] + 0.2f;

            if (m_drivers[pair.Key] > m_threshold)
            {
                GameManager.Instance.DriverOutOfBounds(pair.Key);
                m_drivers.Remove(pair.Key);
                break;
            }
        }

        Invoke("UpdateTime", 0.2f); 
    }

    void OnTriggerExit(Collider coll)
    {
        GameObject driver = coll.gameObject;

        if (driver != null && m_drivers.ContainsKey(driver))
        {
            Debug.Log("trigger exit: " + driver+ string.Empty);
        }

    }	
}
