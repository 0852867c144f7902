/*
 * Drives a wheeled rigidbody. Drive and Brake set motor and brake torque on the front and rear
 * WheelCollider arrays. FixedUpdate keeps the per-step state: disable timer, grounded flag,
 * spin-out sound, shock travel, upright correction, boost countdown and over-speed drag. The speed
 * cap used throughout is m_maxSpeed plus bonusSpeed plus rubberBandSpeed. Slow halves m_maxSpeed,
 * Boost starts a timer that FixedUpdate turns into bonusSpeed, and SetRubberBand supplies the
 * third term. Update reads the slow count and the grounded flag that FixedUpdate leaves, and uses
 * them to wobble the visual root.
 */
using UnityEngine;


public class IDriveTrain : MonoBehaviour
{
	
	public WheelCollider[] frontWheelColliders;
	public WheelCollider[] rearWheelColliders;
	
	public float maxMotorTorque = 35F;
	public float maxBrakingTorque = 1f;
	
	public float maxSpeed = 500;
	/// <summary>
	/// Working copy of maxSpeed taken in Start; Slow halves and doubles this one, so maxSpeed keeps
	/// the configured value.
	/// </summary>
	float m_maxSpeed;

	public float bonusSpeedAllowance = 100;
	/// <summary>
	/// Set to bonusSpeedAllowance by FixedUpdate while the boost timer runs and back to zero
	/// otherwise; it is one term of the speed cap.
	/// </summary>
	float bonusSpeed;
	
	/// <summary>
	/// Normalised suspension travel of the first rear wheel, written each FixedUpdate and read
	/// through GetRearShockDistance.
	/// </summary>
	float m_rearShockDistance = 1f;	//  persistent info
	float m_frontShockDistance = 1f;	//  persistent info

	/// <summary>
	/// Extra allowance added to the speed cap, set from outside through SetRubberBand.
	/// </summary>
	float rubberBandSpeed;
	/// <summary>
	/// Sampled in Drive at the ratio of speed to cap, from 0 up to just under 1, and scaled by
	/// maxMotorTorque.
	/// </summary>
	public AnimationCurve torqueCurve;
	public AnimationCurve brakingCurve;
	
	
	

	public bool frontWheelDrive = true;
	public bool backWheelDrive = true;

	float m_fBoost = 0;


	public bool m_antiroll = true;
	public float centerOfMassOffset = -2.5f;

	public bool m_bDriving = false;
	
	/// <summary>
	/// Count of active Slow(true) requests; the cap stays halved while it is above zero, and it
	/// also gates the wobble and the spin-out sound.
	/// </summary>
	public int m_bSlow = 0;


    //  SHOCKS
    bool m_bIsGrounded = true;

    //  SLIP
    public float supressionThreshold = 0.2f;
    public float supressionAmount = 0.5f;

	bool m_DisableSupression = false;

	float m_lastRoll = 0f;

	float m_soundTimer = 0;
	
	void Start()
	{
		// Start applies the shift once; any later call to SetCenterOfMass adds the offset again.
		this.SetCenterOfMass();

        this.m_maxSpeed = this.maxSpeed;
	}

	public void SetCenterOfMass()
	{
		// Adds to the current centre of mass rather than setting it, so each call moves it a
		// further centerOfMassOffset along local Y (default -2.5, downward).
		gameObject.rigidbody.centerOfMass = gameObject.rigidbody.centerOfMass + new Vector3(0, this.centerOfMassOffset, 0);
		gameObject.rigidbody.angularDrag = 20;
		
	}

	/// <summary>
	/// Ratio of horizontal speed to the current cap. With maxSpeed 500 and no slow, boost or rubber
	/// band, a speed of 250 gives 0.5; values above 1 mean the car is over the cap.
	/// </summary>
	public float PercentageOfMax()
	{
		Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x,0,gameObject.rigidbody.velocity.z);
		float currentSpeed = vel.magnitude;
		
		float percent = currentSpeed / (this.m_maxSpeed + this.bonusSpeed + this.rubberBandSpeed);
		
