/*
 * Repels drivers from a trigger field. On entry it cuts wheel torque, then gives an outward
 * impulse from the field's center and a twist impulse. While the driver stays inside, a smaller
 * twist is applied on each stay call.
 */
using UnityEngine;

public class ForceField : MonoBehaviour
{
	void OnTriggerEnter( Collider coll )		// Stop velocity.
	{
		IDriver dr = coll.gameObject.GetComponent<IDriver>();
	
		if( dr != null ) {
			dr.GetComponent<IDriveTrain>().ApplyTorqueToWheels( 0, true, true );

			ApplyOutwardForce( dr );
			ApplyTwistForce( dr, true );
		}
	}

	//--------------------
	void ApplyTwistForce( IDriver driver, bool impulse )
	{
		// The driver's facing is flattened onto the ground plane before it is compared with the
		// field's axes.
		Vector3 velVec = new Vector3( driver.transform.forward.x, 0, driver.transform.forward.z );
		float fieldDotDrivingDir = Vector3.Dot( velVec, transform.right );
		float travelDotForward = Vector3.Dot( velVec, transform.forward );
		
		// Twist happens only when the driver faces against the field's forward axis; for example,
		// dots of -0.7 and 0.7 give a torque of -0.49 × 50 = -24.5 about the up axis on entry.
		if( travelDotForward < 0 ) {
			if( impulse )
				driver.GetComponent<Rigidbody>().AddTorque( Vector3.up * travelDotForward * fieldDotDrivingDir * 50, ForceMode.Impulse );
			else
				driver.GetComponent<Rigidbody>().AddTorque( Vector3.up * travelDotForward * fieldDotDrivingDir * 5, ForceMode.VelocityChange );
		}

	}

	//--------------------
	Vector3 ApplyOutwardForce( IDriver driver )
	{
		// A driver exactly at the field's center gives a zero vector, so no outward push is
		// applied.
		Vector3 outVec = driver.transform.position - transform.position;	// Outdir vector from field center.
		outVec.Normalize();
		driver.GetComponent<Rigidbody>().AddForce( outVec * 100, ForceMode.Impulse );
		return outVec;
	}

	//--------------------
	void OnTriggerStay( Collider coll )
	{
		IDriver dr = coll.gameObject.GetComponent<IDriver>();
	
		if( dr != null ) {
			ApplyTwistForce( dr, false );
		}
	}
}
