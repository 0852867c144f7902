using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Player-controlled driver: touch or mouse steers, no input brakes and auto-steers, and a long
/// stall sends the kart back through GameManager.
/// </summary>
public class DriverHuman : IDriver
{
	const float steerRate = 0.4f; // Control how fast we blend between input- and auto-steering.
	const float autoDriveBlend = 1.4f; // Amount we elevate target pos while auto-driving.

	Vector3 SmoothedTargetPos; // Smoothed target position for driving towards.
	float		m_fStuckCounter;
	float		steerBlend;	// How quickly the steering control should become responsive.

	//--------------------
	public DriverHuman():base() //constructor only for setting public variables, see Awake below for startup
	{
	}

	//--------------------
	public void Awake()
	{
		base.Awake();
		SmoothedTargetPos = Vector3.zero;
	}

	//--------------------
	public void EnterSlipZone()
	{
		if( this.GetComponent<IDriveTrain>().IsBoost() )	// Ignore slip zones if we're boosting.
			return;

		Camera.main.GetComponent<CameraTrack>().SetCameraMode( CameraTrack.eCameraMode.SLIP );
		base.EnterSlipZone();
	}

	//--------------------
	public void ExitSlipZone() {
		base.ExitSlipZone();

		Camera.main.GetComponent<CameraTrack>().SetCameraMode( CameraTrack.eCameraMode.FOLLOW );
	}
	
	//--------------------
	// Retrieve touch input.
	private Vector2 GetTouch()
	{
		// m_bStarted is set even when the press lands on UI, so a UI tap still counts as the
		// player having started.
		if (Input.touches.GetLength(0) > 0 ) { // finger
			m_bStarted = true;
			if (!EventSystem.current.IsPointerOverGameObject (Input.touches [0].fingerId)) {
				return Input.touches [0].position;
			}
		}
		else if (Input.GetMouseButton(0)) { // mouse
			m_bStarted = true;
			if (!EventSystem.current.IsPointerOverGameObject ()) {
				return Input.mousePosition;
			}
		};
		
		// Sentinel for no usable input; the caller tests x > 0, so a press at the far left edge
		// also counts as none.
		return new Vector2(-1,-1);
	}

	//--------------------
	bool HitGUI( Vector2 screenPos )
    {
        // Only the UI layer is tested, up to 100 units, from every camera; the first hit from any
        // camera returns true.
        int UILayerBitMask = 1 << Globals.LAYER_UI;

        RaycastHit hit;
        bool hitUI = false;

        foreach( Camera c in Camera.allCameras )
        {
            Ray r = c.ScreenPointToRay( screenPos );
            Physics.Raycast( r, out hit, 100f, UILayerBitMask );
            if( hit.collider != null )
            {
                hitUI = true;
                break;
            }
        }

        return hitUI;
    }
	