		return percent;
		
	}
	
	/// <summary>
	/// Called while accelerating: sets motor torque from the curve below the cap and releases
	/// brakes. It also sets m_bDriving, which makes ISteering turn the body and enables the wobble
	/// and spin-out logic.
	/// </summary>
	public void Drive()
	{
		Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x,0,gameObject.rigidbody.velocity.z);
		
		float currentSpeed = vel.magnitude;
		
		float percent = currentSpeed / (this.m_maxSpeed + this.bonusSpeed + this.rubberBandSpeed);
		
		
		float thrustTorque = 0; 
		
		
		// At or above the cap thrustTorque stays 0 and no push is added, so the wheels coast.
		if(percent < 1f)
		{
			thrustTorque =  this.torqueCurve.Evaluate(percent) * this.maxMotorTorque;
			// Adds a constant push of 10 along the first front wheel's forward vector as a
			// relative force; frontWheelColliders must hold at least one entry.
			gameObject.GetComponent<Rigidbody>().AddRelativeForce(this.frontWheelColliders[0].transform.forward * 10);
		}

		// While FixedUpdate's disable timer is still positive, the wheels keep whatever motor
		// torque they already had.
		if(this.m_fDisableTimer <= 0f)
		{
			ApplyTorqueToWheels(thrustTorque, this.backWheelDrive, this.frontWheelDrive);

		}

		// Releases the brakes on every wheel so that torque from an earlier Brake call stops
		// holding the car.
		ApplyBrakeToWheels(0, 0.9f);

		this.m_bDriving = true;
		
	}

    //  GEAR BOX
    public bool IsSlow()
    {
        return this.m_bSlow > 0;
    }


    //  GEAR BOX
    public void Slow(bool on)
    {
        if (on && this.m_bSlow == 0)
        {
            this.m_maxSpeed /= 2;
        }
        else if (!on && this.m_bSlow == 1)
        {
            this.m_maxSpeed *= 2;
        }

        if (on)
        {
            this.m_bSlow++;
        }
        else
        {
            this.m_bSlow--;
        }

        if(this.m_bSlow < 0)
        {
            this.m_bSlow = 0;
        }
    }

	/// <summary>
	/// Starts a timed boost that FixedUpdate counts down. When it reaches zero, FixedUpdate turns
	/// the FX off and, for a human player, stops the speed loop and sets the camera target back to
	/// 50. Needs FXList and PlayerCharacter on this object.
	/// </summary>
	public void Boost( float boostTime )
	{
        this.gameObject.GetComponent<FXList>().Enable(true);
		this.m_fBoost = boostTime;
		NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxPowerActivated");

		PlayerCharacter character = gameObject.GetComponent<PlayerCharacter>();
		if(character.IsHuman())
		{
			Camera.main.GetComponent<CameraTrack>().targetDOF = 65;
			NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Vehicle/sfxSpeedSound");
		}
		
		character.PlayCharacterSound();
	}
	

	
	public bool IsBoost()
	{
		return this.m_fBoost > 0;
	}
	

	

	float m_fWobblePhase = 0; 
    float m_fWobbleTime = 0; 
    Vector3 localRot;
	/// <summary>
	/// While driving, slowed and grounded, the visual root swings in yaw by up to 10 degrees. The
	/// swing rate itself varies between 0 and 10 per second as the sine of the elapsed wobble time.
	/// Otherwise the root's local rotation is reset to zero.
	/// </summary>
	public void Update()
	{
		if(this.m_bDriving && this.m_bSlow > 0 && IsGrounded())
		{
			float speed = ( Mathf.Sin(this.m_fWobbleTime) + 1 ) * 5f;
			this.m_fWobblePhase += Time.deltaTime * speed;
            this.m_fWobbleTime += Time.deltaTime;

            localRot = new Vector3(0, Mathf.Sin(this.m_fWobblePhase) * 10f, 0);
		}
        else
        {
            localRot = new Vector3(0, 0, 0);
        }

        this.GetComponent<IVVisual>().root.transform.localRotation = Quaternion.Euler(localRot);
	}
	
	
	/// <summary>
	/// Replaces, rather than adds to, the rubber-band term of the cap; a negative value lowers the
	/// cap.
	/// </summary>
	public void SetRubberBand( float rubber )
	{
		this.rubberBandSpeed = rubber;
	}
	
	/// <summary>
	/// Tracks whether the last FixedUpdate saw driving, slowed and grounded, so the tire-spin loop
	/// starts and stops only when that state changes.
	/// </summary>
	bool m_bSpinningOut = false;
	
	/// <summary>
	/// Counted down in FixedUpdate; while above zero, Drive leaves motor torque untouched.
	/// </summary>
	public float m_fDisableTimer = 0f;
	
	/// <summary>
	/// Releases one slow request, but only while spinning out; otherwise the count and the halved
	/// cap are left alone.
	/// </summary>
	public void Rescue()
	{
		if(this.m_bSpinningOut)
		{
			Slow(false);
		}
	}
	
	public void FixedUpdate()
	{
		if(this.m_fDisableTimer > 0f)
		{
			this.m_fDisableTimer -= Time.deltaTime;
		}

		// Refreshed first so the spin-out check, the air correction below and the next Update all
		// see this step's contact.
		SetGrounded();

		if(this.m_bDriving && this.m_bSlow > 0 && IsGrounded())
		{
			if(!this.m_bSpinningOut)
				NUSingletonMonoBehaviour<SoundManager>.Instance.StartLoop("Audio/Vehicle/sfxTireSpin");
			this.m_bSpinningOut = true;
		}
		else
		{
			if(this.m_bSpinningOut)
				NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop("Audio/Vehicle/sfxTireSpin");
			this.m_bSpinningOut = false;
		}


        // Pushes along local down in proportion to total speed (0.8 per unit of speed), pressing
        // the car onto the surface harder the faster it goes.
        base.rigidbody.AddForce(-transform.up * base.rigidbody.velocity.magnitude * 0.8f);

		////////////////////////////////////
		/////    SHOCK ABSORBERS     ///////
		////////////////////////////////////

		

		WheelHit hit;

        foreach (WheelCollider wheel in this.rearWheelColliders)
        {
            if (wheel.GetGroundHit(out hit))
            {
                // Travel ratio is the drop from wheel centre to contact, minus the radius, over
                // the suspension length. A contact 0.8 below with radius 0.5 and suspension 0.5
                // gives (0.8 - 0.5) / 0.5 = 0.6.
                this.m_rearShockDistance = (-wheel.transform.InverseTransformPoint(hit.point).y - wheel.radius) / wheel.suspensionDistance;
            }
            else
            {
                // With no contact, the value is the suspension length itself rather than a ratio.
                this.m_rearShockDistance = wheel.suspensionDistance;
            }

            //  stop it from negative... it'll flip the axis!
            if (this.m_rearShockDistance < 0f)
            {
                this.m_rearShockDistance = 0f;
            }

            //  stop it from going above... it'll flip the axis!
            if (this.m_rearShockDistance > wheel.suspensionDistance)
            {
                this.m_rearShockDistance = wheel.suspensionDistance;
            }

            // The loop exits after one pass, so only the first rear wheel is sampled; an empty
            // array leaves the previous value.
            break;
        }

        foreach (WheelCollider wheel in this.frontWheelColliders)
        {
            if (wheel.GetGroundHit(out hit))
            {
                this.m_frontShockDistance = (-wheel.transform.InverseTransformPoint(hit.point).y - wheel.radius) / wheel.suspensionDistance;
            }
            else
            {
                this.m_frontShockDistance = wheel.suspensionDistance;
            }

            //  stop it from negative... it'll flip the axis!
            if (this.m_frontShockDistance < 0f)
            {
                this.m_frontShockDistance = 0f;
            }

            //  stop it from going above... it'll flip the axis!
            if (this.m_frontShockDistance > wheel.suspensionDistance)
            {
                this.m_frontShockDistance = wheel.suspensionDistance;
            }

            // As for the rear axle, only the first front wheel sets the value.
            break;
        }

		
		// p is the tilt of local up from world up. r and y are how far the forward and right axes
		// tip above or below horizontal, in degrees; both are zero when the car is level.
		float p = Vector3.Angle(transform.up, Vector3.up);
        float r = Vector3.Angle(transform.forward, Vector3.up) - 90f;
        float y = Vector3.Angle(transform.right, Vector3.up) - 90f;

		float correctForceScale = 0.2f;

		// While airborne and rising, correction is five times stronger and an extra downward force
		// of 50 is added.
		if(!IsGrounded())
		{
			if(this.GetComponent<Rigidbody>().velocity.y > 0f)
			{
				correctForceScale = 1f;
				this.GetComponent<Rigidbody>().AddForce(-Vector3.up * 50f);
			}
		}

        // Any tilt triggers correction. Roll torque about forward comes from the right-axis tip
        // and pitch torque about right from the forward-axis tip, both applied as velocity changes
        // scaled by correctForceScale and the step time.
        if (p > 0f)
        {
            float delta = y - this.m_lastRoll;
            this.m_lastRoll = y;

            this.GetComponent<Rigidbody>().AddTorque(transform.forward * y * correctForceScale * Time.deltaTime, ForceMode.VelocityChange);

            this.GetComponent<Rigidbody>().AddTorque(transform.right * -r * correctForceScale * Time.deltaTime, ForceMode.VelocityChange);
        }

		// bonusSpeed holds the full allowance while the timer runs. The end-of-boost effects run
		// once, in the step where the timer crosses zero, because later steps take the else
		// branch.
		if(this.m_fBoost > 0f)
		{
			this.bonusSpeed = this.bonusSpeedAllowance ;
			this.m_fBoost -= Time.deltaTime;
			if(this.m_fBoost <= 0f)
			{
				if(this.gameObject.GetComponent<PlayerCharacter>().IsHuman())
				{
					NUSingletonMonoBehaviour<SoundManager>.Instance.StopLoop("Audio/Vehicle/sfxSpeedSound");
					Camera.main.GetComponent<CameraTrack>().targetDOF = 50;
					NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxSpeedPowerdown");
				}

				gameObject.GetComponent<FXList>().Enable(false);
			}
		}
		else
		{
			this.bonusSpeed = 0f;
		}




		Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x,0,gameObject.rigidbody.velocity.z);
		
		float currentSpeed = vel.magnitude;
		
		float percent = currentSpeed / (this.m_maxSpeed + this.bonusSpeed + this.rubberBandSpeed);

		Vector3 velNorm = base.rigidbody.velocity;
		velNorm.Normalize();
		float dotThing = Vector3.Dot(transform.forward, velNorm);

		// Above the cap, drag opposes velocity and grows with the overshoot: at a percent of 1.2
		// the force is 1.2 × 2.5 = 3 times the velocity.
		if( percent >= 1f)
		{
			gameObject.rigidbody.AddForce(-(gameObject.rigidbody.velocity * percent) * 2.5f );
		}

		// Throttles impact sounds: OnCollisionEnter returns early while this is above zero and
		// sets it to 0.1 after playing.
		if(m_soundTimer > 0f)
		{
			m_soundTimer -= Time.deltaTime;
		}

		// After more than two seconds of unbroken contact with a human player, this triggers a
		// slip zone on this car's DriverAI and restarts the count; OnCollisionExit clears both.
		if(this.m_bOnPlayer)
		{
			this.m_OnPlayerTime += Time.deltaTime;
			if(this.m_OnPlayerTime > 2f)
			{
				this.gameObject.GetComponent<DriverAI>().EnterSlipZone();
				this.m_OnPlayerTime = 0f;
			}
		}
	}
	
	
	/// <summary>
	/// Pushes the two wheels at index 0 and 1 against each other in proportion to their travel
	/// difference. With travel 0.4 and 0.6, the amount is -200, so the first wheel is pushed up by
	/// 200 and the second down by 200. A wheel without contact counts as travel 1 and gets no
	/// force.
	/// </summary>
	void AntiRoll( WheelCollider[] wheels)
	{
        
		WheelHit hit;
		
		float travelL = 1.0f;
		float travelR = 1.0f;
		
		float antiRollForce = 1000f;
		
		bool left = wheels[0].GetGroundHit (out hit);

        if (left)
        {
            travelL = (-wheels[0].transform.InverseTransformPoint(hit.point).y - wheels[0].radius) / wheels[0].suspensionDistance;
        }

		bool right = wheels[1].GetGroundHit (out hit);

        if (right)
        {
            travelR = (-wheels[1].transform.InverseTransformPoint(hit.point).y - wheels[1].radius) / wheels[1].suspensionDistance;
        }
		
		
		float antiRollAmount;
		
		antiRollAmount = (travelL - travelR) * antiRollForce;

        if(left)
		    rigidbody.AddForceAtPosition(wheels[0].transform.up * -antiRollAmount, wheels[0].transform.position);

        if(right)
		    rigidbody.AddForceAtPosition(wheels[1].transform.up * antiRollAmount,  wheels[1].transform.position);
        
		
	}


	public float GetRearShockDistance()
	{
		return this.m_rearShockDistance;
	}

	public float GetFrontShockDistance()
	{
		return this.m_frontShockDistance;
	}

	float m_smoothedPercent;
	/// <summary>
	/// Raises damping with speed. The ratio here uses m_maxSpeed plus the full bonusSpeedAllowance,
	/// whether or not a boost is running, and leaves out the rubber band. It is smoothed with 10%
	/// of each new value. Above supressionThreshold, damper = smoothed² × spring ×
	/// supressionAmount; for example 0.6² × 1000 × 0.5 = 180.
	/// </summary>
	public void SupressSuspensionBySpeed()
	{
		
		Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x,0,gameObject.rigidbody.velocity.z);
		
		float currentSpeed = vel.magnitude;
		
		float percent = currentSpeed / (this.m_maxSpeed + this.bonusSpeedAllowance);
		
		this.m_smoothedPercent = m_smoothedPercent * 0.9f + percent * 0.1f;
		
		foreach(WheelCollider wheel in this.frontWheelColliders)
		{
			// JointSpring is a struct, so the modified copy must be assigned back to the wheel to
			// take effect.
			JointSpring suspension = wheel.suspensionSpring;

			
			if(this.m_DisableSupression)
			{
				suspension.damper = 0f;
				suspension.spring = 100f;
			}
			else
			{
				if(this.m_smoothedPercent > this.supressionThreshold)
				{
					suspension.damper = Mathf.Pow(m_smoothedPercent,2f) * suspension.spring * this.supressionAmount;
				}
				else
				{
					suspension.damper = 0f;
				}
			}
			
			wheel.suspensionSpring = suspension;
		}
		
		foreach(WheelCollider wheel in this.rearWheelColliders)
		{
			JointSpring suspension = wheel.suspensionSpring;
			
			if(this.m_DisableSupression)
			{
				suspension.damper = 0f;
				suspension.spring = 100f;
			}
			else
			{
				if(this.m_smoothedPercent > this.supressionThreshold)
				{
					suspension.damper = Mathf.Pow(m_smoothedPercent,2f) * suspension.spring * this.supressionAmount;
				}
				else
				{
					suspension.damper = 0f;
				}
			}
			
			wheel.suspensionSpring = suspension;
		}
	}

	public bool IsGrounded()
	{
		return this.m_bIsGrounded;

	}

	/// <summary>
	/// The car counts as grounded if any front or rear wheel touches; the search stops at the first
	/// such wheel.
	/// </summary>
	void SetGrounded()
	{
		this.m_bIsGrounded = false;

		foreach(WheelCollider wheel in this.frontWheelColliders)
		{
			if (wheel.isGrounded)
			{
				this.m_bIsGrounded = true;
				return;
			}
		}
		
		foreach(WheelCollider wheel in this.rearWheelColliders)
		{
			if (wheel.isGrounded)
			{
				this.m_bIsGrounded = true;
				return;
			}
		}

	}

	
	/// <summary>
	/// Clears m_bDriving, sets brake torque from brakingCurve, and zeroes motor torque on the
	/// driven axles. The curve input is 1 minus squared speed over m_maxSpeed: with a cap of 500
	/// and speed 10 it is 1 - 100/500 = 0.8, and faster speeds give negative inputs.
	/// </summary>
	public void Brake()
	{
		this.m_bDriving = false;
		
		float speedSqr = this.rigidbody.velocity.sqrMagnitude;
		
		float torque = this.brakingCurve.Evaluate(1f - (speedSqr / this.m_maxSpeed)) * this.maxBrakingTorque;
		
		ApplyBrakeToWheels(torque, 0.9f);
		
		ApplyTorqueToWheels(0, this.backWheelDrive,  this.frontWheelDrive);
	}
	
	/// <summary>
	/// Writes the same brake torque to every front and rear wheel.
	/// </summary>
	void ApplyBrakeToWheels( float t, float rearWheelBias )
	{
		foreach(WheelCollider wheel in this.frontWheelColliders)
		{
			wheel.brakeTorque = t;
		}
		
		foreach(WheelCollider wheel in this.rearWheelColliders)
		{
			wheel.brakeTorque = t;
		}
	}
	
	
	/// <summary>
	/// Only axles whose flag is set are written; the others keep their previous motor torque.
	/// </summary>
	public void ApplyTorqueToWheels( float torque, bool rwd, bool fwd )
	{
		if (fwd)
		{
			foreach(WheelCollider wheel in this.frontWheelColliders)
			{
				wheel.motorTorque = torque;
			}
		}

		if (rwd)
		{
			foreach(WheelCollider wheel in this.rearWheelColliders)
			{
				wheel.motorTorque = torque;
			}
		}
	}

	/// <summary>
	/// Against another IDriver, pushes this body along the horizontal contact normal with an
	/// impulse of 5000 and spawns hit FX parented to this car. Every hit not throttled by
	/// m_soundTimer then plays one of two random impact sounds at a pitch of 0.8 to 1.2; which pair
	/// is used depends on whether this car is human.
	/// </summary>
	void OnCollisionEnter( Collision c)
	{

		if(m_soundTimer > 0f)
			return;

		float pitch = Random.Range(0.8f,1.2f);

		if(c.gameObject.GetComponent<IDriver>() != null)
		{
			Vector3 n = new Vector3(c.contacts[0].normal.x, 0f, c.contacts[0].normal.z);
			GetComponent<Rigidbody>().AddForce(n * 5000f, ForceMode.Impulse);

			GameObject spark = (GameObject)Instantiate(Resources.Load("FX/HitFX"));

			spark.GetComponent<HitSprite>().Configure(6f, c.contacts[0].point, 0.25f);
			spark.transform.parent = this.gameObject.transform;


			// The other car must also carry PlayerCharacter.
			if(c.gameObject.GetComponent<PlayerCharacter>().IsHuman())
			{
				this.m_bOnPlayer = true;

			}
		}

		PlayerCharacter character = gameObject.GetComponent<PlayerCharacter>();
		if(character.IsHuman())
		{
			if( Random.Range(0, 2) == 0)
			{
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxImpact1", pitch);
			}
			else
			{
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxImpact2", pitch);
			}
		}
		else
		{
			if( Random.Range(0, 2) == 0)
			{
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxImpact4", pitch);
			}
			else
			{
				NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/Vehicle/sfxImpact5", pitch);
			}
		}

		m_soundTimer = 0.1f;
	}
	




	/// <summary>
	/// Only leaving a human player's car resets the contact timer and flag.
	/// </summary>
	void OnCollisionExit( Collision c)
	{
		PlayerCharacter character = c.gameObject.GetComponent<PlayerCharacter>();
		if(character && character.IsHuman())
		{
			this.m_OnPlayerTime = 0f;
			this.m_bOnPlayer = false;
		}
	}


	/// <summary>
	/// Seconds of unbroken contact with a human player, counted in FixedUpdate.
	/// </summary>
	float m_OnPlayerTime = 0;
	bool m_bOnPlayer = false;
}
