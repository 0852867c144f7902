/*
 * Carries stranded drivers back to their nav point one at a time. RecoverDriver queues a driver,
 * and Update takes the head of the queue whenever m_currentDriver is null. It then freezes that
 * vehicle and steps through a phase machine: descend, close the claws, lift, glide across, lower,
 * open and release, then climb away and hide. The driver is parented to the controller pivot from
 * the grab to the release, so it moves and turns with the crane.
 */
using UnityEngine;
using System.Collections.Generic;

public class Craner : MonoBehaviour 
{
    enum eRescuePhase
    {
        IDLE,
        GRAB,
        PAUSE,
        LIFT,
        TRANSLATE,
        DROP,
        DROP_PAUSE,
        RAISE
    }
    const float SPEED = 40.0f;
    const float HEIGHT = 30.0f;

    List<GameObject> m_drivers;
    GameObject m_currentDriver;
    eRescuePhase m_rescuePhase;
    Vector3 m_rescuePoint;
    Vector3 m_startPoint;
    Quaternion m_rescueRot;
    Quaternion m_startRot;
    Transform m_pivot;

    CranerClaws m_claws;

    /// <summary>
    /// Shared timer, reset to 0 on entering PAUSE, TRANSLATE, DROP_PAUSE and RAISE.
    /// </summary>
    float counter;
    float localHeightOffset;

    void Start()
    {
        m_drivers = new List<GameObject>();
        m_pivot = transform.Find("controller");
        m_claws = GetComponentInChildren<CranerClaws>();
        m_claws.SetCloseAmount(0, 10f);
        Show(false);
    }

    public void RecoverDriver(GameObject driver)
    {
        // A driver already queued, or the one being carried, is ignored, so repeated calls for the
        // same driver queue it once.
        if (!m_drivers.Contains(driver)) 
        {
            if (m_currentDriver != driver)
            {
                m_drivers.Add(driver);
            }
        }
    }

    public void ForgetDriver(GameObject driver)
    {
        // Has no effect on the carried driver once its rescue has started; it stays with the crane
        // until RAISE finishes.
        if (m_currentDriver != driver)
        {
            m_drivers.Remove(driver);
        }
    }