	// Update is called once per frame.
	//--------------------
	void Update ()
	{
		// Check our refs are okay.
		if (steering == null || driveTrain == null) {
			// Refs are refreshed before the enabled check, so a disabled driver still configures
			// itself.
			AutoConfig();
		}
		if( !enabled )
			return;

		// Calculate smoothed target position.
		Vector3 targetPoint = GetComponent<PlayerCharacter>().GetNextAveragePoint();
		Vector3 SmoothTargetConstant = UnityEngine.Vector3.zero;
		float SmoothTargetMag = 0f;

		// SmoothedTargetPos only changes here, so off EASY it keeps its last value, zero after
		// Awake.
		if (targetPoint != UnityEngine.Vector3.zero && NUSingletonMonoBehaviour<CupManager>.Instance.GetDifficulty() == CupManager.eDIFFICULTY.EASY) // Don't use auto steering without rubber banding.
		{		
			// Only horizontal speed drives the assist, so jumps and falls don't add to it.
			Vector3 vel = new Vector3(gameObject.rigidbody.velocity.x, 0, gameObject.rigidbody.velocity.z);
			float speed = vel.magnitude;
			// Example: 20 units away gives (ln 20 - 2.5) * 2 ≈ 1.0; under about 13.5 units the
			// floor gives 0.2.
			float mag = Mathf.Max(Mathf.Log( (transform.position - targetPoint).magnitude ) - 2.5f, 0.1f) * 2;
			// ... if we're pointing away a lot, and we're moving quickly while turning at max amount ...

			Vector3 targetDir = targetPoint - transform.position;
			targetDir.Normalize();
			float dot = Vector3.Dot( targetDir, transform.forward );
			// No push when facing the target (dot = 1). The cube term fades the assist as the
			// finger nears a screen edge: at m_dir ±0.5 it is 0.125.
			SmoothTargetMag = ((1-dot) * mag * speed) * Mathf.Pow( 1 - Mathf.Abs( m_dir ), 3 );

			SmoothTargetMag = Mathf.Min( SmoothTargetMag, 10 );
			
			if( Vector3.Dot( targetDir, transform.right ) > 0 )
				SmoothTargetConstant = transform.right;
			else
				SmoothTargetConstant = -transform.right;
	
			// Exponential smoothing; at 60 fps each frame moves about 0.7% of the way toward the
			// new offset.
			SmoothedTargetPos = SmoothedTargetPos * ( 1 - (Time.deltaTime * steerRate) ) + SmoothTargetConstant * SmoothTargetMag * (Time.deltaTime * steerRate);
		}
		

		// Calculate target pos to steer towards.
		Vector3 targetPos = transform.position + Camera.main.transform.forward * 10 + 
			Camera.main.transform.right * m_dir *20 + SmoothedTargetPos * autoDriveBlend;

		// Turning with input.
		if ( GetTouch().x > 0 && !InSlipZone() ) {
			steerBlend += Time.deltaTime;					// Easing in controller steer on first build up of motion.
			steerBlend = Mathf.Clamp(steerBlend, 0, 1);
			
			NUSingletonMonoBehaviour<HUD>.Instance.Tutorial( false );
			m_dir = GetTouch().x / Screen.width - 0.5f;		// Normalize direction from -1 (max left) and 1 (max right).

			Vector3 vel2Target = targetPos - transform.position;
			vel2Target.Normalize();
			float x = Vector3.Dot( vel2Target, transform.forward );

			// Only turns toward targets within about 84° of straight ahead, and never inside a
			// force field.
			if( x > 0.1 && !Globals.g_bInForceField )
				steering.RotateVehicleToward( targetPos );	// Change direction of travel.
	
			driveTrain.Drive();				// Apply acceleration in direction of travel.
			rotAngle = 0;
		} 
		// Spin out.
		else if ( InSlipZone() && !GetComponent<Rigidbody>().isKinematic )
		{
			// Built before rotAngle advances, so the mesh shows the previous frame's angle.
			Quaternion rot = Quaternion.AngleAxis( rotAngle, new Vector3( 0, 1, 0 ) );

			// Spin slows as it goes: 1300°/s at 0°, 650°/s at 360°, and the 0.2 floor from 576°
			// on.
			float rotScale = Mathf.Max( (720 - Mathf.Abs( rotAngle ) ) / 720, 0.2f );
			if( m_dir > 0 )
				rotAngle += 1300 * rotScale * Time.deltaTime;
			else
				rotAngle -= 1300 * rotScale * Time.deltaTime;

			m_geo.localRotation = rot;

			// After two full turns the mesh is squared up and the spin ends.
			if( rotAngle > 720 || rotAngle < -720 )
			{
				rotAngle = 0;
				rot = Quaternion.AngleAxis( rotAngle, new Vector3( 0, 1, 0 ) );
				m_geo.transform.localRotation = rot;
				ExitSlipZone();
			}

		}
		// No input turning.
		else {
			// With no input the steer offset decays toward zero, about 1.7% per frame at 60 fps.
			m_dir *= ( 1-Time.deltaTime );

			// Auto-pilot to next checkpoint, but braking.
			steering.RotateVehicleToward( targetPos );		// Change direction of travel.
			driveTrain.Brake();								// Apply braking.
		}

		// Stuck check.
		if( rigidbody.velocity.magnitude < 5 && driveTrain.m_bDriving )
		{
			m_fStuckCounter += Time.deltaTime;

			if( m_fStuckCounter > 5.0f ) {		// Track has been stuck for 5 seconds, re-position.
				m_fStuckCounter = 0;

				NUSingletonMonoBehaviour<GameManager>.Instance.DriverOutOfBounds( gameObject );
			}
		}
		else if( rigidbody.velocity.magnitude >= 5 )
		{
			m_fStuckCounter = 0;
		}
    }
}
