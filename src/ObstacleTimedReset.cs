/*
 * Knockable obstacle that returns to its starting pose ten seconds after a player character last
 * hit it. If a player stays in contact for over three seconds, it is moved 100 units along -Z and
 * made kinematic so it stops blocking. The same countdown then restores its pose and re-enables
 * physics.
 */
using System;
using UnityEngine;

public class ObstacleTimedReset : PlaceableObject
{
    private float resetTime = 10.0f;
    private float stuckTime = 3.0f;
    private Vector3 m_OrigPosition;
    private Quaternion m_OrigRotation;
    private float m_ResetCountdown = 0;
    private float m_StillColliding = 0;

    // Use this for initialization
    void Start()
    {
        m_OrigPosition = transform.position;
        m_OrigRotation = transform.rotation;
    }

    void OnCollisionEnter(Collision coll)
    {
        PlayerCharacter player = coll.collider.GetComponent<PlayerCharacter>();
        if(player != null)
        {
            m_ResetCountdown = resetTime;
            // A fresh hit restarts the stuck timer, so only unbroken contact counts.
            m_StillColliding = 0.0f;
        }

        SoundManager.Instance.Play("Audio/Obstacles/sfxGenericHit", UnityEngine.Random.Range(0.8f, 1.2f));
    }

    void OnCollisionStay(Collision coll)
    {
        PlayerCharacter player = coll.collider.GetComponent<PlayerCharacter>();
        if(player != null)
        {
            m_StillColliding += Time.deltaTime;
            if(m_StillColliding > stuckTime)
            {
                Vector3 pos = transform.position;
                pos.z -= 100.0f;
                transform.position = pos;
                m_ResetCountdown = resetTime;
                rigidbody.isKinematic = true;
            }
                
        }
    }

    void Update()
    {
        if (m_ResetCountdown > 0)
        {
            // Clamped at zero so the equality test fires exactly once per countdown.
            m_ResetCountdown = Mathf.Max(0, m_ResetCountdown - Time.deltaTime);
            if (m_ResetCountdown == 0)
            {
                transform.position = m_OrigPosition;
                transform.rotation = m_OrigRotation;
                rigidbody.isKinematic = false;
            }
        }
    }
}