    void Update()
    {
        // Starts a rescue only when none is running; the chosen driver leaves the queue below, so
        // it isn't picked again.
        if (m_currentDriver  == null && m_drivers.Count > 0)
        {
            m_currentDriver = m_drivers[0];
            m_pivot.rotation = m_currentDriver.transform.rotation;

            Transform rp = m_currentDriver.transform.Find("RescuePoint");
            if (rp != null)
            {
                m_startPoint = rp.position;
            }
            else
            {
                m_startPoint = m_currentDriver.transform.position;
            }
            // Places the crane SPEED units above the grab point; descending at SPEED units per
            // second, GRAB reaches it in about one second (40 / 40).
            transform.position = m_startPoint + new Vector3(0, SPEED, 0);
            m_startRot = m_pivot.rotation;
            localHeightOffset = rp != null ? rp.localPosition.y : 0;

            // The nav point and rotation are read once here, so later changes to the driver's nav
            // target don't move the drop.
            m_rescuePoint = m_currentDriver.GetComponent<IDriver>().GetNavPos();
            m_rescueRot = m_currentDriver.GetComponent<IDriver>().GetNavRot();

            m_currentDriver.GetComponent<IDriver>().SetVehicleEnabled(false);
            m_currentDriver.GetComponent<IVVisual>().DoSuspensionFX(false);
            m_currentDriver.GetComponent<IDriveTrain>().Rescue();
            m_drivers.Remove(m_currentDriver);
            m_rescuePhase = eRescuePhase.GRAB;

            NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Characters/CranerLoop");
        }

        switch (m_rescuePhase)
        {
            case eRescuePhase.IDLE:
                break;
            case eRescuePhase.GRAB:
                Show(true);
                transform.position -= new Vector3(0, SPEED * Time.deltaTime, 0);
                // Snaps onto the grab point so the overshoot from the last frame's step doesn't
                // carry into the lift.
                if (transform.position.y <= m_startPoint.y)
                {
                    transform.position = m_startPoint;
                    // From here the driver follows the pivot's position and rotation until
                    // DROP_PAUSE unparents it.
                    m_currentDriver.transform.parent = m_pivot;
                    m_rescuePhase = eRescuePhase.PAUSE;
                    counter = 0;
                    NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop("Audio/Characters/CranerLoop");
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Characters/CranerDrop");
                }
                break;
            case eRescuePhase.PAUSE:
                counter += Time.deltaTime;
                // Called every frame of the pause, restarting the claws' easing toward the
                // driver's own close amount at speed 12.
                m_claws.SetCloseAmount(m_currentDriver.GetComponent<IVVisual>().rescueCloseAmount, 12f);
                if (counter > 0.27)
                {
                    m_rescuePhase = eRescuePhase.LIFT;
                    NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Characters/CranerLoop");
                }
                break;
            case eRescuePhase.LIFT:
                transform.position += new Vector3(0, SPEED * Time.deltaTime, 0);
                if (transform.position.y > m_startPoint.y + HEIGHT)
                {
                    m_rescuePhase = eRescuePhase.TRANSLATE;
                    counter = 0;
                }
                break;
            case eRescuePhase.TRANSLATE:
                counter += Time.deltaTime;
                // counter runs from 0 to 1 over one second, and Lerp clamps it, so the last
                // frame's overshoot lands exactly HEIGHT above the nav point. The first frame also
                // sets the height to exactly HEIGHT above the start, whatever LIFT overshot.
                transform.position = Vector3.Lerp(m_startPoint + new Vector3(0, HEIGHT, 0), m_rescuePoint + new Vector3(0, HEIGHT, 0), counter);
                m_pivot.rotation = Quaternion.Lerp(m_startRot, m_rescueRot, counter);
                if (counter >= 1.0f)
                {
                    m_rescuePhase = eRescuePhase.DROP;
                }
                break;
            case eRescuePhase.DROP:
                transform.position -= new Vector3(0, SPEED * Time.deltaTime, 0);
                // Stops 10 units above the nav point, plus the rescue point's local height, kept
                // from the frame the rescue began.
                if (transform.position.y <= m_rescuePoint.y + localHeightOffset + 10f)
                {
                    m_rescuePhase = eRescuePhase.DROP_PAUSE;
                    counter = 0;
                    NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop("Audio/Characters/CranerLoop");
                    NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Characters/CranerDrop");
                }
                break;
            case eRescuePhase.DROP_PAUSE:
                {
                    m_claws.SetCloseAmount(0, 7f);
                    counter += Time.deltaTime;
                    if (counter > 0.15)
                    {
                        // Releasing before RAISE takes the driver out of the crane's children, so
                        // Show(false) at the end doesn't hide it.
                        m_currentDriver.transform.parent = null;
                        m_currentDriver.GetComponent<IDriver>().SetVehicleEnabled(true);
                        m_currentDriver.GetComponent<IVVisual>().DoSuspensionFX(true);
                        m_rescuePhase = eRescuePhase.RAISE;
                        NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Characters/CranerLoop");
                        counter = 0;
                    }
                }
                break;
            case eRescuePhase.RAISE:
                // Climbs for one second, about 40 units, before hiding.
                transform.position += new Vector3(0, SPEED * Time.deltaTime, 0);
                counter += Time.deltaTime;
                if (counter > 1.0f)
                {
                    NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop("Audio/Characters/CranerLoop");
                    // Clearing the driver lets the next queued one start on the following frame.
                    m_currentDriver = null;
                    m_rescuePhase = eRescuePhase.IDLE;
                    Show(false);
                }
                break;
            default:
                break;
        }
    }

    void Show(bool on)
    {
        MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in mr)
        {
            m.enabled = on;
        }
        SkinnedMeshRenderer[] sm = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer m in sm)
        {
            m.enabled = on;
        }
    }
}
