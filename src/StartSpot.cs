/*
 * Spawns one racer at this spot's position and rotation. It clones the assigned driver's object,
 * or else instantiates the prefab named driverName from Resources. It then replaces DriverHuman
 * with DriverAI so the spawn is computer-driven, and GetDriver returns the spawned object.
 */
using UnityEngine;

public class StartSpot : MonoBehaviour 
{
    public IDriver driver;
    private GameObject m_driver;

    public GameObject GetDriver()
    {
        return m_driver;
    }

    public void Spawn(string driverName)
    {
        // The assigned driver takes precedence over driverName; with neither, nothing spawns and
        // GetDriver keeps its earlier value.
        if (driver != null)
        {
            m_driver = (GameObject)Instantiate(driver.gameObject);
            Destroy(m_driver.GetComponent<DriverHuman>());
            m_driver.AddComponent<DriverAI>();
            m_driver.transform.position = transform.position;
            m_driver.transform.rotation = transform.rotation;
        }
        else if (driverName != string.Empty)
        {
            m_driver = (GameObject)Instantiate(Resources.Load(driverName));
            Destroy(m_driver.GetComponent<DriverHuman>());
            m_driver.AddComponent<DriverAI>();
            m_driver.transform.position = transform.position;
            m_driver.transform.rotation = transform.rotation;
        }
    }

    void Update()
    {
    
    }
}
