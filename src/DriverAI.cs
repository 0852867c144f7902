/*
 * Steers an AI vehicle around the chain of LapTrackers. Each frame, Update biases steering by the
 * player's nearby position and periodically shifts a rubber-band value sent to the drive train,
 * based on rank against the player. It hops the vehicle when it stays slow, and either steers
 * toward the current nav point or plays a two-turn spin in a slip zone. NavComplete advances the
 * target.
 */
using UnityEngine;

public class DriverAI : IDriver 
{
	public bool bDebug = false;
    Vector3 rotationPoint;
    LapTracker currentNav;

    float m_fStuckCounter;
    int m_iUnStuckAttempts;

    float rotationRate = 0.05f;

    float m_rubberBand;
    float m_rubberBandTime = 1;
    int rubberMax = 5;
    int rubberMin = -5;

    void Awake()
    {
        base.Awake();
        // Starts from the tracker after the character's current lap collider, else from whichever
        // LapTracker marked StartLine is found first; that fallback doesn't call SetNavPos.
        if (gameObject.GetComponent<PlayerCharacter>().m_currentLapCollider != null)
        {
            currentNav = gameObject.GetComponent<PlayerCharacter>().m_currentLapCollider.GetNextLapTracker();
            if (currentNav != null)
            {
                SetNavPos(currentNav.GetNav());
            }
        }
        if (currentNav == null)
        {
            foreach (LapTracker nav in FindObjectsOfType<LapTracker>())
            {
                if (nav.StartLine)
                {
                    currentNav = nav;
                    break;
                }
            }
        }
		if (CupManager.Instance.GetDifficulty() == CupManager.eDIFFICULTY.EASY)
		{
			rubberMax = 2;
			rubberMin = -8;
			m_rubberBand = -5;
		}
		else
		{
			rubberMax = 6;
			rubberMin = -1;
			m_rubberBand = 0;
		}
    }

	public void NavComplete(LapTracker nav)
	{
        // Only the tracker being targeted advances the route; others reached out of order are
        // ignored.
        if (nav == currentNav && currentNav != null)
        {
            currentNav = nav.GetNextLapTracker();
            rotationRate = 0.05f;
            Transform newNav = currentNav.GetNav();
            SetNavPos(newNav);

            if (bDebug) Debug.Log(this + "Hit LapTracker : " + nav + ". Attempting to navigate to " + newNav.name + " at " + newNav.position);
		}
	}

