/*
 * Base driver component that holds references to steering, drive train and visual. It tracks
 * horizontal distance travelled and handles slip-zone entry and a timed forced turn. ForceRot
 * makes the body kinematic, and FixedUpdate then lerps its forward vector toward the target over
 * the given time. When the time runs out, it restores physics, applies the stored velocity and
 * re-enables the vehicle.
 */
using UnityEngine;

public class IDriver : MonoBehaviour{
	
	public ISteering steering;
	public IDriveTrain driveTrain;
	public IVVisual vehicleVisual;
	
	public bool m_bStarted = false;


	protected Transform m_geo = null;
	

	
	protected float m_dir = 0;
	
	protected float rotAngle;
	
	protected float m_distance = 0f;
	
	public bool m_bInSlipZone = false;
	
	
	
	public void Awake()
	{
		// Looks for a direct child named geo; the field is null if there is none.
		this.m_geo = this.gameObject.transform.Find("geo");
	}
	
	public void AutoConfig()
	{

		this.steering = this.gameObject.GetComponentInChildren<ISteering>();
		this.driveTrain = this.gameObject.GetComponentInChildren<IDriveTrain>();
		this.vehicleVisual = this.gameObject.GetComponentInChildren<IVVisual>();
		
	}
	protected Transform currentNavPos;

	public void SetNavPos(Transform navPoint)
	{
		currentNavPos = navPoint;
	}

	public Vector3 GetNavPos()
	{
		// SetNavPos must have been called before this and GetNavRot.
		return currentNavPos.position;
	}

	public Quaternion GetNavRot()
	{
		return currentNavPos.rotation;	
	}
	
	/// <summary>
	/// Disabling also freezes every rigidbody axis, so the car holds still instead of only losing
	/// this component's updates.
	/// </summary>
	public void SetVehicleEnabled(bool flag)
	{
		this.enabled = flag;
		
		if(flag)
		{
			gameObject.rigidbody.constraints = RigidbodyConstraints.None;
		}
		else
		{
			gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}
	
	public bool InSlipZone()
	{
		return this.m_bInSlipZone;
	}
	
	/// <summary>
	/// Ignored while boosting. Otherwise it plays smoke, squeal and character reactions, and sets
	/// the slip flag that only ExitSlipZone clears.
	/// </summary>
	public virtual void EnterSlipZone()
	{
		if(this.GetComponent<IDriveTrain>().IsBoost())
			return;

		this.GetComponent<IVVisual>().DoSmoke();


		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxTireSqueal");
		this.m_bInSlipZone = true;
		
		
		gameObject.GetComponent<PlayerCharacter>().SetEmotion(PlayerCharacter.eMotion.SURPRISE);

		gameObject.GetComponent<PlayerCharacter>().PlaySpinoutSound();
	}
	
	public virtual void ExitSlipZone()
	{
		this.m_bInSlipZone = false;
	}
	
	public float GetDistanceTravelled()
	{
		// Accumulated distance divided by 10.
		return m_distance / 10f;
	}

	public bool m_bInBounce = false;
	
	
	Vector3 m_targetDir;
	Vector3 m_origDir;
	float m_origRotTime = 0f;
	float m_currentRotTime = 0f;
	Vector3 m_targetVel;
	/// <summary>
	/// Ignored while a forced turn is already running; also zeroes motor torque on both axles.
	/// </summary>
	public void ForceRot(Vector3 rot, float time, Vector3 targetVel)
	{
		if(m_bInBounce)
			return;

		m_origDir = this.transform.forward;
		m_targetDir = rot;
		m_targetDir.Normalize();

		m_targetVel = targetVel;

		m_origRotTime = time;
		m_currentRotTime = time;

		
		GetComponent<IDriveTrain>().ApplyTorqueToWheels(0, true, true);
		
		gameObject.GetComponent<Rigidbody>().isKinematic = true;

		m_bInBounce = true;
	}

	protected void FixedUpdate()
	{
		Vector3 d = this.GetComponent<Rigidbody>().velocity;
		d = new Vector3(d.x, 0f, d.z);
		// Only horizontal speeds above 10 add to the distance.
		if(d.magnitude > 10)
		{
			this.m_distance += d.magnitude * Time.deltaTime;
		}

		if(this.m_bInBounce)
		{
			m_currentRotTime -= Time.deltaTime;
			if(m_currentRotTime > 0f)
			{

				// Progress rises from 0 to 1 as the remaining time falls: a total of 1 with 0.25
				// left gives 0.75.
				Vector3 q = Vector3.Lerp(m_origDir, m_targetDir, 1f - (m_currentRotTime/m_origRotTime));

				this.transform.forward = q;
			}
			else
			{
				gameObject.GetComponent<Rigidbody>().isKinematic = false;

				gameObject.GetComponent<Rigidbody>().velocity = m_targetVel;
				this.SetVehicleEnabled(true);

				m_bInBounce = false;
			}
		}
	}
	
}
