/*
 * Drives a vehicle's visual and audio feedback each frame from its IDriveTrain and Rigidbody.
 * LateUpdate places the blob shadow toward the scene's MainLight, spins the wheels from horizontal
 * speed, and picks a simulated gear that sets engine pitch. It also switches between dirt and mud
 * wheel particles and plays start, jump, landing and crash sounds. DoSuspensionFX then eases the
 * front and rear shock distances and turns them into wheel and shock scales. The grounded flag and
 * air time carry across frames, so take-off and landing are detected as transitions rather than
 * states.
 */
using System;
using UnityEngine;

public class IVVisual : MonoBehaviour
{	
	public Transform[] frontWheels;
	public Transform[] rearWheels;
	
	public Transform shocks;
	
	public GameObject root;
	
	/// <summary>
	/// Whichever of DirtParticles or MudParticles is current; it is chosen each frame from IsSlow
	/// before being enabled, scaled or muted.
	/// </summary>
	private Transform 	m_wheelParticles;
	public Transform	DirtParticles;
	public Transform	MudParticles;
	public Transform 	Shadow;
	
	public 	Transform 	Smoke;
	
	private bool		m_bSmokePlayed = false;
	
	private IDriveTrain	m_driveTrain;
	private bool 		m_bOnGround = false;
	/// <summary>
	/// Seconds since the last take-off; it raises the landing sound's pitch.
	/// </summary>
	private float		m_airTime = 0;
	
	public	float frontWheelSpeed = 1;
	public	float rearWheelSpeed = 1;
	
	
	/// <summary>
	/// Exponential moving averages of the shock distances, seeded in Awake so the wheels do not
	/// grow from zero on the first frames.
	/// </summary>
	private float		m_smoothedRearSuspension = 0;
	private float		m_smoothedFrontSuspension = 0;
	
	
	public string engineStart;
	private bool m_bEngineStartPlayed = false;
	
	public string engineLoop = "Audio/Vehicle/sfxTruckIdle1";
	
	private MainLight	m_mainLight;
	
	/// <summary>
	/// Simulated gear, 1 or 2, used only to shape engine pitch.
	/// </summary>
	private int				m_gear = 1;
	
	/// <summary>
	/// Cleared through DoSuspensionFX(false) to freeze the wheel and shock scales and pause the
	/// smoothing.
	/// </summary>
	private bool			m_bDoSuspensionFX = true;
	
	void Awake()
	{
        m_driveTrain = gameObject.GetComponent<IDriveTrain>();
        m_smoothedRearSuspension = m_driveTrain.GetRearShockDistance();
        m_smoothedFrontSuspension = m_driveTrain.GetFrontShockDistance();
		
		m_mainLight = FindObjectOfType<MainLight>();
	}
		