    void Update()
    {
        if (steering == null || driveTrain == null)
        {
            AutoConfig();
        }

        GameObject player = GameManager.Instance.GetPlayer();
        Vector3 towardsPlayer = player.transform.position - transform.position;
        float player_distance = towardsPlayer.magnitude;
        towardsPlayer.Normalize();

        Vector3 crossup = Vector3.Cross(GetComponent<Rigidbody>().velocity, Vector3.up);
        crossup.Normalize();
        float playerCloseness = Vector3.Dot(crossup, towardsPlayer);
        float closenessCheck = Vector3.Dot(transform.forward, towardsPlayer);
        float driftBias = 0;
        // Applies only when the player is within 20 units and not well behind (forward dot above
        // -0.2); distance 0 is excluded to avoid dividing by it. Example: a dot of 0.5 at 10 units
        // gives a bias of 0.5 × 2 = 1, signed by the player's side of the velocity line.
        if (closenessCheck > -0.2f && player_distance < 20 && player_distance > 0)
        {
            closenessCheck = Mathf.Max(closenessCheck, 0.1f);
            if (playerCloseness > 0)
            {
                driftBias = closenessCheck * (20f / player_distance);
            }
            else
            {
                driftBias = -closenessCheck * (20f / player_distance);
            }
        }

        if (m_rubberBandTime > 0)
        {
            m_rubberBandTime -= Time.deltaTime;
        }
        if (m_rubberBandTime <= 0)
        {
            m_rubberBandTime = 1 + Random.Range(0.1f, 2f);
			int rankSelf = GameManager.Instance.GetRank(gameObject);
			int rankPlayer = GameManager.Instance.GetRank(GameManager.Instance.GetPlayer());
            // When this driver's rank value is below the player's, a positive band drops straight
            // to 0 and a non-positive one steps down by 1 to rubberMin. Otherwise, equal ranks
            // included, it mirrors upward to rubberMax.
            if (rankSelf < rankPlayer)
            {
                if (m_rubberBand > 0)
                {
                    m_rubberBand = 0;
                }
                else if (m_rubberBand > rubberMin)
                {
                    m_rubberBand -= 1;
                }
            }
            else
            {
                if (m_rubberBand < 0)
                {
                    m_rubberBand = 0;
                }
                else if (m_rubberBand < rubberMax)
                {
                    m_rubberBand += 1;
                }
            }
            GetComponent<IDriveTrain>().SetRubberBand(m_rubberBand);
        }

        // Speed below 5 for more than 5 seconds straight re-targets the current nav and kicks the
        // car up by 10 units per second; any faster frame clears both counters.
        if (rigidbody.velocity.magnitude < 5)
        {
            m_fStuckCounter += Time.deltaTime;
            if (m_fStuckCounter > 5)
            {
                Transform newNav = currentNav.GetNav();
                if (bDebug) Debug.Log(this + " Stuck, attempting to navigate to " + newNav.name + " at " + newNav.position);
                SetNavPos(newNav);
                m_fStuckCounter = 0;
                m_iUnStuckAttempts++;
                rigidbody.AddForce(10 * Vector3.up, ForceMode.VelocityChange);
            }
        }
        else
        {
            m_iUnStuckAttempts = 0;
            m_fStuckCounter = 0;
        }

        // More than three failed hops hands the driver to the out-of-bounds handling, once; the
        // hops count again from the rescue.
        if (m_iUnStuckAttempts > 3)
        {
			GameManager.Instance.DriverOutOfBounds(gameObject);
			m_iUnStuckAttempts = 0;
        }

        if (rotationPoint == Vector3.zero && currentNavPos != null)
        {
            rotationPoint = currentNavPos.position - transform.position;
        }else if (rotationPoint == Vector3.zero && currentNavPos == null)
        {
            rotationPoint = transform.forward;
        }

        if (currentNav != null && !InSlipZone() && enabled)
        {
            Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x, 0, gameObject.rigidbody.velocity.z);
            float flat_speed = vel.magnitude;
            float curr_nav_dist = flat_speed;

            if (currentNavPos != null)
            {
                // Moves the aim toward the nav point by a step scaled with rotationRate, then
                // normalizes it, so the heading turns gradually rather than snapping.
                rotationPoint = rotationPoint + ((currentNavPos.position - transform.position) * Time.deltaTime * rotationRate);
                curr_nav_dist = (currentNavPos.position - transform.position).magnitude;
            }

            rotationPoint.Normalize();

            steering.RotateVehicleToward(transform.position + rotationPoint + transform.right * driftBias * 0.5f);

            driveTrain.Drive();
            float modNavDist = Mathf.Clamp(flat_speed / curr_nav_dist, 0.01f, 0.5f);
            // The rate rises as the nav point nears relative to speed: 20 units/s at 40 units
            // gives 20 / 400 = 0.05, and at 4 units it hits the 0.5 cap. With no nav point the
            // distance defaults to the speed, giving 0.1.
            rotationRate = Mathf.Clamp(flat_speed / (curr_nav_dist * 10), 0.01f, 0.5f);
        }
        else if (InSlipZone())
        {
            Quaternion newRot = Quaternion.AngleAxis(rotAngle, new Vector3(0f, 1f, 0));

            // Spin speed is 1300 degrees per second, easing as the angle nears 720: 650 at 360
            // degrees, and never below 260 (the 0.2 floor).
            float modifier = Mathf.Max((720f - Mathf.Abs(rotAngle)) / 720f, 0.2f);

            if (m_dir > 0)
            {
                rotAngle += 1300f * modifier * Time.deltaTime;
            }
            else
            {
                rotAngle -= 1300f * modifier * Time.deltaTime;
            }

            m_geo.localRotation = newRot;

            // Two full turns either way end the spin: the model returns to its rest angle and the
            // slip zone is exited.
            if (rotAngle > 720 || rotAngle < -720)
            {
                rotAngle = 0;
                newRot = Quaternion.AngleAxis(rotAngle, new Vector3(0f, 1f, 0));
                m_geo.transform.localRotation = newRot;
                ExitSlipZone();
            }
        }
    }
}
