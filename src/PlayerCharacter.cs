/*
 * Tracks a racer's lap progress through LapTracker triggers, reports lap and tracker order to
 * GameManager for ranking, and animates the face. OnTriggerEnter sorts each tracker into
 * in-sequence, repeated or out-of-sequence. It counts a lap on an in-sequence start line and, for
 * the human, flags wrong-way driving and sets the driver's nav target. Update runs the emotion,
 * blink and eye-look timers, and the two nav getters cache their targets until the current tracker
 * advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCharacter : MonoBehaviour {

    public enum eMotion
    {
        HAPPY,
        SAD,
        SURPRISE
    }

    public List<string> JumpSound;
    public List<string> SpinoutSound;

    bool bIsHuman = false;

    IDriver m_driver;
    public string name;

    public LapTracker m_currentLapCollider;
    LapTracker m_lastCollider;
    LapTracker m_nextLapCollider;
    LapTracker m_avgLapCollider;
    Transform bestNext;
    Vector3 avgNext;
    /// <summary>
    /// Order of the last processed tracker, taken from GetOrder; it is -1 after InitLapTracking and
    /// reset to 0 when a lap is counted.
    /// </summary>
    int m_lapColliderCount = 0;
    int m_iLap = 0;
    /// <summary>
    /// True until the car passes a tracker in sequence, so the first start-line crossing only
    /// begins lap counting. An out-of-sequence start line sets it again, and ranks are then
    /// reported with m_iLap - 1.
    /// </summary>
    bool m_bLapRequired = false;
    bool m_bBackwards = false;
    eMotion defaultEmotion = eMotion.HAPPY;
    float m_surpriseTimer = 0;

    Material EyeMaterial;
    Material EyeMaterial2;
    public GameObject Eyes;
    public GameObject Eyes2;

    private float blinkTimer = 0.2f;
    private float lookTimer = 0.2f;

    public void Start()
    {
        InitLapTracking();
        m_driver = gameObject.GetComponent<IDriver>();

        if (Eyes != null)
        {
            // Assigns a separate copy of the eye material so the texture offsets changed in Update
            // move only this character's eyes.
            Eyes.GetComponent<Renderer>().material = new Material(Eyes.GetComponent<Renderer>().material);
            EyeMaterial = Eyes.GetComponent<Renderer>().material;
        }

        if (Eyes2 != null)
        {
            Eyes2.GetComponent<Renderer>().material = new Material(Eyes2.GetComponent<Renderer>().material);
            EyeMaterial2 = Eyes2.GetComponent<Renderer>().material;
        }

        m_rearCamera = transform.Find("geo/Camera");

        if (IsHuman())
        {
            if (m_rearCamera)
            {
                m_rearCamera.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_rearCamera)
            {
                m_rearCamera.gameObject.SetActive(false);
            }
        }
    }


    public void SetHuman()
    {
        bIsHuman = true;
    }

    public bool IsHuman()
    {
        return bIsHuman;
    }

    void InitLapTracking()
    {
        m_bLapRequired = true;
        m_iLap = 0;
        m_lapColliderCount = -1;
		m_bBackwards = false;
        m_currentLapCollider = null;
    }

    public void PlayCharacterSound()
    {
        // Random.Range with ints excludes the upper bound, so the index stays inside the list; an
        // empty list makes the lookup throw.
        SoundManager.Instance.Play(JumpSound[Random.Range(0, JumpSound.Count)], Random.Range(0.9f, 1.0f));
    }

    public void PlaySpinoutSound()
    {
        SoundManager.Instance.Play(SpinoutSound[Random.Range(0, SpinoutSound.Count)], Random.Range(0.9f, 1.0f));
    }

    public void Update()
    {
        // SURPRISE lasts two seconds, then the face returns to the last HAPPY or SAD that was set.
        if (m_surpriseTimer > 0f)
        {
            m_surpriseTimer -= Time.deltaTime;
            if (m_surpriseTimer <= 0f)
            {
                SetEmotion(defaultEmotion);
            }
        }

        blinkTimer -= Time.deltaTime;
        if (blinkTimer <= 0f)
        {
            // Adding instead of assigning keeps any overshoot, so the next blink comes 0.5 to 2.5
            // seconds after the due time.
            blinkTimer += Random.Range(0.5f, 2.5f);
            GetComponentInChildren<Animator>().SetTrigger("blink");
        }

        lookTimer -= Time.deltaTime;
        if (lookTimer <= 0f)
        {
            lookTimer += Random.Range(0.5f, 2.5f);
            Vector2 lookPos = new Vector2(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
            if (EyeMaterial != null)
            {
                EyeMaterial.mainTextureOffset = lookPos;
            }
            if (EyeMaterial2 != null)
            {
                EyeMaterial2.mainTextureOffset = lookPos;
            }
        }
    }

    public bool IsNext(LapTracker current, LapTracker laptracker)
    {
        if (laptracker == null || current == null)
            return false;

        foreach (LapTracker l in current.next)
        {
            if (laptracker == l)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Answers only when the current tracker has exactly one successor, otherwise Vector3.zero; the
    /// cached point is recomputed only once its tracker stops being a successor.
    /// </summary>
    public Vector3 GetNextAveragePoint()
    {
        if (m_currentLapCollider && m_currentLapCollider.next.Count == 1)
        {
            if (!IsNext(m_currentLapCollider, m_avgLapCollider))
            {
                m_avgLapCollider = m_currentLapCollider.GetNextLapTracker();
                avgNext = m_avgLapCollider.GetAverageNav();
            }

            return avgNext;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// The best nav point is chosen against this car's position when the cache refreshes, and
    /// returns null with no current tracker.
    /// </summary>
    public Transform GetNextNavPoint()
    {
        if (m_currentLapCollider)
        {
            if (!IsNext(m_currentLapCollider, m_nextLapCollider))
            {
                m_nextLapCollider = m_currentLapCollider.GetNextLapTracker();
                bestNext = m_nextLapCollider.GetBestNav(transform);
            }

            return bestNext;
        }

        return null;
    }

    /// <summary>
    /// Flips on each LapTracker entry, so only the first, third, fifth and later odd entries are
    /// processed and every second one returns early.
    /// </summary>
    bool bSkip = false;
    public void OnTriggerEnter(Collider coll)
    {
        LapTracker lt = coll.GetComponent<LapTracker>();
        if (lt == null)
            return;

        bSkip = !bSkip;
        if (!bSkip)
            return;
            
        // In-sequence case: the first start-line entry when nothing is tracked yet, or any
        // successor of the current tracker.
        if ((m_currentLapCollider == null && lt.StartLine) || IsNext(m_currentLapCollider, lt))
        {
            m_lapColliderCount = lt.GetOrder();
            m_currentLapCollider = lt;

            // Example: once the opening crossing has cleared m_bLapRequired, reaching the start
            // line as a successor raises m_iLap from 0 to 1 and resets the count to 0.
            if (!m_bLapRequired && lt.StartLine)
            {
                m_iLap += 1;
                m_lapColliderCount = 0;

                if (bIsHuman)
                {
                    GameManager.Instance.UpdateRank(gameObject, m_iLap, m_lapColliderCount);
                    GameManager.Instance.PlayerLapComplete();
                }
            }

            m_bLapRequired = false;
            m_bBackwards = false;

            GameManager.Instance.UpdateRank(gameObject, m_iLap, m_lapColliderCount);
        }
        else if (m_currentLapCollider == lt)
        {
            m_lapColliderCount = lt.GetOrder();
        }
        else
        {
            // Out-of-sequence tracker, such as one met when driving backwards; only a start line
            // replaces the current tracker here.
            m_lapColliderCount = lt.GetOrder();

            if (lt.StartLine)
            {
                m_currentLapCollider = lt;
                m_bLapRequired = true;
            }

            if (m_bLapRequired)
            {
                GameManager.Instance.UpdateRank(gameObject, m_iLap - 1, m_lapColliderCount);
            }
            else
            {
                GameManager.Instance.UpdateRank(gameObject, m_iLap, m_lapColliderCount);
            }
        }

        // The wrong-way check compares against m_lastCollider, which is updated only for the
        // human; the voice line plays only when the state turns to backwards.
        if (bIsHuman && !GameManager.Instance.IsRaceComplete())
        {
            if (IsNext(m_lastCollider, lt) || m_lastCollider == lt || m_lastCollider == null)
            {
                HUD.Instance.WrongWay(false);
				m_bBackwards = false;
            }
			else if (!m_bBackwards)
            {
				m_bBackwards = true;
				SoundManager.Instance.Play("Audio/VO/WrongWay", 1.0f, 50, 1.0f);
                HUD.Instance.WrongWay(true);
            }

			m_lastCollider = lt;
        }

        if (m_currentLapCollider != null)
        {
			if (bIsHuman)
			{
				m_driver.SetNavPos(m_currentLapCollider.GetNav());
			}

        }
    }

    public void Output()
    {
        Debug.Log("current:" + m_currentLapCollider + " backwards:" + m_bBackwards + " last:" + m_lastCollider);
    }
    
    /// <summary>
    /// Clears all three animator flags before setting one. HAPPY and SAD also become the default,
    /// while SURPRISE leaves the default and starts the two-second timer that Update uses to
    /// restore it.
    /// </summary>
    public void SetEmotion(eMotion e)
    {
        GetComponentInChildren<Animator>().SetBool("happy", false);
        GetComponentInChildren<Animator>().SetBool("sad", false);
        GetComponentInChildren<Animator>().SetBool("surprise", false);

        switch (e)
        {
            case eMotion.HAPPY:
                GetComponentInChildren<Animator>().SetBool("happy", true);
                defaultEmotion = eMotion.HAPPY;
                break;

            case eMotion.SAD:
                GetComponentInChildren<Animator>().SetBool("sad", true);
                defaultEmotion = eMotion.SAD;
                break;

            case eMotion.SURPRISE:
                GetComponentInChildren<Animator>().SetBool("surprise", true);
                m_surpriseTimer = 2f;
                break;
        }
    }

    Transform m_rearCamera;

    /// <summary>
    /// Aims the rear camera at the first other IDriver whose forward vector points back toward this
    /// car, meaning a negative dot with the direction from here to it. If none qualify, the camera
    /// keeps its orientation.
    /// </summary>
    void UpdateActionCamera()
    {
        if (m_rearCamera == null)
            return;

        IDriver[] drivers = FindObjectsOfType<IDriver>();

        foreach (IDriver d in drivers)
        {
            if (d == gameObject.GetComponent<IDriver>())
                continue;

            Vector3 dPos = (d.transform.position - transform.position);
            dPos.Normalize();
            
            if(Vector3.Dot(d.transform.forward, dPos) < 0f)
            {
                m_rearCamera.transform.LookAt(d.transform);
                return;
            }
        }
    }

	public DebugObj m_debug;
	DebugObj m_debugInstance;
}