	void LateUpdate()
	{
		// The shadow sits 4 units from the vehicle toward the light, or along the vehicle's up
		// when no MainLight exists. It faces back at the vehicle, then rolls so its flattened up
		// matches the root's flattened forward.
		if (Shadow) 
		{
			Vector3 v = transform.up;
			
			if (m_mainLight != null)
			{
				v = -m_mainLight.transform.forward;
			}
			
			v.Normalize();
			
			Shadow.transform.position = transform.position + v * 4;
			Vector3 d = transform.position - Shadow.transform.position;
			Shadow.forward = d;
			
			Vector3 shadowUp  = new Vector3(Shadow.up.x, 0, Shadow.up.z);
			Vector3 rootForward = new Vector3(root.transform.forward.x, 0, root.transform.forward.z);
			Vector3 rootRight = new Vector3(root.transform.right.x, 0, root.transform.right.z);
        
			float angle = Vector3.Angle(rootForward, shadowUp);
			// Vector3.Angle is unsigned (0 to 180), so the sign comes from which side of the
			// root's right axis the shadow's up falls on.
			float side = Vector3.Dot(shadowUp, rootRight);
			if (side < 0)
			{
				angle = -angle;
			}
			
			Shadow.transform.Rotate(new Vector3(0, 0, angle));
		}
		
		// Horizontal speed only, so falling or jumping does not spin the wheels or raise the
		// engine pitch.
		Vector3 v2 = new Vector3(gameObject.rigidbody.velocity.x, 0, gameObject.rigidbody.velocity.z);
		float speed = v2.magnitude;
		
		
		float speedRatio = Mathf.Min(100, speed / GetComponent<IDriveTrain>().maxSpeed);
		
		// Fires once, on the first frame the vehicle moves faster than 0.1. Non-human vehicles
		// also start exhaust smoke here, pre-simulated slightly so it appears at once.
		if (speed > 0.1f && m_bEngineStartPlayed == false)
		{
			m_bEngineStartPlayed = true;
			SoundManager.Instance.Play(engineStart);
			
			if (Smoke != null && !GetComponent<PlayerCharacter>().IsHuman())
			{
				Smoke.GetComponent<ParticleSystem>().Simulate(0.01f,true);
				Smoke.GetComponent<ParticleSystem>().Play();
				m_bSmokePlayed = true;
			}
		}
		
		// Human vehicles instead start smoke once their IDriver reports m_bStarted, and only once.
		if (m_bSmokePlayed == false && Smoke != null && GetComponent<PlayerCharacter>().IsHuman() && GetComponent<IDriver>().m_bStarted == true)
		{
			m_bSmokePlayed = true;
			Smoke.GetComponent<ParticleSystem>().Play();
		}
		
		
		// Example: speed 10 with wheel speed 1 gives 20 when driving slowly and 5 otherwise, which
		// SetWheelRotationSpeed turns into 600 or 150 degrees per second.
		if (m_driveTrain.m_bDriving && m_driveTrain.IsSlow())
		{
			SetWheelRotationSpeed(speed * 2 * frontWheelSpeed, true);
			SetWheelRotationSpeed(speed * 2 * rearWheelSpeed, false);
		}
		else
		{
			SetWheelRotationSpeed(speed / 2 * frontWheelSpeed, true);
			SetWheelRotationSpeed(speed / 2 * rearWheelSpeed, false);
		}
		
		// Shifts up above 0.6 and down below 0.5; between the two thresholds the gear holds, so
		// pitch does not flicker around a single threshold.
		if (speedRatio > 0.6 && m_gear < 2)
		{
			m_gear = Mathf.Min(m_gear + 1, 2);	
		}
		
		if (speedRatio < 0.5f && m_gear > 1)
		{
			m_gear = Mathf.Max(m_gear - 1, 1);	
		}
		
		// Example: speedRatio 0.55 gives p = 1.1 / 1.2 ≈ 0.92 in gear 1 but 1.1 / 2.4 ≈ 0.46 in
		// gear 2, so pitch drops on an upshift.
		float p = Mathf.Min(1.2f, speedRatio * 2 / (m_gear * 1.2f));	
		

		// The inactive particle set is muted here because only the selected set is handled below.
		if (m_driveTrain.IsSlow())
		{
			if (DirtParticles)
			{
				foreach (ParticleSystem particles in DirtParticles.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = false;
				}
			}
			
			m_wheelParticles = MudParticles;
		}
		
		else
		{
			if (MudParticles)
			{
				foreach (ParticleSystem particles in MudParticles.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = false;
				}
			}
			
			m_wheelParticles = DirtParticles;
		}
		
		
		AudioSource ac = GetComponent<AudioSource>();
		
		if (ac)
		{
			ac.enabled = true;
			
			// Wheel particles are switched on only in this branch, so a vehicle without an
			// AudioSource never emits them.
			if (m_bOnGround)
			{
				if (m_wheelParticles != null)
				{
					m_wheelParticles.gameObject.SetActive(true);
					foreach (ParticleSystem particles in m_wheelParticles.GetComponentsInChildren<ParticleSystem>())
					{
						particles.enableEmission = true;
					}
				}
			
			
				if (m_driveTrain.IsSlow())
				{
					p -= 0.1f;
				}
				ac.pitch = Mathf.Clamp(0.5f, 0.2f + p, 1.4f);
			}
			
			else
			{
				if (m_wheelParticles != null)
				{
					foreach (ParticleSystem particles in m_wheelParticles.GetComponentsInChildren<ParticleSystem>())
					{
						particles.enableEmission = false;
					}
				}
				
				ac.pitch = Mathf.Clamp(0.5f, 0.2f + p + 0.1f, 1.4f);
			}
		}
		
		
		
		
		// Uses full 3D speed. This runs after the on-ground enable, so at 5 or below emission is
		// off even on the ground; between 5 and 20 the effect scales linearly, e.g. 10 gives 0.5.
		if (rigidbody.velocity.magnitude <= 5)
		{
			if (m_wheelParticles != null)
			{
				foreach (ParticleSystem particles in m_wheelParticles.GetComponentsInChildren<ParticleSystem>())
				{
					particles.enableEmission = false;
				}
			}
		}
		else if (rigidbody.velocity.magnitude <= 20)
		{
			if (m_wheelParticles != null)
			{				
				m_wheelParticles.localScale = new Vector3(rigidbody.velocity.magnitude / 20, rigidbody.velocity.magnitude / 20, rigidbody.velocity.magnitude / 20);
			}
		}
		else
		{
			if (m_wheelParticles != null)
			{
				m_wheelParticles.localScale = new Vector3(1, 1, 1);
			}
		}
		
		
		DoSuspensionFX();
		
		// Accumulated before the grounded check, so the take-off frame adds nothing and the reset
		// below starts the count from zero.
		if (!m_bOnGround)
		{
			m_airTime += Time.deltaTime;
		}
		
		
		if (m_bOnGround == true && m_driveTrain.IsGrounded() == false)
		{
			m_bOnGround = false;
			m_airTime = 0;
			
			if (GetComponent<PlayerCharacter>().IsHuman())
			{
				SoundManager.Instance.Play("Audio/Vehicle/sfxJump1", UnityEngine.Random.Range(0.9f,1.1f));
			}
		}
		else if (m_bOnGround == false && m_driveTrain.IsGrounded() == true)
		{
			m_bOnGround = true;
			
			// Integer Random.Range excludes its maximum, so this is an even 0-or-1 choice between
			// the two impact sounds.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
                // Pitch grows with air time: 0.4 s gives 1.0, and 0.8 s or more caps it at 1.1.
                SoundManager.Instance.Play("Audio/Vehicle/sfxImpact5", 0.9f + Mathf.Min(m_airTime / 4f, 0.2f));
			}
			else
			{
                SoundManager.Instance.Play("Audio/Vehicle/sfxImpact4", 0.9f + Mathf.Min(m_airTime / 4f, 0.2f));
			}
		}
		
		
	}
	
	
	public float	maxSuspension = 1.5f;
	public float	minSuspension = 0.3f;
	public float	midSuspension = 0.5f;
	
	public float 	SHOCK_SCALE_FACTOR = 0.1f;
	public float	WHEEL_SCALE_FACTOR = 0.2f;
	
	public float	rescueCloseAmount = 0.8f;
	
	
	/// <summary>
	/// Maps a shock distance to a uniform wheel scale. The distance is normalised to 0..1 between
	/// minSuspension and maxSuspension, offset by midSuspension and blended by WHEEL_SCALE_FACTOR.
	/// With the defaults, 0.9 gives 1.0, 1.5 gives 0.9 and 0.3 gives 1.1, so shorter distances give
	/// bigger wheels.
	/// </summary>
	private float WheelScaleBySuspension(float suspension)
	{
		float distance = (suspension - minSuspension) / (maxSuspension - minSuspension);
		float h = 1.0f - (distance - midSuspension);
		float scale = h * WHEEL_SCALE_FACTOR;
		scale = 1.0f - WHEEL_SCALE_FACTOR + scale;
		return scale;
	}
	
	
	public void DoSuspensionFX(bool on)
	{
		m_bDoSuspensionFX = on;
	}
	
	public void DoSuspensionFX()
	{
		if (m_bDoSuspensionFX == false)
			return;
		
		float hoverSuspension = m_driveTrain.GetRearShockDistance();
		
		// Each frame moves 10% of the way to the new reading, so the scale eases rather than
		// jumps.
		m_smoothedRearSuspension = (m_smoothedRearSuspension * 0.9f) + (hoverSuspension * 0.1f);
		
		float wheelScale = WheelScaleBySuspension(m_smoothedRearSuspension);
		
		foreach (Transform wheel in rearWheels)
		{
            wheel.localScale = new Vector3(wheelScale, wheelScale, wheelScale);
			
		}
		
		
        float hoverSuspensionFront = m_driveTrain.GetFrontShockDistance();
		
	
		
		m_smoothedFrontSuspension = (m_smoothedFrontSuspension * 0.9f) + (hoverSuspensionFront * 0.1f);
		
		float wheelScaleFront = WheelScaleBySuspension(m_smoothedFrontSuspension);
		
		foreach (Transform wheel in frontWheels)
		{
            wheel.localScale = new Vector3(wheelScaleFront, wheelScaleFront, wheelScaleFront);
			
		}
		
		
		
		// The shocks follow only the rear suspension. They use the same mapping as the wheels but
		// with SHOCK_SCALE_FACTOR, inverted for the Y scale; e.g. a smoothed distance of 1.5 gives
		// h 0.95 and Y ≈ 1.05.
		float distance = (m_smoothedRearSuspension - minSuspension) / (maxSuspension - minSuspension);
		float h = 1.0f - (distance - midSuspension);
		h *= SHOCK_SCALE_FACTOR;
		h = 1.0f - SHOCK_SCALE_FACTOR + h;
        shocks.localScale = new Vector3(shocks.localScale.x, 1.0f / h, shocks.localScale.z);
	}
	
	
	
	/// <summary>
	/// rpm is applied as a rate: each wheel turns rpm × 30 degrees per second about its local X
	/// axis.
	/// </summary>
	public void SetWheelRotationSpeed(float rpm, bool bFrontWheels)
	{
		if (bFrontWheels)
		{
			foreach (Transform wheel in frontWheels)
			{
				wheel.Rotate(Vector3.right * (rpm * Time.deltaTime * 30));
			}
		}
		else
		{
			foreach (Transform wheel in rearWheels)
			{
				wheel.Rotate(Vector3.right * (rpm * Time.deltaTime * 30));
			}
		}
		
	}
	
	
	
	public void DoSmoke()
	{
		Smoke.GetComponent<ParticleSystem>().Play();
	}
	
	
	void OnCollisionEnter(Collision coll) 
	{
		if (coll == null)
			return;
		
		
		// Only a vertical relative speed above 20 counts as a crash; other contacts make no sound
		// here.
		if (coll.relativeVelocity.y > 20)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				SoundManager.Instance.Play("Audio/Vehicle/sfxCrash1", UnityEngine.Random.Range(0.9f,1.1f));
			}
			else
			{
				SoundManager.Instance.Play("Audio/Vehicle/sfxCrash2", UnityEngine.Random.Range(0.9f,1.1f));
			}
		}
	}
}
